/*
 * Holding state that plays the Idle animation and stops the NavMeshAgent's velocity when the agent
 * is enabled. Unlike Idle, it never chooses a target, attack or move.
 */
using UnityEngine;

public class LDControlState_Ready : LDControlState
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

        SetAnimationState(LDControlState.AnimationState.State_Idle);

		if (kLDPawn.GetNavMeshAgent().enabled != false) {
			kLDPawn.GetNavMeshAgent ().velocity = Vector3.zero;
		}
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
