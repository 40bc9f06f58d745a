/*
 * Death state. It forces HP to a non-positive value, ends skill direction, plays Die, restores the
 * usable slots and schedules the pawn's GameObject to be destroyed once the die clip has had time
 * to play.
 */
using UnityEngine;
using System;

public class LDControlState_Die : LDControlState
{
    public override void OnInitialize()
    {
        base.OnInitialize();
    }

    public override void OnAnimationEvent(string strEventName)
    {
        base.OnAnimationEvent(strEventName);
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        if (kLDPlayerController.GetLDPawnStat().HP > 0.0f)
        {
            // Only a positive HP is overwritten, so every HP > 0 check elsewhere fails from this
            // point on.
            kLDPlayerController.GetLDPawnStat().HP = -1.0f;
        }
        kLDPlayerController.EndSkillDirection();
        SetAnimationState(LDControlState.AnimationState.State_Die);
        kPawn.SetAnimationSpeed(kLDPlayerController.GetDefaultAnimationSpeed());
        
        if (kLDPlayerController.skillController != null)
        {
            kLDPlayerController.skillController.RestoreAllUsableSlots();
        }

        LDPawn.OverrideClipInfo kOverrideClipInfo = kLDPawn.ltOverrideClipInfos.Find(x => x.enAnimationState == AnimationState.State_Die);
        // Example: a first die clip 2.0 s long destroys the object after 2.5 s; no info or an
        // empty list gives 0.5 s.
        UnityEngine.Object.Destroy(kLDPawn.gameObject, ((kOverrideClipInfo == null || kOverrideClipInfo.ltOverrideClips.Count <= 0) ? 0.5f : kOverrideClipInfo.ltOverrideClips[0].length + 0.5f));
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();
    }

    public override void OnUpdateState()
    {
        base.OnUpdateState();

        // Entry sets the default speed, but every update then resets it to 1.
        kPawn.SetAnimationSpeed(1.0f);
    }
}
