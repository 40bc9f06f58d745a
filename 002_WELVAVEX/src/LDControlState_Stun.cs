/*
 * A stun control state that adds no behaviour: each override only calls its LDControlState base.
 * Stunned handling therefore comes entirely from the base class and the animation events passed
 * through it.
 */
using UnityEngine;

public class LDControlState_Stun : LDControlState
{
	public LDControlState_Stun()
	{
	}

	//*********************************************************************************//
	// functions
	//*********************************************************************************//
	public override void OnInitialize()
	{
		base.OnInitialize ();
	}
	
	public override void OnAnimationEvent(string strEventName)
	{
		base.OnAnimationEvent (strEventName);
	}
	
	public override void OnEnterState()
	{
		base.OnEnterState ();
	}
	
	public override void OnLeaveState()
	{
		base.OnLeaveState ();
	}
	
	public override void OnUpdateState()
	{
		base.OnUpdateState();
	}
}
