/*
 * Replaces the plural skill's affecting step so the damage multiplier depends on how many targets
 * were found, read from Type_Value by target count. It does not call the base affecting handler.
 * Instead it returns to Ready itself when the skill has no projectile classes and is not
 * continuous, both when no targets are stored and after all targets are hit.
 */
using UnityEngine;

public class SKILL_DAMAGE_PLURAL_DIVISION : SKILL_DAMAGE_PLURAL
{
	public SKILL_DAMAGE_PLURAL_DIVISION()
	{
		
	}

	#region virtual function for state process
	public override void OnEnter_Affecting()
	{
		string linkParameter = string.Empty;

		if (arrAffectTargets == null)
		{
			if (!HasProjectileClasses() && bContinuous == false)
				SetSequentialState(StateType.State_Ready, true);
			return;
		}

		// 인스턴스 이펙트 처리
		if (iAccumContinuousApplyedCount <= 0 && kProperty.GetSkillProperty().Skills_InstanceEffect_Value == 0)
		{
			// Instant-effect mode 0 plays only before the first application; its result becomes
			// the link parameter.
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

			// 적용 대상수에 따른 Division Rate 적용
			float fDivisionRate = 0.0f; 
			// One, two, three or four targets read Type_Value[0] to [3]; five or more read
			// Type_Value[4], so the table needs five entries. With 3 targets every one of them
			// gets the Type_Value[2] rate.
			switch(arrAffectTargets.Length)
			{
				case 1:
				fDivisionRate = float.Parse(kProperty.GetSkillProperty().Type_Value[0]);
				break;

				case 2:
				fDivisionRate = float.Parse(kProperty.GetSkillProperty().Type_Value[1]);
				break;

				case 3:
				fDivisionRate = float.Parse(kProperty.GetSkillProperty().Type_Value[2]);
				break;

				case 4:
				fDivisionRate = float.Parse(kProperty.GetSkillProperty().Type_Value[3]);
				break;

				default:
				fDivisionRate = float.Parse(kProperty.GetSkillProperty().Type_Value[4]);
				break;
			}

			LDDamageResult kDamageResult = kLDPlayerController.GetAttackDamage(ATTACK_TYPE.SKILL_ATTACK, item, linkParameter, skillDamageValue, attribute, fDivisionRate);
			kDamageResult.LinkParameter = linkParameter;

			// 5. 데미지 처리
			// 5-1. 데미지 카운트 처리
			if (kProperty.GetSkillProperty().Skill_Damage_Count > 1)
			{
				// The division by Skill_Damage_Count happens after GetAttackDamage has been given
				// the rate.
				kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.GetSkillProperty().Skill_Damage_Count, 1);
			}

			// 5-2. 데미지 적용
			item.OnPlayDie += kLDPlayerController.KillNotify;
			// KillNotify is subscribed around this call only, so the caster is told of deaths from
			// this hit alone.
			item.TakeSkillDamage(kDamageResult, kLDPlayerController.GetLDPawnStat().GetGroupIndex, kLDPlayerController.GetLDPawnStat().TeamNumber, kProperty.GetSkillProperty().ID, kLDPlayerController);
			item.OnPlayDie -= kLDPlayerController.KillNotify;

			// 6. 피격 이펙트 처리
			if (!string.IsNullOrEmpty(kProperty.GetSkillProperty().Damaged_Effect) && kProperty.GetSkillProperty().Damaged_Effect != "0")
			{
				GameObject kHitEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.GetSkillProperty().Damaged_Effect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
				if (kHitEffect != null)
				{
					item.GetLDPawn().EFXAttachToLocator(kHitEffect);
				}
			}
		}

		// The accumulated count is set equal to iContinuousApplyedCount.
		iAccumContinuousApplyedCount += iContinuousApplyedCount - iAccumContinuousApplyedCount;

		if (!HasProjectileClasses() && bContinuous == false)
			SetSequentialState(StateType.State_Ready, true);
	}
	#endregion
}
