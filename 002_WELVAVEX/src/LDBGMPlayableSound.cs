/*
 * Background-music sound component whose sources each hold a list of clips chosen by index and are
 * keyed by the SoundKeyType enum. OnPlaySound turns an enum value into its name, finds the first
 * source with that key and plays its first clip. Playback goes through either a pooled AudioSource
 * or the source's 3D AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDBGMPlayableSound : PlayableSound
{
	public enum SoundKeyType
	{
		SndKey_Default = 0,
		SndKey_Kor,
		SndKey_None
	};
	
	[System.Serializable]
	public class LDBGMSoundSource : PlayableSound.SoundSource
	{
		public SoundKeyType enSoundKey;
		public List<AudioClip> ltAudioClips = new List<AudioClip>();

		public LDBGMSoundSource(PlayableSound _kPlayableOwner, string _strSoundKey, AudioClip _kAudioClip, bool _bBGM, bool _bLoop, bool _bPlayOnAwake, float _fVolume = -1f)
							: base(_kPlayableOwner, _strSoundKey, _kAudioClip, _bBGM, _bLoop, _bPlayOnAwake, _fVolume)
		{
			// The enum value is derived from the sound key's name, so key strings are expected to
			// match SoundKeyType member names.
			enSoundKey = EnumUtility.GetEnumTypeByName<SoundKeyType>(_strSoundKey);
		}

		public virtual bool PlaySound(bool _bLoop, float _fVolume, int iClipIndex)
		{
			// An index at or beyond the clip count returns false before any source is touched.
			if(ltAudioClips.Count <= iClipIndex)
				return false;

			if (enSoundType == SoundType.Type_Ambient)
			{
				AudioSource kAudioSource = kPlayableOwner.FindPlayableSourceFromPool();
				if (kAudioSource == null || InitAudioAttributes(kAudioSource, iClipIndex) == false)
					return false;
				kAudioSource.loop = _bLoop;
				kAudioSource.volume = _fVolume;
				kAudioSource.Play();
				kPlayableOwner.OnNotify_PlaySound(this, kAudioSource);
			}
			else
			{
				// The non-ambient path only range-checks the index; the clip on the 3D source is
				// not replaced from ltAudioClips here.
				if (kAudioSource3D == null)
					return false;
				kAudioSource3D.loop = _bLoop;
				kAudioSource3D.volume = _fVolume;
				kAudioSource3D.Play();
				kPlayableOwner.OnNotify_PlaySound(this, kAudioSource3D);
			}
			return true;
		}
	
		public virtual bool PlaySound(int iClipIndex)
		{
			// A negative fVolume, the constructor default of -1, means the SoundManager's global
			// volume is used instead.
			return PlaySound(bLoop, (fVolume < 0f)? Singleton<SoundManager>.instance.fVolume : fVolume, iClipIndex);
		}
		
		public virtual bool InitAudioAttributes(AudioSource kAudioSource, int iClipIndex)
		{
			if(ltAudioClips.Count > iClipIndex)
			{
				kAudioSource.clip = ltAudioClips[iClipIndex];
				kAudioSource.loop = bLoop;
				kAudioSource.volume = fVolume;
				kAudioSource.playOnAwake = bPlayOnAwake;
			}
			
			// Returns true even when the index is out of range and nothing was assigned.
			return true;
		}
	}

	public List<LDBGMSoundSource> ltLDSoundSources = new List<LDBGMSoundSource>();

	public void OnPlaySound(SoundKeyType enSoundKey)
	{
		string strSoundKey = EnumUtility.GetEnumNameByType<SoundKeyType>(enSoundKey);
		// Only the first source whose key matches is played, always at clip index 0.
		LDBGMSoundSource kLDSoundSource = ltLDSoundSources.Find(x => x.strSoundKey == strSoundKey);
		if (kLDSoundSource != null)
			kLDSoundSource.PlaySound(0);
	}

	/// <summary>
	/// Empty override, so the base Start does not run for this component.
	/// </summary>
	public override void Start(){}
}
