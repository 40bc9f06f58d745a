/*
 * Builds an aura affector from an aura table index and level and attaches it to a controller. The
 * row's Condition_Type picks the subclass through a string-to-index table that is built on first
 * use; a null or unlisted type falls back to the plain LDAffector_Aura. AuraProperty and Level are
 * set before AddAffector, because LDAffector_Aura.OnPostInitialize reads
 * AuraProperty.Condition_Target and Target when the affector is initialized.
 */
using System.Collections.Generic;
using UnityEngine;

public class AuraGenerator
{
    /// <summary>
    /// Condition_Type string to switch index, shared by all calls once the first call has built it.
    /// </summary>
    private static Dictionary<string, int> vz;

    public AuraGenerator()
    {
    }

    /// <summary>
    /// Always returns a non-null aura that is already registered with
    /// TargetPlayerController.affectorController.
    /// </summary>
    public static LDAffector_Aura GenerateAura(long AuraIndex, int AuraLevel, LDPlayerController TargetPlayerController)
    {
        LDAuraSkillProperty LDAuraSkillProperty = new LDAuraSkillProperty(AuraIndex, AuraLevel);
        LDAffector_Aura LDAffectorAura = null;
        string conditionType = LDAuraSkillProperty.Condition_Type;
        if (conditionType != null)
        {
            if (AuraGenerator.vz == null)
            {
                Dictionary<string, int> conditionTypes = new Dictionary<string, int>(11)
                {
                    { "AURA_PASSIVE", 0 },
                    { "AURA_DAMAGE", 1 },
                    { "AURA_SKILL_USE", 2 },
                    { "AURA_DEAD", 3 },
                    { "AURA_LINK_END", 4 },
                    { "AURA_AVD", 5 },
                    { "AURA_HP_RATE", 6 },
                    { "AURA_KILL", 7 },
                    { "AURA_TAKEDAMAGE", 8 },
                    { "AURA_LINK_START", 9 },
                        {
                            "AURA_BUFF_AFTER",
                            10
                        }
                };
                AuraGenerator.vz = conditionTypes;
            }
            int typeIndex = 0;
            // TryGetValue leaves typeIndex at 0 on a miss, but the switch is skipped in that case,
            // so an unknown type does not become AURA_PASSIVE.
            if (AuraGenerator.vz.TryGetValue(conditionType, out typeIndex))
            {
                switch (typeIndex)
                {
                    case 0:
                        {
                            LDAffectorAura = new AURA_PASSIVE();
                            break;
                        }
                    case 1:
                        {
                            LDAffectorAura = new AURA_DAMAGE();
                            break;
                        }
                    case 2:
                        {
                            LDAffectorAura = new AURA_SKILL_USE();
                            break;
                        }
                    case 3:
                        {
                            LDAffectorAura = new AURA_DEAD();
                            break;
                        }
                    case 4:
                        {
                            LDAffectorAura = new AURA_LINK_END();
                            break;
                        }
                    case 5:
                        {
                            LDAffectorAura = new AURA_AVD();
                            break;
                        }
                    case 6:
                        {
                            LDAffectorAura = new AURA_HP_RATE();
                            break;
                        }
                    case 7:
                        {
                            LDAffectorAura = new AURA_KILL();
                            break;
                        }
                    case 8:
                        {
                            LDAffectorAura = new AURA_TAKEDAMAGE();
                            break;
                        }
                    case 9:
                        {
                            LDAffectorAura = new AURA_LINK_START();
                            break;
                        }
                    case 10:
                        {
                            LDAffectorAura = new AURA_BUFF_AFTER();
                            break;
                        }
                }
            }
        }
        // The fallback base aura has empty ApplyTarget and RemoveTarget, so on its own it only
        // tracks targets and grants Aura_Buff on its first update.
        if (LDAffectorAura == null)
        {
            LDAffectorAura = new LDAffector_Aura();
        }
        if (LDAffectorAura != null)
        {
            LDAffectorAura.AuraProperty = LDAuraSkillProperty;
            LDAffectorAura.Level = AuraLevel;
            TargetPlayerController.affectorController.AddAffector(LDAffectorAura);
        }
        return LDAffectorAura;
    }
}
