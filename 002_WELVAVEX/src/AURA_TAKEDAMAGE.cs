/*
 * Reacts to damage taken by the aura's targets and, depending on the aura type, lowers the hit,
 * hands out buffs, moves part of the damage onto the aura owner, reflects damage back at the
 * attacker, or turns the hit into a damage-over-time effect. CheckUse is called from the base
 * class's OnWhileAffector and compares the targets found by ConditionTargetAgent with TargetList.
 * ApplyTarget subscribes OnTakeDamage to each newly found target's event, and RemoveTarget
 * unsubscribes targets that are no longer found. The handler returns the damage the target should
 * take, after the shared cooldown and the Condition_Value checks have passed.
 */
using System;
using System.Collections.Generic;
using RowDataContainer;

public class AURA_TAKEDAMAGE : LDAffector_Aura
{
    /// <summary>
    /// Maps each Type string to a switch index; it is built on the first call that reaches it and
    /// then shared by every instance.
    /// </summary>
    private static Dictionary<string, int> vy;
    public Dictionary<LDPlayerController, List<LDAffector_StatBuff>> AttachedDic = new Dictionary<LDPlayerController, List<LDAffector_StatBuff>>();

    /// <summary>
    /// Returns the damage ldPlayerController should take: unchanged when a check fails or the Type
    /// is unknown, lowered for the reduce and replace types, and zero for the divide type.
    /// </summary>
    public float OnTakeDamage(LDPlayerController.TAKE_DAMAGE_TYPE damageType, LDPlayerController ldPlayerController, float fResultDamage, LDPlayerController attacker, string LinkActionValue, bool bReflect)
    {
        LDPlayerController[] targets;
        float originalDamage;
        LDDamageResult LDDamageResult;
        UnityEngine.GameObject cause;
        LDDamageResult reflectDamageResult;
        int AttributeValue;
        UnityEngine.GameObject kobject;
        LDBuffProperty LDBuffProperty;
        LDAffector_DotAttack LDAffectorDotAttack;
        // The cooldown is checked and stamped before the conditions below, so a hit that then
        // fails them still restarts the cooldown.
        if (!this.ActiveCoolTime())
        {
            return fResultDamage;
        }
        // Condition_Value[0] is an integer bitmask, and every bit of damageType must be inside it;
        // with mask 6 and damageType 2, 2 & 6 = 2 and the hit passes, while with damageType 1, 1 &
        // 6 = 0 and the damage is returned unchanged.
        if (this.AuraProperty.Condition_Value.Count < 1 || ((int)damageType & int.Parse(this.AuraProperty.Condition_Value[0])) != (int)damageType)
        {
            return fResultDamage;
        }
        // Optional minimum hit size as a fraction of max HP; 300 damage on 1000 max HP is 0.3, so
        // a threshold of "0.25" passes and "0.5" does not.
        if (this.AuraProperty.Condition_Value.Count > 1 && fResultDamage / ldPlayerController.GetLDPawnStat().GetMaxHP() < float.Parse(this.AuraProperty.Condition_Value[1]))
        {
            return fResultDamage;
        }
        // When entry [2] is "1", entry [3] must equal LinkActionValue; this check needs at least
        // four entries and is skipped otherwise.
        if (this.AuraProperty.Condition_Value.Count > 3 && this.AuraProperty.Condition_Value[2] == "1" && this.AuraProperty.Condition_Value[3] != LinkActionValue)
        {
            return fResultDamage;
        }
        string type = this.AuraProperty.Type;
        if (type != null)
        {
            if (AURA_TAKEDAMAGE.vy == null)
            {
                Dictionary<string, int> auraTypes = new Dictionary<string, int>(5)
                {
                    { "AURA_DAMAGE_REDUCE", 0 },
                    { "AURA_BUFF", 1 },
                    { "AURA_DAMAGE_REPLACE", 2 },
                    { "AURA_REFLECT_BY_DEF", 3 },
                        {
                            "AURA_DAMAGE_DIVIDE",
                            4
                        }
                };
                AURA_TAKEDAMAGE.vy = auraTypes;
            }
            int typeIndex = 0;
            if (AURA_TAKEDAMAGE.vy.TryGetValue(type, out typeIndex))
            {
                switch (typeIndex)
                {
                    // Reduce: with 200 damage and Value[0] "0.25" the target takes 200 * 0.75 =
                    // 150; an empty or missing value leaves the damage unchanged.
                    case 0:
                        {
                            if (this.AuraProperty.Value.Count > 0 && !string.IsNullOrEmpty(this.AuraProperty.Value[0]))
                            {
                                return fResultDamage * (1f - float.Parse(this.AuraProperty.Value[0]));
                            }
                            break;
                        }
                    // Buff: each value that is not empty or "0" is parsed as a buff ID and
                    // generated on every ApplyTargetAgent target, with ldPlayerController as
                    // caster; the damage itself is not changed.
                    case 1:
                        {
                            targets = this.kPlayerController.FindTarget(this.ApplyTargetAgent);
                            for (int i = 0; i < targets.Length; i++)
                            {
                                for (int j = 0; j < this.AuraProperty.Value.Count; j++)
                                {
                                    if (!(this.AuraProperty.Value[j] == "0") && !string.IsNullOrEmpty(this.AuraProperty.Value[j]))
                                    {
                                        BuffGenerator.Generatebuff(long.Parse(this.AuraProperty.Value[j]), this.Level, targets[i], ldPlayerController, ldPlayerController.GetLDPawnStat().AttributeIndex, ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD), ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT), ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS));
                                    }
                                }
                            }
                            break;
                        }
                    case 2:
                        {
                            originalDamage = fResultDamage;
                            // Replace: with 1000 damage, Value[0] "0.6" and Value[1] "0.5", the
                            // target takes 400 and the aura owner takes a separate 500.
                            fResultDamage = originalDamage * (1f - float.Parse(this.AuraProperty.Value[0]));
                            LDDamageResult = new LDDamageResult();
                            LDDamageCalc.InitDamageResult(ref LDDamageResult);
                            LDDamageResult.Damage = originalDamage * (1f - float.Parse(this.AuraProperty.Value[1]));
                            cause = LDResourceManager.LoadBundlePrefabUsingPool(this.kPlayerController.GetAffectionEffect(LDDamageResult.nHitAttributeType), Variable.GetVector3(1000f, 0f, 1000f), UnityEngine.Quaternion.Euler(UnityEngine.Vector3.one));
                            if (cause != null)
                            {
                                this.kPlayerController.GetLDPawn().EFXAttachToLocator(cause);
                            }
                            // The owner's share is credited to the attacker's group and team, or
                            // to -1 for both when there is no attacker.
                            this.kPlayerController.TakeSkillDamage(LDDamageResult, (attacker == null ? -1 : attacker.GetLDPawnStat().GroupIdx), (attacker == null ? -1 : attacker.GetLDPawnStat().TeamNumber), this.AuraProperty.ApplyID, ldPlayerController);
                            break;
                        }
                    case 3:
                        {
                            // Hits flagged bReflect pass through unchanged and produce no
                            // reflected damage.
                            if (bReflect)
                            {
                                return fResultDamage;
                            }
                            if (attacker != null && attacker.GetLDPawnStat() != null)
                            {
                                reflectDamageResult = new LDDamageResult();
                                LDDamageCalc.InitDamageResult(ref reflectDamageResult);
                                // Reflected damage is the target's DEF times Value[0] times (1 -
                                // attacker DR); DEF 200, Value 0.5 and DR 0.2 give 80.
                                reflectDamageResult.Damage = ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) * float.Parse(this.AuraProperty.Value[0]) * (1f - attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.DR));
                                // A positive attribute result scales the damage by the defender's
                                // ATT_BONUS and a negative one by its ATT_PENAL; zero leaves it as
                                // it is, with nHitAttributeType 0.
                                AttributeValue = TableManager.GetAttributeValue(ldPlayerController.GetLDPawnStat().AttributeIndex, attacker.GetLDPawnStat().AttributeIndex);
                                reflectDamageResult.nHitAttributeType = 0;
                                if (AttributeValue > 0)
                                {
                                    reflectDamageResult.nHitAttributeType = 1;
                                    reflectDamageResult.Damage = reflectDamageResult.Damage * ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS);
                                }
                                else if (AttributeValue < 0)
                                {
                                    reflectDamageResult.nHitAttributeType = -1;
                                    reflectDamageResult.Damage = reflectDamageResult.Damage * ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_PENAL);
                                }
                                // The effect is picked from the defender's attribute effects but
                                // is attached to the attacker's pawn.
                                kobject = LDResourceManager.LoadBundlePrefabUsingPool(ldPlayerController.GetAffectionEffect(reflectDamageResult.nHitAttributeType), Variable.GetVector3(1000f, 0f, 1000f), UnityEngine.Quaternion.Euler(UnityEngine.Vector3.one));
                                if (kobject != null)
                                {
                                    attacker.GetLDPawn().EFXAttachToLocator(kobject);
                                }
                                // The reflected hit is credited to the defender's group and team,
                                // and the original damage is returned unchanged.
                                attacker.TakeSkillDamage(reflectDamageResult, ldPlayerController.GetLDPawnStat().GroupIdx, ldPlayerController.GetLDPawnStat().TeamNumber, this.AuraProperty.ApplyID, ldPlayerController);
                            }
                            break;
                        }
                    case 4:
                        {
                            LDBuffProperty = new LDBuffProperty(long.Parse(this.AuraProperty.Value[2]), this.Level);
                            // Divide: Value[2] is the buff ID, loaded at the aura level; with 600
                            // damage, Value[0] "3" and Value[1] "2", Values[0] is 200, BuffCode 2
                            // and Duration 6.
                            LDBuffProperty.Values[0] = fResultDamage / float.Parse(this.AuraProperty.Value[0]);
                            LDBuffProperty.BuffCode = float.Parse(this.AuraProperty.Value[1]);
                            LDBuffProperty.Duration = float.Parse(this.AuraProperty.Value[0]) * float.Parse(this.AuraProperty.Value[1]);
                            LDAffectorDotAttack = new LDAffector_DotAttack();
                            // Without an attacker the identity fields default to 0, and the four
                            // attacker stats below keep their defaults.
                            LDAffectorDotAttack.iAttackerGroupIndex = (attacker != null ? attacker.GetLDPawnStat().GetGroupIndex : 0);
                            LDAffectorDotAttack.iAttackerTeamNumber = (attacker != null ? attacker.GetLDPawnStat().TeamNumber : 0);
                            LDAffectorDotAttack.iAttackerGid = (attacker != null ? attacker.GetLDPawnStat().Gid : 0);
                            LDAffectorDotAttack.iAttributeIndex = (attacker != null ? attacker.GetLDPawnStat().AttributeIndex : 0);
                            LDAffectorDotAttack.AttackerAttributeBonus = (attacker != null ? attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS) : 0f);
                            if (attacker != null)
                            {
                                LDAffectorDotAttack.AttackerDotRate = attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.GIVE_DOT_RAT);
                                LDAffectorDotAttack.AttackerAttackDamage = attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ATK);
                                LDAffectorDotAttack.AttackerDefPen = attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN);
                                LDAffectorDotAttack.AttackerLevel = attacker.GetLDPawnStat().Level;
                            }
                            LDAffectorDotAttack.kProperty = LDBuffProperty;
                            ldPlayerController.affectorController.AddAffector(LDAffectorDotAttack);
                            // The hit is replaced entirely by the damage-over-time affector added
                            // above.
                            fResultDamage = 0f;
                            break;
                        }
                }
            }
        }
        return fResultDamage;
    }

    /// <summary>
    /// Same set difference as the base class: with TargetList {A, B} and found {B, C}, A is
    /// unsubscribed and dropped, C is subscribed and added, and the method returns true.
    /// </summary>
    public override bool CheckUse()
    {
        LDPlayerController[] targets = this.kPlayerController.FindTarget(this.ConditionTargetAgent);
        this.NewFindTargetList.Clear();
        this.RemoveTargetList.Clear();
        this.RemoveTargetList.AddRange(this.TargetList.ToArray());
        if (targets != null)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                if (!this.TargetList.Contains(targets[i]))
                {
                    this.NewFindTargetList.Add(targets[i]);
                }
                if (this.RemoveTargetList.Contains(targets[i]))
                {
                    this.RemoveTargetList.Remove(targets[i]);
                }
            }
        }
        for (int j = 0; j < this.RemoveTargetList.Count; j++)
        {
            this.RemoveTarget(this.RemoveTargetList[j]);
            this.TargetList.Remove(this.RemoveTargetList[j]);
        }
        // Returns false when nothing new was found, even if targets were removed just above.
        if (this.NewFindTargetList.Count <= 0)
        {
            return false;
        }
        for (int k = 0; k < this.NewFindTargetList.Count; k++)
        {
            this.ApplyTarget(this.NewFindTargetList[k]);
            this.TargetList.Add(this.NewFindTargetList[k]);
        }
        return true;
    }

    /// <summary>
    /// Each target sits in TargetList at most once, so the handler is subscribed once per target.
    /// </summary>
    public override void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        base.ApplyTarget(NewApplyTarget);
        NewApplyTarget.OnTakeDamage += new LDPlayerController._OnTakeDamage(this.OnTakeDamage);
    }

    /// <summary>
    /// Removing a delegate built from the same instance and method detaches the one added in
    /// ApplyTarget.
    /// </summary>
    public override void RemoveTarget(LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        removeTarget.OnTakeDamage -= new LDPlayerController._OnTakeDamage(this.OnTakeDamage);
    }
}
