/*
 * After the straight-line step from PassThroughProjectile, this variant homes on the target's pawn
 * root with slight random jitter. On arrival it fires OnFire, sticks to the target, and is
 * destroyed two seconds later.
 */
using UnityEngine;

public class TargetPassProjectile : PassThroughProjectile
{
	public override void OnUpdate()
	{
		base.OnUpdate();

		// If the target is gone or its HP is 0 or below while the projectile is live, the else
		// branch destroys it at once.
		if (bLive && Target != null && CachedTrans != null && Target.GetLDPawnStat() != null && Target.GetLDPawnStat().HP > 0.0f)
		{
			CachedTrans.LookAt(Target.GetPawnRoot().position);
			CachedTrans.position = Vector3.MoveTowards(CachedTrans.position, Target.GetPawnRoot().position + Variable.GetVector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f)), MoveSpeed * UpdateTime);
			// Arrival means the remaining gap is shorter than one step.
			if ((Target.GetPawnRoot().position - CachedTrans.position).magnitude < MoveSpeed * UpdateTime)
			{
				if (OnFire != null)
				{
					OnFire(Target);
				}

				bLive = false;
				// Parenting to the pawn root makes the spent projectile follow the target until
				// the delayed Destroy.
				CachedTrans.parent = Target.GetPawnRoot();
				Destroy(this.gameObject, 2);
			}
		}
		else
		{
			if (bLive)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
