/*
 * Skill projectile that reports contacts to the LDSkillEntity that launched it, and tells that
 * entity again when its GameObject is destroyed. A trigger contact with any object other than
 * itself or another Projectile becomes a one-element hit list. OnHitTargets keeps only the pawns
 * that have a controller and passes them to the instigator.
 */
using UnityEngine;

using System.Collections.Generic;

public class LDProjectile : Projectile
{
	public LDSkillEntity kInstigator;
	public LDPawn kTargetPawn;

	public override void OnTriggerEnter(Collider kInstigatedBy)
	{

		// Other projectiles are ignored, so two projectiles passing through each other never count
		// as a hit.
		if (kInstigatedBy.gameObject != null && kInstigatedBy.gameObject != gameObject && kInstigatedBy.gameObject.GetComponent<Projectile>() == null)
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
	}


	public override void OnUpdate(float fDeltaTime)
	{
		// The position before the base step is kept so the length of the step can be measured
		// afterwards.
		Vector3 vBeforePos = this.CachedTrans.position;

		base.OnUpdate(fDeltaTime);

		if(kTargetPawn != null)
		{
			Vector3 vFlyDis = vBeforePos - this.CachedTrans.position;
			Vector3 vTargetDis = kTargetPawn.transform.position - vBeforePos;

			// If this step covered more ground than the gap from the pre-step position to the
			// target, the projectile would fly past it. For example, a 5-unit step with the target
			// 3 units away places it exactly on the target.
			if(vFlyDis.magnitude>vTargetDis.magnitude)
			{
				this.CachedTrans.position = kTargetPawn.transform.position;
			}
		}
	}

	public override void OnTerminate()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Unity calls this however the object gets destroyed, so the instigator is told even when
	/// OnTerminate was never reached.
	/// </summary>
	public virtual void OnDestroy()
	{
		if (kInstigator != null)
		{
			kInstigator.OnDestroyProjectile(this);
		}
	}
}
