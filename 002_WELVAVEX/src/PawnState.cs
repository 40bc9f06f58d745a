/*
 * Base state bound to a pawn. The controller is reached through kPawn, and animation events are
 * passed to it when one exists. OnDestroy drops the pawn reference.
 */
using UnityEngine;

public class PawnState
{
	// .. : reference of kPawn..
	public Pawn kPawn = null;
	public Controller kController
	{
		get
		{
			// Reading kController with kPawn null, as after OnDestroy, throws a
			// NullReferenceException.
			return kPawn.kController;
		}
	}

	//*********************************************************************************//
	// functions
	//*********************************************************************************//
	public virtual void OnInitialize()
	{
	}
	
	public virtual void OnAnimationEvent(string strEventName)
	{
		if(kController != null)
		{
			kController.OnAnimationEvent(strEventName);
		}
	}
	
	public virtual void OnEnterState()
	{
	}
	
	public virtual void OnLeaveState()
	{
	}
	
	public virtual void OnUpdateState()
	{
	}
	
	public virtual void OnDestroy()
	{
		kPawn = null;
	}
}
