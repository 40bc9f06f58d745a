/*
 * Plays strMoviePath full screen through Unity's Handheld API, preferring a copy in the movie
 * cache directory, and reports completion through the inherited kCallback_Finished.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class MobileMoviePlayer : MoviePlayer
{
	public Color kBackColor = Color.black;
	public FullScreenMovieControlMode enControlMode = FullScreenMovieControlMode.CancelOnInput;
	public FullScreenMovieScalingMode enScalingMode = FullScreenMovieScalingMode.AspectFit;
	
	// Use this for initialization
	protected override void Awake()
	{
	}
	
	// Use this for initialization
	protected override void Start()
	{
		if(bPlayAutomatically == true)
			PlayMovie();
	}
	
	public override void PlayMovie()
	{
		// 재생할 비디오명이 존재한다면 재생!
		if(string.IsNullOrEmpty(strMoviePath) == false)
			StartCoroutine( Coroutine_PlayMovie() );
	}

	/// <summary>
	/// Builds the path as the cache directory plus "/" plus strMoviePath, so intro.mp4 becomes
	/// persistentDataPath/Movies/intro.mp4; if that file is absent, the bare strMoviePath is passed
	/// to PlayFullScreenMovie instead.
	/// </summary>
	protected virtual IEnumerator Coroutine_PlayMovie()
	{
		// 캐쉬경로에 있는 파일을 Attach
		string strContentPath = GetContentCachePath() + "/" + strMoviePath;
		if( File.Exists(strContentPath) == false )
		{
			strContentPath = strMoviePath;
		}
		
		Handheld.PlayFullScreenMovie(strContentPath, kBackColor, enControlMode, enScalingMode);
		
		// Two end-of-frame yields pass before the finished callback fires.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		if(kCallback_Finished != null)
			kCallback_Finished(this);
	}
	
	public override void StopMovie()
	{
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
