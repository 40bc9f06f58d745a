/// <summary>
/// Skill casting state. On entry it clears this instance's pending timer and looks up the slot
/// agent for the controller's current skill slot. Unless the first affect target of the agent's
/// first entry skill is the player itself or the controller is a dragon, it turns the pawn toward
/// that target. It then swaps in the skill's cast and action clips and plays the cast clip, sped up
/// or slowed to fit the summed direction time. Finally it hands whatever SetActivatedSkill last
/// stored to SetSkillDirection. Either the anim-finished event or a timer notice with this state's
/// key switches the controller to the Skill state, and leaving restores the default animation
/// speed.
/// </summary>
public class LDControlState_SkillCast : LDControlState
{
    public LDSkillEntity kActivatedSkill;
    
    public LDControlState_SkillCast()
    {
    } 
    
    //*********************************************************************************//
	// functions
	//*********************************************************************************//
    public virtual void SetActivatedSkill(LDSkillEntity kSkillEntity)
    {
        kActivatedSkill = kSkillEntity;
    }
    
    public override void OnInitialize()
    {
        base.OnInitialize();
    }
    
    public override void OnAnimationEvent(string strEventName)
    {
        base.OnAnimationEvent(strEventName);
        
        if(strEventName == EnumUtility.GetEnumNameByType<Controller.AnimationEvent>(Controller.AnimationEvent.Event_AnimWasFinished))
        {
            // The target state is named by the string form of the enum value, not by a type.
            kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Skill), false);
        }
    }
    
    public override void OnEnterState()
    {
        base.OnEnterState();
        // The key comes from this instance's hash code, so a timer left over from an earlier entry
        // of the same state is removed before it can force the Skill transition.
        GameManager.instance.timeModulator.RemoveTimer(this.GetTimerNotifyKey());
    
        IUsableSlotAgent kUsableSlotAgent = (IUsableSlotAgent)(kLDPlayerController.skillController.GetUsableAgent(kLDPlayerController.UseSkillSlotIndex));
        LDUsableSlotAgent kLDUsableSlotAgeng = kUsableSlotAgent as LDUsableSlotAgent;
        
        // If the agent is not an LDUsableSlotAgent, the method returns before any clip swap,
        // animation or SetSkillDirection call.
        if(kLDUsableSlotAgeng == null)
        {
            return;
        }
        
        /// 스킬이 자기 자신을 대상으로 할 수 도 있음...
        if(kLDUsableSlotAgeng.GetEntrySkill(0) != null)
        {
            LDSkillEntity kSkillEntiy = kLDUsableSlotAgeng.GetEntrySkill(0) as LDSkillEntity;
            
            if(kSkillEntiy.arrAffectTargets.Length > 0)
            {
                // The object casts compare references directly, so a self-targeted skill does not
                // rotate the player.
                if((object)kLDPlayerController != (object)(kSkillEntiy.arrAffectTargets[0]) && (kLDPlayerController is LDDragonController == false))
                {
                    if(kSkillEntiy.arrAffectTargets[0].GetPawnTransform() != null)
                    {
                        kLDPlayerController.GetPawnTransform().LookAt(kSkillEntiy.arrAffectTargets[0].GetPawnTransform());
                    }
                }
            }
        }
        
        // Stage Anim 등록...
        if(kUsableSlotAgent != null && kLDPawn != null)
        {
            kLDPawn.ReplaceOverrideClip(AnimationState.State_SkillCast, kLDUsableSlotAgeng.kLDProperty.GetSkillProperty().Skills_Casting);
            kLDPawn.ReplaceOverrideClip(AnimationState.State_SkillAction, kLDUsableSlotAgeng.kLDProperty.GetSkillProperty().Skill_Anim);
        }
        
        SetAnimationState(AnimationState.State_SkillCast);
        // Speed is clip length over direction time; a 2 s casting clip with 1 s of direction time
        // plays at speed 2.
        kLDPawn.SetAnimationSpeed(kLDPawn.GetOverrideClipLength(AnimationState.State_SkillCast, kLDUsableSlotAgeng.kLDProperty.GetSkillProperty().Skills_Casting) / LDPlayerController.GetDirectionTime(LDPlayerController.KindDirectionTime.Time_SumDirection));
        
        kLDPlayerController.SetSkillDirection(kActivatedSkill);
    }
    
    public virtual string GetTimerNotifyKey()
    {
        // Gives, for example, "12345_LeftDirectionTime" for a hash code of 12345.
        return string.Concat(GetHashCode(), "_LeftDirectionTime");
    }
    
    public virtual void OnTimerNotify(string strTimerKey)
    {
        // Notices with any other key are ignored.
        if(GetTimerNotifyKey() == strTimerKey)
        {
            kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Skill), false);
        }
    }
    
    public override void OnLeaveState()
    {
        base.OnLeaveState();
        
        // Undoes the speed set on entry to fit the cast clip.
        kLDPawn.SetAnimationSpeed(kLDPlayerController.GetDefaultAnimationSpeed());
    }
}
