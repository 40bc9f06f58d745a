/*
 * Adapts the base skill controller to LD player controllers. It registers slots with
 * LDUsableSlotAgent by default and refuses any slot while the player already has a skill slot in
 * use. Each skill's Cooltime_Global is added to a shared cooldown. AddSkillDone must run after all
 * slots are registered, because it builds the sorted SkillAutoList that GetAutoUseSkill scans for
 * the first usable slot of a requested skill type. When a slot leaves cooldown, its entities are
 * forced back to the Ready state.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDSkillController : SkillController
{
	/// <summary>
	/// Holds only attack, buff and support agents, rebuilt by AddSkillDone in
	/// AutoSkillHelper.SortBySkillType order; GetAutoUseSkill treats that order as priority.
	/// </summary>
	public List<LDUsableSlotAgent>					SkillAutoList	= new List<LDUsableSlotAgent>();   

	public LDSkillController()
	{
		
	}
	
	public LDPlayerController kLDController
	{
		// Null when kController is not an LDPlayerController.
		get { return kController as LDPlayerController; }
	}
	
	public override bool ActivateSkill(int iSlotIndex)
	{
		return base.ActivateSkill(iSlotIndex);
	}
	
	/// <summary>
	/// Returns the agent now registered at iSlotIndex, or null when base registration fails; with
	/// no agent type given, LDUsableSlotAgent is used, which the casts in AddSkillDone depend on.
	/// </summary>
	public virtual UsableSlotAgent	RegisterEntity(int iSlotIndex, System.Type kEntityClasses, System.Type kAgentClasses = null)
	{
		if(!base.RegisterEntity(iSlotIndex, kEntityClasses, (kAgentClasses == null ? typeof(LDUsableSlotAgent) : kAgentClasses)))
			return null;

		return GetUsableAgent(iSlotIndex);
	}

	/// <summary>
	/// Intentionally empty: entering the global cooldown triggers nothing here.
	/// </summary>
	public override void OnEnterGlobalCoolDown()
	{
	}
	
	public override bool ValidateUsableSlot(int iSlotIndex)
	{
		bool	bUsable	= base.ValidateUsableSlot(iSlotIndex);

		// A slot the base accepts is still refused while UseSkillSlotIndex is anything but -1, so
		// only one skill runs at a time.
		if(bUsable)
			if(kLDController.UseSkillSlotIndex != -1) bUsable	= false;

		return bUsable;
	}

	public override void OnEnterCoolDown(UsableSlotAgent	kSlotAgent)
	{
		if((kSlotAgent.kProperty as LDSkillPropertyContainerContoller).GetSkillProperty().Cooltime_Global > 0f)
		{
			// Once fRemainCoolTime has reached fUsableCoolTime, both are zeroed before adding;
			// otherwise the global time stacks onto both. Example with global 3: values 5 and 5
			// become 3 and 3, values 2 and 5 become 5 and 8.
			if(fRemainCoolTime >= fUsableCoolTime)
			{
				fRemainCoolTime	= 0f;
				fUsableCoolTime	= 0f;
			}
		
			fUsableCoolTime += (kSlotAgent.kProperty as LDSkillPropertyContainerContoller).GetSkillProperty().Cooltime_Global;			
			fRemainCoolTime	+= (kSlotAgent.kProperty as LDSkillPropertyContainerContoller).GetSkillProperty().Cooltime_Global;
		}
	}
	
	public virtual void AddSkillDone()
	{
		// Clearing first makes a repeated call rebuild the list instead of duplicating entries.
		SkillAutoList.Clear();
		foreach(UsableSlotAgent kSlotAgent in dicSlotAgents.Values)
		{
			LDUsableSlotAgent kLDSlotAgent = kSlotAgent as LDUsableSlotAgent;			
			if(kLDSlotAgent.kLDProperty.GetSkillProperty().Type ==(int)SKILL_USE_TYPE.SKILL_USE_TYPE_ATTACK 
				|| kLDSlotAgent.kLDProperty.GetSkillProperty().Type ==(int)SKILL_USE_TYPE.SKILL_USE_TYPE_BUFF
				|| kLDSlotAgent.kLDProperty.GetSkillProperty().Type ==(int)SKILL_USE_TYPE.SKILL_USE_TYPE_SUPPORT)
			{
				kLDSlotAgent.ReadyToAuto();
				SkillAutoList.Add(kLDSlotAgent);
			}
		}

		SkillAutoList.Sort(AutoSkillHelper.SortBySkillType);
	}
	
	/// <summary>
	/// Returns the slot index of the first listed agent that matches SkillType, has Use_Auto 1
	/// (skipped when bForce), is not in ExceptionList and passes ValidateUsableSlot; -1 when none
	/// qualifies.
	/// </summary>
	public virtual int GetAutoUseSkill(int SkillType, List<int> ExceptionList = null, bool bForce = false)
	{
		int SkillIdx = -1;
		for(int i=0; i<SkillAutoList.Count; i++)
		{
			LDUsableSlotAgent kLDSlotAgent = SkillAutoList[i];
			if(kLDSlotAgent.kLDProperty.GetSkillProperty().Type != SkillType)
				continue;
			if(bForce == false && kLDSlotAgent.kLDProperty.GetSkillProperty().Use_Auto != 1)
				continue;
			// Reverse lookup of the agent's slot key; Index stays 0 if the agent is not found in
			// dicSlotAgents.
			int Index = 0;
			foreach(int slotIdx in dicSlotAgents.Keys)
			{
				if(dicSlotAgents[slotIdx] == kLDSlotAgent)
				{
					Index = slotIdx;
					break;
				}
			}
			if(ExceptionList != null && ExceptionList.Contains(Index))
				continue;
			
			if(ValidateUsableSlot(Index))
			{
				SkillIdx = Index;
				break;
			}
		}
		return SkillIdx;
	}
	
	public override void OnLeaveCoolDown(UsableSlotAgent	kSlotAgent)
	{
		// Base handling runs first; then each entity still in another state is returned to Ready.
		base.OnLeaveCoolDown(kSlotAgent);

		if(kSlotAgent != null)
		{
			SkillEntity[] arrEntities	= kSlotAgent.GetEntrySkillsToArray();
			foreach(SkillEntity kEntity in arrEntities)
			{
				if(kEntity == null || kEntity.kCurrentSequentialState == null) continue;
				if(kEntity.kCurrentSequentialState.enState != SkillEntity.StateType.State_Ready)
					kEntity.SetSequentialState(SkillEntity.StateType.State_Ready);
			}
		}
	}

};
