/*
 * Intro camera: SetBattleCam uses a single low, near-level preset whatever the mode or lane, and
 * skill start does nothing.
 */
using UnityEngine;

public class LDIntroCameraController : LDCameraController
{
    public LDIntroCameraController()
    {
    }


    public override void SetBattleCam(Transform[] arrTarget, int link, bool bUpdateImmediate = false)
    {
        StopAllCoroutines();

        // The link is not stored, so CurrentLink keeps its earlier value for any later rebuild
        // through ChangeNextCamMode or SetSkillEndCam.
        IsSkillAnimation = false;

        ChangeStateLD(CameraType.FOLLOW_GROUP_LOOKAT);
        CameraFollowGroupLookAt cam = m_CameraBase as CameraFollowGroupLookAt;
        cam.DeActiveShake();
        cam.CameraPosSpeed = 2.0f;
        cam.CameraRotSpeed = 4.0f;
        cam.ActiveGroupTarget(arrTarget);

        cam.Distance = 16.0f;
        cam.IsAutoDistance = false;
        // Looks from offset (-2, 0, 10) with RotationVer -10, a shallow angle compared with the
        // battle presets' -40 to -90.
        cam.ViewTargetPosOffset = new Vector3(-2.0f, 0.0f, 10f);
        cam.RotationHor = 5.0f;
        cam.RotationVer = -10f;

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
