/*
 * Applies a status condition to the player's stats after a short delay and undoes it when no
 * matching condition is left. OnPostInitialize sets the timers. OnEnterAffector starts a coroutine
 * on GameManager.instance that loads the effect, shows the buff text and calls ApplyCondition.
 * OnFinishAffector stops that coroutine, releases the effect and removes the condition. Confusion
 * also points the player's targeting at nearby friends and restores normal targeting on removal.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 상태 이상 - 버프
/// </summary>
public class LDAffector_Condition : LDAffector_StatBuff
{
    public LDAffectorSet_Condition kConditionAffectorSet
    {
        get
        {
            return kAffectorSet as LDAffectorSet_Condition;
        }
    }

    public override bool AllowOverlap()
    {
        return false;
    }

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();

        //버프 타입
        fRemainIntervalTime = fIntervalTime = kProperty.BuffCode;

        fRemainTime = kProperty.Duration;

        // A non-positive table duration, such as 0, becomes -1, so the remaining time marks the
        // condition as permanent.
        if (kProperty.Duration <= 0)
        {
            fRemainTime = -1.0f;        //영구
        }
    }

    //지속 효과
    public override void OnWhileAffector()
    {

    }

    //특정 틱마다 효과
    public override void OnIntervalAffector()
    {
    }

    //겹쳐질때
    public override void OnWasOverlaped(Affector kOverlapedAffector)
    {
        base.OnWasOverlaped(kOverlapedAffector);
        // Stacking extends rather than replaces the timer: with 3 seconds left and an incoming
        // duration of 5, fRemainTime becomes 8.
        fRemainTime += (kOverlapedAffector as LDAffector_Condition).kProperty.Duration;
    }

    /// <summary>
    /// Kept so OnFinishAffector can stop the delayed application if the condition ends during the
    /// 0.1 second wait.
    /// </summary>
    Coroutine kWaitOneFrameRoutine;

    public override void OnEnterAffector()
    {
        kWaitOneFrameRoutine = GameManager.instance.StartCoroutine(WaitOneFrame());
    }

    IEnumerator WaitOneFrame()
    {
        yield return new WaitForSeconds(0.1f);

        // After the wait, the condition only takes hold when a player controller exists and its HP
        // is above zero. A target that died during the delay gets no effect, text or condition.
        if (kPlayerController != null && kPlayerController.GetLDPawnStat().HP > 0.0f)
        {
            // An empty BuffEffect or the value "0" means no effect object is loaded. A loaded
            // effect is attached to the pawn's locator and kept in kEFXObject so it can be
            // released on finish.
            if (!string.IsNullOrEmpty(kProperty.BuffEffect) && kProperty.BuffEffect != "0")
            {
				kEFXObject = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.BuffEffect,Variable.GetVector3(1000f,0,1000f),Quaternion.Euler(Vector3.one));
                if (kEFXObject != null)
                {
                    kPawn.EFXAttachToLocator(kEFXObject);
                }
            }
            ShowBuffText();

            if (TypeConverter.ConvertType(kProperty.Parameter) != TypeConverter.TYPE.NONE)
            {
                kPlayerController.GetLDPawnStat().ApplyCondition(TypeConverter.ConvertType(kProperty.Parameter));

                switch (TypeConverter.ConvertType(kProperty.Parameter))
                {
                    case TypeConverter.TYPE.CONFUSION: //혼란
                    {
                            // Confusion drops the current target. It points both the normal attack
                            // slot agent and the controller's own target agent at
                            // TARGET_NEAR_FRIEND with a count of 1.
                            kPlayerController.SetTarget(null);

                            UsableSlotAgent normalskillAgent = kPlayerController.skillController.GetUsableAgent(kPlayerController.NormalAttackSlotIndex);
                            if (normalskillAgent != null)
                            {
                                LDUsableSlotAgent ldnormalskillAgent = normalskillAgent as LDUsableSlotAgent;
                                if (ldnormalskillAgent != null)
                                {
                                    ldnormalskillAgent.kTargetAgent = TargetGenerator.GenerateTarget("TARGET_NEAR_FRIEND", 1, new string[] { "1" });
                                }
                            }
                            kPlayerController.TargetAgent = TargetGenerator.GenerateTarget("TARGET_NEAR_FRIEND", 1, new string[] { "1" });
                        }break;
                   
                }
            }
        }
    }

    public override void OnFinishAffector()
    {
        if (kWaitOneFrameRoutine != null)
        {
            GameManager.instance.StopCoroutine(kWaitOneFrameRoutine);
            kWaitOneFrameRoutine = null;
        }

        // A pooled effect goes back to the pool; when ReturnPoolObject reports false, the object
        // is destroyed instead.
        if (kEFXObject != null)
        {
            if (GameManager.instance.LDResourcePoolManager.ReturnPoolObject(kEFXObject) == false)
            {
                GameObject.Destroy(kEFXObject);
            }
            kEFXObject = null;
        }

        LDAffector_Condition[] arrExist = kConditionAffectorSet.FindSameAffectors(this);

        // The condition and its retargeting are undone only when the condition set reports no
        // matching affectors, whether as null or as an empty array.
        if(arrExist == null || arrExist.Length <= 0)
        {
            kPlayerController.GetLDPawnStat().RemoveCondition(TypeConverter.ConvertType(kProperty.Parameter));

            switch (TypeConverter.ConvertType(kProperty.Parameter))
            {
                case TypeConverter.TYPE.CONFUSION: //혼란
                {
                        UsableSlotAgent normalskillAgent = kPlayerController.skillController.GetUsableAgent(kPlayerController.NormalAttackSlotIndex);
                        if (normalskillAgent != null)
                        {
                            LDUsableSlotAgent ldnormalskillAgent = normalskillAgent as LDUsableSlotAgent;
                            if (ldnormalskillAgent != null)
                            {
                                // Normal-attack targeting is rebuilt from the slot's own skill
                                // property (target type, count and values), which reverses the
                                // confusion override.
                                ldnormalskillAgent.kTargetAgent = TargetGenerator.GenerateTarget(ldnormalskillAgent.kLDProperty.GetSkillProperty().Target_Type, ldnormalskillAgent.kLDProperty.GetSkillProperty().Target_Count, ldnormalskillAgent.kLDProperty.GetSkillProperty().Target_Value.ToArray());
                            }
                        }
                        kPlayerController.TargetAgent = TargetGenerator.GenerateTarget("TARGET_NEAR_FOE", 1, null);
                        kPlayerController.SetTarget(null);
                    }
                    break;

            }
        }
    }
}
