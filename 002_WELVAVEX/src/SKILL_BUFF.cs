/*
 * Applies buffs to the targets the caster's controller finds for this skill, and calls no damage
 * or heal routine. ValidateCondition stores those targets and fails when none are found.
 * OnEnter_Affecting then runs the instant effect, buffs and records each target not yet recorded,
 * attaches the hit effect to every target, and hands over to the base state handling. The update
 * hooks are left empty.
 */
using UnityEngine;

public class SKILL_BUFF : LDSkillEntity
{
	public SKILL_BUFF()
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
		if (arrAffectTargets == null)
		{
			base.OnEnter_Affecting();
			return;
		}

		// Mode 0 plays the instant effect once, and only while the accumulated apply count is zero
		// or below; mode 1 plays it for each newly recorded target below.
		if (iAccumContinuousApplyedCount <= 0 && kProperty.GetSkillProperty().Skills_InstanceEffect_Value == 0)
		{
			ProcessInstanceEffect();
		}

		foreach (LDPlayerController item in arrAffectTargets)
		{
			// 1. 적용되어있는 버프인가?
			if (!CheckInAffectedTargets(item))
			{
				// 2. 인스턴스 이펙트 처리
				if (kProperty.GetSkillProperty().Skills_InstanceEffect_Value == 1)
				{
					ProcessInstanceEffect();
				}

				// 1-1. Buff 처리
				ProcessBuff(item);

				// 1-2. 적용되어있는 버프캐릭터에 추가
				AddOverappedTarget(item);
			}

			// 3. 피격 이펙트 처리
			if (!string.IsNullOrEmpty(kProperty.GetSkillProperty().Damaged_Effect) && kProperty.GetSkillProperty().Damaged_Effect != "0")
			{
				GameObject kHitEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.GetSkillProperty().Damaged_Effect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
				if (kHitEffect != null)
				{
					item.GetLDPawn().EFXAttachToLocator(kHitEffect);
				}
			}
		}

		// Adds the difference, so the accumulated count ends equal to iContinuousApplyedCount: 2 +
		// (5 − 2) = 5.
		iAccumContinuousApplyedCount += iContinuousApplyedCount - iAccumContinuousApplyedCount;

		// 5. 기본 상태값 처리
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
