/*
 * Deals damage over time whose per-tick amount grows with each tick. The set wires in each new
 * affector, hands it the affectors that share its Parameter for its enter and finish hooks, and
 * notifies the owner when the set gains its first entry. The affector builds its damage from table
 * values and attacker stats and sends it to the player controller as dot damage.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 도트 뎀지 - 버프
/// </summary>
public class LDAffectorSet_DotAttack : LDAffectorSet
{
    public override bool AddAffector(Affector kAffector)
    {
        kAffector.kAffectorSet = this;
        kAffector.OnPostInitialize();
        ltAffectors.Add(kAffector);

        (kAffector as LDAffector_DotAttack).OnEnterAffector(FindSameAffectors(kAffector));

        // Only the first affector in the set, with a count of 1, notifies the owner through
        // OnWasAppeared.
        if (ltAffectors.Count <= 1)
        {
            kAffectorsOwner.OnWasAppeared(this);
        }

        return true;
    }

    public override void OnAffectorWasFinished(Affector kAffector)
    {
        base.OnAffectorWasFinished(kAffector);
        
        LDAffector_DotAttack kDotAffector = kAffector as LDAffector_DotAttack;

        kDotAffector.OnFinishAffector(FindSameAffectors(kAffector));
    }

    public virtual LDAffector_DotAttack[] FindSameAffectors(Affector kAffector)
    {
        LDAffector_DotAttack kAddedAffector = kAffector as LDAffector_DotAttack;

        if(kAddedAffector == null)
        {
            return null;
        }

        List<LDAffector_DotAttack> arrList = new List<LDAffector_DotAttack>(GetAffectorsToArray<LDAffector_DotAttack>());
        if (arrList.Count <= 0)
        {
            return null;
        }
    
        // Matches on Parameter. Null comes back when the argument is not a dot affector or when
        // the set holds none.
        return arrList.FindAll((x) =>{return x.kProperty.Parameter == kAddedAffector.kProperty.Parameter;}).ToArray();
    }
}

public class LDAffector_DotAttack : LDAffector_StatBuff
{
    public LDAffectorSet_DotAttack kDotAffectorSet
    {
        get
        {
            return kAffectorSet as LDAffectorSet_DotAttack;
        }
    }

    //도트 횟수(횟수가 증가할 수록 도트 뎀지 증가)
    private int iDotApplyCount = 0;
    public int AttackerLevel = 1;
    public float AttackerDotRate = 0;
    public float AttackerAttackDamage = 0;
    public float AttackerDefPen = 0;

    //겹쳐질때
    public override void OnWasOverlaped(Affector kOverlapedAffector)
    {
    }

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();
    }

    //틱마다 효과
    public override void OnIntervalAffector()
    {
        DotAttack();
    }
    void DotAttack()
    {
        // The base amount is Values[0] + AttackerAttackDamage * Buff_Constant + iDotApplyCount *
        // Values[1]. With Values of 10 and 2, an attack damage of 100 and a constant of 0.5,
        // successive ticks pass 60, 62 and 64. Values needs at least two entries.
        LDDamageResult kResult = kPlayerController.GetAttackDamage(ATTACK_TYPE.DOT_ATTACK, null, string.Empty, kProperty.Values[0] + (AttackerAttackDamage * kProperty.Buff_Constant) + (iDotApplyCount * kProperty.Values[1]), iAttributeIndex, 0, new float[] { AttackerAttributeBonus, AttackerDotRate, AttackerDefPen, AttackerLevel });
        kPlayerController.TakeDotDamage(kResult, iAttackerGid, iAttackerGroupIndex, iAttackerTeamNumber, kProperty.BuffID);

        iDotApplyCount++;
    }

    public override void OnEnterAffector()
    {
        base.OnEnterAffector();
    }

    
    public override void OnEnterAffector(LDAffector_StatBuff[] arrExistAffectors)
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

        // A zero or negative interval (BuffCode) with a convertible Parameter deals one hit
        // immediately on entry.
        if (TypeConverter.ConvertType(kProperty.Parameter) != TypeConverter.TYPE.NONE && fIntervalTime <= 0)
        {
            DotAttack();
        }

    }

    /// <summary>
    /// Only the effect object is released. Unlike the stat buff's finish hook, no stat value is
    /// reversed.
    /// </summary>
    public override void OnFinishAffector(LDAffector_StatBuff[] arrExistAffectors)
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
