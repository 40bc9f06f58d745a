/*
 * Normal attack state. On entry it activates the normal attack slot's skill, plays a randomly
 * drawn attack clip and scales playback by the attack speed stat. Attack notifies push the slot's
 * first skill entity into casting while the pawn is alive, and a finished animation returns to
 * Idle. Leaving tells the entity its animation finished and restores the default speed. Subclasses
 * retarget every step to another slot by overriding GetActivatedAgent.
 */
using UnityEngine;

public class LDControlState_Attack : LDControlState
{
    /// <summary>
    /// Looked up on the first entry and reused on every later entry of this state instance.
    /// </summary>
    private LDPawn.OverrideClipInfo kAnimOverrideInfo;

    public override void OnAnimationEvent(string strEventName)
    {
        base.OnAnimationEvent(strEventName);

        // A dead pawn ignores attack notifies, but the finished event below is still handled.
        if (kLDPlayerController.GetLDPawnStat().HP > 0)
        {
            if (strEventName == "Notify_Attack" || strEventName == "Notify_ContinuousAttack")
            {
                LDUsableSlotAgent kLDUsableSlotAgent = GetActivatedAgent();
                if (kLDUsableSlotAgent != null)
                {
                    // Only the agent's first entry skill is driven.
                    LDSkillEntity kLDSkillEntity = kLDUsableSlotAgent.GetEntrySkill(0) as LDSkillEntity;
                    if (kLDSkillEntity != null)
                    {
                        if (strEventName == "Notify_Attack")
                        {
                            kLDSkillEntity.PassSequentialState(SkillEntity.StateType.State_Casting);
                        }
                        else if (strEventName == "Notify_ContinuousAttack")
                        {
                            // The first continuous notify sets the flag and advances to casting.
                            // Later ones call OnEnter_Casting directly without passing the state
                            // again.
                            if (kLDSkillEntity.bContinuous == false)
                            {
                                kLDSkillEntity.bContinuous = true;
                                kLDSkillEntity.PassSequentialState(SkillEntity.StateType.State_Casting);
                            }
                            else
                            {
                                kLDSkillEntity.OnEnter_Casting();
                            }

                        }

                        if (kLDPlayerController.GetPause() == false)
                        {
                            // Runs only after a notify reached a skill entity and while the
                            // controller is not paused.
                            kPawn.SetAnimationSpeed(0.0f, 1.0f, 0.1f);
                        }
                    }
                }
            }
        }



        if (strEventName == EnumUtility.GetEnumNameByType(Controller.AnimationEvent.Event_AnimWasFinished))
        {
            kController.SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Idle), true);
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        kLDSkillController.ActivateSkill(kLDPlayerController.NormalAttackSlotIndex);

        // Cached once; the attack clip list is not re-read on later entries.
        if (kAnimOverrideInfo == null)
        {
            kAnimOverrideInfo = kLDPawn.GetOverrideClipInfo(LDControlState.AnimationState.State_Attack);
        }

        // A new clip is drawn on every entry, so consecutive attacks can use different clips.
        kLDPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Attack, kAnimOverrideInfo.ltOverrideClips[Util.GetRandomValue(0, kAnimOverrideInfo.ltOverrideClips.Count - 1)]);
        SetAnimationState(LDControlState.AnimationState.State_Attack);

        // Example: ATKSPD 0.5 with a default speed of 1.2 gives (1 + 0.5) * 1.2 = 1.8.
        if(kLDPlayerController.GetPause() == false)
        {
            // 공격 속도 버프를 감안해서, 애니매이션 시간 조정하던걸,
            // 기본 공속을 1배속으로 보기로 하고, 그보다 1추가된 값이 2배속, 3배속 이런 식으로 적용 하여 테스트 진행
            kPawn.SetAnimationSpeed( (1.0f + kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATKSPD))
                                     * kLDPlayerController.GetDefaultAnimationSpeed());
        }
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();

        // GetActivatedAgent is virtual, so the entity finished here is the same one the notifies
        // drove.
        LDUsableSlotAgent kLDUsableSlotAgent = GetActivatedAgent();
        if (kLDUsableSlotAgent != null)
        {
            LDSkillEntity kLDSkillEntity = kLDUsableSlotAgent.GetEntrySkill(0) as LDSkillEntity;
            if (kLDSkillEntity != null)
            {
                kLDSkillEntity.OnFinishedAnimation();
            }
        }

        if(kLDPlayerController.GetPause() == false)
        {
            // Restores only the default speed; when paused, the speed is left as it is.
            kPawn.SetAnimationSpeed(kLDPlayerController.GetDefaultAnimationSpeed());
        }
    }

    /// <summary>
    /// Overridden by ActivenessAttack to point at the passive slot instead.
    /// </summary>
    public virtual LDUsableSlotAgent GetActivatedAgent()
    {
        return (kLDSkillController.GetUsableAgent(kLDPlayerController.NormalAttackSlotIndex) as LDUsableSlotAgent);
    }
}
