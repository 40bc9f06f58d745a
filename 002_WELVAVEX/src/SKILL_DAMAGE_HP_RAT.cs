/*
 * Deals skill damage that grows with each target's maximum HP, otherwise following the same
 * target, buff, damage-split and hit-effect flow as the plain damage skill.
 */
using UnityEngine;

public class SKILL_DAMAGE_HP_RAT : LDSkillEntity
{
	public SKILL_DAMAGE_HP_RAT()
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
			// Targets are gathered during validation and stored; finding no targets means the
			// skill cannot start.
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

		// With instant-effect mode 0 the effect plays only before the first application; mode 1
		// plays it for each target not yet recorded.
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

			// An Attribute of -1 falls back to the caster's own attribute index.
			int attribute = kProperty.GetSkillProperty().Attribute != -1 ? kProperty.GetSkillProperty().Attribute : kLDPlayerController.GetLDPawnStat().AttributeIndex;

			// Base value plus a fraction of the target's max HP: with Skill_MainValue 50,
			// Type_Value[0] 0.05 and 2000 max HP the value is 50 + 100 = 150, before the
			// controller applies a multiplier of 1.
			float skillDamageValue = float.Parse(kProperty.GetSkillProperty().Skill_MainValue) + (item.GetLDPawnStat().GetMaxHP() * float.Parse(kProperty.GetSkillProperty().Type_Value[0]));
			LDDamageResult kDamageResult = kLDPlayerController.GetAttackDamage(ATTACK_TYPE.SKILL_ATTACK, item, linkParameter, skillDamageValue, attribute, 1.0f);
			kDamageResult.LinkParameter = linkParameter;

			if (kProperty.GetSkillProperty().Skill_Damage_Count > 1)
			{
				kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.GetSkillProperty().Skill_Damage_Count, 1);
			}

			// The kill handler is attached only for the duration of this hit.
			item.OnPlayDie += kLDPlayerController.KillNotify;
			item.TakeSkillDamage(kDamageResult, kLDPlayerController.GetLDPawnStat().GetGroupIndex, kLDPlayerController.GetLDPawnStat().TeamNumber, kProperty.GetSkillProperty().ID, kLDPlayerController);
			item.OnPlayDie -= kLDPlayerController.KillNotify;

			if (!string.IsNullOrEmpty(kProperty.GetSkillProperty().Damaged_Effect) && kProperty.GetSkillProperty().Damaged_Effect != "0")
			{
				GameObject kHitEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.GetSkillProperty().Damaged_Effect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
				if (kHitEffect != null)
				{
					item.GetLDPawn().EFXAttachToLocator(kHitEffect);
				}
			}
		}

		// Leaves the accumulated count equal to iContinuousApplyedCount.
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
	#endregion

}
