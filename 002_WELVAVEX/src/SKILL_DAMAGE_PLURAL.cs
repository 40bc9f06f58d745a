/*
 * Deals skill damage to every target found for the skill, scaled by a multiplier from the skill
 * data; SKILL_DAMAGE_CHAIN, SKILL_DAMAGE_PLURAL_DIVISION and SKILL_DAMAGE_REDUCED derive from it.
 * Validation stores the targets. OnEnter_Affecting runs the instant effect, records and buffs new
 * targets, and computes and splits the damage. It then applies the damage with a kill notice,
 * attaches the hit effect and runs the base state handling.
 */
using UnityEngine;

public class SKILL_DAMAGE_PLURAL : LDSkillEntity
{
	public SKILL_DAMAGE_PLURAL()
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
			// 적용 대상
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
		// Without stored targets only the base state handling runs.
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

			// Attribute -1 means the caster's attribute index is used instead of the skill's.
			int attribute = kProperty.GetSkillProperty().Attribute != -1 ? kProperty.GetSkillProperty().Attribute : kLDPlayerController.GetLDPawnStat().AttributeIndex;

			float skillDamageValue = float.Parse(kProperty.GetSkillProperty().Skill_MainValue);
			// Unlike the plain damage skill, the last argument is Type_Value[0] rather than 1, so
			// every target is scaled by the same table value.
			LDDamageResult kDamageResult = kLDPlayerController.GetAttackDamage(ATTACK_TYPE.SKILL_ATTACK, item, linkParameter, skillDamageValue, attribute, float.Parse(kProperty.GetSkillProperty().Type_Value[0]));
			kDamageResult.LinkParameter = linkParameter;

			if (kProperty.GetSkillProperty().Skill_Damage_Count > 1)
			{
				// Damage 300 with Skill_Damage_Count 3 becomes 100 per hit.
				kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.GetSkillProperty().Skill_Damage_Count, 1);
			}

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

		// Adds the gap so the accumulated count matches iContinuousApplyedCount, e.g. 1 + (4 − 1)
		// = 4.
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
