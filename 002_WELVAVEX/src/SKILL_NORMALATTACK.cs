/*
 * Normal attack skill that checks it can fire, picks targets, pays its cost, and then either
 * launches projectiles or applies damage directly. ValidateCondition fills arrAffectTargets
 * through AddAffectionTargets. OnEnter_Casting refills it, sometimes with a redirected target set.
 * With projectile classes it then spawns projectiles and clears the array; otherwise it moves on
 * to OnEnter_Affecting. OnEnter_Affecting damages each target, gives buffs to first-time targets,
 * and returns per-hit HP and MP to the attacker. The continuous-application counters decide when
 * the cost is paid and when the instance effect runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SKILL_NORMALATTACK : LDSkillEntity
{
	/// <summary>
	/// Redirect target agent, built once from the skill target table and reused on later casts.
	/// </summary>
	public TargetBase ChangeTargetAgent;
	public override void BeginState()
	{
		base.BeginState();
	}
	public override void OnEnter_Ready()
	{
		base.OnEnter_Ready();
	}
	public override bool ValidateCondition()
	{
		bool flag = true;
		// Fails when the attacker is dead, blinded or out of range, with the
		// SKILL_USE_ADD_DISTANCE fixed value passed to IsAttackRange. It also fails when the
		// attacker cannot pay: Cost_Type 0 draws on MP and 1 on HP, and Cost_Type2 1 treats
		// fManaCost as a flat amount while 2 treats it as a fraction of the maximum. E.g. max HP
		// 1000 and fManaCost 0.1 under types 1/2 blocks use at HP 100 or less. HP must stay above
		// the cost, while MP may equal it.
		if (this.kLDPlayerController.GetLDPawnStat().HP <= 0f || this.kLDPlayerController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_BLIND) || !this.kLDPlayerController.IsAttackRange((float)TableManager.GetFixCByParameter("SKILL_USE_ADD_DISTANCE").Value) || (this.kProperty.GetSkillProperty().Cost_Type == 0 && this.kProperty.GetSkillProperty().Cost_Type2 == 1 && this.kLDPlayerController.GetLDPawnStat().MP < this.kLDAgentOwner.fManaCost) || (this.kProperty.GetSkillProperty().Cost_Type == 0 && this.kProperty.GetSkillProperty().Cost_Type2 == 2 && this.kLDPlayerController.GetLDPawnStat().MP < this.kLDPlayerController.GetLDPawnStat().GetMaxMP() * this.kLDAgentOwner.fManaCost) || (this.kProperty.GetSkillProperty().Cost_Type == 1 && this.kProperty.GetSkillProperty().Cost_Type2 == 1 && this.kLDPlayerController.GetLDPawnStat().HP <= this.kLDAgentOwner.fManaCost) || (this.kProperty.GetSkillProperty().Cost_Type == 1 && this.kProperty.GetSkillProperty().Cost_Type2 == 2 && this.kLDPlayerController.GetLDPawnStat().HP <= this.kLDPlayerController.GetLDPawnStat().GetMaxHP() * this.kLDAgentOwner.fManaCost))
		{
			flag = false;
		}
		if (flag)
		{
			// Target search doubles as a condition: finding no target means the skill cannot
			// start.
			this.AddAffectionTargets(this.kLDPlayerController.FindTarget(this.GetTargetAgent()));
			if (this.arrAffectTargets == null || this.arrAffectTargets.Length <= 0)
			{
				flag = false;
			}
		}
		return flag;
	}
	public override void OnEnter_Casting()
	{
		// Cost is paid on every call for a non-continuous skill, but only on the first application
		// of a continuous one, while the counter is still 0.
		if (!this.bContinuous || (this.bContinuous && this.iContinuousApplyedCount == 0))
		{
			this.UseCost();
		}
		this.iContinuousApplyedCount++;
		// Type_Value holds a target table index at [0] and a redirect chance at [1]. With both
		// present and the attacker not confused, a roll may swap the usual targets for the
		// redirect set.
		if (this.kProperty.GetSkillProperty().Type_Value.Count >= 2 && !this.kLDPlayerController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_CONFUSION))
		{
			// Type_Value[1] is compared with a roll in 0..1; e.g. "0.3" redirects whenever the
			// roll comes out at 0.3 or less.
			if (Util.GetRandomValue(0f, 1f) <= float.Parse(this.kProperty.GetSkillProperty().Type_Value[1]))
			{
				if (this.ChangeTargetAgent == null)
				{
					// Type_Value[0] is parsed as a float and rounded, so "4" and "4.0" both select
					// skill target row 4.
					RowDataContainer.Skills_Target.DataSegment skillTargetByTargetIndex = TableManager.GetSkillTargetByTargetIndex(Mathf.RoundToInt(float.Parse(this.kProperty.GetSkillProperty().Type_Value[0])));
					this.ChangeTargetAgent = TargetGenerator.GenerateTarget(skillTargetByTargetIndex.Target_Type, skillTargetByTargetIndex.Target_Count, skillTargetByTargetIndex.Target_Value);
				}
				this.AddAffectionTargets(this.kLDPlayerController.FindTarget(this.ChangeTargetAgent));
			}
			else
			{
				this.AddAffectionTargets(this.kLDPlayerController.FindTarget(this.GetTargetAgent()));
			}
		}
		else
		{
			this.AddAffectionTargets(this.kLDPlayerController.FindTarget(this.GetTargetAgent()));
		}
		// With no target, a non-continuous skill restores its state, while a continuous one
		// returns without changing state.
		if (this.arrAffectTargets.Length <= 0)
		{
			if (!this.bContinuous)
			{
				this.RestoreState();
			}
			return;
		}
		// With projectile classes, the projectiles carry the attack. Otherwise a non-continuous
		// skill advances to its next state, and a continuous one applies the hit at once through
		// OnEnter_Affecting.
		if (this.HasProjectileClasses())
		{
			LDProjectile lDProjectile = this.SpawnProjectile(this.kProperty.GetSkillProperty().Projectile_Effect, -1f);
			if (lDProjectile != null)
			{
				LDProjectile_Extends component = lDProjectile.GetComponent<LDProjectile_Extends>();
				// A single-action projectile serves all targets at once: it receives the target
				// pawns that exist and are not in the die state, and uses the center of the bounds
				// around the targets' transforms.
				if (component != null && component.bSingleAction)
				{
					List<LDPawn> list = new List<LDPawn>();
					LDPlayerController[] array = this.arrAffectTargets;
					for (int i = 0; i < array.Length; i++)
					{
						LDPlayerController lDPlayerController = array[i];
						if (!(lDPlayerController.GetLDPawn() == null) && !(lDPlayerController.GetCurrentState() is LDControlState_Die))
						{
							list.Add(lDPlayerController.GetLDPawn());
						}
					}
					List<Transform> list2 = new List<Transform>();
					LDPlayerController[] array2 = this.arrAffectTargets;
					for (int j = 0; j < array2.Length; j++)
					{
						LDPlayerController lDPlayerController2 = array2[j];
						if (lDPlayerController2.GetPawnTransform() != null)
						{
							list2.Add(lDPlayerController2.GetPawnTransform());
						}
					}
					Bounds bounds = component.TransformListToBounds(list2.ToArray());
					component.ltTargetPawns = new List<LDPawn>(list.ToArray());
					// Ground-fired projectiles appear at the bounds center with no rotation;
					// others are placed by AdjustProjectileLocation and head toward that center.
					if (component.bFireToGround)
					{
						lDProjectile.transform.position = bounds.center;
						lDProjectile.transform.rotation = Quaternion.identity;
					}
					else
					{
						this.AdjustProjectileLocation(lDProjectile);
						component.vSingleShotDestination = bounds.center;
						component.SetPrevDirection(Vector3.Normalize(bounds.center - component.transform.position));
					}
				}
				else
				{
					LDPlayerController[] array3 = this.arrAffectTargets;
					for (int k = 0; k < array3.Length; k++)
					{
						LDPlayerController lDPlayerController3 = array3[k];
						// Each target gets its own projectile: the first target reuses the one
						// already spawned, and every later target spawns a new one aimed at that
						// target's pawn.
						lDProjectile = ((this.arrAffectTargets[0] != lDPlayerController3) ? this.SpawnProjectile(this.kProperty.GetSkillProperty().Projectile_Effect, -1f) : lDProjectile);
						if (lDProjectile != null)
						{
							lDProjectile.kTargetPawn = (lDPlayerController3.GetPossessePawn() as LDPawn);
							this.AdjustProjectileLocation(lDProjectile);
						}
					}
				}
				// Clearing the array means OnEnter_Affecting, if reached, skips its damage loop.
				// On the first application the affected-target record is also reset.
				this.arrAffectTargets = null;
				if (this.iContinuousApplyedCount == 1)
				{
					this.ltAffectedTargets.Clear();
					return;
				}
			}
		}
		else
		{
			if (!this.bContinuous)
			{
				this.NextState();
				return;
			}
			this.OnEnter_Affecting();
		}
	}
	/// <summary>
	/// Deals the hit to every target still in arrAffectTargets. When projectiles have taken the
	/// array, only the base step runs.
	/// </summary>
	public override void OnEnter_Affecting()
	{
		string text = string.Empty;
		if (this.arrAffectTargets != null)
		{
			// Instance effect value 0 runs the effect once, before any application has been
			// counted. Value 1 runs it for each newly affected target instead. Either way, its
			// returned string becomes the damage link parameter.
			if (this.iAccumContinuousApplyedCount <= 0 && this.kProperty.GetSkillProperty().Skills_InstanceEffect_Value == 0)
			{
				text = this.ProcessInstanceEffect();
			}
			LDPlayerController[] array = this.arrAffectTargets;
			for (int i = 0; i < array.Length; i++)
			{
				LDPlayerController lDPlayerController = array[i];
				if (lDPlayerController != null)
				{
					if (!(lDPlayerController.GetPossessePawn() == null))
					{
						// Buffs and the per-target instance effect go only to targets
						// CheckInAffectedTargets has not seen, which are then passed to
						// AddOverappedTarget. Repeated applications therefore do not repeat them,
						// though damage is dealt every time.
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
						// Damage is split across the hit count, e.g. 300 damage with
						// Skill_Damage_Count 3 gives 100 per hit.
						if (this.kProperty.GetSkillProperty().Skill_Damage_Count > 1)
						{
							attackDamage.Damage /= Mathf.Max(this.kProperty.GetSkillProperty().Skill_Damage_Count, 1);
						}
						// KillNotify is subscribed only around TakeDamage, so the attacker is told
						// of a kill caused by this hit alone.
						lDPlayerController.OnPlayDie += new LDPlayerController._OnPlayDie(this.kLDPlayerController.KillNotify);
						lDPlayerController.TakeDamage(attackDamage, this.kLDPlayerController.GetLDPawnStat().GetGroupIndex, this.kLDPlayerController.GetLDPawnStat().TeamNumber, this.kProperty.GetSkillProperty().ID, this.kLDPlayerController);
						lDPlayerController.OnPlayDie -= new LDPlayerController._OnPlayDie(this.kLDPlayerController.KillNotify);
						float num = 0f;
						// HP_PER_HIT and MP_PER_HIT return HP and MP to the attacker for each
						// target hit; values of zero or less give nothing.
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
				}
			}
			// Makes the accumulated count equal to the current application count, e.g. 0 + (1 - 0)
			// = 1 after the first application.
			this.iAccumContinuousApplyedCount += this.iContinuousApplyedCount - this.iAccumContinuousApplyedCount;
		}
		base.OnEnter_Affecting();
	}
	/// <summary>
	/// These empty overrides do not call the base versions, so finish and per-frame updates do
	/// nothing here.
	/// </summary>
	public override void OnEnter_Finish()
	{
	}
	public override void OnUpdate_Ready()
	{
	}
	public override void OnUpdate_Casting()
	{
	}
	public override void OnUpdate_Affecting()
	{
	}
	public override void OnUpdate_Finish()
	{
	}
	public override void OnFinishedAnimation()
	{
		base.OnFinishedAnimation();
	}
}
