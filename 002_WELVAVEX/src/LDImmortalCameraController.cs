/*
 * Immortal-mode camera: two start shots place a CCTV camera at StartPos1 or StartPos2 aimed at a
 * target, and SetBattleCam keeps the base battle presets except for the angled preset's distance.
 */
using UnityEngine;

public class LDImmortalCameraController : LDCameraController
{
    public LDImmortalCameraController()
    {
    }

    public void SetImmortalStartPos(Transform target)
    {
        // Unlike the base start shots, this moves slowly (speeds 2 and 4), raises the look point
        // by 2 and sets distance 18.
        ChangeStateLD(CameraType.CCTV);
        m_CameraBase.CameraPosSpeed = 2;
        m_CameraBase.CameraRotSpeed = 4;
        m_CameraBase.transform.position = StartPos1.transform.position;
        m_CameraBase.ViewTarget = target;
        m_CameraBase.ViewTargetPosOffset = Variable.GetVector3(0.0f, 2.0f, 0.0f);
        m_CameraBase.SetFOV(33, 100);
        m_CameraBase.Distance = 18.0F;
    }

    public void SetImmortalEnterPos(Transform target)
    {
        ChangeStateLD(CameraType.CCTV);
        m_CameraBase.CameraPosSpeed = 2;
        m_CameraBase.CameraRotSpeed = 4;
        m_CameraBase.transform.position = StartPos2.transform.position;
        m_CameraBase.ViewTarget = target;
        // Differs from SetImmortalStartPos only in the start position and a look point raised by 1
        // instead of 2.
        m_CameraBase.ViewTargetPosOffset = Variable.GetVector3(0.0f, 1.0f, 0.0f); 
        m_CameraBase.SetFOV(33, 100);
        m_CameraBase.Distance = 18.0F;
    }    

    public override void SetBattleCam(Transform[] arrTarget, int link, bool bUpdateImmediate = false)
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
            // MODE2, or AUTO on lane 2, gets the straight-down auto-distance preset; the other
            // cases match the base angled preset except for distance 16 instead of 18.
            cam.Distance = 15.0f;
            cam.IsAutoDistance = true; // 자동으로 Distance 값을 변경한다.
            cam.ViewTargetPosOffset = new Vector3(0.0f, 0.0f, 0.0f);
            cam.RotationHor = 30.0f;
            cam.RotationVer = -90f;
        }
        else
        {
            //전장중간라인
            cam.Distance = 16.0f;
            cam.IsAutoDistance = false;
            cam.ViewTargetPosOffset = new Vector3(0.5f, -1.0f, -1f);
            cam.RotationHor = 30.0f;
            cam.RotationVer = -40f;
        }

        cam.ViewportMoveSpeed = 5.0f;
        // Taken from the current frame's deltaTime, so the value depends on the frame rate at the
        // moment of the call.
        cam.DistanceSensitivity = cam.ViewportMoveSpeed * Time.deltaTime * 3f;
        cam.InViewportRange = new Vector3(0.1f, 0.0f, 0.0f);

        m_CameraBase.SetFOV(33, 100);
        cam.GroupTargetMoveSensitivity = new Vector3(1.0f, 1.0f, 1.0f);

        //즉시 업데이트 할 경우, 바로 카메라의 타겟을 그룹 타겟으로 갱신.
        if (bUpdateImmediate == true)
            cam.ImmediateUpdate();
    }    
}
