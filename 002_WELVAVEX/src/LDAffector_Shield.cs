/*
 * Shows a shield buff as a visual effect and buff text while it lasts. The set adds, initializes
 * and enters each shield directly. Finishing only releases the effect, and this code makes no stat
 * change.
 */
using UnityEngine;

/// <summary>
/// 실드 - 버프
/// </summary>
public class LDAffectorSet_Shield : LDAffectorSet
{
    public override bool AddAffector(Affector kAffector)
    { 
        // Unlike the stat buff set, this set sends no owner notification and passes no matching
        // affectors, so the parameterless OnEnterAffector runs.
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
}

public class LDAffector_Shield : LDAffector_StatBuff
{
    public override void OnPostInitialize()
    {
        base.OnPostInitialize();

        //버프 타입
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
    }

    /// <summary>
    /// A pooled effect is returned to the pool; if the pool refuses it, the object is destroyed.
    /// </summary>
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
    }
}
