/*
 * Guild-raid battle camera: it overrides SetBattleCam with its own presets, treating lane 1 rather
 * than lane 2 as the special lane, and makes SetSkillStartCam do nothing, while mode cycling and
 * skill ending still come from LDCameraController.
 */
using UnityEngine;

public class LDGuildRaidCameraController : LDCameraController
{
    public LDGuildRaidCameraController()
    {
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

        // AUTO 모드에서는 1차선에 모드 1을 적용
        if (CamModeType == CameraModeType.MODE1 || (CamModeType == CameraModeType.AUTO && CurrentLink == 1))
        {
            // MODE1, or AUTO on lane 1, gets a low, near-level view (RotationVer -15) from an
            // offset of (-4, 2, 10); MODE2, and AUTO on other lanes, get the steeper -60 preset,
            // both at a fixed distance.
            cam.Distance = 18.0f;
            cam.IsAutoDistance = false;
            cam.ViewTargetPosOffset = new Vector3(-4.0f, 2.0f, 10f);
            cam.RotationHor = -9.0f;
            cam.RotationVer = -15f;
        }
        else
        {
            //전장중간라인
            cam.Distance = 16.0f;
            cam.IsAutoDistance = false;
            cam.ViewTargetPosOffset = new Vector3(0.0f, -1.0f, -4f);
            cam.RotationHor = 30.0f;
            cam.RotationVer = -60f;
        }

        cam.ViewportMoveSpeed = 5.0f;
        cam.DistanceSensitivity = cam.ViewportMoveSpeed * Time.deltaTime * 3f;
        cam.InViewportRange = new Vector3(0.1f, 0.0f, 0.0f);

        m_CameraBase.SetFOV(33, 100);
        cam.GroupTargetMoveSensitivity = new Vector3(1.0f, 1.0f, 1.0f);

        //즉시 업데이트 할 경우, 바로 카메라의 타겟을 그룹 타겟으로 갱신.
        if (bUpdateImmediate == true)
            cam.ImmediateUpdate();

    }

    public override void SetSkillStartCam(int useSkillSlot, LDPlayerController ldPlayerController)
    {

    }

}
