/*
 * Base class for controller states. It reaches its pawn through `kController.GetPossessePawn()`
 * and forwards animation requests to that pawn, passing the controller's `OnAnimationEvent` as the
 * finish callback. Subclasses override the enter, update and leave hooks, and `OnDestroyState`
 * drops the controller reference.
 */
using UnityEngine;

public class ControlState
{
	public Controller kController = null;

	public Pawn kPawn
	{
		get
		{
			return kController.GetPossessePawn();
		}
	}

	public ControlState()
	{
	}

	public virtual void OnInitialize()
	{
	}

	public virtual void OnAnimationEvent( string strEventName )
	{
	}

	#region Control Pawn's method
	public virtual void SetAnimationState( int iLayerIndex, string strStateName )
	{
		if( kPawn != null )
		{
			System.Action<string> kFinishCallback = null;
			if( kController != null )
			{
				// The pawn invokes this with the finish event name once the requested state has
				// played to its end or been left.
				kFinishCallback = kController.OnAnimationEvent;
			}
			kPawn.SetAnimationState( iLayerIndex, strStateName, kFinishCallback );
		}
	}

	public virtual bool CheckAnimationState( int iLayerIndex, string strStateName )
	{
		if( kPawn == null )
		{
			return false;
		}
		return kPawn.CheckAnimationState( iLayerIndex, strStateName );
	}
	#endregion

	public virtual void OnEnterState()
	{
	}

	public virtual void OnLeaveState()
	{
	}

	public virtual void OnUpdateState()
	{
	}

	public virtual void OnDestroyState()
	{
		kController = null;
	}
}
