/*
 * Plays the Google logo movie unless GameManager's bPassGoogleLogo flag is set, and in both cases
 * moves on to the splash logo panel, either from the movie-finished callback or directly.
 */
using UnityEngine;

public class GoogleLogoPanel : BasePanel
{
    // Movie Media
    public MobileMoviePlayer moviePlayer;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        if (!Singleton<GameManager>.instance.bPassGoogleLogo)
        {
            moviePlayer.kCallback_Finished = MovieEnd;
            moviePlayer.PlayMovie();
        }
        else
        {
            MovieEnd(null);
        }

    }

    // 무비가 끝났을 때 호출하는 함수.
    void MovieEnd(MoviePlayer kInstigator)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPLASH_LOGO_PANEL);
    }
}
