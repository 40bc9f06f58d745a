/*
 * Declares a web movie player that requires a GUITexture and an AudioSource on its GameObject,
 * with only screen-fit modes and playback state fields.
 */
using UnityEngine;

[RequireComponent (typeof(GUITexture))]
[RequireComponent (typeof(AudioSource))]
public class WebMoviePlayer : MoviePlayer
{
	public enum ScreenFitType
	{
		Type_FullScreen = 0,
		Type_FitScreenWidth,
		Type_FitScreenHeight
	}

	bool bIsPlaying = false;
	GUITexture kScreenTexture;
	public ScreenFitType enFitType = ScreenFitType.Type_FullScreen;
	AudioSource kMovieAudioSource;
}
