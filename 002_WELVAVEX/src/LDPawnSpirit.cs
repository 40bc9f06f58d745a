using UnityEngine;

/// <summary>
/// A character's spirit: an effect pawn that floats beside its owner (SpiritPawnState_Idle bobs
/// it up and down and pulls it along) and removes itself once the owner is gone.
/// </summary>
public class LDPawnSpirit : Pawn
{
	public LDPawn kPawnOwner;
	// Offset from the owner in the owner's frame, scaled by the owner's size.
	public Vector3 vPositionOffset = Vector3.zero;
	public float fMoveSpeed = 5f;
	// Height of the bob and how fast it swings.
	public float fDeflectionRange = 0.3f;
	public float fDeflectionSpeed = 0.5f;

	public virtual void SetSpiritOwner(LDPawn kOwner)
	{
		kPawnOwner = kOwner;
		if (kPawnOwner != null)
			transform.position = kPawnOwner.transform.position;
	}

	public override void OnInitStates()
	{
		RegisterPawnState<SpiritPawnState_Idle>();
		RegisterPawnState<SpiritPawnState_Destroy>();
		OnInitDefaultState();
	}

	public override void OnInitDefaultState()
	{
		SetPawnState(typeof(SpiritPawnState_Idle).ToString());
	}

	public override void Update()
	{
		if (kPawnOwner == null && dicPawnStates.Count > 0)
			SetPawnState(typeof(SpiritPawnState_Destroy).ToString());
		base.Update();
	}
}
