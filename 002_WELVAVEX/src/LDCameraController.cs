/*
 * Selects one of the camera behaviours registered in InitCamerBases by turning a CameraType into a
 * class name for ChangeState, then tunes the now-current m_CameraBase with fixed presets for start
 * shots, following and battle. The battle mode is read from PlayerPrefs on Start, cycled by
 * ChangeNextCamMode and saved back, and SetBattleCam combines it with the lane link to pick a
 * preset. CurrentLink and IsSkillAnimation persist between calls so a mode change or a skill
 * ending can rebuild the battle camera for the last lane.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LDCameraController : CameraController
{
    public enum CameraType
    {
        NONE,
        ORBIT,
        FOLLOW,
        FOLLOW_LOOKAT,
        FOLLOW_GROUP_LOOKAT,
        WAYPOINT,
        CCTV,
        DEFAULT
    };

    /// <summary>
    /// START aliases AUTO and END aliases MODE2, so the modes are 0, 1 and 2, with START and END
    /// marking the ends of the cycle.
    /// </summary>
    public enum CameraModeType
    {
        START = AUTO,
        AUTO = 0,
        MODE1,
        MODE2,
        END = MODE2,
    };

    public CameraType CamType;
    public CameraModeType CamModeType;

    public GameObject StartPos1;
    public CameraDirection StartDirection1;
    public GameObject StartPos2;
    public CameraDirection StartDirection2;
    public GameObject CCTV1_Pos;
    public GameObject CCTV2_Pos;


    /// <summary>
    /// While true, ChangeNextCamMode leaves the mode unchanged; SetBattleCam and SetSkillEndCam
    /// reset it to false.
    /// </summary>
    protected bool IsSkillAnimation;
    /// <summary>
    /// Lane passed to the last SetBattleCam, reused whenever the battle camera is rebuilt.
    /// </summary>
    protected int CurrentLink;

    protected override void Start()
    {
        base.Start();
        // The saved string comes from ChangeNextCamMode's ToString; START and AUTO share value 0,
        // so either name parses to the same mode, while a string that names no member makes
        // Enum.Parse throw.
        CamModeType = (CameraModeType)System.Enum.Parse(typeof(CameraModeType), PlayerPrefs.GetString("CameraType", "AUTO") );
    }

    public override void InitCamerBases()
    {
        // ChangeStateLD passes these class names as strings from GetCameraClassName, so each
        // registered type must keep matching its entry there.
        AddCameraBase<CameraOrbit>();
        AddCameraBase<CameraFollow>();
        AddCameraBase<CameraFollowLookAt>();
        AddCameraBase<CameraFollowGroupLookAt>();
        AddCameraBase<CameraWaypoint>();
        AddCameraBase<CameraCCTV>();
        AddCameraBase<CameraDefault>();

        //카메라 오버레이에서 쓰이는 mClrSub을 출력하는 카메라를 추가하여 겹쳐 출력.
        LDFXSpotOverlayCamera kOverlayCamera = gameObject.AddComponent<LDFXSpotOverlayCamera>();
        if (kOverlayCamera != null)
        {
            // The mask 1 << 30 selects layer 30 alone; the overlay starts disabled.
            kOverlayCamera.tSubjectLayers = 1 << 30;
            kOverlayCamera.iOverlayDepth = 1;
            kOverlayCamera.enabled = false;
        }
    }

    public void ChangeStateLD(CameraType newCameraType)
    {
        CamType = newCameraType;
        ChangeState(GetCameraClassName(newCameraType));
    }

    //전투중 카메라 모드 변경
    public CameraModeType ChangeNextCamMode()
    {
        bool bBattleCam = GetComponent<CameraFollowGroupLookAt>().enabled;

        if (IsSkillAnimation == false)
        {
            if (bBattleCam == true) // 현재 전투중 상태면..
            {
                // Steps AUTO to MODE1 to MODE2 and back to AUTO, then rebuilds the battle camera
                // at once for the stored lane.
                if (CamModeType == CameraModeType.MODE2)                 
                    CamModeType = CameraModeType.START;
                else
                    CamModeType++;
                SetBattleCam(null, CurrentLink, true);
            }
        }
        // Saved on every call, even when a skill or a non-battle camera left the mode unchanged.
        PlayerPrefs.SetString("CameraType", CamModeType.ToString());
        return CamModeType;
    }   

    //CameraType을 해당 카메라 클래스 이름으로 변환한다.
    private string GetCameraClassName(CameraType newCameraType)
    {
        switch (newCameraType)
        {
            case CameraType.ORBIT:
                return "CameraOrbit";
            case CameraType.FOLLOW:
                return "CameraFollow";
            case CameraType.FOLLOW_LOOKAT:
                return "CameraFollowLookAt";
            case CameraType.FOLLOW_GROUP_LOOKAT:
                return "CameraFollowGroupLookAt";
            case CameraType.WAYPOINT:
                return "CameraWaypoint";
            case CameraType.CCTV:
                return "CameraCCTV";
            case CameraType.DEFAULT:
                return "CameraDefault";
        }
        return string.Empty;
    }

    public virtual void SetStartCamPos1(Transform target)
    {
        // Places the CCTV camera at StartPos1 aimed at the target; this depends on ChangeStateLD
        // having made the CCTV behaviour current in m_CameraBase.
        ChangeStateLD(CameraType.CCTV);
        m_CameraBase.CameraPosSpeed = 100;
        m_CameraBase.CameraRotSpeed = 100;
        m_CameraBase.transform.position = StartPos1.transform.position;
        m_CameraBase.ViewTarget = target;
        m_CameraBase.SetFOV(33, 100);
    }

    public virtual void SetStartDirection1()
    {
        if (StartDirection1 != null)
        {
            // A new TweenPosition is added on every call, tweening this object's local position
            // from where it is now to StartDirection1's local position after its delay.
            TweenPosition tp = gameObject.AddComponent<TweenPosition>();
            tp.delay = StartDirection1.delay;
            tp.duration = StartDirection1.time;
            tp.from = this.transform.localPosition;
            tp.to = StartDirection1.transform.localPosition;
            tp.animationCurve = StartDirection1.animationCurve;
        }
    }

    public virtual void SetStartCamPos2(Transform target)
    {
        ChangeStateLD(CameraType.CCTV);
        m_CameraBase.CameraPosSpeed = 100;
        m_CameraBase.CameraRotSpeed = 100;
        m_CameraBase.transform.position = StartPos2.transform.position;
        m_CameraBase.ViewTarget = target;
        m_CameraBase.SetFOV(33, 100);
    }

    public virtual void SetStartDirection2()
    {
        if (StartDirection2 != null)
        {
            TweenPosition tp = gameObject.AddComponent<TweenPosition>();
            tp.delay = StartDirection2.delay;
            tp.duration = StartDirection2.time;
            tp.from = this.transform.localPosition;
            tp.to = StartDirection2.transform.localPosition;
            tp.animationCurve = StartDirection2.animationCurve;
        }
    }

    public virtual void SetFirstMoveFollowCam()
    {
        ChangeStateLD(CameraType.FOLLOW_LOOKAT);
        // The cast relies on ChangeStateLD having made a CameraFollowLookAt current; otherwise cam
        // is null and the next line throws.
        CameraFollowLookAt cam = m_CameraBase as CameraFollowLookAt;
        cam.CameraPosSpeed = 1.5F;
        cam.CameraRotSpeed = 20.0F;
        cam.Distance = 10.0F;
        cam.ViewTargetPosOffset = new Vector3(0.0f, 2.0f, 0.0f);
        cam.RotationHor = 50.0f;
        cam.RotationVer = -40.0f;
        m_CameraBase.SetFOV(33, 100);
    }

    public virtual void SetFollowCam(Transform target = null)
    {
        // Stopping coroutines cancels any pending SkillEndCoroutine so it cannot replace this
        // camera later.
        StopAllCoroutines();

        // With no argument the stored Target is reapplied to the camera base; with one, only
        // Target is replaced.
        if (null == target)
        {
            m_CameraBase.ViewTarget = Target;
        }
        else
        {
            Target = target;
        }

        ChangeStateLD(CameraType.FOLLOW_LOOKAT);
        CameraFollowLookAt cam = m_CameraBase as CameraFollowLookAt;
        cam.DeActiveShake();
        // Same framing as SetFirstMoveFollowCam, but position follows faster (6 against 1.5) and
        // rotation slower (4 against 20).
        cam.CameraPosSpeed = 6.0F;
        cam.CameraRotSpeed = 4.0F;
        cam.Distance = 10.0F;
        cam.ViewTargetPosOffset = new Vector3(0.0f, 2.0f, 0.0f);
        cam.RotationHor = 50.0f;
        cam.RotationVer = -40.0f;
        m_CameraBase.SetFOV(33, 100);
    }

    //전투중 카메라 상태 설정 및 모드 설정
    public virtual void SetBattleCam(Transform[] arrTarget, int link, bool bUpdateImmediate = false)
    {
        StopAllCoroutines();

        IsSkillAnimation = false;
        CurrentLink = link;

        ChangeStateLD(CameraType.FOLLOW_GROUP_LOOKAT);
        CameraFollowGroupLookAt cam = m_CameraBase as CameraFollowGroupLookAt;
        cam.DeActiveShake();
        cam.CameraPosSpeed = 2.0f;
        cam.CameraRotSpeed = 4.0f;
        cam.ActiveGroupTarget(arrTarget);

        // AUTO 모드에서는 2차선에 모드 2를 적용
        if (CamModeType == CameraModeType.MODE2 || (CamModeType == CameraModeType.AUTO && CurrentLink == 2))
        {            
            // MODE2, or AUTO on lane 2, gets a straight-down view (RotationVer -90) with auto
            // distance; MODE1, and AUTO on any other lane, gets the angled preset below.
            cam.Distance = 15.0f;
            cam.IsAutoDistance = true; // 자동으로 Distance 값을 변경한다.
            cam.ViewTargetPosOffset = new Vector3(0.0f, 0.0f, 0.0f);
            cam.RotationHor = 30.0f;
            cam.RotationVer = -90f;
        }
        else
        {
            //전장중간라인
            cam.Distance = 18.0f;
            cam.IsAutoDistance = false;
            cam.ViewTargetPosOffset = new Vector3(0.5f, -1.0f, -1f);
            cam.RotationHor = 30.0f;
            cam.RotationVer = -40f;
        }
        
        cam.ViewportMoveSpeed = 5.0f;
        // Computed once from this frame's deltaTime: at 60 fps it is 5 * 0.0167 * 3, about 0.25.
        cam.DistanceSensitivity = cam.ViewportMoveSpeed * Time.deltaTime * 3f;
        cam.InViewportRange = new Vector3(0.1f , 0.0f, 0.0f);

        m_CameraBase.SetFOV(33, 100);
        cam.GroupTargetMoveSensitivity = new Vector3(1.0f, 1.0f, 1.0f);

        //즉시 업데이트 할 경우, 바로 카메라의 타겟을 그룹 타겟으로 갱신.
        if (bUpdateImmediate == true)
            cam.ImmediateUpdate();
    }

    //스킬 입력 시작 시 스킬에 따라 카메라 상태 설정    
    public virtual void SetSkillStartCam(int useSkillSlot, LDPlayerController ldPlayerController)
    {

    }

    //스킬 사용 종료 시 스킬 카메라에서 이전 카메라 상태로 전환
    public virtual void SetSkillEndCam()
    {
        // Rebuilds the battle camera for the last lane, then calls SetFOV(33, 10) after
        // SetBattleCam's own SetFOV(33, 100).
        IsSkillAnimation = false;
        SetBattleCam(null, CurrentLink, true);
        m_CameraBase.SetFOV(33, 10);
    }

    /// <summary>
    /// Waits fTime seconds before ending the skill camera; any Set method that calls
    /// StopAllCoroutines cancels it first.
    /// </summary>
    protected IEnumerator SkillEndCoroutine(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        SetSkillEndCam();
    }    
}   
