/*
 * Homing projectile. On each direction query it steers toward its target pawn's spine locator, or
 * the pawn's position, or the fixed vTargetLocation. It ends on its first qualifying hit by
 * reporting it to the instigator and terminating.
 */
using UnityEngine;

using System.Collections.Generic;

public class LDProjectile_Guidance : LDProjectile
{
	public float fGuidIntensity = 1F;
	public Vector3 vTargetLocation;
	public LDEFXLocator kEFXLocator;

	protected Vector3 vPrevDirection;
	protected Vector3 vPrevLocation;

	public override void OnInitialize()
	{
		base.OnInitialize();

		vPrevDirection = transform.forward;
		vPrevLocation = transform.position;
	}

	public override Vector3 GetDirection()
	{
		// No target pawn and a zero vTargetLocation means no homing, so a target set exactly at
		// the world origin is treated as none.
		if (kTargetPawn == null && vTargetLocation.magnitude <= 0F)
		{
			return transform.forward;
		}
		else
		{
			if (kTargetPawn != null)
			{
				// The locator is looked up once and cached in kEFXLocator for later calls.
				if (kEFXLocator == null && kTargetPawn.kLocaleChunk != null)
				{
					kEFXLocator = kTargetPawn.kLocaleChunk.FindLocator(LDEFXAttachSlot.Attach_Spine);
				}
			
				vTargetLocation = kEFXLocator != null ? kEFXLocator.transform.position : kTargetPawn.transform.position;
			}


			// This blends toward the target by fGuidIntensity: at 1 it points straight at the
			// target, at 0 it keeps vPrevDirection, and at 0.5 it takes the half-sum of both.
			Vector3 vNormalTarget = Vector3.Normalize(vTargetLocation - transform.position) * fGuidIntensity + vPrevDirection * (1F - fGuidIntensity);
			transform.rotation = Quaternion.LookRotation(vNormalTarget);

			return vNormalTarget;
		}
	}

	public override void OnUpdate(float fDeltaTime)
	{
		base.OnUpdate(fDeltaTime);

		vPrevLocation = CachedTrans.position;
	}

	public override void OnTriggerEnter(Collider kInstigatedBy)
	{
		// With a target pawn set, only that pawn's object counts as a hit. Without one, any object
		// that is neither this one nor another Projectile counts.
		if(kTargetPawn != null && kTargetPawn.gameObject == kInstigatedBy.gameObject ||
			kTargetPawn == null && kInstigatedBy.gameObject != null && kInstigatedBy.gameObject != gameObject && 
			kInstigatedBy.gameObject.GetComponent<Projectile>() == null)
		{
			this.OnHitTargets(new GameObject[] { kInstigatedBy.gameObject });
		}
	}

	public override void OnHitTargets(GameObject[] arrSubjects)
	{
		List<LDPlayerController> ltControl = new List<LDPlayerController>();

		foreach (GameObject obj in arrSubjects)
		{
			LDPawn pawn = obj.GetComponent<LDPawn>();
			if (pawn != null && pawn.kLDPlayerController != null)
			{
				ltControl.Add(pawn.kLDPlayerController);
			}
		}

		if (kInstigator != null)
		{
			kInstigator.OnHItProjectile(this, ltControl.ToArray());
		}

		OnTerminate();

	}

}
