/*
 * Base for projectiles that runs OnUpdate at most once per UpdateTime seconds. SetProjectileInfo
 * must be called first, since it sets the cached transform, speed, caster, target and the OnFire
 * callback that subclasses use.
 */
using UnityEngine;

public class ProjectileBase : MonoBehaviour
{
	protected LDPlayerController Caster;
	protected LDPlayerController Target;
	protected float MoveSpeed;
	protected Transform CachedTrans;

	public float UpdateTime;
	private float LastUpdateTime;

	public System.Action<LDPlayerController> OnFire;

	public virtual void SetProjectileInfo(LDPlayerController NewCaster, LDPlayerController NewTarget, float Speed, System.Action<LDPlayerController> FireFunction)
	{
		Caster = NewCaster;
		Target = NewTarget;
		MoveSpeed = Speed;
		CachedTrans = this.transform;
		OnFire = FireFunction;
	}

	public virtual void Update()
	{
		// With UpdateTime 0.1 at 60 fps, OnUpdate runs about every seventh frame; with 0 it runs
		// on every frame in which time advances.
		if (Time.time - LastUpdateTime > UpdateTime)
		{
			LastUpdateTime = Time.time;
			OnUpdate();
		}
	}

	public virtual void OnUpdate()
	{

	}
}
