/*
 * Creates a buff or debuff affector on a target from a buff table row, choosing the affector class
 * by the row's parameter type and running the chance, level and resistance rolls that decide
 * whether it lands. Generatebuff rejects dead or missing targets, rolls against UseProbabillity,
 * applies LevelCheck when BuffIFF is 1, and then rolls against the target's summed resistances
 * unless Resistable is nonzero. When the buff lands, the caster's group, team, id, heal and
 * attribute values are copied in, the property is attached, and the affector is added to the
 * target's affectorController. Every failed path returns null, most of them with a floating
 * RESISTANCE or FAIL message.
 */
using System;
using UnityEngine;

public class BuffGenerator
{
    public BuffGenerator()
    {
    }

    /// <summary>
    /// Returns the added affector, or null when the target is missing, dead, at 0 HP or below,
    /// resists, fails a roll, or when the parameter is UNDIFINED.
    /// </summary>
    public static LDAffector_StatBuff Generatebuff(long BuffID, int Level, LDPlayerController kTargetController, LDPlayerController kCasterController, int AttributeIndex, float fHealValue, float fHealRate, float fAttributeBonus)
    {
        float stunResist;
        float slowResist;
        float dotResist;
        float conditionResist;
        float immuneResist;
        float shieldResist;
        if (kTargetController == null || kTargetController.GetCurrentState() is LDControlState_Die || kTargetController.GetLDPawnStat() == null || kTargetController.GetLDPawnStat().HP <= 0f)
        {
            return null;
        }
        LDBuffProperty LDBuffProperty = new LDBuffProperty(BuffID, Level);
        LDAffector_StatBuff LDAffectorStatBuff = null;
        // The lambda captures the LDAffectorStatBuff variable, so each branch must assign the new
        // affector before calling action(); with a null caster the group, team and gid are written
        // as 0.
        Action action = () => {
            LDAffectorStatBuff.iAttackerGroupIndex = (kCasterController != null ? kCasterController.GetLDPawnStat().GetGroupIndex : 0);
            LDAffectorStatBuff.iAttackerTeamNumber = (kCasterController != null ? kCasterController.GetLDPawnStat().TeamNumber : 0);
            LDAffectorStatBuff.iAttackerGid = (kCasterController != null ? kCasterController.GetLDPawnStat().Gid : 0);
            LDAffectorStatBuff.iAttributeIndex = AttributeIndex;
            LDAffectorStatBuff.AttackerAttributeBonus = fAttributeBonus;
            LDAffectorStatBuff.AttackerHealValue = fHealValue;
            LDAffectorStatBuff.AttackerHealRate = fHealRate;
        };
        switch (TypeConverter.ConvertType(LDBuffProperty.Parameter))
        {
            case TypeConverter.TYPE.UNDIFINED:
            {
                break;
            }
            case TypeConverter.TYPE.STUN:
            case TypeConverter.TYPE.STONE:
            case TypeConverter.TYPE.SHOCK:
            case TypeConverter.TYPE.FREEZE:
            case TypeConverter.TYPE.STOP:
            {
                // A roll at or below UseProbabillity uses the buff; a failed roll here ends
                // silently with no message.
                if (Util.GetRandomValue(0f, 1f) <= LDBuffProperty.UseProbabillity)
                {
                    if (LDBuffProperty.BuffIFF == 1)
                    {
                        // For debuffs (BuffIFF 1), crowd control is also refused outright on
                        // targets under CONDITION_IMMORTAL.
                        if (!BuffGenerator.LevelCheck(Level, kTargetController.GetLDPawnStat().Level))
                        {
                            UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                            return null;
                        }
                        else if (kTargetController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL))
                        {
                            UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                            return null;
                        }
                    }
                    // Crowd-control resistance adds general debuff immunity, stun immunity and the
                    // per-type resist; 0.1 + 0.2 + 0.05 = 0.35, so a roll of 0.3 is resisted and a
                    // roll of 0.4 lands.
                    stunResist = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE) + kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.ALLSTUN_IMMUNE) + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(LDBuffProperty.Parameter));
                    // A nonzero Resistable skips the resistance roll, so only the chance and level
                    // checks apply.
                    if (LDBuffProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= stunResist)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                    }
                    else
                    {
                        LDAffectorStatBuff = new LDAffector_UnControlable();
                        action();
                    }
                }
                break;
            }
            case TypeConverter.TYPE.FREEZE_AFTER:
            case TypeConverter.TYPE.STONE_AFTER:
            case TypeConverter.TYPE.SHOCK_AFTER:
            case TypeConverter.TYPE.STUN_AFTER:
            {
                // The *_AFTER types follow the crowd-control path but leave stun immunity out of
                // the resistance sum and create a slow affector.
                if (Util.GetRandomValue(0f, 1f) <= LDBuffProperty.UseProbabillity)
                {
                    if (LDBuffProperty.BuffIFF == 1)
                    {
                        if (!BuffGenerator.LevelCheck(Level, kTargetController.GetLDPawnStat().Level))
                        {
                            UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                            return null;
                        }
                        else if (kTargetController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL))
                        {
                            UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                            return null;
                        }
                    }
                    slowResist = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE) + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(LDBuffProperty.Parameter));
                    if (LDBuffProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= slowResist)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                    }
                    else
                    {
                        LDAffectorStatBuff = new LDAffector_Slow();
                        action();
                    }
                }
                break;
            }
            case TypeConverter.TYPE.IGNITE:
            case TypeConverter.TYPE.DISEASE:
            case TypeConverter.TYPE.BLEED:
            case TypeConverter.TYPE.POISON:
            {
                // Damage over time checks CONDITION_IMMORTAL regardless of BuffIFF, and unlike
                // crowd control it shows RESISTANCE when the chance roll fails.
                if (kTargetController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL) || Util.GetRandomValue(0f, 1f) > LDBuffProperty.UseProbabillity)
                {
                    UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                }
                else
                {
                    if (LDBuffProperty.BuffIFF == 1 && !BuffGenerator.LevelCheck(Level, kTargetController.GetLDPawnStat().Level))
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                        return null;
                    }
                    // The dot resistance sum uses DOT_IMMUNE in place of stun immunity.
                    dotResist = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE) + kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DOT_IMMUNE) + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(LDBuffProperty.Parameter));
                    if (LDBuffProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= dotResist)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                    }
                    else
                    {
                        LDAffectorStatBuff = new LDAffector_DotAttack();
                        action();
                        // The caster's dot rate, attack, defence penetration and level are copied
                        // only when a caster exists; otherwise they keep their defaults.
                        if (kCasterController != null)
                        {
                            (LDAffectorStatBuff as LDAffector_DotAttack).AttackerDotRate = kCasterController.GetLDPawnStat().GetData(TypeConverter.TYPE.GIVE_DOT_RAT);
                            (LDAffectorStatBuff as LDAffector_DotAttack).AttackerAttackDamage = kCasterController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATK);
                            (LDAffectorStatBuff as LDAffector_DotAttack).AttackerDefPen = kCasterController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN);
                            (LDAffectorStatBuff as LDAffector_DotAttack).AttackerLevel = kCasterController.GetLDPawnStat().Level;
                        }
                    }
                }
                break;
            }
            case TypeConverter.TYPE.SILENCE:
            case TypeConverter.TYPE.CONFUSION:
            case TypeConverter.TYPE.TO_ATTRIBUTE_WEAKEN:
            case TypeConverter.TYPE.BLIND:
            {
                // Immortal targets and failed chance rolls share the else branch below and both
                // show RESISTANCE.
                if (!kTargetController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL) && Util.GetRandomValue(0f, 1f) <= LDBuffProperty.UseProbabillity)
                {
                    if (LDBuffProperty.BuffIFF == 1 && !BuffGenerator.LevelCheck(Level, kTargetController.GetLDPawnStat().Level))
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                        return null;
                    }
                    conditionResist = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE) + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(LDBuffProperty.Parameter));
                    if (LDBuffProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= conditionResist)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                    }
                    else
                    {
                        LDAffectorStatBuff = new LDAffector_Condition();
                        action();
                    }
                }
                else
                {
                    UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                }
                break;
            }
            case TypeConverter.TYPE.DAMAGE_IMMUNE:
            case TypeConverter.TYPE.IMMORTAL:
            {
                // Immunity, immortality and shield results show FAIL rather than RESISTANCE on
                // every failure.
                if (Util.GetRandomValue(0f, 1f) <= LDBuffProperty.UseProbabillity)
                {
                    if (LDBuffProperty.BuffIFF == 1 && !BuffGenerator.LevelCheck(Level, kTargetController.GetLDPawnStat().Level))
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                        return null;
                    }
                    immuneResist = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE) + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(LDBuffProperty.Parameter));
                    if (LDBuffProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= immuneResist)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                    }
                    else
                    {
                        LDAffectorStatBuff = new LDAffector_Condition();
                        action();
                    }
                }
                else
                {
                    UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                }
                break;
            }
            case TypeConverter.TYPE.SHIELD:
            {
                if (Util.GetRandomValue(0f, 1f) <= LDBuffProperty.UseProbabillity)
                {
                    if (LDBuffProperty.BuffIFF == 1 && !BuffGenerator.LevelCheck(Level, kTargetController.GetLDPawnStat().Level))
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                        return null;
                    }
                    shieldResist = kTargetController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEBUFF_IMMUNE) + kTargetController.GetLDPawnStat().GetResistData(TypeConverter.ConvertType(LDBuffProperty.Parameter));
                    if (LDBuffProperty.Resistable == 0 && Util.GetRandomValue(0f, 1f) <= shieldResist)
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                    }
                    else
                    {
                        LDAffectorStatBuff = new LDAffector_Shield();
                        action();
                    }
                }
                else
                {
                    UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.FAIL, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                }
                break;
            }
            default:
            {
                // Any other parameter becomes a plain stat buff; there is no resistance roll, only
                // the chance and level checks.
                if (Util.GetRandomValue(0f, 1f) <= LDBuffProperty.UseProbabillity)
                {
                    if (LDBuffProperty.BuffIFF == 1 && !BuffGenerator.LevelCheck(Level, kTargetController.GetLDPawnStat().Level))
                    {
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.RESISTANCE, kTargetController.GetLDPawn(), 0, string.Empty, 0f);
                        return null;
                    }
                    LDAffectorStatBuff = new LDAffector_StatBuff();
                    action();
                }
                break;
            }
        }
        // Resisted or failed branches leave LDAffectorStatBuff null, so nothing is added and null
        // is returned.
        if (LDAffectorStatBuff != null)
        {
            LDAffectorStatBuff.kProperty = LDBuffProperty;
            kTargetController.affectorController.AddAffector(LDAffectorStatBuff);
        }
        return LDAffectorStatBuff;
    }

    /// <summary>
    /// Returns false when a lower-level buff fails on a higher-level target. With buff level 10,
    /// target level 20, SECTION_1 of 5, CONSTANT of 0.05 and LIMIT of 0.5, the fail chance is (20 -
    /// 10 - 5) * 0.05 = 0.25. Equal or higher buff levels, or gaps within SECTION_1, always pass.
    /// </summary>
    private static bool LevelCheck(int BuffLevel, int TargetLevel)
    {
        if (BuffLevel < TargetLevel)
        {
            int safeLevelGap = (int)TableManager.GetFixCByParameter("DEBUFF_FAIL_LEVEL_DIFF_SECTION_1").Value;
            if (TargetLevel - BuffLevel > safeLevelGap)
            {
                float value = (float)(TargetLevel - BuffLevel - safeLevelGap) * TableManager.GetFixCByParameter("DEBUFF_FAIL_LEVEL_DIFF_SECTION_CONSTANT").Value;
                value = Mathf.Min(TableManager.GetFixCByParameter("DEBUFF_FAIL_LEVEL_DIFF_SECTION_LIMIT").Value, value);
                if (Util.GetRandomValue(0f, 1f) < value)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
