/*
 * Drives an animated direction camera: Awake loads a template holding an Animator and a child
 * pivot, plus two keyed groups of clips. SetAnimation picks a clip, SetViewTarget places the
 * template at the target, and ReplaceOverrideClip puts the clip into a fixed override slot before
 * the fixed state is played. On each LateUpdate, AdjustViewBounds copies the pivot's world
 * position to the camera, mirrored on local X when the target pawn's team number is not 1. It then
 * eases the camera's rotation toward the target.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LDCameraAnimation : CameraBase
{
    public Animator kAnimator;
    public GameObject kCameraTemplate;

    public List<AnimationClip> ltCommonAnimClips;
    public List<AnimationClip> ltCommonAnimClipsCeremony;

    /// <summary>
    /// Set by SetViewTarget when the target carries an LDPawn; AdjustViewBounds reads its team to
    /// decide mirroring, and null means no mirroring.
    /// </summary>
    protected LDPawn kViewTargetPawn;


    /// <summary>
    /// Filled in Awake under the ceremony and direction keys and read by GetAnimationByIndex and
    /// GetSequencialDirectionClip, while SetAnimation by name searches ltCommonAnimClips instead.
    /// </summary>
    public Dictionary<string, List<AnimationClip>> dicCommonAnimClips = new Dictionary<string, List<AnimationClip>>();
    public string strCommonGroupDirectionKey = "Common_Directions";
    public string strCommonGroupCeremonyKey = "Common_Ceremonys";
    public string strAnimationState = "DefaultCameraAnim";
    public string strAnimationdefault = "direct_cam_default";
    public string strAnimationPivot = "MovingRoot";
    [HideInInspector]
    public AnimatorOverrideController kOverrideController;
    [HideInInspector]
    public Transform kCameraMovingPivot;


    /// <summary>
    /// Starts at -1 so the first pre-increment in GetSequencialDirectionClip yields index 0.
    /// </summary>
    protected int iSeqAnimationIndex = -1;

    protected override void Awake()
    {
        kCameraTemplate = LDResourceManager.LoadBundlePrefab("Effects/Sharing/common_direction_camera");

        if (kCameraTemplate != null)
        {
            kAnimator = kCameraTemplate.GetComponent<Animator>();
            // If the prefab fails to load, kAnimator and the pivot stay unset, and LateUpdate then
            // returns early because kCameraTemplate is null.
            kCameraMovingPivot = kCameraTemplate.transform.FindChild(strAnimationPivot);
        }

        // Both groups come from the same prefab under different keys; the List constructor throws
        // on a null array, so the prefab and both keys must resolve.
        dicCommonAnimClips.Add(strCommonGroupCeremonyKey, new List<AnimationClip>(LoadAnimationTemplate
            ("Effects/Sharing/common_direction_variations", strCommonGroupCeremonyKey)));
        dicCommonAnimClips.Add(strCommonGroupDirectionKey, new List<AnimationClip>(LoadAnimationTemplate
            ("Effects/Sharing/common_direction_variations", strCommonGroupDirectionKey)));
        
        camera.fieldOfView = 40f;
        ViewTargetPosOffset = new Vector3(0.65f, 0f, 0f);
    }

    /// <summary>
    /// Reads the ResourceSheet entry for the key and returns its AnimationClip objects, or null
    /// when the prefab or entry is missing; the loaded group object is destroyed either way.
    /// </summary>
    protected virtual AnimationClip[] LoadAnimationTemplate(string strPrefabName, string strResourceKey)
    {
        GameObject kCommonDirectionGroup = LDResourceManager.LoadBundlePrefab(strPrefabName);

        if (kCommonDirectionGroup != null)
        {
            ResourceSheet kCommonDirectionTemplate = kCommonDirectionGroup.GetComponent<ResourceSheet>();
            ResourceSheet.ResourceData rd = kCommonDirectionTemplate.GetResourceData(strResourceKey);

            GameObject.DestroyObject(kCommonDirectionGroup);
            if (rd != null)
            {
                return rd.GetResourceObjectsByTypeToArray<AnimationClip>();
            }
        }
        return null;
    }

    protected override void LateUpdate()
    {
        //마지막에 수행되는 LateUpdate함수.
        base.LateUpdate();

        //타겟이 없거나, ViewTarget이 없으면 작동하지 않는다.
        if (kCameraTemplate == null || ViewTarget == null)
            return;
        
        AdjustViewBounds();
    }

    public virtual void AdjustViewBounds()
    {
        //카메라 초기화.        
        bool bMirror = false;

        // Team 1 keeps the animated pivot as is; any other team number mirrors it.
        if (kViewTargetPawn != null)
            bMirror = kViewTargetPawn.kLDPlayerController.GetLDPawnStat().TeamNumber == 1 ? false : true;
        
        transform.position = kCameraMovingPivot.position;
        
        //미러링을 할 경우, 사용하는 Pivot을 일단 위치를 반대로 틀어
        //그 위치를 카메라 위치로 설정하고, 다시 원상복귀시킨다.
        if (bMirror == true)
        {
            // The pivot's local X is flipped only long enough to read a world position: for local
            // (2, 1, -5) the camera takes the world point of (-2, 1, -5), then the original value
            // is restored.
            Vector3 orgLocalPos = kCameraMovingPivot.localPosition;
            kCameraMovingPivot.localPosition = new Vector3(-kCameraMovingPivot.localPosition.x,
                kCameraMovingPivot.localPosition.y,
                kCameraMovingPivot.localPosition.z);

            transform.position = kCameraMovingPivot.position;
            kCameraMovingPivot.localPosition = orgLocalPos;
        }
        
        //목표 ViewPosition.
        Vector3 viewPos = ViewTarget.position + transform.TransformDirection(!bMirror ? ViewTargetPosOffset : -ViewTargetPosOffset);
        //방향 구하기.
        Vector3 dir = (viewPos - transform.position).normalized;

        // Quaternion.Slerp clamps its factor to 0..1: at 60 fps 12 * deltaTime is 0.2, closing a
        // fifth of the remaining angle per frame, and at 1/12 s per frame or slower it snaps.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir, Vector3.up), 12 * Time.deltaTime);
        //ViewTarget을 바라보는 회전 생성, 그 방향으로 회전 보간.
    }

    /// <summary>
    /// Returns null when the key is absent or the index is at or past the end; the index is
    /// expected to be non-negative.
    /// </summary>
    public virtual AnimationClip GetAnimationByIndex(string strAnimClipKey, int iAnimationIndex)
    {
        List<AnimationClip> ltClip = null;
        if (dicCommonAnimClips.TryGetValue(strAnimClipKey, out ltClip) == false)
            return null;

        if (ltClip.Count <= iAnimationIndex)
            return null;

        return ltClip[iAnimationIndex];
    }

    /// <summary>
    /// Cycles the direction group and wraps: with three clips successive calls return 0, 1, 2, 0.
    /// The group must hold at least one clip, since index 0 is read after wrapping.
    /// </summary>
    public AnimationClip GetSequencialDirectionClip()
    {
        List<AnimationClip> ltClip = null;
        if (dicCommonAnimClips.TryGetValue(strCommonGroupDirectionKey, out ltClip) == false)
            return null;
        
        ++iSeqAnimationIndex;
        if (iSeqAnimationIndex >= ltClip.Count)
            iSeqAnimationIndex = 0;

        return ltClip[iSeqAnimationIndex];
    }

    /// <summary>
    /// Strips spaces and compares names case-insensitively, so "Cam Default" finds a clip named
    /// "camdefault"; with no match it picks a random entry of ltCommonAnimClips, or returns when
    /// that list is empty.
    /// </summary>
    public virtual void SetAnimation(GameObject kViewTarget, string strAnimClipName)
    {
        if (string.IsNullOrEmpty(strAnimClipName))
            return;

        if (strAnimClipName.Contains(" "))
        {
            strAnimClipName = strAnimClipName.Replace(" ", string.Empty);
        }

        AnimationClip kAnimClip = ltCommonAnimClips.Find(x => (x.name.ToLower() == strAnimClipName.ToLower()));
        if(kAnimClip == null)
        {
            if (ltCommonAnimClips == null || ltCommonAnimClips.Count <= 0)
                return;
        }

        //클립이 없으면, 랜덤으로 추출!
        if (kAnimClip ==null)
            kAnimClip = ltCommonAnimClips[UnityEngine.Random.Range(0, ltCommonAnimClips.Count)];
        
        SetAnimation(kViewTarget, kAnimClip);
    }

    public virtual void SetAnimation(GameObject kViewTarget, AnimationClip kAnimationClips)
    {
        if (kAnimationClips == null)
            return;

        SetViewTarget(kViewTarget);

        if (ViewTarget != null && ((kAnimationClips != null) && (kAnimator != null)))
        {
            ReplaceOverrideClip(strAnimationdefault, kAnimationClips);

            kAnimator.Play(strAnimationState);

            //바로 트랜스폼 값을 대입하자.
            transform.position = kCameraMovingPivot.transform.position;
            // Snapping position and facing straight at the target gives the per-frame slerp in
            // AdjustViewBounds a start near its goal instead of the previous shot's rotation.
            transform.rotation = Quaternion.LookRotation((ViewTarget.transform.position - transform.position).normalized, Vector3.up);

            AdjustViewBounds();
        }
    }

    /// <summary>
    /// For a pawn the head locator becomes the look target, yet the template is placed at the
    /// pawn's root position and rotation; any other object places the template at its own
    /// transform.
    /// </summary>
    public virtual void SetViewTarget(GameObject kViewTarget)
    {
        ViewTarget = kViewTarget.transform;

        //LDPawn으로 형변환 시도.
        kViewTargetPawn = kViewTarget.GetComponent<LDPawn>();
        if (kViewTargetPawn != null)
        {
            //LDPawn이 존재하면, 거기에 있는 Head Locator를 얻어온다.
            ViewTarget = kViewTargetPawn.kLocaleChunk.FindLocator(LDEFXAttachSlot.Attach_Head).transform;
        }

        if (ViewTarget != null)
        {
            //카메라 템플릿 위치 설정
            kCameraTemplate.transform.position = ViewTarget.position;
            kCameraTemplate.transform.rotation = ViewTarget.rotation;

            if (kViewTargetPawn != null)
            {
                kCameraTemplate.transform.position = kViewTargetPawn.transform.position;
                kCameraTemplate.transform.rotation = kViewTargetPawn.transform.rotation;
            }

            AdjustViewBounds();
        }

    }

    /// <summary>
    /// Creates the override controller once, wrapping the Animator's current controller, and
    /// installs it; later calls only replace the named slot. Update(0) applies the clip at once
    /// without advancing time.
    /// </summary>
    public void ReplaceOverrideClip(string strOverrideDefaultAnim, AnimationClip kAnimationClip)
    {
        //재정의하지 않았을 경우 일단 재정의하고, 컨트롤러를 바꾸어 준다.

        //만약 재정의 컨트롤러가 없을 경우, 생성하고 컨트롤러 갱신.
        if(kOverrideController == null)
        {
            kOverrideController = new AnimatorOverrideController();
            kOverrideController.name = "CustomCameraOverrideController";
            kOverrideController.runtimeAnimatorController = kAnimator.runtimeAnimatorController;

            kAnimator.runtimeAnimatorController = kOverrideController;
        }

        //컨트롤러에 덮어씌우기
        kOverrideController[strOverrideDefaultAnim] = kAnimationClip;
        //애니메이터 갱신.
        kAnimator.Update(0f);
    }

    public override void OnDestroy()
    {
        //Destroy될 때, OverrideController를 정리한다.
        base.OnDestroy();
        if(kOverrideController !=null)
        {
            if(kOverrideController.clips != null)
            {
                for (int i = 0; i < kOverrideController.clips.Length; i++)
                    kOverrideController.clips[i] = null;
            }

            kOverrideController = null;
        }
    }
}
