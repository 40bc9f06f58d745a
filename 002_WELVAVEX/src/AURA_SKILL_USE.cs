/*
 * Runs an aura that reacts to skill use by its targets. CheckUse matches targets with
 * ConditionTargetAgent, removes the ones that dropped out and applies new ones. ApplyTarget
 * subscribes OnSkillUse to the target's OnUseSkill, and RemoveTarget unsubscribes it. On each
 * skill use, when the cooldown allows, one effect is applied by aura type: buffs on
 * ApplyTargetAgent targets, a cooldown cut for the user, or summons by the aura owner that keep
 * only the newest few.
 */
using UnityEngine;
using System.Collections.Generic;

public class AURA_SKILL_USE : LDAffector_Aura
{
	/// <summary>
	/// Summons from AURA_SUMMON, oldest first, trimmed after each new batch.
	/// </summary>
	public List<LDPlayerController> 	SummonedList		= new List<LDPlayerController>();

	/// <summary>
	/// The slot index is not read; ldPlayerController is the target that used the skill.
	/// </summary>
	public void OnSkillUse(int iSkillSlotIndex, LDPlayerController ldPlayerController)
	{
		if (!ActiveCoolTime ()) { return; }

		LDPlayerController[] targets;

		switch (this.AuraProperty.Type) {
		case Skill_Table.Affector.AURA_BUFF:
			targets = kPlayerController.FindTarget (ApplyTargetAgent); 

			for (int tarGetCount = 0; targets != null && tarGetCount < targets.Length; tarGetCount++) 
			{
				for (int valueCount = 0; valueCount < this.AuraProperty.Value.Count; valueCount++) {
					if (this.AuraProperty.Value [valueCount] == "0" || string.IsNullOrEmpty (this.AuraProperty.Value [valueCount])) {
						continue;
					}
					// Buffs are generated with the skill user as source, using the user's
					// attribute, heal and attack bonus stats rather than the aura owner's.
					BuffGenerator.Generatebuff (long.Parse(this.AuraProperty.Value [valueCount]), this.Level, targets [tarGetCount], ldPlayerController, ldPlayerController.GetLDPawnStat ().AttributeIndex,
						ldPlayerController.GetLDPawnStat ().GetData (TypeConverter.TYPE.HEAL_ADD),
						ldPlayerController.GetLDPawnStat ().GetData (TypeConverter.TYPE.HEAL_ADD_RAT),
						ldPlayerController.GetLDPawnStat ().GetData (TypeConverter.TYPE.ATT_BONUS));
				}
			}
			break;
		case Skill_Table.Affector.COOLTIME_REDUCE:

			// Only the skill user gets the cooldown cut by Value[0].
			if (this.AuraProperty.Value.Count > 0 && this.AuraProperty.Value [0] != "0" && !string.IsNullOrEmpty (this.AuraProperty.Value [0]))
				ldPlayerController.skillController.DecreaseCoolDown (float.Parse (this.AuraProperty.Value [0]), 0);

			break;

		case Skill_Table.Affector.AURA_SUMMON:
			// Summons belong to the aura owner and use its CharInfo, whichever target used the
			// skill; the Value layout is the same as in the link aura.
			long SummonID = long.Parse(this.AuraProperty.Value [0]);

			SummonedList.AddRange (Util.UseSkillSummon (2,AuraProperty.ID, SummonID, int.Parse (this.AuraProperty.Value [1]), AuraProperty.Level + int.Parse (this.AuraProperty.Value [2]), kPlayerController, int.Parse (this.AuraProperty.Value [3]), kPlayerController.GetLDPawnStat().CharInfo));

			// Keeps the newest Value[4] summons: SCount returns to 0 after each removal, so front
			// entries are killed or dropped until Count is no more than Value[4]. With 4 listed
			// and Value[4] = 1, three go.
			for (int SCount = 0; SCount < SummonedList.Count - int.Parse (this.AuraProperty.Value [4]); SCount++) {
				if (SummonedList [0] != null && SummonedList [0].GetLDPawn () != null && SummonedList [0].GetLDPawnStat ().HP > 0) {
					SummonedList [SCount].GetLDPawnStat ().HP = 0;
					SummonedList [SCount].OnPlayDie = null;
					SummonedList [SCount].OnDieCheck = null;
					SummonedList [SCount].PlayDie (0, 0, false);
					SummonedList.RemoveAt (SCount);
					SCount--;
				} else {
					SummonedList.RemoveAt (SCount);
					SCount--;
				}
			}
			break;

		default:

			break;
		}
	}

	public override bool CheckUse()
	{
		// ConditionTargetAgent decides whose skill use is watched; the buff case looks up
		// ApplyTargetAgent separately.
		LDPlayerController[] newTargets = kPlayerController.FindTarget(this.ConditionTargetAgent);

		// 새로운 버프 대상
		NewFindTargetList.Clear();

		// 적용 해제 되는 대상
		RemoveTargetList.Clear();
		RemoveTargetList.AddRange(TargetList.ToArray());

		if(newTargets != null){
			for (int cnt = 0; cnt < newTargets.Length; cnt++) 
			{
				if(!TargetList.Contains(newTargets[cnt]))
				{
					NewFindTargetList.Add(newTargets[cnt]);
				}

				if(RemoveTargetList.Contains(newTargets[cnt]))
				{
					RemoveTargetList.Remove(newTargets[cnt]);
				}
			}
		}

		// 사라진 타겟들 해제
		for (int cnt = 0; cnt < RemoveTargetList.Count; cnt++)
		{
			RemoveTarget(RemoveTargetList[cnt]); // 대상 해제
			TargetList.Remove(RemoveTargetList[cnt]); // 강화 대상 리스트에서 제거
		}

		// 새로이 강화 대상에 추가된 대상들 강화
		if(NewFindTargetList.Count > 0)
		{
			for (int cnt = 0; cnt < NewFindTargetList.Count; cnt++)
			{
				ApplyTarget(NewFindTargetList[cnt]);// 강화시킨다.
				TargetList.Add(NewFindTargetList[cnt]); // 강화 대상 리스트에 추가
			}

			// True only when new targets were subscribed.
			return true;
		}

		return false;
	}
	
	public override void ApplyTarget(LDPlayerController NewApplyTarget)
	{
		base.ApplyTarget(NewApplyTarget);
		// CheckUse applies a target only when it is not already listed, which keeps one
		// subscription per target.
		NewApplyTarget.OnUseSkill += OnSkillUse;
	}

	public override void RemoveTarget(LDPlayerController removeTarget)
	{
		base.RemoveTarget(removeTarget);
		// Unsubscribing stops skill uses by a dropped target from firing this aura.
		removeTarget.OnUseSkill -= OnSkillUse;
	}
}
