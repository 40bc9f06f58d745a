/*
 * Summon skill that spawns units and caps how many it keeps alive, with the cap taken from
 * Type_Value[3]. ValidateAutoSkill prunes dead or missing summons and blocks auto use at the cap,
 * and time-out auto use is always refused. OnEnter_Affecting summons through Util.UseSkillSummon,
 * then kills and removes the earliest entries beyond the cap.
 */
using System.Collections.Generic;
using UnityEngine;

public class SKILL_SUMMON : LDSkillEntity
{
	/// <summary>
	/// Summons in the order they were added, earliest first.
	/// </summary>
	public List<LDPlayerController> SummonedList = new List<LDPlayerController>();
	public override void OnEnter_Ready()
	{
		base.OnEnter_Ready();
	}
	public override bool ValidateTimeOutAutoSkill()
	{
		return false;
	}
	public override bool ValidateAutoSkill()
	{
		bool flag = base.ValidateAutoSkill();
		if (flag)
		{
			// After each removal the index steps back, so the entry that shifts into that slot is
			// still checked.
			for (int i = 0; i < this.SummonedList.Count; i++)
			{
				if (this.SummonedList[i] == null || this.SummonedList[i].GetLDPawn() == null || this.SummonedList[i].GetLDPawnStat().HP <= 0f)
				{
					this.SummonedList.RemoveAt(i);
					i--;
				}
			}
			if (this.SummonedList.Count >= int.Parse(this.kProperty.GetSkillProperty().Type_Value[3]))
			{
				flag = false;
			}
		}
		return flag;
	}
	public override bool ValidateCondition()
	{
		bool flag = base.ValidateCondition();
		if (flag)
		{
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
		base.OnEnter_Casting();
	}
	public override void OnEnter_Affecting()
	{
		if (this.arrAffectTargets != null)
		{
			// The instance effect runs on a single-hit skill, or only on the first application of
			// a multi-hit one.
			if (this.kProperty.GetSkillProperty().Skill_Damage_Count == 1 || (this.kProperty.GetSkillProperty().Skill_Damage_Count > 1 && this.iAccumContinuousApplyedCount == 0))
			{
				this.ProcessInstanceEffect();
			}
			// Skill_MainValue is parsed as a long and passed to the summon call along with the
			// skill ID. The skill level plus Type_Value[1] is also passed on, and Type_Value[2]
			// defaults to 1 when absent.
			long num = long.Parse(this.kProperty.GetSkillProperty().Skill_MainValue);
			this.SummonedList.AddRange(Util.UseSkillSummon(1, this.kProperty.GetSkillProperty().ID, num, int.Parse(this.kProperty.GetSkillProperty().Type_Value[0]), this.kProperty.GetSkillProperty().Level + int.Parse(this.kProperty.GetSkillProperty().Type_Value[1]), this.kLDPlayerController, (this.kProperty.GetSkillProperty().Type_Value.Count > 2) ? int.Parse(this.kProperty.GetSkillProperty().Type_Value[2]) : 1, this.kLDPlayerController.GetLDPawnStat().CharInfo));
			// The bound Count - cap is recomputed after each removal, and i returns to 0, so
			// entries go from the front. E.g. with a cap of 2 and 3 summons, exactly one, the
			// earliest, is removed.
			for (int i = 0; i < this.SummonedList.Count - int.Parse(this.kProperty.GetSkillProperty().Type_Value[3]); i++)
			{
				if (this.SummonedList[0] != null && this.SummonedList[0].GetLDPawn() != null && this.SummonedList[0].GetLDPawnStat().HP > 0f)
				{
					this.SummonedList[i].GetLDPawnStat().HP = 0f;
					this.SummonedList[i].OnPlayDie = null;
					this.SummonedList[i].OnDieCheck = null;
					this.SummonedList[i].PlayDie(0, 0L, false);
					this.SummonedList.RemoveAt(i);
					i--;
				}
				else
				{
					this.SummonedList.RemoveAt(i);
					i--;
				}
			}
			// Brings the accumulated count up to the current application count, marking this
			// application as applied.
			this.iAccumContinuousApplyedCount += this.iContinuousApplyedCount - this.iAccumContinuousApplyedCount;
		}
		base.OnEnter_Affecting();
	}
	/// <summary>
	/// These empty overrides do not call the base versions.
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
}
