/*
 * Applies table-driven stat buffs and groups them by Parameter. The set keeps a typed list beside
 * ltAffectors and notifies the owner on the first add. It passes each affector the others that
 * share its Parameter when the affector enters and when it finishes. Each affector heals HP or MP
 * or applies Values[0] to a pawn stat, either on entry or on interval ticks. A buff with BuffCode
 * 0 applies the negated amount when it finishes.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 버프 - 버프
/// </summary>
public class LDAffectorSet_StatBuff : LDAffectorSet
{
    /// <summary>
    /// Typed list of the active buffs, used for Parameter lookups. AddAffector and
    /// OnAffectorWasFinished keep it in step with ltAffectors.
    /// </summary>
    List<LDAffector_StatBuff> ltBuffAffectors = new List<LDAffector_StatBuff>();

    public override bool AddAffector(Affector kAffector)
    {
        kAffector.kAffectorSet = this;
        kAffector.OnPostInitialize();

        (kAffector as LDAffector_StatBuff).OnEnterAffector(FindSameAffectors(kAffector));

        // OnEnterAffector above runs before either list gains the new buff, so the matching array
        // it receives excludes the buff itself.
        ltAffectors.Add(kAffector);

        if (ltAffectors.Count <= 1)
        {
            kAffectorsOwner.OnWasAppeared(this);
        }

        ltBuffAffectors.Add(kAffector as LDAffector_StatBuff);
        return true;
    }

    public override void OnAffectorWasFinished(Affector kAffector)
    {
        // Removing the buff from the typed list before the finish hook also keeps the finishing
        // buff out of the array passed to OnFinishAffector.
        ltBuffAffectors.Remove(kAffector as LDAffector_StatBuff);

        base.OnAffectorWasFinished(kAffector);
        LDAffector_StatBuff kStatBuff = kAffector as LDAffector_StatBuff;

        kStatBuff.OnFinishAffector(FindSameAffectors(kAffector));
    }

    public virtual LDAffector_StatBuff[] FindSameAffectors(Affector kAffector)
    {
        LDAffector_StatBuff kAddedAffector = kAffector as LDAffector_StatBuff;

        if (kAddedAffector == null)
        {
            return null;
        }

        // An empty list yields null rather than an empty array, so callers see both forms.
        if (ltBuffAffectors.Count <= 0)
        {
            return null;
        }

        return ltBuffAffectors.FindAll((x) => { return x.kProperty.Parameter == kAddedAffector.kProperty.Parameter; }).ToArray();
    }

    public virtual bool HasParameter(string strParameter)
    {
        if (ltBuffAffectors.Find(x => x.kProperty.Parameter == strParameter) != null)
        {
            return true;
        } 
        return false;
    }

    public virtual LDAffector_StatBuff GetAffectorByParameter(string strParameter)
    {
        return ltBuffAffectors.Find(x => x.kProperty.Parameter == strParameter); 
    }
}

public class LDAffector_StatBuff : LDAffector
{
    public LDBuffProperty kProperty;

    public int iAttackerGid;
    public int iAttackerGroupIndex;
    public int iAttackerTeamNumber;
    public int iAttributeIndex;
    public float AttackerHealValue;
    public float AttackerHealRate;
    public float AttackerAttributeBonus = 0.0f;
    //버프 걸리자마자 즉시적
    public virtual void ApplyBuff()
    {
        switch (TypeConverter.ConvertType(kProperty.Parameter))
        {
            case TypeConverter.TYPE.CUR_HP:
                {
                    // The HP heal amount is Values[0] + AttackerHealValue * Buff_Constant; for
                    // example, 50 + 200 * 0.1 = 70.
                    kPlayerController.Heal(kProperty.Values[0] + (AttackerHealValue * kProperty.Buff_Constant), iAttackerGid, iAttackerGroupIndex, 3, kProperty.BuffID, iAttackerTeamNumber, AttackerHealRate, string.Empty);
                }
                break;
            case TypeConverter.TYPE.CUR_MP:
                {
                    kPlayerController.MPHeal(kProperty.Values[0], iAttackerGid, iAttackerGroupIndex, 1, 3, kProperty.BuffID);
                }
                break;
            default:
                {
                    // Any other stat is logged as a battle record and then applied through
                    // ApplyData. An empty Values list applies 0.
                    GameManager.instance.GamedataManager.AddBattleRecord(iAttackerGid, kPlayerController.GetLDPawnStat().Gid, 0, 3, kProperty.BuffID, (long)(kProperty.Values.Count <= 0 ? 0.0f : kProperty.Values[0]), (int)GameManager.instance.GamedataManager.GetPlayTime());
                    kPlayerController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(kProperty.Parameter), kProperty.Values.Count <= 0 ? 0.0f : kProperty.Values[0]);
                }
                break;
        }
    }

    public override bool AllowOverlap()
    {
        return true;
    }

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
        // Every interval tick applies the buff again through ApplyBuff.
        base.OnIntervalAffector();

        ApplyBuff();
    }

    public virtual void OnEnterAffector(LDAffector_StatBuff[] arrExistAffectors)
    {
        if (!string.IsNullOrEmpty(kProperty.BuffEffect) && kProperty.BuffEffect != "0")
        {
			kEFXObject = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.BuffEffect,Variable.GetVector3(1000f,0,1000f),UnityEngine.Quaternion.Euler(UnityEngine.Vector3.one));
            if (kEFXObject != null)
            {
                kPawn.EFXAttachToLocator(kEFXObject);
            }
        }

        // Immediate application needs a zero or negative interval (BuffCode) and a Parameter that
        // converts to a type other than NONE. Other buffs are applied only from
        // OnIntervalAffector.
        if(TypeConverter.ConvertType(kProperty.Parameter) != TypeConverter.TYPE.NONE && fIntervalTime <= 0)
        {
            ApplyBuff();
        }
        ShowBuffText();
    }

    public virtual void ShowBuffText()
    {
        if (!string.IsNullOrEmpty(kProperty.BuffName) && kProperty.BuffName != "0")
        {
            UITransitionor.ShowCharBuffDirection(kPlayerController.GetLDPawn(), kProperty.BuffName);
        }
    }

    public virtual void OnFinishAffector(LDAffector_StatBuff[] arrExistAffectors)
    {
        if (kEFXObject != null)
        {
            if (GameManager.instance.LDResourcePoolManager.ReturnPoolObject(kEFXObject) == false)
            {
                GameObject.Destroy(kEFXObject);
            }
            kEFXObject = null;
        }
        // Only BuffCode 0 buffs are reversed, by logging and applying the negated value; a
        // Values[0] of 15 applies -15. Interval buffs are left as applied.
        if (kProperty.BuffCode == 0 && kPlayerController.GetLDPawnStat().HP > 0) //타워 디펜스에서 디버프 효과에 몬스터가 사라진 후 다시 돌아와서 배터리 효과 나오는 문제가 생겨서 대상이 죽었으면 처리안함
        {
            GameManager.instance.GamedataManager.AddBattleRecord(iAttackerGid, kPlayerController.GetLDPawnStat().Gid, 0, 3, kProperty.BuffID, (long)(kProperty.Values.Count <= 0 ? 0.0f : kProperty.Values[0] * -1.0f), (int)GameManager.instance.GamedataManager.GetPlayTime());
            kPlayerController.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(kProperty.Parameter), kProperty.Values.Count <= 0 ? 0.0f : kProperty.Values[0] * -1.0f);  
        }
    }
}
