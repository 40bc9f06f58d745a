/*
 * Adds enum-keyed sound sources to PlayableSound, each holding a list of clips. OnPlaySound and
 * OnPlayRandomSound first let ExceptInValidLocalizeSound filter out selection voices. They then
 * turn the enum value into its name, find the source whose strSoundKey equals that name, and play
 * clip 0 or a random clip. A source plays ambient sounds on an AudioSource taken from the owner's
 * pool and other sounds on its own kAudioSource3D, and reports either one to the owner.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDPlayableSound : PlayableSound
{
    public List<LDSoundSource> ltLDSoundSources = new List<LDSoundSource>();

    /// <summary>
    /// Member names are the lookup strings matched against strSoundKey and parsed back in the
    /// LDSoundSource constructor, so renaming one breaks matching with existing keys.
    /// </summary>
    public enum SoundKeyType
    {
        SndKey_NormalAttack = 0,
        SndKey_Run,
        SndKey_Die,
        SndKey_Damage,
        SndKey_Cast_01,
        SndKey_Cast_02,
        SndKey_Skill_01,
        SndKey_Skill_02,
        SndKey_Skill_03,
        SndKey_Skill_04,
        SndKey_Skill_05,
        SndKey_Skill_06,
        SndKey_Direction_01,
        SndKey_Direction_02,
        SndKey_Direction_03,
        SndKey_Direction_04,
        SndKey_Direction_05,
        SndKey_Direction_06,
        SndKey_Direction_07,
        SndKey_Direction_08,
        SndKey_Direction_09,
        SndKey_Direction_10,

        SndKey_SelectionVoice_01,
        SndKey_SelectionVoice_02,
        SndKey_SelectionVoice_03,

        SndKey_Selection_01,
        SndKey_Selection_02,
        SndKey_Selection_03,

        SndKey_SkillVoice_01,
        SndKey_SkillVoice_02,
        SndKey_SkillVoice_03,
        SndKey_None,
    };

    [System.Serializable]
    public class LDSoundSource : SoundSource
    {
        public SoundKeyType enSoundKey;
        public List<AudioClip> ltAudioClips = new List<AudioClip>();

        public LDSoundSource(PlayableSound _kPlayableOwner, string _strSoundKey, AudioClip _kAudioClip, bool _bBGM, bool _bLoop, bool _bPlayOnAwake, float _fVolume = -1) : base(_kPlayableOwner, _strSoundKey, _kAudioClip, _bBGM, _bLoop, _bPlayOnAwake, _fVolume)
        {
            enSoundKey = EnumUtility.GetEnumTypeByName<SoundKeyType>(_strSoundKey);
        }

        public virtual bool PlaySound(bool _bLoop, float _fVolume, int iClipIndex)
        {
            // A clip index beyond the list fails before any audio source is touched, and an empty
            // list fails every call.
            if (ltAudioClips.Count <= iClipIndex) return false;

            if (enSoundType == SoundType.Type_Ambient)
            {
                // Ambient sounds take a free pooled source, load the clip and default attributes
                // into it, then override loop and volume with the arguments.
                AudioSource kPlayableSource = kPlayableOwner.FindPlayableSourceFromPool();
                if (kPlayableSource == null || InitAudioAttributes(kPlayableSource, iClipIndex) == false)
                    return false;

                kPlayableSource.loop = _bLoop;
                kPlayableSource.volume = _fVolume;
                kPlayableSource.Play();
                kPlayableOwner.OnNotify_PlaySound(this, kPlayableSource);
            }
            else
            {
                // Other types play whatever clip kAudioSource3D already holds; iClipIndex only
                // takes part through the bound check above.
                if (kAudioSource3D == null) return false;
                kAudioSource3D.loop = _bLoop;
                kAudioSource3D.volume = _fVolume;
                kAudioSource3D.Play();
                
                kPlayableOwner.OnNotify_PlaySound(this, kAudioSource3D);
            }
            return true;
        }
        public virtual bool PlaySound(int iClipIndex)
        {
            // A negative fVolume means the SoundManager's global volume is used instead.
            return PlaySound(this.bLoop, fVolume < 0 ? Singleton<SoundManager>.instance.fVolume : fVolume, iClipIndex);
        }

        public virtual bool InitAudioAttributes(AudioSource kAudioSource, int iClipIndex)
        {
            // Returns true even when the index is out of range and leaves the clip unchanged;
            // PlaySound checks the range first.
            if (ltAudioClips.Count > iClipIndex)
            {
                kAudioSource.clip = ltAudioClips[iClipIndex];
                kAudioSource.loop = bLoop;
                kAudioSource.volume = fVolume;
                kAudioSource.playOnAwake = bPlayOnAwake;
            }
            return true;
        }
    }

    public void OnPlaySound(SoundKeyType enSoundKey)
    {
        if (ExceptInValidLocalizeSound(enSoundKey)) return;

        string strSoundKey = EnumUtility.GetEnumNameByType<SoundKeyType>(enSoundKey);
        LDSoundSource findLDSource = ltLDSoundSources.Find(x => x.strSoundKey == strSoundKey);
        if (findLDSource != null) findLDSource.PlaySound(0);
    }

    public void OnPlayRandomSound(SoundKeyType enSoundKey)
    {
        if (ExceptInValidLocalizeSound(enSoundKey)) return;

        string strSoundKey = EnumUtility.GetEnumNameByType<SoundKeyType>(enSoundKey);
        LDSoundSource findLDSource = ltLDSoundSources.Find(x => x.strSoundKey == strSoundKey);
        // Random.Range with ints excludes the maximum, giving 0 to Count - 1; with no clips it
        // returns 0, and PlaySound fails on the bound check.
        if (findLDSource != null) findLDSource.PlaySound(Random.Range(0, findLDSource.ltAudioClips.Count));
    }

    /// <summary>
    /// Selection voices play only when the current language is Korean; in every other language
    /// they are skipped.
    /// </summary>
    public bool ExceptInValidLocalizeSound(SoundKeyType enSoundKey)
    { 
        if(Singleton<GameManager>.instance.CurLanguageType != LANGUAGE_TYPE.KOR)
        {
            if (enSoundKey == SoundKeyType.SndKey_SelectionVoice_01 || 
                enSoundKey == SoundKeyType.SndKey_SelectionVoice_02 || 
                enSoundKey == SoundKeyType.SndKey_SelectionVoice_03)
                return true;
        }

        return false;
    }
}
