/*
 * Slows the player by lowering the default animation speed to the strongest slow in effect. The
 * set adds each slow before entering it. Every slow recomputes the speed from all slows the set
 * holds, both when it enters and when it finishes.
 */
using UnityEngine;

/// <summary>
/// 슬로우 - 디버프
/// </summary>
public class LDAffectorSet_Slow : LDAffectorSet
{
    public override bool AddAffector(Affector kAffector)
    {
        // Because the slow is added before OnEnterAffector, the speed computed in ApplyBuff
        // already counts the new slow.
        ltAffectors.Add(kAffector);
        kAffector.kAffectorSet = this;
        kAffector.OnPostInitialize();
        kAffector.OnEnterAffector();
        return true;
    }

    public override void OnAffectorWasFinished(Affector kAffector)
    {
        base.OnAffectorWasFinished(kAffector);
    }

    public virtual LDAffector_Slow[] GetRemainAffectors()
    {
        return GetAffectorsToArray<LDAffector_Slow>();
    }
}

public class LDAffector_Slow : LDAffector_StatBuff
{
    public LDAffectorSet_Slow kAffectorSlowSet
    {
        get
        {
            return kAffectorSet as LDAffectorSet_Slow;
        }
    }

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();

        fRemainIntervalTime = fIntervalTime = kProperty.BuffCode;

        fRemainTime = kProperty.Duration;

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
    }

    //버프 걸리자마자 즉시적
    public override void ApplyBuff()
    {
                    // Starts at normal speed 1.0 and keeps the smallest Values[0]. Slows of 0.7
                    // and 0.5 give 0.5, no slows give 1.0, and a value above 1.0 never raises the
                    // speed.
                    float fValue = 1.0f;

                    LDAffector_Slow[] arrLastAffectors = kAffectorSlowSet.GetRemainAffectors();
                    if (arrLastAffectors != null && arrLastAffectors.Length > 0)
                    {
                        foreach(LDAffector_Slow kAffector in arrLastAffectors)
                        {
                            if(fValue > kAffector.kProperty.Values[0])
                            {
                                fValue = kAffector.kProperty.Values[0];
                            }
                        }
                    }

                    kPlayerController.SetDefaultAnimationSpeed(fValue);
    }

    public override void OnEnterAffector()
    {
        if (!string.IsNullOrEmpty(kProperty.BuffEffect) && kProperty.BuffEffect != "0")
        {
			kEFXObject = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.BuffEffect,Variable.GetVector3(1000f,0,1000f),UnityEngine.Quaternion.Euler(UnityEngine.Vector3.one));
            if (kEFXObject != null)
            {
                kPawn.EFXAttachToLocator(kEFXObject);
            }
        }

        ShowBuffText();
        ApplyBuff();
    }

    public override void OnFinishAffector()
    {
        if (kEFXObject != null)
        {
            if (GameManager.instance.LDResourcePoolManager.ReturnPoolObject(kEFXObject) == false)
            {
                GameObject.Destroy(kEFXObject);
            }
            kEFXObject = null;
        }

        // Recomputes from the slows the set still returns, so the speed follows whatever slows
        // remain.
        ApplyBuff();
    }
}
