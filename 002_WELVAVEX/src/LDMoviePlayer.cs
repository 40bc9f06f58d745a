/*
 * Plays the movie at strMoviePath full screen through Handheld, logs whether the file exists,
 * waits two end-of-frame yields, then calls the finished callback if one is set.
 */
using UnityEngine;
using System.Collections;

public class LDMoviePlayer : MobileMoviePlayer
{
    protected override IEnumerator Coroutine_PlayMovie()
    {
        Handheld.PlayFullScreenMovie(strMoviePath, kBackColor, enControlMode, enScalingMode);
        Debug.Log("LDMoviePlayer::Coroutine_PlayMovie - ExistPath: " + System.IO.File.Exists(strMoviePath));

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (kCallback_Finished != null)
        {
            kCallback_Finished(this);
        }
    }
}
