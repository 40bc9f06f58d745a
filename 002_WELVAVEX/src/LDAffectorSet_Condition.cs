/*
 * An affector set that accepts every affector without any overlap check, and can list the
 * condition affectors it holds that share a buff parameter.
 */
using System;
using System.Collections.Generic;

public class LDAffectorSet_Condition : LDAffectorSet
{
    public LDAffectorSet_Condition()
    {
    }

    /// <summary>
    /// The set is assigned before OnPostInitialize and OnEnterAffector run, because affectors reach
    /// their owner through kAffectorSet.
    /// </summary>
    public override bool AddAffector(Affector kAffector)
    {
        this.ltAffectors.Add(kAffector);
        kAffector.kAffectorSet = this;
        kAffector.OnPostInitialize();
        kAffector.OnEnterAffector();
        return true;
    }

    /// <summary>
    /// Returns null, not an empty array, when kAffector is not a condition or the set holds no
    /// conditions; the result includes kAffector itself if it is already in the set.
    /// </summary>
    public virtual LDAffector_Condition[] FindSameAffectors(Affector kAffector)
    {
        LDAffector_Condition lDAffectorCondition = kAffector as LDAffector_Condition;
        if (lDAffectorCondition == null)
        {
            return null;
        }
        List<LDAffector_Condition> lDAffectorConditions = new List<LDAffector_Condition>(this.GetAffectorsToArray<LDAffector_Condition>());
        if (lDAffectorConditions.Count <= 0)
        {
            return null;
        }
        return lDAffectorConditions.FindAll(new Predicate<LDAffector_Condition>((LDAffector_Condition x) => x.kProperty.Parameter == lDAffectorCondition.kProperty.Parameter)).ToArray();
    }

    public override void OnAffectorWasFinished(Affector kAffector)
    {
        base.OnAffectorWasFinished(kAffector);
    }
}
