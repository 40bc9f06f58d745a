/*
 * Heals each target found for the skill and decides, for automatic use, whether any target needs
 * healing. OnEnter_Affecting follows the same target, buff and hit-effect flow as the damage
 * skills, but calls Heal with a value built from the caster's heal stats. ValidateAutoSkill
 * gathers targets the same way and checks their HP.
 */
using UnityEngine;

public class SKILL_HEAL : LDSkillEntity
{
	public SKILL_HEAL()
	{
		
	}

	public override void OnEnter_Ready()
	{
		base.OnEnter_Ready();
	}

	#region virtual function for state process
	public override bool ValidateCondition()
	{
		bool bValidate = base.ValidateCondition();
		if (bValidate)
		{
			AddAffectionTargets(kLDPlayerController.FindTarget(GetTargetAgent()));
			if (arrAffectTargets == null || arrAffectTargets.Length <= 0)
			{
				bValidate = false;
			}
		}

		return bValidate;
	}

	public override void OnEnter_Casting()
	{
		base.OnEnter_Casting();
	}

	public override void OnEnter_Affecting()
	{
		string linkParameter = string.Empty;

		if (arrAffectTargets == null)
		{
			base.OnEnter_Affecting();
			return;
		}

		if (iAccumContinuousApplyedCount <= 0 && kProperty.GetSkillProperty().Skills_InstanceEffect_Value == 0)
		{
			linkParameter = ProcessInstanceEffect();
		}

		foreach (LDPlayerController item in arrAffectTargets)
		{
			if (!CheckInAffectedTargets(item))
			{
				if (kProperty.GetSkillProperty().Skills_InstanceEffect_Value == 1)
				{
					linkParameter = ProcessInstanceEffect();
				}

				ProcessBuff(item);

				AddOverappedTarget(item);
			}

			// Base heal plus the caster's HEAL_ADD stat times Type_Value[0]: MainValue 100,
			// HEAL_ADD 40 and 0.5 give 120.
			float healValue = float.Parse(kProperty.GetSkillProperty().Skill_MainValue) + (kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD) * float.Parse(kProperty.GetSkillProperty().Type_Value[0]));

			if (kProperty.GetSkillProperty().Skill_Damage_Count > 1)
			{
				// Split over the damage count like damage is, e.g. 120 over 2 hits heals 60 each.
				healValue /= Mathf.Max(kProperty.GetSkillProperty().Skill_Damage_Count, 1);
			}

			item.Heal(healValue, kLDPlayerController.GetLDPawnStat().Gid, kLDPlayerController.GetLDPawnStat().GroupIdx, 1, kProperty.GetSkillProperty().ID, kLDPlayerController.GetLDPawnStat().TeamNumber, kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT), linkParameter);

			if (!string.IsNullOrEmpty(kProperty.GetSkillProperty().Damaged_Effect) && kProperty.GetSkillProperty().Damaged_Effect != "0")
			{
				GameObject kHitEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.GetSkillProperty().Damaged_Effect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
				if (kHitEffect != null)
				{
					item.GetLDPawn().EFXAttachToLocator(kHitEffect);
				}
			}
		}

		iAccumContinuousApplyedCount += iContinuousApplyedCount - iAccumContinuousApplyedCount;
		base.OnEnter_Affecting();
	}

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

	public override bool ValidateAutoSkill()
	{
		// This also stores the found targets, just as ValidateCondition does.
		AddAffectionTargets(kLDPlayerController.FindTarget(GetTargetAgent()));
		if (arrAffectTargets == null || arrAffectTargets.Length <= 0)
		{
			return false;
		}

		for (int i = 0; i < arrAffectTargets.Length; i++)
		{
			// The expected heal per target is Skill_MainValue times the target's ActiveHealRate.
			float fNeedHeal = float.Parse(kProperty.GetSkillProperty().Skill_MainValue) * arrAffectTargets[i].GetLDPawnStat().ActiveHealRate;
			// For a target whose max HP exceeds twice the expected heal, the skill is wanted once
			// missing HP exceeds that heal: 100 expected, 1000 max HP and 850 HP gives 150
			// missing, so true. Smaller pools use an HP ratio below 0.7 instead, e.g. 100 of 150.
			if (arrAffectTargets[i].GetLDPawnStat().GetMaxHP() > fNeedHeal * 2)
			{
				if (arrAffectTargets[i].GetLDPawnStat().GetMaxHP() - arrAffectTargets[i].GetLDPawnStat().HP > fNeedHeal)
					return true;
			}
			else
			{
				if (arrAffectTargets[i].GetLDPawnStat().HP / arrAffectTargets[i].GetLDPawnStat().GetMaxHP() < 0.7f)
					return true;
			}
		}
		return false;
	}
	#endregion

}
