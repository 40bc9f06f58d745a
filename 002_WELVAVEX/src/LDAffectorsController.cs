/*
 * Manages the player's buffs and debuffs. It maps each affector type to its set type and forwards
 * additions to the base controller. It also exposes add and remove callbacks and a bulk removal
 * filtered by BuffIFF.
 */
using System;

using UnityEngine;

/// <summary>
/// 버프 및 디버프
/// </summary>
public class LDAffectorsController : AffectorsController
{
    public LDPlayerController kPlayerController
    {
        get
        {
            return kController as LDPlayerController;
        }
    }

    public LDPawn kPawn
    {
        get
        {
            return kPlayerController.GetLDPawn();
        }
    }

    public Action<Affector> OnAffectorAdd;
    public Action<Affector> OnAffectorRemove;

    public override void OnInitialize()
    {
        // Each registration keys a set type by the affector class's ToString name, covering all
        // six affector kinds defined in this code.
        AddAffectorSetClasses(typeof(LDAffector_StatBuff).ToString(), typeof(LDAffectorSet_StatBuff), false);
        AddAffectorSetClasses(typeof(LDAffector_UnControlable).ToString(), typeof(LDAffectorSet_UnControlable), false);
        AddAffectorSetClasses(typeof(LDAffector_DotAttack).ToString(), typeof(LDAffectorSet_DotAttack), false);
        AddAffectorSetClasses(typeof(LDAffector_Condition).ToString(), typeof(LDAffectorSet_Condition), false);
        AddAffectorSetClasses(typeof(LDAffector_Shield).ToString(), typeof(LDAffectorSet_Shield), false);
        AddAffectorSetClasses(typeof(LDAffector_Slow).ToString(), typeof(LDAffectorSet_Slow), false);
    }

    public virtual void RemoveAffector(int Type = -1)
    {
        foreach(var set in dicAffectorSets.Values)
        {
            foreach(var affector in set.GetAffectorsToArray())
            {
                var buffAffector = affector as LDAffector_StatBuff;
                if(buffAffector != null)
                {
                    // A Type of -1 removes every affector derived from LDAffector_StatBuff; any
                    // other value removes only those whose BuffIFF equals it. Other affectors are
                    // skipped.
                    if(Type == -1 || buffAffector.kProperty.BuffIFF == Type)
                    {
                        set.RemoveAffector(affector);
                    }
                }
            }
        }
    }

    public override bool AddAffector(Affector kAffector)
    {
        var isSuccess = base.AddAffector(kAffector);
        
        // OnAffectorAdd fires only when the base add succeeds.
        if(isSuccess && OnAffectorAdd != null)
        {
            OnAffectorAdd(kAffector);
        }

        return isSuccess;
    }
}
