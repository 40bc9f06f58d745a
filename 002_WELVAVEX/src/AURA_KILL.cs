/*
 * Reacts to kill events of players that meet the aura's condition. CheckUse keeps TargetList in
 * step with the ConditionTargetAgent players, and ApplyTarget and RemoveTarget hook or unhook
 * OnKill on each target's OnKill event. When ActiveCoolTime allows, OnKill acts by
 * AuraProperty.Type: it buffs ApplyTargetAgent players, cuts the given player's skill cooldowns,
 * or summons units and trims SummonedList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AURA_KILL : LDAffector_Aura
{
    /// <summary>
    /// New players go through ApplyTarget into TargetList and players no longer found go through
    /// RemoveTarget out of it, and the result is true only when something was added.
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
    /// Units summoned by this aura with the newest last; each summon trims the list down to
    /// Value[4] entries.
    /// </summary>
    public List<LDPlayerController> SummonedList = new List<LDPlayerController>();

    public void OnKill(LDPlayerController ldPlayerController)
    {
        //쿨타임체크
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

                        // The player passed to OnKill is the buff source and supplies the
                        // attribute index and the heal and attack bonus stats.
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
                // Value[0] is parsed as a player ID, Value[1] and Value[3] are passed as ints and
                // Value[2] is added to the aura level; the summons use the aura owner's CharInfo.
                SummonedList.AddRange(Util.UseSkillSummon(2, AuraProperty.ID, m_nPlayerID, int.Parse(AuraProperty.Value[1]), AuraProperty.Level + int.Parse(AuraProperty.Value[2]), this.kPlayerController, int.Parse(AuraProperty.Value[3]), this.kPlayerController.GetLDPawnStat().CharInfo));
                // Each removal is followed by i--, so i is 0 on every pass and the oldest entry
                // goes: 4 entries with Value[4] = 1 take three passes and keep only the newest. A
                // live entry has its death callbacks cleared and PlayDie run first.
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

    public override void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        base.ApplyTarget(NewApplyTarget);
        
        // OnKill runs on each kill event this target raises until RemoveTarget unsubscribes it.
        NewApplyTarget.OnKill += OnKill;
    }

    public override void RemoveTarget(LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        removeTarget.OnKill -= OnKill;
    }
}
