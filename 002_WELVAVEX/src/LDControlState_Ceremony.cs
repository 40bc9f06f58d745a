/*
 * Plays a randomly drawn ceremony clip at speed 1, turns the pawn to face the camera and returns
 * to Idle when the clip finishes.
 */
using UnityEngine;

public class LDControlState_Ceremony : LDControlState
{
    public override void OnAnimationEvent(string strEventName)
    {
        base.OnAnimationEvent(strEventName);

        if (strEventName == EnumUtility.GetEnumNameByType(Controller.AnimationEvent.Event_AnimWasFinished))
        {
            kController.SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Idle), true);
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        kPawn.SetAnimationSpeed(1.0f);
        LDPawn.OverrideClipInfo kOverrideClipInfo = kLDPawn.GetOverrideClipInfo(LDControlState.AnimationState.State_Ceremony);
        // Without override info no animation state is set, so the previous animator state keeps
        // playing.
        if(kOverrideClipInfo != null)
        {
            kLDPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Ceremony, kOverrideClipInfo.ltOverrideClips[Util.GetRandomValue(0, kOverrideClipInfo.ltOverrideClips.Count - 1)]);
            SetAnimationState(LDControlState.AnimationState.State_Ceremony);
        }

        LDCameraController kLDCameraController = GameBase.GetInstance().CameraController;
        if (kLDCameraController != null && kLDCameraController.m_CameraBase != null)
        {
            // Looks along the pawn-to-camera vector with world up, so a camera above the pawn
            // tilts it as well.
            kLDPawn.transform.rotation = Quaternion.LookRotation((kLDCameraController.m_Camera.transform.position - kLDPawn.transform.position).normalized,Vector3.up);
        }
    }
}
