/*
 * Applies and removes a crowd-control look on a pawn. The caller sets enCurrentStyle before entry.
 * OnEnterState marks the state as entered and applies that style. OnLeaveState restores animation
 * speed when not paused, applies the restore while the entered flag is still true, and then clears
 * the flag. Variation textures come from a ResourceSheet that is loaded from a bundle prefab on
 * the first SetAffectionStyle call and shared by every instance.
 */
using System;
using UnityEngine;

public class LDControlState_UnControlable : LDControlState
{
	/// <summary>
	/// Holds the applied style; a restore resets it to NORMAL.
	/// </summary>
	public TypeConverter.TYPE enCurrentStyle = TypeConverter.TYPE.NORMAL;
	public bool bWasStateEntered = false;
	
	/// <summary>
	/// Static, so one load serves all instances; if loading fails, an error is logged and the next
	/// call tries again.
	/// </summary>
	protected static ResourceSheet kVariationTextureSheet = null;
	
	public LDControlState_UnControlable()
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
		
		bWasStateEntered = true;
		
		SetAffectionStyle(enCurrentStyle, false);
	}
	
	public override void OnLeaveState()
	{
		base.OnLeaveState ();
		
		if(kLDPlayerController.GetPause() == false)
		{
			// 정지 상태가 아닐경우 원래 에니메이션 속도로...
			kPawn.SetAnimationSpeed(kLDPlayerController.GetDefaultAnimationSpeed());
		}
		
		SetAffectionStyle(enCurrentStyle, true);
		
		bWasStateEntered = false;
	}

	public override void OnUpdateState()
	{
		base.OnUpdateState();
	}
	
	//--------------------------------------------------------------------------------//
	// affection styles...
	//--------------------------------------------------------------------------------//
	public virtual void SetVariationAffectedTexture(string strAffectionGroupName, bool bRestore)
	{
		// Returns before touching the overlay power when the group name is empty or the sheet is
		// missing.
		if(string.IsNullOrEmpty(strAffectionGroupName) == true || kVariationTextureSheet == null)
		{
			return;
		}
		
		if(bRestore == false)
		{
			ResourceSheet.ResourceData kResourceData = kVariationTextureSheet.GetResourceData(strAffectionGroupName);
			
			if(kResourceData != null)
			{
				// Random.Range with ints excludes the upper bound, so three textures give index 0,
				// 1 or 2.
				Texture Tex = (Texture)kResourceData.GetResourceObjectByType<Texture>(UnityEngine.Random.Range(0, kResourceData.GetResourceObjectCount()));
				
				if(Tex != null)
				{
					kLDPawn.SetMaterialTexture("_OverlayTex", Tex);
				}
			}
		}
		
		// Restoring sets power to 0 and leaves the last overlay texture in place but unseen.
		kLDPawn.SetMaterialValue("_OverlayPower", (bRestore == false)? (float)1 : (float)0);
	}
	
	public void SetAffectionStyle(TypeConverter.TYPE enAffectionStyle, bool bRestored)
	{
		if(kVariationTextureSheet == null)
		{
			// 텍스처 가져오기...
			GameObject kVariationTable = LDResourceManager.LoadBundlePrefab("Effects/Sharing/common_affection_variations");
			
			if(kVariationTable != null)
			{
				kVariationTextureSheet = kVariationTable.GetComponent<ResourceSheet>();
			}
			
			if(kVariationTextureSheet == null)
			{
				Debug.LogError("LDControlState_UnControlable::SetAffectionStyle - kVariationTable was not loaded..");
			}
		}

		// NORMAL does nothing at all, not even change enCurrentStyle.
		if(enAffectionStyle != TypeConverter.TYPE.NORMAL)
		{
			// Equivalent to entered or restoring: applying needs a prior entry, restoring does
			// not.
			if(bWasStateEntered == true || (bWasStateEntered == false && bRestored == true))
			{
				switch(enAffectionStyle)
				{
					case TypeConverter.TYPE.FREEZE:
					case TypeConverter.TYPE.STONE:
					case TypeConverter.TYPE.SHOCK:
					{
						// Freeze, stone and shock hold the idle pose at speed 0 unless paused;
						// restoring returns the default speed. Only stone and freeze get a
						// texture.
						SetAnimationState(AnimationState.State_Idle);
						
						if(kLDPlayerController.GetPause() == false)
						{
							kPawn.SetAnimationSpeed((bRestored == false)? (float)0 : kLDPlayerController.GetDefaultAnimationSpeed());
						}
						
						// 변이 텍스처 입히기...
						if(enAffectionStyle == TypeConverter.TYPE.STONE)
						{
							SetVariationAffectedTexture("VariationTex_Stone", bRestored);
						}
						else if(enAffectionStyle == TypeConverter.TYPE.FREEZE)
						{
							SetVariationAffectedTexture("VariationTex_Ice", bRestored);
						}
					}
					break;

					case TypeConverter.TYPE.STUN:
					{
						SetAnimationState(AnimationState.State_Stun);
					}
					break;

					case TypeConverter.TYPE.STOP:
					{
						// Stop swaps a different override clip into the stun slot before playing
						// it.
						kLDPawn.ReplaceOverrideClip(AnimationState.State_Stun, 1);	// IDLE 대신 STUN....
						SetAnimationState(AnimationState.State_Stun);
					}
					break;
				}
			}

			// Recording NORMAL on restore makes a second restore a no-op through the NORMAL check.
			this.enCurrentStyle = (bRestored == false)? enAffectionStyle : (TypeConverter.TYPE)TypeConverter.TYPE.NORMAL;
		}
	}
}
