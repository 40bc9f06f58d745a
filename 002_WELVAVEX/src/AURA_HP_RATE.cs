/*
 * Applies an effect to ApplyTargetAgent players whose share of max HP is at or below
 * Condition_Value[0]. CheckUse picks such players and passes each one to ApplyTarget. When
 * ActiveCoolTime allows, ApplyTarget buffs the player or cuts its skill cooldowns, depending on
 * AuraProperty.Type. RemoveTarget takes off the stat buffs recorded for a target in AttachedDic.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AURA_HP_RATE : LDAffector_Aura
{
    /// <summary>
    /// No TargetList comparison is kept here: every qualifying player goes to ApplyTarget on each
    /// call, and the cooldown check there gates repeats. A player with 300 of 1000 HP (0.3)
    /// qualifies under a limit of "0.5"; with no Condition_Value no player qualifies.
    /// </summary>
    public override bool CheckUse()
    {
        LDPlayerController[] tPlayers = kPlayerController.FindTarget(ApplyTargetAgent);

        NewFindTargetList.Clear();
        if (tPlayers != null)
        {
            for (int i = 0; i < tPlayers.Length; i++)
            {
                // 조건검사
                if (AuraProperty.Condition_Value.Count > 0 && tPlayers[i].GetLDPawnStat().HP / tPlayers[i].GetLDPawnStat().GetMaxHP() <= float.Parse(AuraProperty.Condition_Value[0]))
                    NewFindTargetList.Add(tPlayers[i]);
            }
        }

        if (NewFindTargetList.Count > 0)
        {
            for (int i = 0; i < NewFindTargetList.Count; i++)
            {
                ApplyTarget(NewFindTargetList[i]);
            }
            return true;
        }
        return false;
    }

    Dictionary<LDPlayerController, List<LDAffector_StatBuff>> AttachedDic = new Dictionary<LDPlayerController, List<LDAffector_StatBuff>>();
    public override void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        // The cooldown check comes before base.ApplyTarget, so while on cooldown the base step is
        // skipped as well.
        if (!ActiveCoolTime())
            return;

        base.ApplyTarget(NewApplyTarget);   

        switch (AuraProperty.Type)
        {
            case "AURA_BUFF": //버프를 건다.
                for (int i = 0; i < AuraProperty.Value.Count; i++)
                {
                    if (AuraProperty.Value[i] == "0" || string.IsNullOrEmpty(AuraProperty.Value[i]))
                        continue;

                    // Each nonzero buff ID in Value is generated on the target with the aura's
                    // owner as source and its stats.
                    BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[i]), Level, NewApplyTarget, kPlayerController,
                        kPlayerController.GetLDPawnStat().AttributeIndex,
                        kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD),
                        kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT),
                        kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS));
                }
                break;
            case "COOLTIME_REDUCE": //쿨타임줄이기
                if (AuraProperty.Value.Count > 0 && AuraProperty.Value[0] != "0" && !string.IsNullOrEmpty(AuraProperty.Value[0]))
                {
                    NewApplyTarget.skillController.DecreaseCoolDown(float.Parse(AuraProperty.Value[0]), 0);
                }
                break;
        }
    }

    public override void RemoveTarget(LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        switch (AuraProperty.Type)
        {
            case "AURA_BUFF": //버프 제거
                // Only a target with an entry in AttachedDic loses affectors, and that entry is
                // deleted once its buffs are removed.
                if (AttachedDic.ContainsKey(removeTarget))
                {
                    for (int i = 0; i < AttachedDic[removeTarget].Count; i++)
                    {
                        removeTarget.affectorController.RemoveAffector(AttachedDic[removeTarget][i]);
                    }
                    AttachedDic.Remove(removeTarget);
                }
                break;
        }
    }
}
