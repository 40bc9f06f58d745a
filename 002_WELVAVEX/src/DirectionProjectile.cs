/*
 * Homing projectile: once given a caster and a target it is marked live, then each update turns
 * and moves it toward the target's pawn root, fires its callback on arrival and stays attached to
 * the target until it is destroyed.
 */
using UnityEngine;
using System;

public class DirectionProjectile : ProjectileBase
{
    protected bool bLive = false;

    public override void SetProjectileInfo(LDPlayerController NewCaster, LDPlayerController NewTarget, float Speed, Action<LDPlayerController> FireFunction)
    {
        base.SetProjectileInfo(NewCaster, NewTarget, Speed, FireFunction);

        bLive = true;

        if (Caster.GetPawnTransform() != null)
            CachedTrans.LookAt(Caster.GetPawnTransform().forward);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // Flight continues only while the projectile is live and the target still has a stat with
        // positive HP; otherwise the else branch destroys a live projectile at once.
        if (bLive && Target != null && CachedTrans != null && Target.GetLDPawnStat() != null && Target.GetLDPawnStat().HP > 0)
        {
            CachedTrans.LookAt(Target.GetPawnRoot().position);

            // Each step moves at most MoveSpeed * UpdateTime toward the root plus a random offset
            // of up to 0.1 on each axis.
            CachedTrans.position = Vector3.MoveTowards(CachedTrans.position, Target.GetPawnRoot().position + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f)), MoveSpeed * UpdateTime);
            // Arrival is judged against the exact root after the move; with MoveSpeed 10 and
            // UpdateTime 0.02 the step is 0.2, so a hit registers once the distance is under 0.2.
            if ((Target.GetPawnRoot().position - CachedTrans.position).magnitude < MoveSpeed * UpdateTime)
            {
                if (OnFire != null)
                    OnFire(Target);

                // Clearing bLive stops both branches from running again, so the callback fires
                // once and the projectile rides on the target until the 2-second delayed destroy.
                bLive = false;
                CachedTrans.parent = Target.GetPawnRoot();

                GameObject.Destroy(gameObject, 2.0f);
            }
        }
        else if (bLive)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
