/*
 * Buffs ApplyTargetAgent players when a target's TeamController raises OnLinkClear. CheckUse keeps
 * TargetList in step with the ConditionTargetAgent players. ApplyTarget points tController at the
 * new target's controller and subscribes OnLinkClear, and RemoveTarget and OnFinishAffector
 * unsubscribe it and set tController to null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AURA_LINK_END : LDAffector_Aura
{
    /// <summary>
    /// Controller last hooked by ApplyTarget; null after it is unhooked.
    /// </summary>
    public TeamController tController;
    public Dictionary<LDPlayerController, List<LDAffector_StatBuff>> AttachedDic = new Dictionary<LDPlayerController, List<LDAffector_StatBuff>>();
    /// <summary>
    /// When ActiveCoolTime allows, every nonzero buff ID in Value is generated on each
    /// ApplyTargetAgent player, with the aura's owner as source and its stats.
    /// </summary>
    public void OnLinkClear()
    {
        //쿨타임체크
        if (!ActiveCoolTime())
            return;

        LDPlayerController[] findPlayers = kPlayerController.FindTarget(ApplyTargetAgent);
        for (int i = 0; findPlayers != null && i < findPlayers.Length; i++)
        {
            switch (AuraProperty.Type)
            {
                case "AURA_BUFF": //버프를 건다.
                    for (int j = 0; j <  AuraProperty.Value.Count; j++)
                    {
                        if (AuraProperty.Value[j] == "0" || string.IsNullOrEmpty(AuraProperty.Value[j]))
                            continue;

                        BuffGenerator.Generatebuff(long.Parse(AuraProperty.Value[j]), Level, findPlayers[i], kPlayerController,
                            kPlayerController.GetLDPawnStat().AttributeIndex,
                            kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD),
                            kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT),
                            kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS));
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Dropped players go through RemoveTarget and new ones through ApplyTarget, and true means at
    /// least one target was added.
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

    public override void ApplyTarget(LDPlayerController NewApplyTarget)
    {
        base.ApplyTarget(NewApplyTarget);

        // Subscribes only when the target's controller differs from tController, so further
        // targets on the same controller add no second handler.
        if (tController == null || tController != NewApplyTarget.TController)
        {
            tController = NewApplyTarget.TController;
            tController.OnLinkClear += OnLinkClear;
        }
    }

    /// <summary>
    /// The shared controller is unhooked only when no other target still depends on it.
    /// </summary>
    public override void RemoveTarget(LDPlayerController removeTarget)
    {
        base.RemoveTarget(removeTarget);
        if (tController != null)
        {
            // In CheckUse, RemoveTarget runs before the target leaves TargetList, so removeTarget
            // itself is skipped here; any other target on the same controller keeps the
            // subscription.
            foreach (LDPlayerController target in TargetList)
            {
                if (target != null && target != removeTarget && target.TController == tController)
                    return;
            }
            tController.OnLinkClear -= OnLinkClear;
            tController = null;
        }
    }

    /// <summary>
    /// Every target is still listed while the base removes them, so the shared controller is
    /// unhooked here once they are all gone.
    /// </summary>
    public override void OnFinishAffector()
    {
        base.OnFinishAffector();
        if (tController != null)
        {
            tController.OnLinkClear -= OnLinkClear;
            tController = null;
        }
    }
}
