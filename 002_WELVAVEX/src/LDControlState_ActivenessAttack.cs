/*
 * Runs a two-step skill attack from the slot in UsePassiveSkillSlotIndex. On entry it activates
 * that skill, swaps the cast and action clips for the skill's own clips, and plays the cast. The
 * first finished-animation event plays the action, and the second returns to Idle. Notifies go
 * through the Attack handler, which uses this class's GetActivatedAgent, so they drive the passive
 * slot's skill entity. Leaving resets the slot index to -1.
 */
using UnityEngine;

public class LDControlState_ActivenessAttack : LDControlState_Attack
{
    /// <summary>
    /// Flipped on each finished event: false while the cast plays, true while the action plays.
    /// </summary>
    public bool bSecondStep = false;
    public string strAbilityName = string.Empty;

    public override void OnAnimationEvent(string strEventName)
    {
        if (strEventName == EnumUtility.GetEnumNameByType(Controller.AnimationEvent.Event_AnimWasFinished))
        {
            // Trace: entry sets false; the first finish makes it true and plays SkillAction; the
            // second makes it false and goes to Idle.
            bSecondStep = !bSecondStep;
            if (bSecondStep == true)
            {
                SetAnimationState(LDControlState.AnimationState.State_SkillAction);
            }
            else
            {
                kController.SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Idle), true);
            }
        }
        else
        {
            base.OnAnimationEvent(strEventName);
        }
    }

    public override void OnEnterState()
    {
        // base.OnEnterState is not called, so the normal attack slot is not activated, no random
        // attack clip is drawn and attack speed is not applied.
        kLDSkillController.ActivateSkill(kLDPlayerController.UsePassiveSkillSlotIndex);

        LDUsableSlotAgent kLDUsableSlotAgent = GetActivatedAgent();
        if (kLDUsableSlotAgent != null)
        {
            kLDPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_SkillCast, (kLDUsableSlotAgent.kLDProperty.GetSkillProperty().Skills_Casting));
            kLDPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_SkillAction, (kLDUsableSlotAgent.kLDProperty.GetSkillProperty().Skill_Anim));
            strAbilityName = kLDUsableSlotAgent.kLDProperty.GetSkillProperty().Name;
        }
        
        SetAnimationState(LDControlState.AnimationState.State_SkillCast);
        bSecondStep = false;
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();
        // This comes after base.OnLeaveState, because that call still needs the slot index to find
        // the agent and finish its animation.
        kLDPlayerController.UsePassiveSkillSlotIndex = -1;
    }

    public override LDUsableSlotAgent GetActivatedAgent()
    {
        return (kLDSkillController.GetUsableAgent(kLDPlayerController.UsePassiveSkillSlotIndex) as LDUsableSlotAgent);
    }
}
