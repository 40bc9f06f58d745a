/*
 * Runs a passive aura that changes matched allies for as long as they stay matched. CheckUse waits
 * on the cooldown, finds targets with ApplyTargetAgent, and removes dropped targets before
 * applying new ones. ApplyTarget chooses an effect by aura type: generating stat buffs, cutting
 * cooldowns, or editing the properties or added-buff list of the target's skill whose ID equals
 * Value[0]. RemoveTarget undoes each of these except the cooldown cut. Two dictionaries record
 * what was attached or replaced so removal can find it, and AddSkillDone is called on a target's
 * skill controller whenever a matching skill was changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AURA_PASSIVE : LDAffector_Aura
{
	/// <summary>
	/// Stat buffs generated for each target, kept so RemoveTarget can remove exactly those
	/// affectors.
	/// </summary>
	public Dictionary<LDPlayerController, List<LDAffector_StatBuff>>			AttachedDic = new Dictionary<LDPlayerController, List<LDAffector_StatBuff>>();

	/// <summary>
	/// Skill slot agents whose instance effect was swapped, mapped to the effect number and level
	/// they had beforehand.
	/// </summary>
	public Dictionary<LDUsableSlotAgent, PrevInstaceEffectInfo>		AttachedInstanceEffDic = new Dictionary<LDUsableSlotAgent, PrevInstaceEffectInfo>();

	/// <summary>
	/// Snapshot of a skill's instance effect number and level, taken just before SKILL_IE_CHANGE
	/// overwrites it.
	/// </summary>
	public class PrevInstaceEffectInfo
	{
		public long InstanceEffectNo;
		public int  SkillLevel;

		public PrevInstaceEffectInfo() {}
		public PrevInstaceEffectInfo(long kInstanceEffectNo, int kSkillLevel)
		{ InstanceEffectNo = kInstanceEffectNo; SkillLevel = kSkillLevel; }
	}

	public override bool CheckUse()
	{
		// Unlike the link and skill-use auras, the whole target refresh waits on the cooldown, and
		// targets come from ApplyTargetAgent.
		if (!ActiveCoolTime()) return false;

		LDPlayerController[] newTargets = kPlayerController.FindTarget(this.ApplyTargetAgent);

		// 새로운 버프 대상
		NewFindTargetList.Clear();
		
		// 적용 해제 되는 대상
		RemoveTargetList.Clear();
		// Every listed target starts as a removal candidate, and each one found again is taken
		// out, leaving only those that dropped out.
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
			RemoveTarget(RemoveTargetList[cnt]); // 패시브 대상 해제
			TargetList.Remove(RemoveTargetList[cnt]); // 패시브 대상 리스트에서 제거
		}
		
		// 새로이 강화 대상에 추가된 대상들 강화
		if(NewFindTargetList.Count > 0)
		{
			for (int cnt = 0; cnt < NewFindTargetList.Count; cnt++)
			{
				ApplyTarget(NewFindTargetList[cnt]);// 강화시킨다.
				TargetList.Add(NewFindTargetList[cnt]); // 강화 대상 리스트에 추가
			}
			
			// True only if some target was newly applied this call.
			return true;
		}
		
		return false;
	}
	
	// 각 조건에 맞는 버프 적용 분기
	public override void ApplyTarget(LDPlayerController NewApplyTarget)
	{
		base.ApplyTarget(NewApplyTarget);

		switch (this.AuraProperty.Type) {
		case Skill_Table.Affector.AURA_BUFF:
			for (int valueCount = 0; valueCount < this.AuraProperty.Value.Count; valueCount++) {
				// Each entry that is not "0" or empty is a buff ID; the buff is recorded under the
				// target only when Generatebuff returns one.
				if (this.AuraProperty.Value [valueCount] == "0" || string.IsNullOrEmpty (this.AuraProperty.Value [valueCount])) {
					continue;
				}
				LDAffector_StatBuff attachedStatBuff = BuffGenerator.Generatebuff (long.Parse(this.AuraProperty.Value [valueCount]), this.Level, NewApplyTarget, kPlayerController, kPlayerController.GetLDPawnStat ().AttributeIndex,
					kPlayerController.GetLDPawnStat ().GetData (TypeConverter.TYPE.HEAL_ADD),
					kPlayerController.GetLDPawnStat ().GetData (TypeConverter.TYPE.HEAL_ADD_RAT),
					kPlayerController.GetLDPawnStat ().GetData (TypeConverter.TYPE.ATT_BONUS));
				if (attachedStatBuff != null) {
					if (!AttachedDic.ContainsKey (NewApplyTarget)) {
						AttachedDic.Add (NewApplyTarget, new List<LDAffector_StatBuff> ());
					}
					AttachedDic [NewApplyTarget].Add (attachedStatBuff);
				}
			}

			break;
		case Skill_Table.Affector.COOLTIME_REDUCE:
			// A one-time cooldown cut by Value[0]; RemoveTarget has no case for this type, so
			// nothing is restored.
			if (this.AuraProperty.Value.Count > 0 && this.AuraProperty.Value [0] != "0" && !string.IsNullOrEmpty (this.AuraProperty.Value [0]))
				NewApplyTarget.skillController.DecreaseCoolDown (float.Parse (this.AuraProperty.Value [0]), 0);
			break;
		case Skill_Table.Affector.SKILL_IE_CHANGE:
			// Value[0] is the skill ID and Value[1] the new instance effect number; with fewer
			// than two entries nothing happens.
			if (this.AuraProperty.Value.Count >= 2)
			{

				bool bSkillDone = false;
				foreach (UsableSlotAgent agent in NewApplyTarget.skillController.GetUsableAgentsToArray())
				{
					LDUsableSlotAgent lAgent = agent as LDUsableSlotAgent;
					if (lAgent != null && lAgent.kLDProperty.GetSkillProperty().ID == long.Parse(this.AuraProperty.Value [0]))
					{
						// Applying again replaces the stored snapshot with whatever the skill
						// holds at that moment.
						if (!AttachedInstanceEffDic.ContainsKey(lAgent))
						{
							AttachedInstanceEffDic.Add(lAgent, new PrevInstaceEffectInfo(lAgent.kLDProperty.GetSkillProperty().Skills_InstanceEffect, lAgent.kLDProperty.GetSkillProperty().Level) );
						}
						else
						{
							AttachedInstanceEffDic[lAgent] = new PrevInstaceEffectInfo(lAgent.kLDProperty.GetSkillProperty().Skills_InstanceEffect, lAgent.kLDProperty.GetSkillProperty().Level);
						}

						lAgent.kLDProperty.ChangeSkillValue("Skills_InstanceEffect", long.Parse(this.AuraProperty.Value [1]));
						bSkillDone = true;
						// Clears each entry skill's kInstanceEffect so none keeps the object built
						// for the previous number.
						foreach (SkillEntity entity in lAgent.GetEntrySkillsToArray())
						{
							LDSkillEntity lEntity = entity as LDSkillEntity;
							if (lEntity != null)
							{
								lEntity.kInstanceEffect = null;
							}
						}
					}
				}
				// AddSkillDone runs at most once per target, and only if some skill matched.
				if (bSkillDone) NewApplyTarget.skillController.AddSkillDone();
			}
			break;
		case Skill_Table.Affector.SKILL_VALUE_CHANGE:
			// Value[1] is added to Skill_MainValue, and Value[2] and Value[3] to Type_Value[0] and
			// Type_Value[1]; each change applies only if that Value entry exists.
			if (this.AuraProperty.Value.Count > 0)
			{
				bool bSkillDone = false;
				foreach (UsableSlotAgent agent in NewApplyTarget.skillController.GetUsableAgentsToArray())
				{
					LDUsableSlotAgent lAgent = agent as LDUsableSlotAgent;
					if (lAgent != null && lAgent.kLDProperty.GetSkillProperty().ID == long.Parse(this.AuraProperty.Value [0]))
					{
						bSkillDone = true;

						if (this.AuraProperty.Value.Count > 1)
						{
							// Numbers are added as floats and stored back as strings, so a main
							// value of "10" with Value[1] = "2.5" becomes "12.5".
							lAgent.kLDProperty.ChangeSkillValue("Skill_MainValue", (float.Parse(lAgent.kLDProperty.GetSkillProperty().Skill_MainValue) + float.Parse(this.AuraProperty.Value [1])).ToString());
						}
						// Works on a copy of Type_Value, padded with "0" where it is too short,
						// then writes the whole list back in one change.
						List<string> valueList = new List<string>(lAgent.kLDProperty.GetSkillProperty().Type_Value.ToArray());
						if (this.AuraProperty.Value.Count > 2)
						{
							if (valueList.Count < 1) { valueList.Add("0"); }
							valueList[0] = (float.Parse(valueList[0]) + float.Parse(this.AuraProperty.Value [2])).ToString();
						}
						if (this.AuraProperty.Value.Count > 3)
						{
							if (valueList.Count < 2) { valueList.Add("0"); }
							valueList[1] = (float.Parse(valueList[1]) + float.Parse(this.AuraProperty.Value [3])).ToString();
						}
						lAgent.kLDProperty.ChangeSkillValue("Type_Value", valueList);						
					}
				}
				if (bSkillDone) NewApplyTarget.skillController.AddSkillDone();
			}
			break;
		case Skill_Table.Affector.SKILL_BUFF_ADD:
			if (this.AuraProperty.Value.Count > 0)
			{
				bool bSkillDone = false;
				foreach (UsableSlotAgent agent in NewApplyTarget.skillController.GetUsableAgentsToArray())
				{
					LDUsableSlotAgent lAgent = agent as LDUsableSlotAgent;
					if (lAgent != null && lAgent.kLDProperty.GetSkillProperty().ID == long.Parse(this.AuraProperty.Value [0]))
					{
						bSkillDone = true;
						if (this.AuraProperty.Value.Count > 1)
						{
							// Value[1] is a buff ID added to the skill's AddBuffList at the aura
							// level.
							lAgent.AddBuffList.Add(new LDUsableSlotAgent.AddBuffInfo(long.Parse(this.AuraProperty.Value [1]), this.AuraProperty.Level));
						}
					}
				}
				if (bSkillDone) NewApplyTarget.skillController.AddSkillDone();
			}
			break;
		case Skill_Table.Affector.SKILL_VALUE_REPLACE:
			if (this.AuraProperty.Value.Count > 0)
			{
				bool bSkillDone = false;
				foreach (UsableSlotAgent agent in NewApplyTarget.skillController.GetUsableAgentsToArray())
				{
					LDUsableSlotAgent lAgent = agent as LDUsableSlotAgent;
					if (lAgent != null && lAgent.kLDProperty.GetSkillProperty().ID == long.Parse(this.AuraProperty.Value [0]))
					{
						// Entries from Value[1] on are "field;value" pairs; an entry without ';'
						// changes nothing but still marks the skill as done.
						for (int i = 1; i < this.AuraProperty.Value.Count; i++)
						{
							bSkillDone = true;
							string[] changeSkillValue = this.AuraProperty.Value [i].Split(';');
							if (changeSkillValue.Length > 1)
							{
								lAgent.kLDProperty.ChangeSkillValue(changeSkillValue[0], changeSkillValue[1]);

								switch (changeSkillValue[0])
								{
								// Changing the target index also clears the cached kTargetAgent on
								// the slot agent.
								case "Skills_Target_Index":
									{
										lAgent.kTargetAgent = null;
									}
									break;
								}
							}
						}
					}
				}
				if (bSkillDone) NewApplyTarget.skillController.AddSkillDone();
			}
			break;
		default:

			break;
		}
	}
	
	// 대상이 던전을 나가서 참조가 사라졌을 때 반드시 버프 삭제
	public override void RemoveTarget(LDPlayerController removeTarget)
	{
		// Each case reverses what ApplyTarget set for the same aura type.
		base.RemoveTarget(removeTarget);

		switch (this.AuraProperty.Type) {
		case Skill_Table.Affector.AURA_BUFF:
			// Removes every buff recorded for this target from its affector controller, then
			// forgets the target.
			if (AttachedDic.ContainsKey (removeTarget)) {
				for (int StatCount = 0; StatCount < AttachedDic [removeTarget].Count; StatCount++) {
					removeTarget.affectorController.RemoveAffector (AttachedDic [removeTarget] [StatCount]);
				}
				AttachedDic.Remove (removeTarget);
			}
			break;
		case Skill_Table.Affector.SKILL_IE_CHANGE:
			if (this.AuraProperty.Value.Count >= 2)
			{
				bool bSkillDone = false;
				foreach (UsableSlotAgent agent in removeTarget.skillController.GetUsableAgentsToArray())
				{
					LDUsableSlotAgent lAgent = agent as LDUsableSlotAgent;
					// Only agents with a stored snapshot are restored; the named field goes back
					// through RestoreCopyData and the cached effects are cleared again.
					if (lAgent != null && lAgent.kLDProperty.GetSkillProperty().ID == long.Parse(this.AuraProperty.Value [0]) && AttachedInstanceEffDic.ContainsKey(lAgent))
					{
						bSkillDone = true;
						lAgent.kLDProperty.RestoreCopyData("Skills_InstanceEffect");
						foreach (SkillEntity entity in lAgent.GetEntrySkillsToArray())
						{
							LDSkillEntity lEntity = entity as LDSkillEntity;
							if (lEntity != null)
							{
								lEntity.kInstanceEffect = null;
							}
						}
						AttachedInstanceEffDic.Remove(lAgent);
					}
				}
				if (bSkillDone) removeTarget.skillController.AddSkillDone();
			}
			break;
		case Skill_Table.Affector.SKILL_VALUE_CHANGE:
			if (this.AuraProperty.Value.Count > 0)
			{
				bool bSkillDone = false;
				foreach (UsableSlotAgent agent in removeTarget.skillController.GetUsableAgentsToArray())
				{
					LDUsableSlotAgent lAgent = agent as LDUsableSlotAgent;
					if (lAgent != null && lAgent.kLDProperty.GetSkillProperty().ID == long.Parse(this.AuraProperty.Value [0]))
					{
						bSkillDone = true;
						bool bDoChangeOfType = false;

						// Restores only the fields ApplyTarget could have changed: Skill_MainValue
						// when Value has more than one entry, and Type_Value when it has more than
						// two.
						if (this.AuraProperty.Value.Count > 1)
						{
							lAgent.kLDProperty.RestoreCopyData("Skill_MainValue");
						}
						if (this.AuraProperty.Value.Count > 2)
						{
							bDoChangeOfType = true;
						}
						if (this.AuraProperty.Value.Count > 3)
						{
							bDoChangeOfType = true;
						}
						if (bDoChangeOfType)
						{
							lAgent.kLDProperty.RestoreCopyData("Type_Value");
						}
					}
				}
				if (bSkillDone) removeTarget.skillController.AddSkillDone();
			}
			break;
		case Skill_Table.Affector.SKILL_BUFF_ADD:
			if (this.AuraProperty.Value.Count > 0)
			{
				bool bSkillDone = false;
				foreach (UsableSlotAgent agent in removeTarget.skillController.GetUsableAgentsToArray())
				{
					LDUsableSlotAgent lAgent = agent as LDUsableSlotAgent;
					if (lAgent != null && lAgent.kLDProperty.GetSkillProperty().ID == long.Parse(this.AuraProperty.Value [0]))
					{
						bSkillDone = true;
						if (this.AuraProperty.Value.Count > 1)
						{
							// Removes only the first entry with the same buff ID and level, so
							// each apply is matched by one removal.
							for (int i = 0; i < lAgent.AddBuffList.Count; i++)
							{
								if (lAgent.AddBuffList[i].BuffID == long.Parse(this.AuraProperty.Value [1]) && lAgent.AddBuffList[i].BuffLevel == this.AuraProperty.Level)
								{
									lAgent.AddBuffList.RemoveAt(i);
									break;
								}
							}
						}
					}
				}
				if (bSkillDone) removeTarget.skillController.AddSkillDone();
			}
			break;
		case Skill_Table.Affector.SKILL_VALUE_REPLACE:
			if (this.AuraProperty.Value.Count > 0)
			{
				bool bSkillDone = false;
				foreach (UsableSlotAgent agent in removeTarget.skillController.GetUsableAgentsToArray())
				{
					LDUsableSlotAgent lAgent = agent as LDUsableSlotAgent;
					if (lAgent != null && lAgent.kLDProperty.GetSkillProperty().ID == long.Parse(this.AuraProperty.Value [0]))
					{
						// Restores each field named before ';', using the same split as
						// ApplyTarget.
						for (int i = 1; i < this.AuraProperty.Value.Count; i++)
						{
							bSkillDone = true;
							string[] changeSkillValue = this.AuraProperty.Value [i].Split(';');
							if (changeSkillValue.Length > 1)
							{
								lAgent.kLDProperty.RestoreCopyData(changeSkillValue[0]);

								switch (changeSkillValue[0])
								{
								case "Skills_Target_Index":
									{
										lAgent.kTargetAgent = null;
									}
									break;
								}
							}
						}
					}
				}
				if (bSkillDone) removeTarget.skillController.AddSkillDone();
			}
			break;
		default:

			break;
		}
	}
}
