/*
 * Straight-flying projectile aimed at where the target stood at launch. It keeps going past that
 * point, firing OnFire once for each enemy-team pawn it passes through, until LifeTime seconds or
 * MaxDistance units are used up. Movement runs in the throttled OnUpdate driven by
 * ProjectileBase.Update.
 */
using UnityEngine;
using System.Collections.Generic;


public class PassThroughProjectile : ProjectileBase
{
	protected bool bLive;
	public float MaxDistance = 5.0f;
	public float LifeTime = 5.0f;
	private float StartTime;
	private float Distance;
	protected List<Transform> HitedList = new List<Transform>();
	private Vector3 Direction = Vector3.zero;
	private int TeamNumber;
	public override void SetProjectileInfo(LDPlayerController NewCaster, LDPlayerController NewTarget, float Speed, System.Action<LDPlayerController> FireFunction)
	{
		base.SetProjectileInfo(NewCaster, NewTarget, Speed, FireFunction);
		bLive = true;
		// Direction is captured once, so later movement of the target does not bend the path.
		Direction = NewTarget.GetPawnPosition() - Caster.GetPawnPosition();
		StartTime = Time.time;
		Distance = 0;
		TeamNumber = Caster.GetLDPawnStat().TeamNumber;
	}

	void OnTriggerEnter(Collider other)
	{
		if (bLive)
		{
			// A contact counts only on the Player or Enemy layer, needs an LDPawn on the
			// collider's object, and HitedList limits each transform to one hit.
			if (other.gameObject.layer == LayerMask.NameToLayer("Player") || other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
			{
				if (!HitedList.Contains(other.transform))
				{
					if (other.GetComponent<LDPawn>().kLDPlayerController.GetLDPawnStat().TeamNumber != TeamNumber)
					{
						OnFire(other.GetComponent<LDPawn>().kLDPlayerController);
						HitedList.Add(other.transform);
					}
				}
			}
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		if (bLive)
		{
			CachedTrans.position = Vector3.MoveTowards(CachedTrans.position, CachedTrans.position + Direction * MoveSpeed * UpdateTime, MoveSpeed * UpdateTime);
			CachedTrans.LookAt(CachedTrans.position + Direction);

			// Each tick adds a full step to Distance. With MoveSpeed 10 and UpdateTime 0.1 that is
			// 1 unit per tick, so MaxDistance 5 ends the flight on the sixth tick, when Distance
			// reaches 6.
			Distance += MoveSpeed * UpdateTime;
			if (Time.time - StartTime > LifeTime || Distance > MaxDistance)
			{
				bLive = false;
				Destroy(this.gameObject);
			}
		}
	}
}
