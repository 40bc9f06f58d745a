/*
 * Deals skill damage to each target found for the skill, after the same buff bookkeeping as the
 * buff skill. For each target it picks the attack attribute and asks the caster's controller for
 * the damage with a multiplier of 1. It then splits that damage by the damage count, applies it
 * while the caster listens for a kill, and attaches the hit effect.
 */
using UnityEngine;

public class SKILL_DAMAGE : LDSkillEntity
{
	public SKILL_DAMAGE()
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

		if (arrAffectTargets == null)
		{
			base.OnEnter_Affecting();
			return;
		}

		// 인스턴스 이펙트 처리
		if (iAccumContinuousApplyedCount <= 0 && kProperty.GetSkillProperty().Skills_InstanceEffect_Value == 0)
		{
			// The string returned by the instant effect is passed as the link parameter into every
			// damage calculation of this entry; in mode 1 it is replaced each time a new target is
			// recorded.
			linkParameter = ProcessInstanceEffect();
		}

		foreach (LDPlayerController item in arrAffectTargets)
		{
			// 1. 적용되어있는 버프인가?
			if (!CheckInAffectedTargets(item))
			{
				// 2. 인스턴스 이펙트 처리
				if (kProperty.GetSkillProperty().Skills_InstanceEffect_Value == 1)
				{
					linkParameter = ProcessInstanceEffect();
				}

				// 1-1. Buff 처리
				ProcessBuff(item);

				// 1-2. 적용되어있는 버프캐릭터에 추가
				AddOverappedTarget(item);
			}

			// 3. 스킬 속성값으로 공격속성을 처리 (속성값이 -1 이면 사용자 무기 공격속성을 사용)
			int attribute = kProperty.GetSkillProperty().Attribute != -1 ? kProperty.GetSkillProperty().Attribute : kLDPlayerController.GetLDPawnStat().AttributeIndex;
			
			// 4. 데미지 계산
			// 4-1. 스킬 기본 공격력값 (아이템으로 얻는 스킬 공격력은 고려하지 않음)
			float skillDamageValue = float.Parse(kProperty.GetSkillProperty().Skill_MainValue);
			// Skill_MainValue must parse as a number or float.Parse throws; the controller
			// receives it with a multiplier of 1.
			LDDamageResult kDamageResult = kLDPlayerController.GetAttackDamage(ATTACK_TYPE.SKILL_ATTACK, item, linkParameter, skillDamageValue, attribute, 1.0f);
			kDamageResult.LinkParameter = linkParameter;

			// 5. 데미지 처리
			// 5-1. 데미지 카운트 처리
			if (kProperty.GetSkillProperty().Skill_Damage_Count > 1)
			{
				// Each hit carries a share of the damage, e.g. 300 with a count of 3 becomes 100;
				// counts of 0 or 1 leave it whole.
				kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.GetSkillProperty().Skill_Damage_Count, 1);
			}

			// 5-2. 데미지 적용
			item.OnPlayDie += kLDPlayerController.KillNotify;
			// KillNotify is attached only around this call, so the caster hears of a death caused
			// by this hit and the handler does not stay on the target afterwards.
			item.TakeSkillDamage(kDamageResult, kLDPlayerController.GetLDPawnStat().GetGroupIndex, kLDPlayerController.GetLDPawnStat().TeamNumber, kProperty.GetSkillProperty().ID, kLDPlayerController);
			item.OnPlayDie -= kLDPlayerController.KillNotify;

			// 6. 피격 이펙트 처리
			if (!string.IsNullOrEmpty(kProperty.GetSkillProperty().Damaged_Effect) && kProperty.GetSkillProperty().Damaged_Effect != "0")
			{
				GameObject kHitEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.GetSkillProperty().Damaged_Effect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
				if(kHitEffect != null)
				{
					item.GetLDPawn().EFXAttachToLocator(kHitEffect);
				}
			}
		}

		iAccumContinuousApplyedCount += iContinuousApplyedCount - iAccumContinuousApplyedCount;

		// 6. 기본 상태값 처리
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
