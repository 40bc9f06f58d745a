/*
 * Reacts to attacks made by players that meet the aura's condition. CheckUse keeps TargetList in
 * step with the players found for ConditionTargetAgent, and ApplyTarget and RemoveTarget hook or
 * unhook OnAttack on each target's OnAttackDamage event. OnAttack passes the damage through a
 * cooldown check and the Condition_Value filters. Then, by AuraProperty.Type, it scales the
 * damage, buffs ApplyTargetAgent players, cuts the attacker's skill cooldowns or lengthens stat
 * buffs on ApplyTargetAgent players.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AURA_DAMAGE : LDAffector_Aura
{
    /// <summary>
    /// Compares the players found now with TargetList. RemoveTargetList starts as a copy of
    /// TargetList and loses every player still found, so what remains has dropped out, while found
    /// players not yet listed go to NewFindTargetList. For example, TargetList {A, B} and found {B,
    /// C} removes A, adds C and returns true. The result is true only when at least one target was
    /// added.
    /// </summary>
    public override bool CheckUse()
    {
        LDPlayerController[] tPlayers = kPlayerController.FindTarget(ConditionTargetAgent);

        NewFindTargetList.Clear();
        RemoveTargetList.Clear();
        RemoveTargetList.AddRange(TargetList.ToArray());

        if (tPlayers != null)
        {
            for (int i = 0; i < tPlayers.Length; i++)
            {
                if (!TargetList.Contains(tPlayers[i]))
                {
                    NewFindTargetList.Add(tPlayers[i]);
                }
                if (RemoveTargetList.Contains(tPlayers[i]))
                {
                    RemoveTargetList.Remove(tPlayers[i]);
                }
            }
        }

        // Players no longer found are unhooked through RemoveTarget before they leave TargetList.
        for (int i = 0; i < RemoveTargetList.Count; i++)
        {
            RemoveTarget(RemoveTargetList[i]);
            TargetList.Remove(RemoveTargetList[i]);
        }        

        if (NewFindTargetList.Count > 0)
        {
            for (int i = 0; i < NewFindTargetList.Count; i++)
            {
                ApplyTarget(NewFindTargetList[i]);
                TargetList.Add(NewFindTargetList[i]);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Handler on a target's OnAttackDamage that returns the damage to use, unchanged when
    /// ActiveCoolTime reports false or a Condition_Value filter fails. Condition_Value[0] is a bit
    /// mask of accepted attack types: with mask 6, type 2 passes (2 &amp; 6 == 2) but type 1 fails
    /// (1 &amp; 6 == 0). Condition_Value[1] is a minimum damage share of the target's max HP: 500
    /// damage on 10000 max HP is 0.05, so a limit of 0.1 stops it.
    /// </summary>
    public float OnAttack(ATTACK_TYPE damageType, float fResultDamage, LDPlayerController srcPlayer,LDPlayerController targetPlayer, string Parameter)
    {
        //쿨타임체크
        if (!ActiveCoolTime())
            return fResultDamage;

        //컨디션체크
        if (AuraProperty.Condition_Value.Count < 1 || ((int)damageType & int.Parse(AuraProperty.Condition_Value[0])) != (int)damageType)
            return fResultDamage;

        // 최대HP비율 공격제한 체크
        if (AuraProperty.Condition_Value.Count > 1 && targetPlayer != null && fResultDamage / targetPlayer.GetLDPawnStat().GetMaxHP() < float.Parse(AuraProperty.Condition_Value[1]))
            return fResultDamage;

        // With at least four condition values and Condition_Value[2] equal to "1", only an attack
        // whose Parameter equals Condition_Value[3] goes on.
        if (AuraProperty.Condition_Value.Count > 3)
        {
            if (AuraProperty.Condition_Value[2] == "1")
            {
                if(AuraProperty.Condition_Value[3] != Parameter)
                    return fResultDamage;
            }
        }

        switch (AuraProperty.Type)
        {
            #region  공격자 적용 ////////////////////////////////////
            // Value[0] is a bonus ratio parsed with the invariant culture, so 100 damage with
            // "0.3" returns 130.
            case "AURA_DAMAGE_TIMES": //기존 대미지에 계수를 곱해준다.(기존대미지값 적용)
                if (AuraProperty.Value.Count > 0 && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                    return fResultDamage * (1 + float.Parse(AuraProperty.Value[0], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "AURA_BUFF": //버프를 건다.
                // Each nonzero buff ID in Value goes on every ApplyTargetAgent player with the
                // attacker as source, and the damage itself is returned unchanged.
                LDPlayerController[] findPlayers = kPlayerController.FindTarget(ApplyTargetAgent);

                for (int i = 0; findPlayers != null && i < findPlayers.Length; i++)
                {
                    for (int j = 0; j < AuraProperty.Value.Count; j++)
                    {
                        if (AuraProperty.Value[j] == "0" || string.IsNullOrEmpty(AuraProperty.Value[j]))
                            continue;

                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[j]), Level, findPlayers[i], srcPlayer, 
                            srcPlayer.GetLDPawnStat().AttributeIndex,
                            srcPlayer.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD),
                            srcPlayer.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT),
                            srcPlayer.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS));
                    }
                }
                break;
            // The flat bonus is applied before the ratio: 100 damage with Value {"20", "0.5"}
            // gives (100 + 20) * 1.5 = 180.
            case "DAMAGE_UP": //데미지를 올려준다.
                if (AuraProperty.Value.Count > 0)
                {
                    fResultDamage = fResultDamage + float.Parse(AuraProperty.Value[0]);                    
                }
                if (AuraProperty.Value.Count > 1)
                {
                    fResultDamage = fResultDamage * (1 + float.Parse(AuraProperty.Value[1]));
                }
                break;
            case "COOLTIME_REDUCE": //쿨타임줄이기
                if (AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                {
                    srcPlayer.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0);
                }
                break;
            #endregion //////////////////////////////////////////////

            #region  피격자 적용 ////////////////////////////////////
            // Adds Value[0] to the remaining time of every stat buff with BuffIFF 1 and a nonzero
            // Duration on each ApplyTargetAgent player.
            case "KEEP_DEBUFF": //버프를 유지시킨다.
                LDPlayerController[] tPlayers = kPlayerController.FindTarget(ApplyTargetAgent);
                for (int i=0; tPlayers != null && i < tPlayers.Length; i++)
                {
                    if (AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" &&  !string.IsNullOrEmpty(AuraProperty.Value[0]))
                    {
                        foreach(AffectorSet tAffectorSet in tPlayers[i].affectorController.GetAffectorSetsToArray())
                        {
                            foreach(Affector tAffector in tAffectorSet.GetAffectorsToArray())
                            {
                                if(tAffector is LDAffector_StatBuff)
                                {
                                    LDAffector_StatBuff tStatBuff = tAffector as LDAffector_StatBuff;
                                    if(tStatBuff.kProperty.BuffIFF == 1 && tStatBuff.kProperty.Duration != 0)
                                        tStatBuff.fRemainTime += float.Parse(AuraProperty.Value[0]);
                                }
                            }

                        }
                    }
                }
                break;
            #endregion
        }

        return fResultDamage;
    }

    public override void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        base.ApplyTarget(NewApplyTarget);

        NewApplyTarget.OnAttackDamage += OnAttack;
    }

    public override void RemoveTarget(LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        removeTarget.OnAttackDamage -= OnAttack;
    }
}
