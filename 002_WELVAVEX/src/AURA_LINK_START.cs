/*
 * Runs a team-link aura. The aura follows the allies matched by its condition agent and hooks the
 * team controller those allies share. Each time that controller raises OnLinkStart, the aura
 * applies one effect, chosen by its type, to the targets of its apply agent. CheckUse keeps
 * TargetList in step with the current matches: it calls RemoveTarget for allies that dropped out
 * and ApplyTarget for new ones, and these subscribe or unsubscribe the handler. The subscription
 * stays while any listed target still shares the hooked controller, and OnFinishAffector drops it
 * at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class AURA_LINK_START : LDAffector_Aura
{
	/// <summary>
	/// Team controller whose OnLinkStart is currently hooked; it is null while no hook is held.
	/// </summary>
	public TeamController						tController = null;
	public Dictionary<LDPlayerController, List<LDAffector_StatBuff>>			AttachedDic = new Dictionary<LDPlayerController, List<LDAffector_StatBuff>>();
	/// <summary>
	/// Summons created by the AURA_SUMMON effect, oldest first, trimmed after each new batch.
	/// </summary>
	public List<LDPlayerController> 	SummonedList			= new List<LDPlayerController>();

	public void OnLinkStart()
	{
		// A link start during cooldown does nothing, because ActiveCoolTime gates every firing.
		if (!ActiveCoolTime()) return;

		LDPlayerController[] targets = kPlayerController.FindTarget(ApplyTargetAgent);

		// Effect targets come from ApplyTargetAgent at the moment of firing, not from TargetList;
		// a null result skips the loop entirely.
		for (int tarGetCount = 0; targets != null && tarGetCount < targets.Length; tarGetCount++)
		{
			switch (this.AuraProperty.Type) {
			case Skill_Table.Affector.AURA_BUFF:
				for (int valueCount = 0; valueCount < this.AuraProperty.Value.Count; valueCount++) {
					// Each Value entry that is not "0" or empty is parsed as a buff ID and
					// generated on the target using the owner's attribute, heal and attack bonus
					// stats; a non-numeric entry makes long.Parse throw.
					if (this.AuraProperty.Value [valueCount] == "0" || string.IsNullOrEmpty (this.AuraProperty.Value [valueCount])) {
						continue;
					}
					LDAffector_StatBuff attachedStatBuff = BuffGenerator.Generatebuff (long.Parse (this.AuraProperty.Value [valueCount]), this.Level, targets [tarGetCount], kPlayerController, kPlayerController.GetLDPawnStat ().AttributeIndex,
						kPlayerController.GetLDPawnStat ().GetData (TypeConverter.TYPE.HEAL_ADD),
						kPlayerController.GetLDPawnStat ().GetData (TypeConverter.TYPE.HEAL_ADD_RAT),
						kPlayerController.GetLDPawnStat ().GetData (TypeConverter.TYPE.ATT_BONUS));
				}

				break;
			case Skill_Table.Affector.COOLTIME_REDUCE:

				// Value[0] is the cooldown amount handed to each target's DecreaseCoolDown; a zero
				// or empty value skips the call.
				if (this.AuraProperty.Value.Count > 0 && this.AuraProperty.Value [0] != "0" && !string.IsNullOrEmpty (this.AuraProperty.Value [0]))
					targets [tarGetCount].skillController.DecreaseCoolDown (float.Parse (this.AuraProperty.Value [0]), 0);



				
				break;

			case Skill_Table.Affector.AURA_SUMMON:
				// Summoning runs once per firing, on the first target only, so it needs at least
				// one found target.
				if (tarGetCount > 0) break;

				long SummonID = long.Parse (this.AuraProperty.Value [0]);

				// Value[1] to Value[3] are passed through, with Value[2] added to the aura level
				// to form the level argument.
				SummonedList.AddRange (Util.UseSkillSummon (2, AuraProperty.ID, SummonID, int.Parse (this.AuraProperty.Value [1]), AuraProperty.Level + int.Parse (this.AuraProperty.Value [2]), kPlayerController, int.Parse (this.AuraProperty.Value [3]), kPlayerController.GetLDPawnStat().CharInfo));

				// Keeps the newest Value[4] summons. Removing index 0 and stepping SCount back
				// leaves SCount at 0, so the front entry is removed until Count is no more than
				// Value[4]. With 5 listed and Value[4] = 3, the two oldest go. A live front entry
				// first has its death callbacks cleared and is then killed; a dead or missing one
				// is just dropped.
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
	}

	public override bool CheckUse()
	{
		// Targets are matched with ConditionTargetAgent here, while the link effects hit
		// ApplyTargetAgent targets.
		LDPlayerController[] newTargets = kPlayerController.FindTarget(this.ConditionTargetAgent);

		// 새로운 버프 대상
		NewFindTargetList.Clear();

		// 적용 해제 되는 대상
		RemoveTargetList.Clear();
		// RemoveTargetList starts as every current target, and each one found again is taken out,
		// so what remains are the targets that dropped out.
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

			// Returns true only when at least one new target was added; removals alone return
			// false.
			return true;
		}

		return false;
	}
	
	public override void ApplyTarget(LDPlayerController NewApplyTarget)
	{
		base.ApplyTarget(NewApplyTarget);

		// Hooks only when no controller is held or the new target has a different one, so targets
		// on the same team share one subscription.
		if (tController == null || (tController != NewApplyTarget.TController)) 
		{
			tController = NewApplyTarget.TController;
			tController.OnLinkStart += OnLinkStart;

			// If the controller already has a CurrentLinkGroup or OtherTeam, OnLinkStart runs at
			// once instead of waiting for the next event.
			if (tController.CurrentLinkGroup != null || tController.OtherTeam != null) 
				OnLinkStart ();
		}
	}

	public override void RemoveTarget(LDPlayerController removeTarget)
	{
		base.RemoveTarget(removeTarget);

		if (tController != null) 
		{
			// The removed target is still in TargetList at this point, so it is skipped
			// explicitly; any other listed target on the same controller keeps the hook.
			foreach (LDPlayerController target in TargetList)
				if (target != removeTarget && target != null && target.TController == tController)
					return;
			tController.OnLinkStart -= OnLinkStart;
			tController = null;
		}
	}

	/// <summary>
	/// Every target is still listed while the base removes them, so the shared controller is
	/// unhooked here once they are all gone.
	/// </summary>
	public override void OnFinishAffector()
	{
		base.OnFinishAffector();

		if (tController != null)
		{
			tController.OnLinkStart -= OnLinkStart;
			tController = null;
		}
	}

}
