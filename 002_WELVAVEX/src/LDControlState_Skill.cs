/*
 * Plays an active skill held in kActivatedSkill, which SetActivatedSkill must set before entry
 * because OnEnterState dereferences it. Entry sets an optional cancel deadline and plays
 * SkillAction. Notifies advance the skill entity and spawn its effects. When the animation
 * finishes, the state returns to Idle at once, or later from OnUpdateState once the entity's
 * reserved states reach zero. Leaving finishes the entity, resets the fields, clears
 * UseSkillSlotIndex and invokes OnUseSkillEnd.
 */
using UnityEngine;

public class LDControlState_Skill : LDControlState
{
    /// <summary>
    /// Cleared on leave, so it must be set again before each entry.
    /// </summary>
    public LDSkillEntity kActivatedSkill = null;
    /// <summary>
    /// Marks a finished animation whose Idle transition waits for reserved states to drain.
    /// </summary>
    public bool bOperationFinished = false;
    /// <summary>
    /// Deadline in realtime seconds; 0 means no window.
    /// </summary>
    public float fCancelableTime = 0.0f;

    public override void OnInitialize()
    {
        base.OnInitialize();
    }

    /// <summary>
    /// Returns true here; subclasses can narrow it.
    /// </summary>
    public virtual bool CheckCancelationBounds()
    {
        return true;
    }

    public override void OnAnimationEvent(string strEventName)
    {
        base.OnAnimationEvent(strEventName);

        if (strEventName == "Notify_Attack" || strEventName == "Notify_ContinuousAttack")
        {
            if (kActivatedSkill != null)
            {
                if (strEventName == "Notify_ContinuousAttack")
                {
                    // Same flag rule as Attack, but the entity advances with NextState.
                    if (kActivatedSkill.bContinuous == false)
                    {
                        kActivatedSkill.bContinuous = true;
                        kActivatedSkill.NextState();
                    }
                    else
                    {
                        kActivatedSkill.OnEnter_Casting();
                    }

                }
                else
                {
                    kActivatedSkill.NextState();
                }
            }
            else
            {
                // A notify arrived without an activated skill; it is only logged.
                Util.AddCrashLog("LDControlState_Skill.cs LDControlState_Attack::OnAnimationEvent - Exception.. ValidateUsableSlot Was Failed..");
                Debug.LogWarning("LDControlState_Attack::OnAnimationEvent - Exception.. ValidateUsableSlot Was Failed..");
            }

        }

        // Effect notifies are ignored when no skill is set.
        if (kActivatedSkill != null)
        {
            if (strEventName == "Notify_SkillEffect")
            {
                kActivatedSkill.SpawnSkillEffect();
            }
            else if (strEventName == "Notify_SkillTargetEffect")
            {
                kActivatedSkill.SpawnSkillTargetEffect();
            }
        }

        if (strEventName == EnumUtility.GetEnumNameByType(Controller.AnimationEvent.Event_AnimWasFinished))
        {
            // Reserved states still pending defer the finish to OnUpdateState.
            if (kActivatedSkill == null || kActivatedSkill.iReservedStateCount <= 0)
                OperationFinished();
            else // 서버 지연 등으로 스킬 대미지 메시지 등이 늦게 덜어올것에대한 예방 조치..
                bOperationFinished = true;
        }
    }

    public virtual void SetActivatedSkill(LDSkillEntity kSkillEntity)
    {
        kActivatedSkill = kSkillEntity;
    }

    public virtual bool ValidateCancelCondition()
    {
        // Example: use length 2 and rate 0.5, entered at realtime 100, gives 101, so this returns
        // true until then; 0 returns false.
        return (fCancelableTime > 0 && fCancelableTime > Time.realtimeSinceStartup) ? true : false;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        // The deadline is set only when both values are positive; otherwise it stays 0 from the
        // last leave.
        if (kActivatedSkill.kProperty.GetSkillProperty().Skill_Cancel_Rate > 0.0f)
        {
            if (kActivatedSkill.kProperty.GetSkillProperty().Skill_Ani_Use_Length > 0.0f)
            {
                fCancelableTime = Time.realtimeSinceStartup + kActivatedSkill.kProperty.GetSkillProperty().Skill_Ani_Use_Length * kActivatedSkill.kProperty.GetSkillProperty().Skill_Cancel_Rate;
            }
        }
        SetAnimationState(LDControlState.AnimationState.State_SkillAction);
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();
        if (kActivatedSkill != null)
        {
            // Must come before the reference is cleared below.
            kActivatedSkill.OnFinishedAnimation();
        }
        bOperationFinished = false;
        kActivatedSkill = null;
        fCancelableTime = 0.0f;

        // The callback runs after every field has been reset.
        kLDPlayerController.UseSkillSlotIndex = -1;
        if (kLDPlayerController.OnUseSkillEnd != null)
        {
            kLDPlayerController.OnUseSkillEnd();
        }
    }

    public override void OnUpdateState()
    {
        base.OnUpdateState();

        // Polled each frame until the entity has no reserved states.
        if (bOperationFinished == true && kActivatedSkill != null && kActivatedSkill.iReservedStateCount <= 0)
        {
            bOperationFinished = false;
            OperationFinished();
        }
    }

    public virtual void OperationFinished()
    {
        kController.SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Idle), false);
    }
}
