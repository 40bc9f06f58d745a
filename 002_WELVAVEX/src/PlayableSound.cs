/*
 * Speaker component that registers sounds under string keys and plays them in one of two ways.
 * Ambient sounds play on a reusable pool of AudioSources on this component's own GameObject; solid
 * 3D sounds play on a dedicated AudioSource placed on a separate "AudioAnchor" object. Awake runs
 * Initialize, which attaches anchors for solid entries set in the inspector and pre-creates the
 * pool. Start then registers with SoundManager and plays entries marked bPlayOnAwake. Each play is
 * reported to SoundManager, and non-immediate stops of ambient BGM entries are handed to it
 * instead of being stopped here.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  설//명: 연출시 BGM을 플레이할 스피커
/// 파일이름: PlayableSound.cs
/// </summary>
public class PlayableSound : MonoBehaviour
{
	/// <summary>
	/// One registered sound: ambient entries borrow a pooled source from kPlayableOwner at play
	/// time, while solid entries keep their own kAudioSource3D.
	/// </summary>
	[System.Serializable]
	public class SoundSource
	{
		public enum SoundType
		{
			Type_Ambient = 0,
			Type_Solid
		}

		// Editor Only - Folding은 외부 에디터설정 변수가 아니기에 此 Type을 가져야 이식성을 최대화함!!
		[HideInInspector]
		public bool			bFoldoutInEditor = false;

		/// <summary>
		/// During Initialize, bPlayOnGround chooses between placing a solid sound at vSolidLocation
		/// in world space and attaching it to kSolidTrans with vSolidLocation as an offset.
		/// </summary>
		public bool			bBGM = false, bLoop = false, bPlayOnAwake = false, bPlayOnGround = false;
		public Transform	kSolidTrans;
		public string		strSoundKey;
		public SoundType	enSoundType = SoundType.Type_Ambient;

		[HideInInspector]
		public PlayableSound kPlayableOwner;

		public AudioClip	kAudioClip;

		[HideInInspector]
		public AudioSource	kAudioSource3D;

		public Vector3		vSolidLocation = Vector3.zero;
		/// <summary>
		/// A negative value means SoundManager.instance.fVolume is used when the sound is played
		/// without an explicit volume.
		/// </summary>
		public float		fVolume = 1.0f;

		/// <summary>
		/// Always starts as Type_Ambient, and the Attach methods switch it to Type_Solid; fVolume
		/// defaults to -1, the fall-back marker.
		/// </summary>
		public SoundSource(PlayableSound _kPlayableOwner, string _strSoundKey, AudioClip _kAudioClip, bool _bBGM, bool _bLoop, bool _bPlayOnAwake, float _fVolume = -1.0f)
		{
			bBGM = _bBGM;
			bLoop = _bLoop;
			fVolume = _fVolume;
			kAudioClip = _kAudioClip;
			strSoundKey = _strSoundKey;
			bPlayOnAwake = _bPlayOnAwake;
			kPlayableOwner = _kPlayableOwner;
			enSoundType = SoundType.Type_Ambient;
		}

		/// <summary>
		/// 3D사운드의 위치를 선택한 GameObject에 붙임.
		/// </summary>
		/// <returns>성공적으로 붙였는지 여부를 리턴</returns>
		/// <param name="kTransform">붙일 타겟 GameObject (Transform 보유 필수)</param>
		/// <param name="vOffset">타겟으로부터 벗어날 거리</param>
		public virtual bool Attach3DSoundTo(Transform kTransform, Vector3 vOffset)
		{
			// A null target returns false before anything changes.
			if(kTransform == null)
				return false;

			// The type switches and the anchor is created before InitAudioAttributes checks the
			// clip, so a missing clip still leaves an anchor and a Type_Solid entry.
			enSoundType = SoundType.Type_Solid;
			
			GameObject kAudioHolder = new GameObject("AudioAnchor");
			kAudioHolder.transform.parent = kTransform;
			// The offset is rotated into the target's orientation but not scaled: a target at the
			// origin turned 90 degrees about Y with offset (0,0,1) puts the anchor at (1,0,0).
			kAudioHolder.transform.position = kTransform.position + (kTransform.rotation * vOffset);
			kAudioHolder.transform.localRotation = Quaternion.identity;
			
			kAudioSource3D = kAudioHolder.AddComponent(typeof(AudioSource)) as AudioSource;
			
			return InitAudioAttributes(kAudioSource3D);
		}

		/// <summary>
		/// 3D사운드를 씬에 배치시킴.
		/// </summary>
		/// <returns>성공적으로 붙였는지 여부를 리턴</returns>
		/// <param name="kLocation">붙일 위치</param>
		public virtual bool Attach3DSoundToScene(Vector3 kLocation)
		{
			enSoundType = SoundType.Type_Solid;
			
			GameObject kAudioHolder = new GameObject("AudioAnchor");
			// The anchor has no parent, so it stays at kLocation in world space.
			kAudioHolder.transform.position = kLocation;
			kAudioHolder.transform.rotation = Quaternion.identity;
			
			kAudioSource3D = kAudioHolder.AddComponent(typeof(AudioSource)) as AudioSource;

			return InitAudioAttributes(kAudioSource3D);
		}

		/// <summary>
		/// Copies clip, loop, volume and play-on-awake onto the given source and returns false only
		/// when no clip is set; the volume here may be the negative marker, but PlaySound
		/// overwrites it before playing.
		/// </summary>
		public virtual bool InitAudioAttributes(AudioSource kAudioSource)
		{
			if(kAudioClip == null)
				return false;

			kAudioSource.clip = kAudioClip;
			kAudioSource.loop = bLoop;
			kAudioSource.volume = fVolume;
			kAudioSource.playOnAwake = bPlayOnAwake;
			// HideAndDontSave keeps the component out of the hierarchy view and out of saved
			// scenes.
			kAudioSource.hideFlags = HideFlags.HideAndDontSave;
			return true;
		}

		public virtual bool PlaySound()
		{
			// A negative fVolume falls back to SoundManager.instance.fVolume: -1 plays at the
			// manager's volume, while 0.5 plays at 0.5.
			return PlaySound(bLoop, (fVolume < 0.0f) ? SoundManager.instance.fVolume : fVolume);
		}

		public virtual bool PlaySound(bool _bLoop, float _fVolume)
		{
			if(kAudioClip == null)
				return false;

			// Play Ambient sound
			if(enSoundType == SoundType.Type_Ambient)
			{
				// Takes the first idle pooled source or grows the pool, then overrides loop and
				// volume from the arguments after InitAudioAttributes has run.
				AudioSource kAudioSource = kPlayableOwner.FindPlayableSourceFromPool();
				if(kAudioSource == null || InitAudioAttributes(kAudioSource) == false)
					return false;
	
				kAudioSource.loop = _bLoop;
				kAudioSource.volume = _fVolume;
				kAudioSource.Play();

				kPlayableOwner.OnNotify_PlaySound(this, kAudioSource);
			}
			// Play Solid 3D sound
			else
			{
				if(kAudioSource3D == null)
					return false;

				kAudioSource3D.loop = _bLoop;
				kAudioSource3D.volume = _fVolume;
				kAudioSource3D.Play();

				kPlayableOwner.OnNotify_PlaySound(this, kAudioSource3D);
			}

			return true;
		}
	};
	
	public int						iReserveAmbientSlots = 2;
	[HideInInspector]
	public List<AudioSource>		ltAmbientSources = new List<AudioSource>();
	
	[HideInInspector]
	public List<SoundSource>		ltSoundSources = new List<SoundSource>();
	
	/// <summary>
	/// Runs from Awake and iterates over a copy of the list; Attach results are ignored, so a solid
	/// entry with a null kSolidTrans or no clip stays listed without a usable source.
	/// </summary>
	public virtual void Initialize()
	{
		// Spawn reserved ambient slots
		foreach(SoundSource kSoundSource in ltSoundSources.ToArray())
		{
			if(kSoundSource == null)
				continue;

			if(kSoundSource.enSoundType == SoundSource.SoundType.Type_Solid)
			{
				if(kSoundSource.bPlayOnGround == true)
				{
					kSoundSource.Attach3DSoundToScene(kSoundSource.vSolidLocation);
				}
				else
				{
					kSoundSource.Attach3DSoundTo(kSoundSource.kSolidTrans, kSoundSource.vSolidLocation);
				}
			}
		}
	
		// Pre-creates iReserveAmbientSlots idle pooled sources; a value of 0 or less creates none,
		// and the pool then grows on demand.
		for(int i=0; i<iReserveAmbientSlots; ++i)
		{
			CreateAudioSource();
		}
	}

	public virtual bool AddAmbientSound(AudioClip kAudioClip, string strSoundKey, bool bBGM, bool bLoop, bool bPlayOnAwake, float fVolume = -1.0f)
	{
		if(kAudioClip == null)
			return false;

		// Re-adding a key replaces its first matching entry.
		int iRegisteredSoundIndex = ltSoundSources.FindIndex(delegate (SoundSource x) { return x.strSoundKey == strSoundKey; });
		if(iRegisteredSoundIndex >= 0)
			ltSoundSources.RemoveAt(iRegisteredSoundIndex);
				
		// Ambient!!
		ltSoundSources.Add(new SoundSource(this, strSoundKey, kAudioClip, bBGM, bLoop, bPlayOnAwake, fVolume));
		return true;
	}
	
	public virtual bool Add3DSound(AudioClip kAudioClip, string strSoundKey, Transform kTransform, Vector3 vOffset, bool bLoop, bool bPlayOnAwake, float fVolume = -1.0f)
	{	
		if(kAudioClip == null)
			return false;

		int iRegisteredSoundIndex = ltSoundSources.FindIndex(delegate (SoundSource x) { return x.strSoundKey == strSoundKey; });
		if(iRegisteredSoundIndex >= 0)
			ltSoundSources.RemoveAt(iRegisteredSoundIndex);

		// Attach Solid sound

		SoundSource kSoundSource = new SoundSource(this, strSoundKey, kAudioClip, false, bLoop, bPlayOnAwake, fVolume);
		
		// If attaching fails, the key's previous entry has already been removed and the new one is
		// not added.
		if(kSoundSource == null || kSoundSource.Attach3DSoundTo(kTransform, vOffset) == false)
			return false;

		ltSoundSources.Add(kSoundSource);
		return true;
	}
	
	public virtual bool Add3DSound(AudioClip kAudioClip, string strSoundKey, Vector3 vLocation, bool bLoop, bool bPlayOnAwake, float fVolume = -1.0f)
	{
		if(kAudioClip == null)
			return false;

		int iRegisteredSoundIndex = ltSoundSources.FindIndex(delegate (SoundSource x) { return x.strSoundKey == strSoundKey; });
		if(iRegisteredSoundIndex >= 0)
			ltSoundSources.RemoveAt(iRegisteredSoundIndex);
		
		SoundSource kSoundSource = new SoundSource(this, strSoundKey, kAudioClip, false, bLoop, bPlayOnAwake, fVolume);
		
		if(kSoundSource == null || kSoundSource.Attach3DSoundToScene(vLocation) == false)
			return false;

		ltSoundSources.Add(kSoundSource);
		return true;
	}
	
	/// <summary>
	/// Each PlaySound overload plays the first entry with the key and returns false when none
	/// matches; only the overloads without a volume argument apply the negative-volume fall-back.
	/// </summary>
	public virtual bool PlaySound(string strSoundKey)
	{
		SoundSource kSoundSource = ltSoundSources.Find(delegate (SoundSource x) { return x.strSoundKey == strSoundKey; });
		if(kSoundSource == null)
			return false;
		
		return kSoundSource.PlaySound();
	}

	public virtual bool PlaySound(string strSoundKey, float fVolume)
	{
		SoundSource kSoundSource = ltSoundSources.Find(delegate (SoundSource x) { return x.strSoundKey == strSoundKey; });
		if(kSoundSource == null)
			return false;
		
		return kSoundSource.PlaySound(kSoundSource.bLoop, fVolume);
	}

	public virtual bool PlaySound(string strSoundKey, bool bLoop)
	{
		SoundSource kSoundSource = ltSoundSources.Find(delegate (SoundSource x) { return x.strSoundKey == strSoundKey; });
		if(kSoundSource == null)
			return false;

		// A negative stored fVolume falls back to the SoundManager volume.
		return kSoundSource.PlaySound(bLoop, (kSoundSource.fVolume < 0.0f) ? SoundManager.instance.fVolume : kSoundSource.fVolume);
	}

	public virtual bool PlaySound(string strSoundKey, bool bLoop, float fVolume)
	{
		SoundSource kSoundSource = ltSoundSources.Find(delegate (SoundSource x) { return x.strSoundKey == strSoundKey; });
		if(kSoundSource == null)
			return false;

		return kSoundSource.PlaySound(bLoop, fVolume);
	}

	public virtual bool StopSound(string strSoundKey, bool bImmediate = false)
	{
		SoundSource kSoundSource = ltSoundSources.Find(delegate (SoundSource x) { return x.strSoundKey == strSoundKey; });

		if(kSoundSource != null)
		{
			if(kSoundSource.enSoundType == SoundSource.SoundType.Type_Solid)
			{
				if(kSoundSource.kAudioSource3D != null)
					kSoundSource.kAudioSource3D.Stop();
			}
			else if(kSoundSource.enSoundType == SoundSource.SoundType.Type_Ambient)
			{
				// Ambient entries have no stored source, so every playing pooled source with the
				// same clip is stopped, including ones started by other keys that share that clip.
				List<AudioSource> ltRegiseredAmbientSources = ltAmbientSources.FindAll(delegate (AudioSource x) { return x.clip == kSoundSource.kAudioClip && x.isPlaying == true; });
				if(ltRegiseredAmbientSources != null)
				{
					foreach(AudioSource kAudioSource in ltRegiseredAmbientSources.ToArray())
					{
						// Fade Sound가 뮤트 이며 아직 현재 재생중이라면 Stoping!
						if(kSoundSource.bBGM == true && bImmediate == false)
							OnNotify_StopSound(kSoundSource, kAudioSource);
						else
							kAudioSource.Stop();
					}
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Passes bImmediate to StopSound for each entry while iterating over a copy of the list.
	/// </summary>
	public virtual void StopAllSounds(bool bImmediate = false)
	{
		foreach(SoundSource kSoundSource in ltSoundSources.ToArray())
		{
			if(kSoundSource == null)
				continue;

			StopSound(kSoundSource.strSoundKey, bImmediate);
		}
	}

	public virtual bool ContainSoundKey(string strSoundKey)
	{
		return (ltSoundSources.Find(delegate (SoundSource x) { return x.strSoundKey == strSoundKey; }) == null) ? false : true;
	}
	
	public virtual AudioSource FindPlayableSourceFromPool()
	{	
		// A source counts as idle when it is not playing; when every pooled source is busy, the
		// pool grows by one, permanently.
		AudioSource kReadySource = ltAmbientSources.Find(x => !(x.isPlaying));
		if(kReadySource == null)
			kReadySource = CreateAudioSource();
		return kReadySource;
	}
	
	public virtual AudioSource CreateAudioSource()
	{
		// Each pooled source is another AudioSource component on this same GameObject, reset to
		// non-looping, volume 1 and stopped before it joins ltAmbientSources.
		AudioSource kNewSource = gameObject.AddComponent("AudioSource") as AudioSource;
		kNewSource.loop = false;
		kNewSource.playOnAwake = false;
		kNewSource.volume = 1.0f;
		kNewSource.Stop();
		ltAmbientSources.Add(kNewSource);

		return kNewSource;
	}

	public virtual void OnNotify_PlaySound(SoundSource kSoundSource, AudioSource kAudioSource)
	{
		SoundManager kSoundManager = SoundManager.instance;
		if(kSoundManager != null)
			kSoundManager.OnNotify_PlaySound(this, kSoundSource, kAudioSource);
	}

	public virtual void OnNotify_StopSound(SoundSource kSoundSource, AudioSource kAudioSource)
	{
		SoundManager kSoundManager = SoundManager.instance;
		if(kSoundManager != null)
			kSoundManager.OnNotify_StopSound(this, kSoundSource, kAudioSource);
	}
	
	// Use this for initialization
	public virtual void Awake()
	{
		Initialize();
	}
	
	public virtual void Start()
	{
		// Register game object in sound queue
		SoundManager kSoundManager = SoundManager.instance;
		if(kSoundManager != null)
			kSoundManager.RegisterSound(gameObject, this);

		// Play booted sounds
		List<SoundSource> ltPlayOnAwakeSounds = ltSoundSources.FindAll(x => x.bPlayOnAwake == true);
		foreach(SoundSource kSoundSource in ltPlayOnAwakeSounds.ToArray())
		{
			if(kSoundSource == null || kSoundSource.bPlayOnAwake == false)
				continue;
			
			kSoundSource.PlaySound();

			// BGM을 틀면 음소거 용 Call을 달아줌.
			if(kSoundSource.bBGM == true)
			{
				// The mute state is only applied when SoundManager.instance exists. When
				// bMuteBGMSound is set, the mute state is applied again after the BGM begins.
				if(kSoundManager != null && kSoundManager.kBGMFadeControl.bMuteBGMSound)
					kSoundManager.kBGMFadeControl.SetMuteStatus(true);
			}
		}
	}
}
