/*
 * Normal attack whose projectiles can chain: when a first-wave projectile hits, a roll may spawn a
 * second wave from its position at a newly found target set. First-wave projectiles are listed in
 * ltSpawnedProjectiles and second-wave ones in ltSecondSpawnedProjectiles. The skill goes back to
 * Ready only once both lists are empty, or through the animation-end rules. ValidateCondition and
 * OnEnter_Affecting gate and apply hits as the plain normal attack does. OnHItProjectile builds
 * the second wave with SpawnSecondProjectile and AdjustSecondProjectileLocation, while
 * OnFinishedAnimation and OnDestroyProjectile decide when the skill resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SKILL_NORMALATTACK_CHAIN : LDSkillEntity
{
	/// <summary>
	/// Second-wave projectiles are kept apart, so only first-wave hits can start another chain.
	/// OnDestroyProjectile removes each entry when its projectile is destroyed.
	/// </summary>
	public List<LDProjectile> ltSecondSpawnedProjectiles = new List<LDProjectile>();
	public override void BeginState()
	{
		base.BeginState();
	}
	public override bool ValidateCondition()
	{
		bool flag = true;
		// Fails if the attacker is dead, blind, out of range with the SKILL_USE_ADD_DISTANCE
		// value, or unable to pay. MP must at least reach the cost, while HP must exceed it.
		// Cost_Type2 2 scales fManaCost by max MP or HP, e.g. 0.2 of max MP 500 needs 100 MP.
		if (this.kLDPlayerController.GetLDPawnStat().HP <= 0f || this.kLDPlayerController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_BLIND) || !this.kLDPlayerController.IsAttackRange((float)TableManager.GetFixCByParameter("SKILL_USE_ADD_DISTANCE").Value) || (this.kProperty.GetSkillProperty().Cost_Type == 0 && this.kProperty.GetSkillProperty().Cost_Type2 == 1 && this.kLDPlayerController.GetLDPawnStat().MP < this.kLDAgentOwner.fManaCost) || (this.kProperty.GetSkillProperty().Cost_Type == 0 && this.kProperty.GetSkillProperty().Cost_Type2 == 2 && this.kLDPlayerController.GetLDPawnStat().MP < this.kLDPlayerController.GetLDPawnStat().GetMaxMP() * this.kLDAgentOwner.fManaCost) || (this.kProperty.GetSkillProperty().Cost_Type == 1 && this.kProperty.GetSkillProperty().Cost_Type2 == 1 && this.kLDPlayerController.GetLDPawnStat().HP <= this.kLDAgentOwner.fManaCost) || (this.kProperty.GetSkillProperty().Cost_Type == 1 && this.kProperty.GetSkillProperty().Cost_Type2 == 2 && this.kLDPlayerController.GetLDPawnStat().HP <= this.kLDPlayerController.GetLDPawnStat().GetMaxHP() * this.kLDAgentOwner.fManaCost))
		{
			flag = false;
		}
		if (flag)
		{
			// Finding no target fails validation.
			this.AddAffectionTargets(this.kLDPlayerController.FindTarget(this.GetTargetAgent()));
			if (this.arrAffectTargets == null || this.arrAffectTargets.Length <= 0)
			{
				flag = false;
			}
		}
		return flag;
	}
	/// <summary>
	/// Applies one hit to each target. First-time targets also get buffs, plus the instance effect
	/// when its value is 1. Every target takes the split damage and returns per-hit HP and MP to
	/// the attacker.
	/// </summary>
	public override void OnEnter_Affecting()
	{
		string text = string.Empty;
		if (this.arrAffectTargets != null)
		{
			// Value 0 runs the instance effect only before any application has been counted, and
			// its string links all damage of that pass.
			if (this.iAccumContinuousApplyedCount <= 0 && this.kProperty.GetSkillProperty().Skills_InstanceEffect_Value == 0)
			{
				text = this.ProcessInstanceEffect();
			}
			LDPlayerController[] array = this.arrAffectTargets;
			for (int i = 0; i < array.Length; i++)
			{
				LDPlayerController lDPlayerController = array[i];
				// Targets already recorded skip the buffs but are still damaged below.
				if (!this.CheckInAffectedTargets(lDPlayerController))
				{
					if (this.kProperty.GetSkillProperty().Skills_InstanceEffect_Value == 1)
					{
						text = this.ProcessInstanceEffect();
					}
					this.ProcessBuff(lDPlayerController);
					this.AddOverappedTarget(lDPlayerController);
				}
				LDDamageResult attackDamage = this.kLDPlayerController.GetAttackDamage(ATTACK_TYPE.NORMAL_ATTACK, lDPlayerController, text, 0f, 0, 1f, new float[0]);
				attackDamage.LinkParameter = text;
				if (this.kProperty.GetSkillProperty().Skill_Damage_Count > 1)
				{
					// Damage is divided by the hit count, e.g. 240 over 4 hits deals 60 each.
					attackDamage.Damage /= Mathf.Max(this.kProperty.GetSkillProperty().Skill_Damage_Count, 1);
				}
				// KillNotify listens only during this TakeDamage call, so just this hit's kill
				// reaches the attacker.
				lDPlayerController.OnPlayDie += new LDPlayerController._OnPlayDie(this.kLDPlayerController.KillNotify);
				lDPlayerController.TakeDamage(attackDamage, this.kLDPlayerController.GetLDPawnStat().GetGroupIndex, this.kLDPlayerController.GetLDPawnStat().TeamNumber, this.kProperty.GetSkillProperty().ID, this.kLDPlayerController);
				lDPlayerController.OnPlayDie -= new LDPlayerController._OnPlayDie(this.kLDPlayerController.KillNotify);
				float num = 0f;
				if (this.kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HP_PER_HIT) > 0f)
				{
					num += this.kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HP_PER_HIT);
				}
				if (num > 0f)
				{
					this.kLDPlayerController.Heal(num, this.kLDPlayerController.GetLDPawnStat().GroupIdx, this.kLDPlayerController.GetLDPawnStat().Gid, 1, this.kProperty.GetSkillProperty().ID, this.kLDPlayerController.GetLDPawnStat().TeamNumber, 0f, string.Empty);
				}
				if (this.kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.MP_PER_HIT) > 0f)
				{
					this.kLDPlayerController.MPHeal(this.kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.MP_PER_HIT), this.kLDPlayerController.GetLDPawnStat().Gid, this.kLDPlayerController.GetLDPawnStat().GroupIdx, 4, 1, this.kProperty.GetSkillProperty().ID);
				}
			}
			// Brings the accumulated count up to the current application count, e.g. 2 + (3 - 2) =
			// 3.
			this.iAccumContinuousApplyedCount += this.iContinuousApplyedCount - this.iAccumContinuousApplyedCount;
		}
		base.OnEnter_Affecting();
	}
	/// <summary>
	/// Acts only while a sequential state exists and is neither Max nor State_Finish. In any other
	/// case the hit is not passed to the base handler either.
	/// </summary>
	public override void OnHItProjectile(LDProjectile kInstigatedBy, LDPlayerController[] arrAffectedTargets)
	{
		if (this.kCurrentSequentialState != null)
		{
			if (this.kCurrentSequentialState.enState != SkillEntity.StateType.Max)
			{
				if (this.kCurrentSequentialState.enState != SkillEntity.StateType.State_Finish)
				{
					// Chains only from first-wave projectiles, only when Type_Value has a chance
					// entry, and only when the roll passes; e.g. Type_Value[1] "0.5" chains on
					// rolls of 0.5 or less.
					if (this.ltSpawnedProjectiles.Contains(kInstigatedBy) && this.kProperty.GetSkillProperty().Type_Value.Count > 1 && Util.GetRandomValue(0f, 1f) <= float.Parse(this.kProperty.GetSkillProperty().Type_Value[1]))
					{
						// A new target agent is built from the skill target row indexed by
						// Type_Value[0] on every chain, and targets are searched through the
						// attacker's controller.
						RowDataContainer.Skills_Target.DataSegment skillTargetByTargetIndex = TableManager.GetSkillTargetByTargetIndex(int.Parse(this.kProperty.GetSkillProperty().Type_Value[0]));
						TargetBase targetBase = TargetGenerator.GenerateTarget(skillTargetByTargetIndex.Target_Type, skillTargetByTargetIndex.Target_Count, skillTargetByTargetIndex.Target_Value);
						LDPlayerController[] array = this.kLDPlayerController.FindTarget(targetBase);
						// Spawned before the target loops, so the per-target branch can reuse it
						// for the first target.
						LDProjectile lDProjectile = this.SpawnSecondProjectile(this.kProperty.GetSkillProperty().Projectile_Effect, -1f);
						if (lDProjectile != null)
						{
							LDProjectile_Extends component = lDProjectile.GetComponent<LDProjectile_Extends>();
							// A single-action projectile gets the target pawns that exist and are
							// not in the die state, and is aimed at the center of the bounds
							// around the targets' transforms.
							if (component != null && component.bSingleAction)
							{
								List<LDPawn> list = new List<LDPawn>();
								LDPlayerController[] array2 = array;
								for (int i = 0; i < array2.Length; i++)
								{
									LDPlayerController lDPlayerController = array2[i];
									if (!(lDPlayerController.GetLDPawn() == null) && !(lDPlayerController.GetCurrentState() is LDControlState_Die))
									{
										list.Add(lDPlayerController.GetLDPawn());
									}
								}
								List<Transform> list2 = new List<Transform>();
								LDPlayerController[] array3 = array;
								for (int j = 0; j < array3.Length; j++)
								{
									LDPlayerController lDPlayerController2 = array3[j];
									if (lDPlayerController2.GetPawnTransform() != null)
									{
										list2.Add(lDPlayerController2.GetPawnTransform());
									}
								}
								Bounds bounds = component.TransformListToBounds(list2.ToArray());
								component.ltTargetPawns = new List<LDPawn>(list.ToArray());
								// Ground-fired projectiles sit at the bounds center with no
								// rotation. Others start where the first-wave projectile is and
								// head toward that center.
								if (component.bFireToGround)
								{
									lDProjectile.transform.position = bounds.center;
									lDProjectile.transform.rotation = Quaternion.identity;
								}
								else
								{
									this.AdjustSecondProjectileLocation(lDProjectile, kInstigatedBy);
									component.vSingleShotDestination = bounds.center;
									component.SetPrevDirection(Vector3.Normalize(bounds.center - component.transform.position));
								}
							}
							else
							{
								LDPlayerController[] array4 = array;
								for (int k = 0; k < array4.Length; k++)
								{
									LDPlayerController lDPlayerController3 = array4[k];
									// The first found target reuses the spawned projectile; each
									// later target spawns another second-wave projectile aimed at
									// its pawn.
									lDProjectile = ((array[0] != lDPlayerController3) ? this.SpawnSecondProjectile(this.kProperty.GetSkillProperty().Projectile_Effect, -1f) : lDProjectile);
									if (lDProjectile != null)
									{
										lDProjectile.kTargetPawn = (lDPlayerController3.GetPossessePawn() as LDPawn);
										this.AdjustSecondProjectileLocation(lDProjectile, kInstigatedBy);
									}
								}
							}
							array = null;
						}
					}
					// Base hit handling runs whether or not a chain was spawned.
					base.OnHItProjectile(kInstigatedBy, arrAffectedTargets);
					return;
				}
			}
		}
	}
	/// <summary>
	/// Places a second-wave projectile on the projectile that triggered it, copying both position
	/// and rotation.
	/// </summary>
	public virtual void AdjustSecondProjectileLocation(LDProjectile kProjectile, LDProjectile FirstProjectile)
	{
		kProjectile.transform.position = FirstProjectile.transform.position;
		kProjectile.transform.rotation = FirstProjectile.transform.rotation;
	}
	/// <summary>
	/// Loads the object for strAssetPath through LDResourceManager and returns its LDProjectile, or
	/// null if either is missing. A positive fVelocity overrides the projectile's speed, while the
	/// default -1 keeps it. The projectile is tied to this skill through kInstigator and tracked
	/// for the reset check.
	/// </summary>
	public virtual LDProjectile SpawnSecondProjectile(string strAssetPath, float fVelocity = -1f)
	{
		GameObject gameObject = LDResourceManager.LoadBundlePrefab(strAssetPath);
		if (gameObject == null)
		{
			return null;
		}
		LDProjectile component = gameObject.GetComponent<LDProjectile>();
		if (component == null)
		{
			return null;
		}
		component.fVelocity = ((fVelocity <= 0f) ? component.fVelocity : fVelocity);
		component.kInstigator = this;
		this.ltSecondSpawnedProjectiles.Add(component);
		return component;
	}
	public override void OnFinishedAnimation()
	{
		// Resets to Ready at animation end when there are no projectile classes. A continuous
		// skill also resets when both projectile lists are already empty. A non-continuous
		// projectile skill waits for OnDestroyProjectile instead.
		if ((!this.bContinuous && !this.HasProjectileClasses()) || (this.bContinuous && (!this.HasProjectileClasses() || (this.HasProjectileClasses() && this.ltSpawnedProjectiles.Count <= 0 && this.ltSecondSpawnedProjectiles.Count <= 0))))
		{
			base.SetSequentialState(SkillEntity.StateType.State_Ready, true);
		}
		// The continuous flag is cleared every time, so later projectile destruction can trigger
		// the reset.
		this.bContinuous = false;
	}
	/// <summary>
	/// Removes a destroyed projectile from whichever list holds it. Once both lists are empty and
	/// the skill is not continuous, the skill returns to Ready.
	/// </summary>
	public override void OnDestroyProjectile(LDProjectile kInstigatedBy)
	{
		if (this.ltSpawnedProjectiles.Contains(kInstigatedBy))
		{
			this.ltSpawnedProjectiles.Remove(kInstigatedBy);
		}
		if (this.ltSecondSpawnedProjectiles.Contains(kInstigatedBy))
		{
			this.ltSecondSpawnedProjectiles.Remove(kInstigatedBy);
		}
		if (this.ltSpawnedProjectiles.Count <= 0 && this.ltSecondSpawnedProjectiles.Count <= 0 && !this.bContinuous)
		{
			base.SetSequentialState(SkillEntity.StateType.State_Ready, true);
		}
	}
}
