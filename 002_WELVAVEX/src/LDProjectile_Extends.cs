/*
 * Guided projectile with two modes. With bSingleAction false it homes like LDProjectile_Guidance,
 * can launch pitched by fFireAngle with a steering strength that ramps up, and ends on its first
 * hit. With bSingleAction true it carries a list of target pawns. Fired at the ground, it damages
 * every living one once after fGroundDamageDelay. Otherwise it flies on vPrevDirection, hits
 * listed pawns as its trigger touches them, and hits the rest on reaching vSingleShotDestination.
 * The instigator gets OnDestroyProjectile at most once: on hit or terminate in homing mode, on
 * destroy in single-action mode.
 */
using UnityEngine;

using System.Collections.Generic;

public class LDProjectile_Extends : LDProjectile_Guidance
{
	public float fGuidDelay;
	public float fFireAngle;
	public bool bSingleAction;
	public bool bFireToGround;

	public float fGroundDamageDelay = 1F;

	public LDEFXAttachSlot enAffectionSlot = LDEFXAttachSlot.Attach_Spine;

	public bool bUpdateUpdateStartTime = true;

	private float fStartTime;

	[HideInInspector]
	public List<LDPawn> ltTargetPawns;
	[HideInInspector]
	public float fAccumDamageDelay;

	[HideInInspector]
	public Vector3 vSingleShotDestination = Vector3.zero;


	[HideInInspector]
	private bool bApplyedAffecting;

	private bool bArrivalHitDone;


	protected bool bWasHitted;

	public override void OnInitialize()
	{
		base.OnInitialize();

		if (bSingleAction == false)
		{
			// Rotating forward about forward × up pitches the launch direction by fFireAngle
			// degrees around the projectile's horizontal side axis.
			vPrevDirection = fFireAngle != 0 ? Quaternion.AngleAxis(fFireAngle, Vector3.Cross(transform.forward, Vector3.up)) * transform.forward : transform.forward;
		}
		
		vPrevLocation = transform.position;

		// A non-zero fire angle starts steering weak at 0.2, so the pitched launch arc shows
		// before OnUpdate ramps the intensity toward 1.
		fGuidIntensity = fFireAngle != 0 ? 0.2F : fGuidIntensity;
		fStartTime = Time.time;
	}

	public virtual void SetPrevDirection(Vector3 vDirection)
	{
		vPrevDirection = vDirection;
	}

	public override Vector3 GetDirection()
	{
		if (bSingleAction)
		{
			// Ground shots report no direction. Other single-action flights keep vPrevDirection,
			// which is transform.forward from the base OnInitialize unless SetPrevDirection
			// replaced it.
			return bFireToGround == false ? vPrevDirection : Vector3.zero;
		}
		else
		{
			if (kTargetPawn == null && vTargetLocation.magnitude <= 0F)
			{
				return transform.forward;
			}
			else
			{
				if (kTargetPawn != null)
				{
					if(kEFXLocator == null && kTargetPawn.kLocaleChunk!= null)
					{
						kEFXLocator = kTargetPawn.kLocaleChunk.FindLocator(enAffectionSlot);
					}

					vTargetLocation = kEFXLocator!= null? kEFXLocator.transform.position:kTargetPawn.transform.position;
				}



				// With fGuidIntensity 0.2, a unit direction to the target of (1,0,0) and
				// vPrevDirection (0,0,1), the result is (0.2,0,0.8), which also becomes the
				// facing.
				Vector3 vNormalTarget = Vector3.Normalize(vTargetLocation - transform.position) * fGuidIntensity + vPrevDirection * (1F - fGuidIntensity);
				transform.rotation = Quaternion.LookRotation(vNormalTarget);

				return vNormalTarget;
			}
		}
	}

	public override void OnUpdate(float fDeltaTime)
	{
		// With bUpdateUpdateStartTime off, updates are skipped while Time.time still equals the
		// start time, that is, within the frame OnInitialize ran.
		if (bUpdateUpdateStartTime == false && Time.time - fStartTime <= 0F)
		{
			return;
		}

		if (bSingleAction == false || (bSingleAction == true && bFireToGround == false))
		{
			base.OnUpdate(fDeltaTime);
		}

		vPrevLocation = transform.position;
		// The ramp adds 1/fGuidDelay per second; with fGuidDelay 2 the intensity goes from 0.2 to
		// 1 in 1.6 s. The clamp's lower bound is the current value, so the intensity only grows.
		fGuidIntensity = fFireAngle != 0 ? Mathf.Clamp(fGuidIntensity + (1F / fGuidDelay) * Time.deltaTime, fGuidIntensity, 1.0F) : fGuidIntensity;

		if (bSingleAction == true && bFireToGround == true && bApplyedAffecting == false)
		{
			fAccumDamageDelay += Time.deltaTime;
			// OnHitTargets sets bApplyedAffecting for single-action shots, so the ground damage is
			// applied once.
			if (fAccumDamageDelay >= fGroundDamageDelay)
			{
				this.OnHitTargets(GetTargetsToGameObject());
			}
		}
		else if (bSingleAction == true && bFireToGround == false)
		{
			// Pawns already hit through the trigger were removed from ltTargetPawns, so this
			// arrival hit only reaches the rest, and bArrivalHitDone keeps it to one.
			if (bArrivalHitDone == false && (vSingleShotDestination - transform.position).magnitude <= 0.25F)
			{
				bArrivalHitDone = true;
				this.OnHitTargets(GetTargetsToGameObject());
			}
		}
	}

	public virtual GameObject[] GetTargetsToGameObject()
	{
		List<GameObject> ltTargets = new List<GameObject>();

		foreach (LDPawn pawn in ltTargetPawns.ToArray())
		{
			// Destroyed pawns and pawns whose controller is in the die state are left out.
			if (pawn == null || pawn.kLDPlayerController.GetCurrentState() is LDControlState_Die)
			{
				continue;
			}

			ltTargets.Add(pawn.gameObject);
		}

		return ltTargets.ToArray();
	}

	public override void AttachCollision(float fCollisionRadius)
	{
		// Homing shots get a sphere trigger unless a collider already exists. Ground shots get no
		// collider from here and hit only through the timed damage in OnUpdate.
		if (bSingleAction == true)
		{
			if (bFireToGround == false)
			{
				Collider cl = GetComponent<Collider>();

				if (cl != null)
				{
					Destroy(cl);
				}


				List<Transform> ltTransform = new List<Transform>();

				foreach(LDPawn pawn in ltTargetPawns.ToArray())
				{
					ltTransform.Add(pawn.transform);
				}

				BoxCollider bc = gameObject.AddComponent<BoxCollider>();
				if (bc != null)
				{
					// The box is twice the size of the bounds TransformListToBounds gives for the
					// targets, with its depth cut to 0.5 so it acts as a thin sweeping wall.
					bc.size = TransformListToBounds(ltTransform.ToArray()).size * 2F;
					bc.size = new Vector3(bc.size.x, bc.size.y, 0.5F);
					bc.isTrigger = true;
				}
			}
		}
		else
		{

			if(GetComponent<Collider>() == null)
			{
				SphereCollider sc = gameObject.AddComponent<SphereCollider>();
				if (sc != null)
				{
					sc.radius = fCollisionRadius;
					sc.isTrigger = true;
				}
			}
		}
	}

	public override void OnTriggerEnter(Collider kInstigatedBy)
	{
		// Pawns destroyed since launch are pruned; the i-- re-checks the index after RemoveAt so
		// the next entry is not skipped.
		for (int i = 0; i < ltTargetPawns.Count; i++)
		{
			if(ltTargetPawns[i] == null)
			{
				ltTargetPawns.RemoveAt(i);
				i--;
			}
		}

		if (bSingleAction == false)
		{

			// 탄도형식과, 딱 히트되는 대상이 일치
			if (kTargetPawn != null && kTargetPawn.gameObject == kInstigatedBy.gameObject ||
				kTargetPawn == null && kInstigatedBy.gameObject != null && kInstigatedBy.gameObject != gameObject &&
				kInstigatedBy.gameObject.GetComponent<Projectile>() == null)
			{
				this.OnHitTargets(new GameObject[] { kInstigatedBy.gameObject });
			}

		}
		else
		{
			// Only a listed pawn that is not dying counts, and removing it afterwards keeps each
			// pawn to one trigger hit.
			LDPawn kTargetted = ltTargetPawns.Find(x => x.gameObject == kInstigatedBy.gameObject && (x.kLDPlayerController.GetCurrentState() as LDControlState_Die)==null);

			if(kTargetted != null)
			{
				this.OnHitTargets(new GameObject[] { kTargetted.gameObject });
				

				ltTargetPawns.Remove(kTargetted);
			}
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

		// Single-action shots stay alive after hitting, so this flag is what stops the
		// ground-damage branch from repeating.
		bApplyedAffecting = bSingleAction;

		if (!bSingleAction)
		{
			if (kInstigator != null)
			{
				kInstigator.OnDestroyProjectile(this);
				// bWasHitted makes the following OnTerminate skip its own notification, so the
				// instigator hears once.
				bWasHitted = true;
			}
			OnTerminate();
		}

	}

	
	public override void OnTerminate()
	{
		if (!bSingleAction && kInstigator != null && !bWasHitted)				
		{
			kInstigator.OnDestroyProjectile(this);
		}

		Destroy(gameObject);
	}

	public override void OnDestroy()
	{
		if (bSingleAction && kInstigator != null)
		{
			kInstigator.OnDestroyProjectile(this);
		}
	}
}
