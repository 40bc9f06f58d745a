using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// using for SoundManager..
/// </summary>
public class SoundManager : Singleton< SoundManager >
{

	/// <summary>
	/// Tracks at most one fading-in and one fading-out BGM source; Update drives their volumes from
	/// a single shared 0..1 factor.
	/// </summary>
	public	class	BGMFadeControl
	{
		/// <summary>
		/// A enumeration of BGM Fade Option..
		/// </summary>
		public	enum	FadeOption	{ FadeOpt_In, FadeOpt_Out, FadeOpt_Crossfade, FadeOpt_None }			

		/// <summary>
		/// An audio source playback while fade volume is up..
		/// </summary>
		public	AudioSource		kFadeInSource		= null;

		/// <summary>
		/// An audio source playback while fade volume is down..
		/// </summary>
		public	AudioSource		kFadeOutSource		= null;

		public	float			fFadeTime			= 1.0f;

		/// <summary>
		/// Fade progress from 0 to 1; reset to 0 whenever a new fade starts.
		/// </summary>
		public	float			fFadeAccumFactor	= 0f;

		/// <summary>
		/// SoundManager에 등록된 Sound Player들에 의한 BGM Sound를 억제할 경우 참조되는 변수..
		/// </summary>
		public	bool			bMuteBGMSound		= false;

		public	FadeOption		enFadeOption		= FadeOption.FadeOpt_None;

		/// <summary>
		/// Adds the BGM sound..
		/// </summary>
		public	void	AddBGMSound( AudioSource kFadeSource, float _fFadeTime = 0.75f )
		{
			// Same clip already fading in: stop it and restart as a plain fade-in rather than
			// crossfading a clip into itself.
			if( kFadeInSource != null && kFadeSource != null && kFadeInSource.clip == kFadeSource.clip )
			{
				kFadeInSource.Stop();
				kFadeInSource = null;
			}

			// Nothing playing, or the same source passed again, means a fresh fade-in; any
			// leftover fading-out source is stopped at once.
			if( kFadeInSource == null || kFadeInSource == kFadeSource )
			{
				//	fade out된 다음에 다른 곡으로 바뀐 경우..
				if( kFadeOutSource != null )
					kFadeOutSource.Stop();
				kFadeOutSource = null;

				kFadeInSource	= kFadeSource;

				enFadeOption	=	FadeOption.FadeOpt_In;
			}
			else
			{
				// A different track is playing, so it becomes the fade-out side of a crossfade.
				kFadeOutSource	= kFadeInSource;

				kFadeInSource	= kFadeSource;

				enFadeOption	=	FadeOption.FadeOpt_Crossfade;
			}

			fFadeTime	= _fFadeTime;
			fFadeAccumFactor	= 0f;
		}


		/// <summary>
		/// Stops the BGM sound..
		/// </summary>
		public	void	StopBGMSound()
		{
			// With nothing fading in there is nothing to stop, so the current fade state is left
			// untouched.
			if( kFadeInSource != null )
			{
				kFadeOutSource		= kFadeInSource;
				kFadeInSource		= null;

				enFadeOption		=	FadeOption.FadeOpt_Out;
				fFadeAccumFactor	= 0f;
			}
		}

		/// <summary>
		/// the public API for InGame-Options..
		/// </summary>
		/// <param name="bMute"></param>
		public	void	SetMuteStatus( bool bMute )
		{
			// Volumes are set immediately here; while muted, Update leaves them alone so they stay
			// at zero.
			bMuteBGMSound	= bMute;

			if( kFadeInSource != null )
				kFadeInSource.volume		= bMute ? 0f : Singleton< SoundManager >.instance.fVolume;

			if( kFadeOutSource != null )
				kFadeOutSource.volume		= bMute ? 0f : Singleton< SoundManager >.instance.fVolume;
		}

		public	void	Update()
		{
			if( enFadeOption == FadeOption.FadeOpt_None )
				return;

			// Step per frame is deltaTime / fade time, with the time floored at 0.1s to avoid
			// division by zero; e.g. fFadeTime 0.5 at 60 fps adds about 0.033, finishing in 30
			// frames.
			fFadeAccumFactor	= Mathf.Clamp01( fFadeAccumFactor + (1.0f / Mathf.Max( 0.1f, fFadeTime )) * Time.deltaTime );

			if( bMuteBGMSound == false )
			{
				if( kFadeInSource != null )
					kFadeInSource.volume		= Mathf.Clamp( fFadeAccumFactor, 0f, Singleton< SoundManager >.instance.fVolume );

				if( kFadeOutSource != null )
					kFadeOutSource.volume		= Mathf.Clamp( (1.0f - fFadeAccumFactor), 0f, Singleton< SoundManager >.instance.fVolume );
			}

			// Once complete, only the fade-out source is stopped and dropped; the fade-in source
			// keeps playing.
			if( fFadeAccumFactor >= 1.0f)
			{
				enFadeOption	= FadeOption.FadeOpt_None;

				if( kFadeOutSource != null )
				{
					kFadeOutSource.Stop
						();
					kFadeOutSource	= null;
				}
			}
		}

	};

	public	bool				bMuteInstantSound = false;

	private	PlayableSound		kOneShotPlayer	= null;

	public	float				fVolume				= 1f;

	public	float				fBGMFadeTime			= 0.5f;
	public	BGMFadeControl		kBGMFadeControl			= new BGMFadeControl();

	/// <summary>
	/// Sound System이 작동 단위로 제어하기
	/// 위한 Key 값..
	/// </summary>
	public	Dictionary< GameObject, PlayableSound >	dicRegisteredSounds = new Dictionary< GameObject, PlayableSound >();

	#region MonoInterfaces..

	public override void Initialize()
	{
		SetMuteBGMSound(! Singleton< GameManager >.instance.OptionManager.bBGMStatus );

		SetMuteInstantSound(! Singleton< GameManager >.instance.OptionManager.bEFXSoundStatus );

		CreateOneShotPlayer();
	}

	#endregion

	#region	SoundManager API..

	public	void	SetMuteBGMSound( bool bMute )
	{
		kBGMFadeControl.SetMuteStatus( bMute );
	}

	public	void	SetMuteInstantSound( bool bMute )
	{
		bMuteInstantSound	= bMute;

		// Iterates over copies so that StopSound cannot modify the collections being walked.
		PlayableSound[] _ltPlayableSources	= dicRegisteredSounds.Values.ToList().ToArray();

		foreach( PlayableSound kPlayableSound in _ltPlayableSources )
		{
			if( kPlayableSound == null  )
				continue;

			PlayableSound.SoundSource[] _ltMuteSoundSources	= kPlayableSound.ltSoundSources.ToArray();

			foreach( PlayableSound.SoundSource kMuteSoundSource in _ltMuteSoundSources )
			{
				if( kMuteSoundSource == null )
					continue;

				//	BGM sound door is not effected..
				if( kMuteSoundSource.bBGM == true )
					continue;

				// Unmuting does not restart anything; it only lets later plays keep their volume
				// in OnNotify_PlaySound.
				if( bMute == true )
				{
					kPlayableSound.StopSound( kMuteSoundSource.strSoundKey, false );
				}
			}
		}
	}

	public	void	StopBGMSound()
	{
		if( kBGMFadeControl != null )
			kBGMFadeControl.StopBGMSound();
	}
	
	/// <summary>
	/// Registers the sound.
	/// </summary>
	/// <returns><c>true</c>, if sound was registered, <c>false</c> otherwise.</returns>
	/// <param name="kObject">Object key.</param>
	public	bool	RegisterSound( GameObject kObject, PlayableSound kPlayableSound )
	{
		// One PlayableSound per GameObject; a second registration is rejected and the first is
		// kept.
		if( dicRegisteredSounds.ContainsKey( kObject ) == true )
		{
			Debug.LogWarning( "SoundManager::RegisterSound - kObject Key was conflicted.. kObject: " + kObject );
			return	false;
		}

		dicRegisteredSounds.Add( kObject, kPlayableSound );		
		return	true;
	}

	/// <summary>
	/// Plaies the sound.
	/// </summary>
	/// <returns><c>true</c>, if sound was played, <c>false</c> otherwise.</returns>
	/// <param name="kObject">Object.</param>
	public	bool	PlaySound( GameObject kObject, string strSoundKey )
	{
		PlayableSound	_kPlayableSound				= null;

		if( dicRegisteredSounds.TryGetValue(kObject, out _kPlayableSound) == false )
		{
			return	false;
		}

		return	_kPlayableSound.PlaySound( strSoundKey );
	}

	/// <summary>
	/// Sounds by key..
	/// </summary>
	/// <returns>The sounds by key.</returns>
	public	bool	PlaySoundsByKey( string strSoundKey )	
	{
		// Copies the matches so playing cannot disturb the dictionary walk.
		List< PlayableSound >	_ltPlayableSounds	= new List<PlayableSound>( FindSoundsByKey( strSoundKey ) );

		foreach( PlayableSound _kPlayableSound in _ltPlayableSounds )
		{
			_kPlayableSound.PlaySound( strSoundKey );
		}

		return	(_ltPlayableSounds.Count > 0)?true:false;
	}

	/// <summary>
	/// Stops the sound.
	/// </summary>
	/// <returns><c>true</c>, if sound was stopped, <c>false</c> otherwise.</returns>
	/// <param name="kObject">Object key.</param>
	public	bool	StopSound( GameObject kObject, string strSoundKey )
	{
		PlayableSound _kPlayableSound				= null;

		if( dicRegisteredSounds.TryGetValue( kObject, out _kPlayableSound ) == false )
		{
			return	false;
		}

		return	_kPlayableSound.StopSound( strSoundKey, false );
	}

	public	bool	StopSoundsByKey( string strSoundKey )	
	{

		List< PlayableSound >	_ltPlayableSounds	= new List<PlayableSound>( FindSoundsByKey( strSoundKey ) );

		foreach( PlayableSound _kPlayableSound in _ltPlayableSounds )
		{
			_kPlayableSound.StopSound( strSoundKey, false );
		}

		return	(_ltPlayableSounds.Count > 0)?true:false;
	}

	/// <summary>
	/// Stops all sounds..
	/// </summary>
	public	void		StopAllSounds()
	{
		// Assumes every registered value is non-null, unlike SetMuteInstantSound which skips
		// nulls.
		foreach( PlayableSound kPlayableSound in dicRegisteredSounds.Values )
		{
			kPlayableSound.StopAllSounds( false );
		}
	}

	public	PlayableSound[]		FindSoundsByKey( string strSoundKey )
	{
		List< PlayableSound >	_ltOutputSounds	= new List<PlayableSound>();

		foreach( PlayableSound _kPlayableSound in dicRegisteredSounds.Values )
		{
			if( _kPlayableSound.ContainSoundKey(strSoundKey) == true )
			{
				_ltOutputSounds.Add( _kPlayableSound );
			}
		}

		return	_ltOutputSounds.ToArray();
	}

	#endregion

	#region	Notify Runtime SoundSource..

	/// <summary>
	/// OnNotify_PlaySound..
	/// </summary>
	public	void	OnNotify_PlaySound( PlayableSound kPlayableSound, PlayableSound.SoundSource kSoundSource, AudioSource kAudioSource )
	{
		// BGM always goes through the fade control, which ignores fBGMFadeTime and uses its
		// default 0.75s.
		if( kSoundSource.bBGM == true )
		{
			kBGMFadeControl.AddBGMSound( kAudioSource );
		}
		else
		{
			// Muted instant sounds still play, only at zero volume.
			if( bMuteInstantSound == true )
			{
				kAudioSource.volume	= 0f;
			}
		}
	}


	/// <summary>
	/// OnNotify_StopSound..
	/// </summary>
	public	void	OnNotify_StopSound( PlayableSound kPlayableSound, PlayableSound.SoundSource kSoundSource, AudioSource kAudioSource )
	{
		if( kSoundSource.bBGM == true )
		{
			kBGMFadeControl.StopBGMSound();
		}
	}

	#endregion

	#region	Util..

	/// <summary>
	/// Creates the one shot player.
	/// </summary>
	public	void	CreateOneShotPlayer()
	{
		if( kOneShotPlayer == null )
		{
			// Created only once; it is parented to the manager so it shares its lifetime.
			GameObject _kPlayerObject	= new GameObject( "OneShotSoundPlayer", typeof(PlayableSound) );

			if( _kPlayerObject != null )
			{
				_kPlayerObject.transform.parent	= this.transform;

				kOneShotPlayer	= _kPlayerObject.GetComponent<PlayableSound>();
			}
		}
	}

	/// <summary>
	/// Finds the one shot play slot.
	/// </summary>
	/// <returns>The one shot play slot.</returns>
	public	AudioSource		GetOneShotPlaySlot()
	{
		if( kOneShotPlayer == null )
		{
			return	null;
		}

		// Returns null until CreateOneShotPlayer has run in Initialize, which is called from
		// Start.
		return	kOneShotPlayer.FindPlayableSourceFromPool();
	}

	#endregion

	#region	MonoDelegates..
	// Use this for initialization
	void Start () {
		Initialize();
	}
	
	// Update is called once per frame
	void Update () {
		if( kBGMFadeControl != null )
		{
			kBGMFadeControl.Update();
		}
	}
	#endregion
}
