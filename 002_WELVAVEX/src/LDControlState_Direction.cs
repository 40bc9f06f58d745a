/*
 * Plays the Direction animation on entry; its other hooks only forward to the base state, and
 * nothing here transitions out of it.
 */
using UnityEngine;

public class LDControlState_Direction : LDControlState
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
        SetAnimationState(LDControlState.AnimationState.State_Direction);
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();
    }

    public override void OnUpdateState()
    {
        base.OnUpdateState();
    }
}
