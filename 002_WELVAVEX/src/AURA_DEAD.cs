/*
 * Acts on death checks of players that meet the aura's condition. CheckUse keeps TargetList in
 * step with the ConditionTargetAgent players, and ApplyTarget and RemoveTarget hook or unhook
 * OnCheckDie on each target's OnDieCheck event. By AuraProperty.Type, OnCheckDie buffs
 * ApplyTargetAgent players or cuts their cooldowns, summons units into SummonedList and trims that
 * list, or revives the dying player while ReviveCount allows. OnPlayDie handles the same types
 * except revive, after a cooldown check.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AURA_DEAD : LDAffector_Aura
{
    /// <summary>
    /// Players no longer found go through RemoveTarget and leave TargetList, newly found ones go
    /// through ApplyTarget into it, and true is returned only if any were added.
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
    /// Summoned units held by this aura; the summon branches append new units at the end and trim
    /// the oldest from the front down to Value[4] entries.
    /// </summary>
    public List<LDPlayerController> SummonedList = new List<LDPlayerController>();
    /// <summary>
    /// Runs the aura's effect for the given player, returning early when ActiveCoolTime reports
    /// false. Unlike OnCheckDie, buffs use this player as source with its stats, and cooldown
    /// reduction reaches only this player.
    /// </summary>
    public void OnPlayDie(LDPlayerController ldPlayerController)
    {
        if (!ActiveCoolTime())
            return;

        switch (AuraProperty.Type)
        {

            case "AURA_BUFF": //버프를 건다.
                LDPlayerController[] findPlayers = kPlayerController.FindTarget(ApplyTargetAgent);
                for (int i = 0; findPlayers != null && i < findPlayers.Length; i++)
                {
                    for (int j = 0; j < AuraProperty.Value.Count; j++)
                    {
                        if (AuraProperty.Value[j] == "0" || string.IsNullOrEmpty(AuraProperty.Value[j]))
                            continue;

                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[j]), Level, findPlayers[i], ldPlayerController,
                            ldPlayerController.GetLDPawnStat().AttributeIndex,
                            ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD),
                            ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT),
                            ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS));
                    }
                }
                break;
            case "COOLTIME_REDUCE": //쿨타임줄이기
                if (AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                {
                    ldPlayerController.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0);
                }
                break;

            case "AURA_SUMMON":
                long m_nPlayerID = long.Parse(AuraProperty.Value[0]);
                // Value[0] is parsed as a player ID for the summon, Value[1] and Value[3] are
                // passed on as ints, Value[2] is added to the aura level, and Value[4] is the
                // number of summons to keep.
                SummonedList.AddRange(Util.UseSkillSummon(2, AuraProperty.ID, m_nPlayerID, int.Parse(AuraProperty.Value[1]), AuraProperty.Level + int.Parse(AuraProperty.Value[2]), this.kPlayerController, int.Parse(AuraProperty.Value[3]), ldPlayerController.GetLDPawnStat().CharInfo));
                // Each removal is followed by i--, so i is 0 in every pass and SummonedList[0] and
                // SummonedList[i] name the same oldest entry. With 5 entries and Value[4] = 3, two
                // passes run (0 < 2, then 0 < 1) and the newest 3 remain. A live entry has HP set
                // to 0 and its OnPlayDie and OnDieCheck cleared before PlayDie; any other entry is
                // only dropped from the list.
                for (int i = 0; i < SummonedList.Count - int.Parse(AuraProperty.Value[4]); i++)
                {
                    if (SummonedList[0] != null && SummonedList[0].GetLDPawn() != null && SummonedList[0].GetLDPawnStat().HP > 0)
                    {
                        SummonedList[i].GetLDPawnStat().HP = 0;
                        SummonedList[i].OnPlayDie = null;
                        SummonedList[i].OnDieCheck = null;
                        SummonedList[i].PlayDie();
                        SummonedList.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        SummonedList.RemoveAt(i);
                        i--;
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Handler on a target's OnDieCheck, run without a cooldown check. bAlreadyLive is passed by
    /// reference, so across a multicast delegate each later handler sees a revive made by an
    /// earlier one, and the result is true whenever that flag is set.
    /// </summary>
    public bool OnCheckDie(LDPlayerController ldPlayerController, ref bool bAlreadyLive)
    {
        switch (AuraProperty.Type)
        {

            case "AURA_BUFF": //버프를 건다.
                LDPlayerController[] findPlayers = kPlayerController.FindTarget(ApplyTargetAgent);
                for (int i = 0; findPlayers != null && i < findPlayers.Length; i++)
                {
                    for (int j = 0; j < AuraProperty.Value.Count; j++)
                    {
                        if (AuraProperty.Value[j] == "0" || string.IsNullOrEmpty(AuraProperty.Value[j]))
                            continue;

                        // The aura's owner is the source and supplies the attribute index, while
                        // the heal and attack bonus stats come from the player being checked.
                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[j]), Level, findPlayers[i], kPlayerController,
                            kPlayerController.GetLDPawnStat().AttributeIndex,
                            ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD),
                            ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT),
                            ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS));
                    }
                }
                break;
            case "COOLTIME_REDUCE": //쿨타임줄이기
                LDPlayerController[] findPlayers2 = kPlayerController.FindTarget(ApplyTargetAgent);
                for (int i = 0; findPlayers2 != null && i < findPlayers2.Length; i++)
                {
                    if (AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                    {
                        findPlayers2[i].skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0);
                    }
                }
                break;
            case "AURA_SUMMON":
                long m_nPlayerID = long.Parse(AuraProperty.Value[0]);
                SummonedList.AddRange(Util.UseSkillSummon(2, AuraProperty.ID, m_nPlayerID, int.Parse(AuraProperty.Value[1]), AuraProperty.Level + int.Parse(AuraProperty.Value[2]), this.kPlayerController, int.Parse(AuraProperty.Value[3]), ldPlayerController.GetLDPawnStat().CharInfo));
                for (int i = 0; i < SummonedList.Count - int.Parse(AuraProperty.Value[4]); i++)
                {
                    if (SummonedList[0] != null && SummonedList[0].GetLDPawn() != null && SummonedList[0].GetLDPawnStat().HP > 0)
                    {
                        SummonedList[i].GetLDPawnStat().HP = 0;
                        SummonedList[i].OnPlayDie = null;
                        SummonedList[i].OnDieCheck = null;
                        SummonedList[i].PlayDie();
                        SummonedList.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        SummonedList.RemoveAt(i);
                        i--;
                    }
                }
                break;
            // Revives only while ReviveCount is below Value[0], the player's HP is at or below
            // zero and no earlier handler has revived it. HP becomes Value[1] capped at max HP, so
            // "500" on a 300 max HP player gives 300. Value[2] is an optional buff ID and Value[3]
            // an optional pooled effect prefab attached to the pawn; each is skipped when "0" or
            // empty.
            case "AURA_REVIVE":
                if (AuraProperty.Value.Count > 0 && ReviveCount < int.Parse(AuraProperty.Value[0]) && ldPlayerController.GetLDPawnStat().HP <= 0 && !bAlreadyLive)
                {
                    ldPlayerController.GetLDPawnStat().HP = Mathf.Min(float.Parse(AuraProperty.Value[1]), ldPlayerController.GetLDPawnStat().GetMaxHP());

                    //버프
                    if (AuraProperty.Value[2] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[2]))
                    {
                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[2]), Level, ldPlayerController, kPlayerController,
                            kPlayerController.GetLDPawnStat().AttributeIndex,
                            kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD),
                            kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT),
                            kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS));
                    }
                    //이펙트
                    if (!string.IsNullOrEmpty(AuraProperty.Value[3]) && AuraProperty.Value[3] != "0")
                    {
                        GameObject efxObj = LDResourceManager.LoadBundlePrefabUsingPool(AuraProperty.Value[3], Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
                        if (efxObj != null)
                        {
                            ldPlayerController.GetLDPawn().EFXAttachToLocator(efxObj);
                        }
                    }

                    // ReviveCount is a single counter for this aura instance, shared by all its
                    // targets, so Value[0] limits their revives together.
                    ReviveCount++;
                    bAlreadyLive = true;
                    return true;
                }
                break;
        }

        if (bAlreadyLive)
            return true;
        return false;
    }

    int ReviveCount = 0;
    public override void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        base.ApplyTarget(NewApplyTarget);
        NewApplyTarget.OnDieCheck += OnCheckDie;
    }

    public override void RemoveTarget(LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        removeTarget.OnDieCheck -= OnCheckDie;
    }
}
