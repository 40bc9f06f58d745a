/*
 * Puts the player into an uncontrollable control state for the duration of the debuff. Entering
 * waits 0.1 seconds on a coroutine, then shows the effect and text and either switches the player
 * into that state or changes its style. Finishing switches to the style of another remaining
 * debuff or returns the player to idle. The set type adds no behavior of its own.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 디버프
/// </summary>
public class LDAffectorSet_UnControlable : LDAffectorSet
{
}

public class LDAffector_UnControlable : LDAffector_StatBuff
{
    //겹쳐질때
    public override void OnWasOverlaped(Affector kOverlapedAffector)
    {
    }

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();
    }

    /// <summary>
    /// Kept so OnFinishAffector can stop the delayed entry when the debuff ends during the 0.1
    /// second wait.
    /// </summary>
    Coroutine kWaitOneFrameRoutine;

    public override void OnEnterAffector()
    {
        kWaitOneFrameRoutine = GameManager.instance.StartCoroutine(WaitOneFrame());
    }

    IEnumerator WaitOneFrame()
    {
        yield return new WaitForSeconds(0.1f);

        // A target that is gone, or has no HP left after the wait, keeps its current state and
        // shows nothing.
        if (kPlayerController != null && kPlayerController.GetLDPawnStat().HP > 0.0f)
        {
            if (!string.IsNullOrEmpty(kProperty.BuffEffect) && kProperty.BuffEffect != "0")
            {
				kEFXObject = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.BuffEffect,Variable.GetVector3(1000f,0,1000f),Quaternion.Euler(Vector3.one));
                if (kEFXObject != null)
                {
                    kPawn.EFXAttachToLocator(kEFXObject);
                }
            }

            ShowBuffText();

            LDControlState_UnControlable kUnControlableState = kPlayerController.GetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_UnControlable)) as LDControlState_UnControlable;
            // If the player is already uncontrollable, only the style changes: the current style
            // is passed with true and the new Parameter's style with false.
            if (kPlayerController.GetCurrentState() is LDControlState_UnControlable)
            {
                kUnControlableState.SetAffectionStyle(kUnControlableState.enCurrentStyle, true);
                kUnControlableState.SetAffectionStyle(TypeConverter.ConvertType(kProperty.Parameter), false);
            }
            else
            {
                // Otherwise the style is stored first, so the state already holds it when
                // SetControlState switches to it.
                kUnControlableState.enCurrentStyle = TypeConverter.ConvertType(kProperty.Parameter);
                kPlayerController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_UnControlable), true);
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

        if (kEFXObject != null)
        {
            if (GameManager.instance.LDResourcePoolManager.ReturnPoolObject(kEFXObject) == false)
            {
                GameObject.Destroy(kEFXObject);
            }
            kEFXObject = null;
        }

        if (kAffectorSet != null)
        {
            LDControlState_UnControlable kUnControlableState = kPlayerController.GetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_UnControlable)) as LDControlState_UnControlable;
            if (kUnControlableState != null)
            {
                // When other uncontrollable debuffs remain, the style switches to the last one the
                // set returns. With none left, the player goes back to the idle state.
                LDAffector_UnControlable[] arrList = kAffectorSet.GetAffectorsToArray<LDAffector_UnControlable>();
                if (arrList.Length > 0)
                {
                    kUnControlableState.SetAffectionStyle(kUnControlableState.enCurrentStyle, true);
                    kUnControlableState.SetAffectionStyle(TypeConverter.ConvertType(arrList[arrList.Length - 1].kProperty.Parameter), false);
                }
                else
                {
                    kPlayerController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Idle), true);
                }
            }
        }
    }
}
