/*
 * Overrides initialize, enter, leave and update with empty bodies, skipping any base work.
 * Animation events still go through the base so they reach the controller.
 */
using UnityEngine;

public class LDPawnState : PawnState
{
	public LDPawnState()
	{
	} 

	//*********************************************************************************//
	// functions
	//*********************************************************************************//
	public override void OnInitialize()
	{
	}
	
	public override void OnAnimationEvent(string strEventName)
	{
		base.OnAnimationEvent (strEventName);
	}

	public override void OnEnterState ()
	{
	}
	
	public override void OnLeaveState ()
	{
	}
	
	public override void OnUpdateState ()
	{
	}
}
