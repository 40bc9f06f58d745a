/*
 * Extends the base pawn with animation, material and input handling for a character. Awake caches
 * the effect locator and sound components, finds the skeleton root and applies the first clip of
 * each configured override entry; the first clip replacement wraps the animator's controller in an
 * AnimatorOverrideController. The animation state handlers registered by OnInitAnimStateHandlers
 * all go through NormalizeAnimation, which sets the requested state's animator bool and clears the
 * others. Damage flashes and alpha fades write to per-renderer material instances, and a
 * dictionary keeps the original brightness so that a later call or OnDisable can restore it. Input
 * events go to the OnClick and OnDrag callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// =====================================================================
/// 내    용    : LDPawn(앞에 LD를 붙인 이유는 기존 유니티 네임스페이스와 이름 충돌 방지를 위해)
/// =====================================================================
/// </summary>
public class LDPawn : Pawn, IInputObject 
{
    /// <summary>
    /// 애니메이션 이벤트 노티파이.
    /// </summary>
    public enum AnimNotify
    {
        /// <summary>
        /// OnAnimNotify turns these member names into strings with GetEnumNameByType and passes
        /// them to OnAnimationEvent, so renaming a member changes the event string that listeners
        /// receive.
        /// </summary>
        Notify_Attack,                  // 공격할경우.
        Notify_ContinuousAttack,        // 연결 공격.
        Notify_SkillEffect,             // 스킬 이펙트.
        Notify_SkillTargetEffect,       // 스킬 타겟이펙트.
    }

    /// <summary>
    /// UI 애니메이션 이벤트 노티파이.
    /// </summary>
    public enum AnimUINotify
    {
        /// <summary>
        /// Like AnimNotify, the member name is sent as a string, here to
        /// UITransitionor.NotifyUIEvent.
        /// </summary>
        Notify_WhiteOut,
    }

    /// <summary>
    /// 카메라 연출 클립 타입.
    /// </summary>
    public enum CameraClipType
    {
        /// <summary>
        /// Used only as the tag on each CameraClipInfo entry.
        /// </summary>
        Camera_Clip_0,
        Camera_Clip_1,
        Camera_Clip_2,
        Camera_Clip_3,
        Camera_Clip_4,
    }

    /// <summary>
    /// 드래그 이벤트 델리게이트.
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="deltaMove">Delta move.</param>
    public delegate void _OnDrag( GameObject go, Vector2 deltaMove);

    /// <summary>
    /// Ties one animation state to a list of replacement clips; Awake applies index 0, and the int
    /// overload of ReplaceOverrideClip picks any other index.
    /// </summary>
    [Serializable]
    public class OverrideClipInfo
    {
        public bool bShowGroup;
        /// <summary>
        /// Lookups use the first entry whose state matches, so a second entry for the same state is
        /// never reached.
        /// </summary>
        public LDControlState.AnimationState enAnimationState = LDControlState.AnimationState.State_Attack;
        public List<AnimationClip> ltOverrideClips = new List<AnimationClip>();
    }

    [Serializable]
    public class CameraClipInfo
    {
        public bool bShowGroup;
        public CameraClipType enClipType;
        public AnimationClip kCameraClip;
    }

    /// <summary>
    /// Searched by state with List.Find in OnInitOverrideAnimations, GetOverrideClipInfo and
    /// GetOverrideClipLength; OnDestroy clears it and sets it to null.
    /// </summary>
    [HideInInspector]
    public List<OverrideClipInfo> ltOverrideClipInfos = new List<OverrideClipInfo>();

    [HideInInspector]
    public List<CameraClipInfo> ltCameraClipInfos = new List<CameraClipInfo>();

    /// <summary>
    /// Filled from components on the same GameObject in Awake; either can be null, and every use
    /// checks for that first.
    /// </summary>
    [HideInInspector] public LDEFXLocaleChunk kLocaleChunk;
    [HideInInspector] public LDPlayableSound kPlayableSound;

    /// <summary>
    /// Null until the first ReplaceOverrideClip call creates it; OnDestroy nulls its clip slots and
    /// drops the reference.
    /// </summary>
    [HideInInspector] public AnimatorOverrideController kOverrideController;   // 오버라이드 컨트롤러.

    [System.NonSerialized]
    [HideInInspector] public float fDebug_RenderBound;  // 캐넌 카메라 디버깅 정보.

    /// <summary>
    /// Set in Awake from CharacterGenerator.FindBipRoot; GetRoot falls back to this pawn's own
    /// transform while it is null.
    /// </summary>
    private Transform BipRoot;  // 본(뼈대).
    
    /// <summary>
    /// 셰이더의 밝기값를위해 사용하는 딕셔너리.
    /// </summary>
    [HideInInspector] private Dictionary<Material, float> dicMatBrightness = new Dictionary<Material, float>();

    /// <summary>
    /// True while Coroutine_DamageEffect is between darkening and restoring the materials, so
    /// ApplyDamageEffect does not start a second one and OnDisable knows there is brightness to
    /// restore.
    /// </summary>
    [HideInInspector] private bool bMutexDamageEffect;  // 대미지 이펙트가 구동중인경우(동시에 실행될수없음).
    /// <summary>
    /// Invoked at the end of OnEnable, OnDisable and OnDestroy respectively, after the base class
    /// and cleanup work has run.
    /// </summary>
    [HideInInspector] public Action OnNotify_Enable;
    [HideInInspector] public Action OnNotify_Disable;
    [HideInInspector] public Action OnNotify_Destroy;
    
    public bool bAttack;

    private NavMeshAgent navMeshAgent;

    public Action<GameObject> OnClick;
    public _OnDrag OnDrag;

    /// <summary>
    /// Null whenever the controller is not an LDPlayerController, because of the as cast.
    /// </summary>
    public LDPlayerController kLDPlayerController
    {
        get
        {
            return (kController as LDPlayerController);
        }
    }

    /// <summary>
    /// Fade state written by SetAlpha and read by Update; TargetAlpha at -1 means no fade is
    /// running.
    /// </summary>
    private float SourceAlpha;
    private float TargetAlpha = -1;
    private float AlphaAnimationStartTime;
    private float AlphaAnimationTime;

    /// <summary>
    /// Picked up by SetAlpha so that Update can move the shadow's lightness along with the fade.
    /// </summary>
    private LDProjectionShadow kProjectionShadow;

    /// <summary>
    /// Get Skeleton Root Transform.
    /// </summary>
    /// <returns>The root.</returns>
    public Transform GetRoot()
    {
        if (BipRoot == null)
        {
            return GetTransform();      // 컴포넌트가 속해있는 Transform(this).
        }

        return BipRoot;
    }

    /// <summary>
    /// Get LDPawn NavMeshAgent Component.
    /// </summary>
    /// <returns>The nav mesh agent.</returns>
    public NavMeshAgent GetNavMeshAgent()
    {
        // Looks the component up once and caches it; a missing component leaves the cache null, so
        // the lookup is repeated on the next call.
        if ( navMeshAgent == null )
        {
            if ( gameObject != null )
            {
                navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
            }
        }

        return navMeshAgent;
    }

    /// <summary>
    /// Raises the possessed event.
    /// </summary>
    /// <param name="kPossessedBy">Possessed by.</param>
    public override void OnPossessed(Controller kPossessedBy)
    {
        base.OnPossessed(kPossessedBy);
        // Only pawns whose stat TeamNumber is 1 listen for level-up events; this line expects a
        // player controller with stats to be attached.
        if (kLDPlayerController.GetLDPawnStat().TeamNumber == 1)
        {
            EventListener.RegistEvent(PawnLevelUp);
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
	public override void OnDestroy()
	{
        // Lets the player controller finish its death handling before the pawn's data is torn
        // down.
        if (kLDPlayerController != null)
        {
            kLDPlayerController.DieEnd();
        }
       
        // Removed unconditionally, matching the conditional registration in OnPossessed.
        EventListener.RemoveEvent(PawnLevelUp);

        // Nulls each clip slot of the override controller before dropping it.
        if (kOverrideController != null)
        {
            if (kOverrideController.clips != null)
            {
                for (int i = 0; i < kOverrideController.clips.Length; ++i)
                {
                    kOverrideController.clips[i] = null;
                } 
            } 
            kOverrideController = null;
        }
        if (ltOverrideClipInfos != null)
        {
            ltOverrideClipInfos.Clear();
        }
        ltOverrideClipInfos = null;

        if (OnNotify_Destroy != null)
            OnNotify_Destroy();
	}

    /// <summary>
    /// 위치정보 갱신시(매프레임 주기적으로 호출됨.)...
    /// </summary>
    public override void Update()
    {
        base.Update();
        // Runs only while a fade started by SetAlpha is pending.
        if (TargetAlpha != -1)
        {
            if (Time.time - AlphaAnimationStartTime < AlphaAnimationTime)
            {
                // Example: SetAlpha(0, 1, 2) called at time 10 gives, at time 11, Lerp(0, 1, 0.5)
                // = 0.5, so the materials get alpha 0.5 and the shadow lightness becomes 1 - 0.5 =
                // 0.5.
                float alpha = Mathf.Lerp(SourceAlpha, TargetAlpha, (Time.time - AlphaAnimationStartTime) / AlphaAnimationTime);
                SetMaterialAlpha(alpha);

                if (kProjectionShadow != null)
                {
                    // Fully opaque uses a fixed shadow lightness of 0.25 instead of 1 - alpha,
                    // which would be 0.
                    if (alpha == 1)
                    {
                        kProjectionShadow.fLightness = 0.25f;
                    }
                    else
                    {
                        kProjectionShadow.fLightness = 1 - alpha;
                    }
                }
            }
            else
            {
                // Once the fade time has passed, the exact target is applied so the result does
                // not depend on frame timing; with the example above, from time 12 the alpha is 1
                // and the lightness 0.25.
                SetMaterialAlpha(TargetAlpha);

                if (kProjectionShadow != null)
                {
                    if (TargetAlpha == 1)
                    {
                        kProjectionShadow.fLightness = 0.25f;
                    }
                    else
                    {
                        kProjectionShadow.fLightness = 1 - TargetAlpha;
                    }
                }

                // Marks the fade as finished so later frames skip this block until SetAlpha is
                // called again.
                TargetAlpha = -1;
            }
        }
    }

    /// <summary>
    /// 깨어났을때 한번만 호출됨(구독해서 사용함).
    /// </summary>
	public override void Awake()
	{
        base.Awake();
        kLocaleChunk = GetComponent<LDEFXLocaleChunk>();
        kPlayableSound = GetComponent<LDPlayableSound>();

        // The skeleton root has to be known before anything calls GetRoot.
        this.BipRoot = CharacterGenerator.FindBipRoot(GetTransform());
        // Applies the first clip of each configured override entry; this needs kAnimator to be
        // ready, since ReplaceOverrideClip uses it.
        OnInitOverrideAnimations();
	}

    public override void OnEnable()
    {
        base.OnEnable();
        if (OnNotify_Enable != null)
            OnNotify_Enable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // If the damage effect was running, the original brightness saved in dicMatBrightness is
        // written back and the flag cleared, so the next ApplyDamageEffect starts from normal
        // materials.
        if (bMutexDamageEffect)
        {
            foreach (KeyValuePair<Material, float> kPair in dicMatBrightness)
            {
                if (kPair.Key != null)
                {
                    kPair.Key.SetFloat("_Brightness", kPair.Value);
                }
            }
            dicMatBrightness.Clear();
            bMutexDamageEffect = false;
        }
        if(OnNotify_Disable != null)
            OnNotify_Disable();
    }

    /// <summary>
    /// 애니메이션 상태 핸들러 등록.
    /// </summary>
    public override void OnInitAnimStateHandlers()
    {
        // Every handler is registered on layer 0 under the state's string name; all of them go
        // through NormalizeAnimation.
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Idle), OnAnimState_Idle);
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Run), OnAnimState_Run);
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Damage), OnAnimState_Damage);
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Stun), OnAnimState_Stun);
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Attack), OnAnimState_Attack);
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_SkillCast), OnAnimState_SkillCast);
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_SkillAction), OnAnimState_SkillAction);
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Die), OnAnimState_Die);
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Direction), OnAnimState_Direction);
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Selection), OnAnimState_Selection);
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Ceremony), OnAnimState_Ceremony);
    }

    /// <summary>
    /// Initialize Additional Override Animations.
    /// </summary>
    public void OnInitOverrideAnimations()
    {
        OverrideClipInfo kOverrideClipInfo;
        // Walks every AnimationState value and applies index 0 of the matching override entry;
        // states without an entry are skipped. Because index 0 is read directly, a matching entry
        // needs at least one clip.
        for (int i = 0; i < EnumUtility.GetEnumCount<LDControlState.AnimationState>(); ++i)
        {
            LDControlState.AnimationState enAnimationState = EnumUtility.GetEnumTypeByIndex<LDControlState.AnimationState> (i);
            kOverrideClipInfo = ltOverrideClipInfos.Find(x => { return x.enAnimationState == enAnimationState; });
            if (kOverrideClipInfo == null)
            {
                continue;
            }

            ReplaceOverrideClip (enAnimationState, kOverrideClipInfo.ltOverrideClips[0]);
            kOverrideClipInfo = null;
        }
    }

    /// <summary>
    /// FindOverrideClipInfo and ReplaceOverrideClip(Index 선택)
    /// </summary>
    /// <param name="enAnimationState">En animation state.</param>
    /// <param name="iClipIndex">Clip list index.</param>
    public void ReplaceOverrideClip(LDControlState.AnimationState enAnimationState, int iClipIndex)
    {
        OverrideClipInfo kOverrideClipInfo = GetOverrideClipInfo (enAnimationState);
        // An index equal to or beyond the clip count leaves the current clip in place.
        if ( ( kOverrideClipInfo == null ) || ( kOverrideClipInfo != null && kOverrideClipInfo.ltOverrideClips.Count <= iClipIndex ) )
        {
            return;
        }

        ReplaceOverrideClip (enAnimationState, kOverrideClipInfo.ltOverrideClips[iClipIndex]);
    }

    /// <summary>
    /// 애니메이션 클립 교체하는 함수.
    /// </summary>
    public void ReplaceOverrideClip(LDControlState.AnimationState enAnimationState, AnimationClip kAnimationClip)
    {
        // The first replacement creates an override controller that wraps the animator's current
        // controller and puts it on the animator, so later calls only swap clips.
        if (kOverrideController == null)
        {
            kOverrideController = new AnimatorOverrideController();
            kOverrideController.name = "CustomOverrideController";
            kOverrideController.runtimeAnimatorController = kAnimator.runtimeAnimatorController;
            kAnimator.runtimeAnimatorController = kOverrideController;
        }

        // The clip slot is addressed by the clip name that LDControlState derives from the state.
        kOverrideController[LDControlState.ConvAnimClipNameByAnimState(enAnimationState)] = kAnimationClip;
        // A zero-length animator update makes the swapped clip take effect right away instead of
        // on the next frame.
        kAnimator.Update(0.0f);
    }

    /// <summary>
    /// 애니메이션 이벤트.
    /// </summary>
    /// <param name="enNotify">En notify.</param>
    public void OnAnimNotify(AnimNotify enNotify)
    {
        OnAnimationEvent(EnumUtility.GetEnumNameByType<LDPawn.AnimNotify>(enNotify));
    }

    /// <summary>
    /// UI 애니메이션 이벤트.
    /// </summary>
    /// <param name="enNotify">En notify.</param>
    public void OnAnimUINotify(AnimUINotify enNotify)
    {
        UITransitionor.NotifyUIEvent(EnumUtility.GetEnumNameByType<LDPawn.AnimUINotify>(enNotify));
    }

    // Get OverrideClipInfo
    public OverrideClipInfo GetOverrideClipInfo(LDControlState.AnimationState enAnimationState)
    {
        OverrideClipInfo kOverrideClipInfo = ltOverrideClipInfos.Find(x => { return x.enAnimationState == enAnimationState; });

        return kOverrideClipInfo;
    }

    // Get Override Clip Length.
    public float GetOverrideClipLength(LDControlState.AnimationState enAnimationState, int iClipIndex)
    {
        OverrideClipInfo kOverrideClipInfo = ltOverrideClipInfos.Find(x => { return x.enAnimationState == enAnimationState; });
        // Returns 0 for a missing entry or an out-of-range index, the same cases in which
        // ReplaceOverrideClip does nothing.
        if ( ( kOverrideClipInfo == null ) || ( kOverrideClipInfo != null && kOverrideClipInfo.ltOverrideClips.Count <= iClipIndex ) )
        {
            return 0.0f;
        }

        return kOverrideClipInfo.ltOverrideClips[iClipIndex].length;
    }

    /// <summary>
    /// LDEFXLocaleChunk가 ldpawn 오브젝트에 사용됨으로, 이펙트는 그 하위 자식에 붙도록 해줌.(이거 로컬 스페이스라는거
    /// 항상 유의하자.
    /// </summary>
    public virtual void EFXAttachToLocator(GameObject kEFXObject)
    {
        // Without a locale chunk the effect object is left where it is, unattached.
        if (kLocaleChunk != null)
        {
            kLocaleChunk.AttachToOwner(kEFXObject);
        }
    }

    /// <summary>
    /// Get Locator.
    /// </summary>
    /// <returns>The locator.</returns>
    /// <param name="enAttachSlot">En attach slot.</param>
    public virtual LDEFXLocator GetLocator(LDEFXAttachSlot enAttachSlot)
    {
        if ( kLocaleChunk == null )
        {
            return null;
        }

        return kLocaleChunk.FindLocator(enAttachSlot);
    }

    /// <summary>
    /// 공통적으로 적에게 대미지를 받은경우 사용하는 것.
    /// </summary>
    public virtual void ApplyDamageEffect(float fBrightness, float fBulletTime)
    {
        // Does nothing on an inactive object, since a coroutine cannot be started there.
        if ( gameObject.activeInHierarchy == false )
        {
            return;
        }

        // A hit during a running damage effect does not extend the darkening, but the damage sound
        // below still plays.
        if ( bMutexDamageEffect == false )
        {
            StartCoroutine( Coroutine_DamageEffect( fBrightness, fBulletTime ) );
        }

        if ( kPlayableSound != null )
        {
             kPlayableSound.OnPlayRandomSound( LDPlayableSound.SoundKeyType.SndKey_Damage );
        }
    }

    /// <summary>
    /// 대미지 입은경우 머터리얼의 명도 톤을 낮춰 어둡게 만듬.
    /// </summary>
    private System.Collections.IEnumerator Coroutine_DamageEffect(float fBrightness, float fBulletTime)
    {
        // The flag is set before darkening so that overlapping hits cannot start a second
        // coroutine.
        bMutexDamageEffect = true;
        SetMaterialBrightness( fBrightness );

        yield return new WaitForSeconds ( fBulletTime );
        // Calling with the default -1 restores every material recorded by the earlier call; the
        // Clear then drops any entries left over.
        SetMaterialBrightness();
        dicMatBrightness.Clear();

        bMutexDamageEffect = false;
    }

    public void SetMaterialValue(string strProperty, float fValue)
    {
        // Collects every SkinnedMeshRenderer under this object, including inactive ones, and
        // updates only materials that use one of the two named shaders and have the property.
        Renderer[] kSkinnedMeshRenders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (kSkinnedMeshRenders == null || kSkinnedMeshRenders.Length <= 0)
        {
            return;
        }

        foreach (Renderer kSkinnedMeshRenderer in kSkinnedMeshRenders)
        {
            for (int i = 0; i < kSkinnedMeshRenderer.sharedMaterials.Length; i++)
            {
                Material kMaterial = kSkinnedMeshRenderer.sharedMaterials[i];
                if (kMaterial == null)
                {
                    continue;
                }

                // 사용 머터리얼 셰이더별로 처리.
                if (kMaterial.shader.name == "Heart Of Dragon/Character/Surface_Common" || kMaterial.shader.name == "Heart Of Dragon/Character/Surface_Common_Low")
                {
                    // The shared material is used to check the shader, while the write goes to the
                    // renderer's own instance from materials, so other objects that share the
                    // material are unaffected.
                    Material kRealMaterial = kSkinnedMeshRenderer.materials[i];
                    if (kRealMaterial == null || (kRealMaterial != null && kRealMaterial.HasProperty(strProperty) == false))
                    {
                        continue;
                    }

                    kRealMaterial.SetFloat(strProperty, fValue);
                }
            }
        }
    }

    public void SetMaterialTexture(string strProperty, Texture kTexture)
    {
        Renderer[] kSkinnedMeshRenders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (kSkinnedMeshRenders == null || kSkinnedMeshRenders.Length <= 0)
        {
            return;
        }

        foreach (Renderer kSkinnedMeshRenderer in kSkinnedMeshRenders)
        {
            for (int i = 0; i < kSkinnedMeshRenderer.sharedMaterials.Length; i++)
            {
                Material kMaterial = kSkinnedMeshRenderer.sharedMaterials[i];
                if (kMaterial == null)
                {
                    continue;
                }

                if (kMaterial.shader.name == "Heart Of Dragon/Character/Surface_Common" || kMaterial.shader.name == "Heart Of Dragon/Character/Surface_Common_Low")
                {
                    Material kRealMaterial = kSkinnedMeshRenderer.materials[i];
                    if (kRealMaterial == null || (kRealMaterial != null && kRealMaterial.HasProperty(strProperty) == false))
                    {
                        continue;
                    }

                    kRealMaterial.SetTexture(strProperty, kTexture);
                }
            }
        }
    }

    public void SetMaterialAlpha(float fAlpha)
    {
        // Changes only the alpha of _TintColor and keeps its RGB; the value is clamped to 0..1.
        Renderer[] kSkinnedMeshRenders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (kSkinnedMeshRenders == null || kSkinnedMeshRenders.Length <= 0)
        {
            return;
        }

        foreach (Renderer kSkinnedMeshRenderer in kSkinnedMeshRenders)
        {
            for (int i = 0; i < kSkinnedMeshRenderer.sharedMaterials.Length; i++)
            {
                Material kMaterial = kSkinnedMeshRenderer.sharedMaterials[i];
                if (kMaterial == null)
                {
                    continue;
                }

                // 사용 머터리얼 셰이더별로 처리.
                if (kMaterial.shader.name == "Heart Of Dragon/Character/Surface_Common" || kMaterial.shader.name == "Heart Of Dragon/Character/Surface_Common_Low")
                {
                    Material kRealMaterial = kSkinnedMeshRenderer.materials[i];
                    if (kRealMaterial == null || (kRealMaterial != null && kRealMaterial.HasProperty("_TintColor") == false))
                    {
                        continue;
                    }

                    Color kColor = kRealMaterial.GetColor("_TintColor");
                    kColor.a = Mathf.Clamp01(fAlpha);
                    kRealMaterial.SetColor("_TintColor", kColor);
                }
            }
        }
        
    }

    /// <summary>
    /// 머티리얼의 명도값을 랜더러의 머티리얼에 셋팅함.
    /// </summary>
    /// <param name="fBrightness">F brightness.</param>
    public virtual void SetMaterialBrightness(float fBrightness = -1)
    {
        // Works as a toggle for each material: with fBrightness of 0 or more, a material not yet
        // recorded has its current _Brightness saved and replaced; a material already recorded
        // gets its saved value back and is removed, whatever fBrightness is.
        Renderer[] kSkinnedMeshRenders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (kSkinnedMeshRenders == null || kSkinnedMeshRenders.Length <= 0)
        {
            return;
        }

        foreach (Renderer kSkinnedMeshRenderer in kSkinnedMeshRenders)
        {
            for (int i = 0; i < kSkinnedMeshRenderer.sharedMaterials.Length; i++)
            {
                Material kMaterial = kSkinnedMeshRenderer.sharedMaterials[i];
                if (kMaterial == null)
                {
                    continue;
                }

                // 사용 머터리얼 셰이더별로 처리.
                if (kMaterial.shader.name == "Heart Of Dragon/Character/Surface_Common" || kMaterial.shader.name == "Heart Of Dragon/Character/Surface_Common_Low")
                {
                    Material kRealMaterial = kSkinnedMeshRenderer.materials[i];
                    if (kRealMaterial == null)
                    {
                        continue;
                    }

                    float fRealBrightness = kRealMaterial.GetFloat("_Brightness");
                    if (!dicMatBrightness.ContainsKey(kRealMaterial))
                    {
                        // A negative value, such as the default -1, never darkens a material; it
                        // only restores recorded ones.
                        if (fBrightness >= 0)       // 양수만 체크 (0.0~1.0)
                        {
                            dicMatBrightness.Add(kRealMaterial, fRealBrightness);
                            // Materials using the second of the two shaders get twice the value;
                            // for example 0.4 becomes 0.8 there and stays 0.4 on the first shader.
                            kRealMaterial.SetFloat("_Brightness", (kMaterial.shader.name != "Heart Of Dragon/Character/Surface_Common") ? (fBrightness * 2) : fBrightness);
                        }
                        
                    }
                    else
                    {
                        if (dicMatBrightness.TryGetValue(kRealMaterial, out fRealBrightness))
                        {
                            kRealMaterial.SetFloat("_Brightness", fRealBrightness);
                        }
                        dicMatBrightness.Remove(kRealMaterial);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 애니메이션을 재생함.
    /// </summary>
    /// <param name="enAnimationState">동작 상태.</param>
    /// <param name="iLayerIndex">레이어 인덱스.</param>
    public virtual void SetAnimationState(LDControlState.AnimationState enAnimationState, int iLayerIndex = 0)
    {
        // Converts the enum to its state name and plays it with no finish callback.
        SetAnimationState(iLayerIndex, LDControlState.ConvAnimStateToString(enAnimationState), null);
    }

    public override void SetAnimationState(int iLayerIndex, string strAnimStateName, Action<string> kFinishCallback = null)
    {
        if ( kController != null )
        {
            // An Idle request is ignored while the controller is in the stage-move or die state,
            // so those states keep their animation; any other request goes through.
            if(strAnimStateName == LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Idle))
            {
                if(kController.GetCurrentState() is LDControlState_StageMove || kController.GetCurrentState() is LDControlState_Die)
                {
                    return;
                }
            }
        }
        base.SetAnimationState(iLayerIndex, strAnimStateName, kFinishCallback);
    }

    /// <summary>
    /// 캐릭터 상태 Idle 애니메이션 핸들러.
    /// </summary>
    public override void OnAnimState_Idle(AnimatorStateInfo kCurrentStateInfo)
    {
        // Idle is the only state passed with blending on, so re-entering Idle never restarts it
        // through Play.
        this.NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Idle, true);
    }

    /// <summary>
    /// 캐릭터 상태 Run 애니메이션 핸들러.
    /// </summary>
    public override void OnAnimState_Run(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Run);
    }

    /// <summary>
    /// 캐릭터 상태 Damage 애니메이션 핸들러.
    /// </summary>
    public override void OnAnimState_Damage(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Damage);
    }

    /// <summary>
    /// 캐릭터 상태 Stun 애니메이션 핸들러.
    /// </summary>
    public override void OnAnimState_Stun(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Stun);
    }

    /// <summary>
    /// 캐릭터 상태 Attack 애니메이션 핸들러.
    /// </summary>
    public override void OnAnimState_Attack(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Attack);
    }

    /// <summary>
    /// 캐릭터 상태 SkillCast 애니메이션 핸들러.
    /// </summary>
    public virtual void OnAnimState_SkillCast(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_SkillCast);
    }

    /// <summary>
    /// 캐릭터 상태 SkillAction 애니메이션 핸들러.
    /// </summary>
    public virtual void OnAnimState_SkillAction(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_SkillAction);
    }

    /// <summary>
    /// 캐릭터 상태 Die 애니메이션 핸들러.
    /// </summary>
    public override void OnAnimState_Die(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Die);
    }

    /// <summary>
    /// 캐릭터 상태 Direction 애니메이션 핸들러.
    /// </summary>
    public override void OnAnimState_Direction(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Direction);
    }

    /// <summary>
    /// 캐릭터 상태 Selection 애니메이션 핸들러.
    /// </summary>
    public virtual void OnAnimState_Selection(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Selection);
    }

    /// <summary>
    /// 캐릭터 상태 연출 애니메이션 핸들러.
    /// </summary>
    public virtual void OnAnimState_Ceremony(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Ceremony);
    }

    /// <summary>
    /// 애니메이션 정규화하기 (req : param, return : void)
    /// </summary>
    public virtual void NormalizeAnimation(AnimatorStateInfo kCurrentStateInfo, LDControlState.AnimationState enRequestState, bool bBlendAnim = false, params LDControlState.AnimationState[] ArrIgnoreStates)
    {
        // With params, a call without ignore states passes an empty array, which gives an empty
        // list here.
        List<LDControlState.AnimationState> ltIgnores = null;
        if (ArrIgnoreStates != null)
        {
            ltIgnores = new List<LDControlState.AnimationState> (ArrIgnoreStates);
        }

        // Covers every AnimationState value: the requested one is set to true and every other one
        // is set to false unless it is on the ignore list.
        foreach (LDControlState.AnimationState enAnimState in EnumUtility.GetEnumTypesToArray<LDControlState.AnimationState>())
        {
            if (enRequestState == enAnimState)
            {
                if (bBlendAnim == false)
                {
                    // If the requested bool is already true, setting it again would not cause a
                    // transition, so the state is played directly to restart it; blended requests
                    // skip this restart.
                    if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(enRequestState)))
                    {
                        kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(enRequestState));
                    }
                }
                kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(enRequestState), true);
            }
            else
            {
                if (ltIgnores == null || (ltIgnores != null && ltIgnores.Exists(x => x == enAnimState) == false))
                {
                    kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(enAnimState), false);
                }
            }
        }
    }

    public void InputEvent(POINTER_INFO ptr)           // for IInputObject support
    {
        // A click and a drag can both be reported from the same input event.
        if (OnClick != null && ptr.evt == POINTER_INFO.INPUT_EVENT.CLICK)
        {
            OnClick(this.gameObject);
        }

        // A drag is forwarded only when the pointer delta has a magnitude of at least 1.
        if(OnDrag != null && ptr.mouseOrTouch.delta.magnitude >= 1)
        {
            OnDrag(gameObject, ptr.mouseOrTouch.delta);
        }
    }

    public void LongClick(bool Click)
    {
    }

    /// <summary>
    /// Starts a fade that Update carries out over fAnimationTime seconds from the current time; a
    /// new call replaces any running fade.
    /// </summary>
    public void SetAlpha(float fFromAlpha, float fToAlpha, float fAnimationTime)
    {
        AlphaAnimationStartTime = Time.time;
        AlphaAnimationTime = fAnimationTime;
        TargetAlpha = fToAlpha;
        SourceAlpha = fFromAlpha;
        if (GetComponent<LDProjectionShadow>() != null)
        {
            kProjectionShadow = GetComponent<LDProjectionShadow>();
        }
    }

    private void PawnLevelUp(object charGrp)
    {
        // charGrp is unboxed as an int; the effect plays only for the pawn whose stat GroupIdx
        // matches it.
        if ( ((int)charGrp) != kLDPlayerController.GetLDPawnStat().GroupIdx) { return; }

        // 레벨업
        GameObject kObject = (GameObject)LDResourceManager.LoadBundlePrefab("Effects/Sharing/eff_level_up");
        // The loaded prefab is passed to EFXAttachToLocator as returned by LoadBundlePrefab, with
        // no Instantiate call here.
        if ( kObject != null )
        {
            EFXAttachToLocator(kObject);
        }
    }
}
