/*
 * A plural damage skill in which each later target in the list takes less damage than the one
 * before. AffectCount is cleared on Casting and grows by one per damaged target. The reduction is
 * AffectCount times Type_Value[0], the same value used as the damage multiplier. Like the division
 * skill, it skips the base affecting handler and returns to Ready itself when there are no
 * projectile classes and the skill is not continuous.
 */
using UnityEngine;

public class SKILL_DAMAGE_REDUCED : SKILL_DAMAGE_PLURAL
{
	/// <summary>
	/// Number of targets already damaged since the last Casting; it is not cleared between repeated
	/// Affecting entries.
	/// </summary>
	private int AffectCount;
	public SKILL_DAMAGE_REDUCED()
	{

	}

	#region virtual function for state process
	public override void OnEnter_Casting()
	{
		base.OnEnter_Casting();
		// Reset after the base casting step so each cast starts with a full-damage first target.
		AffectCount = 0;
	}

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

			LDDamageResult kDamageResult = kLDPlayerController.GetAttackDamage(ATTACK_TYPE.SKILL_ATTACK, item, linkParameter, skillDamageValue, attribute, float.Parse(kProperty.GetSkillProperty().Type_Value[0]));
			kDamageResult.LinkParameter = linkParameter;

			// 5. 데미지 처리
			// 5-1. 데미지 카운트 처리
			if (kProperty.GetSkillProperty().Skill_Damage_Count > 1)
			{
				kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.GetSkillProperty().Skill_Damage_Count, 1);
			}

			// Applied after the split by damage count: with Type_Value[0] 2 the first target loses
			// 0, the second 2 and the third 4, so the order of arrAffectTargets decides who is hit
			// hardest.
			kDamageResult.Damage -= AffectCount * float.Parse(kProperty.GetSkillProperty().Type_Value[0]);
			AffectCount++;
			// 5-2. 데미지 적용
			item.OnPlayDie += kLDPlayerController.KillNotify;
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

		iAccumContinuousApplyedCount += iContinuousApplyedCount - iAccumContinuousApplyedCount;

		if (!HasProjectileClasses() && bContinuous == false)
			SetSequentialState(StateType.State_Ready, true);
	}
	#endregion
}
