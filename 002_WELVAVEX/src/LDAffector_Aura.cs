/*
 * Base aura affector that tracks a changing set of target controllers and grants its Aura_Buff
 * list to its owner on the first update. OnPostInitialize turns the row's Condition_Target and
 * Target indexes into target agents. OnWhileAffector then runs CheckUse, which diffs the found
 * targets against TargetList and calls the ApplyTarget and RemoveTarget hooks that subclasses
 * override. OnFinishAffector calls RemoveTarget for every tracked target so that subclasses can
 * undo what ApplyTarget did.
 */
using RowDataContainer;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LDAffector_Aura : LDAffector
{
    public LDAuraSkillProperty AuraProperty;

    public int Level;

    protected List<LDPlayerController> TargetList;

    protected List<LDPlayerController> NewFindTargetList;

    protected List<LDPlayerController> RemoveTargetList;

    protected TargetBase ConditionTargetAgent;

    protected TargetBase ApplyTargetAgent;

    /// <summary>
    /// Starts at 0, so the first trigger is allowed once Time.time reaches Condition_Cooltime.
    /// </summary>
    private float LastActiveTime;

    private bool bFirstUpdate;

    public LDAffector_Aura()
    {
        this.TargetList = new List<LDPlayerController>();
        this.NewFindTargetList = new List<LDPlayerController>();
        this.RemoveTargetList = new List<LDPlayerController>();
        this.bFirstUpdate = true;
    }

    /// <summary>
    /// With a 5 second cooldown last stamped at 10, a call at 13 returns false and a call at 15.2
    /// returns true and stamps 15.2.
    /// </summary>
    public virtual bool ActiveCoolTime()
    {
        if (Time.time - this.LastActiveTime < this.AuraProperty.Condition_Cooltime)
        {
            return false;
        }
        this.LastActiveTime = Time.time;
        return true;
    }

    public override bool AllowOverlap()
    {
        return true;
    }

    /// <summary>
    /// RemoveTargetList starts as a copy of TargetList, and every target found again is taken out
    /// of it, so what remains are the targets that were lost. Returns true only when new targets
    /// were added.
    /// </summary>
    public virtual bool CheckUse()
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

    public virtual void ApplyTarget(LDPlayerController NewApplyTarget)
    {
    }

    public virtual void RemoveTarget(LDPlayerController NewApplyTarget)
    {
    }

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();
        // int.Parse throws when Condition_Target or Target is not numeric; a missing table row
        // leaves that agent null.
        RowDataContainer.Skills_Target.DataSegment skillTargetByTargetIndex = TableManager.GetSkillTargetByTargetIndex(int.Parse(this.AuraProperty.Condition_Target));
        if (skillTargetByTargetIndex != null)
        {
            this.ConditionTargetAgent = TargetGenerator.GenerateTarget(skillTargetByTargetIndex.Target_Type, skillTargetByTargetIndex.Target_Count, skillTargetByTargetIndex.Target_Value);
        }
        skillTargetByTargetIndex = TableManager.GetSkillTargetByTargetIndex(int.Parse(this.AuraProperty.Target));
        if (skillTargetByTargetIndex != null)
        {
            this.ApplyTargetAgent = TargetGenerator.GenerateTarget(skillTargetByTargetIndex.Target_Type, skillTargetByTargetIndex.Target_Count, skillTargetByTargetIndex.Target_Value);
        }
    }

    public override void OnEnterAffector()
    {
    }

    public override void OnWhileAffector()
    {
        // The result is ignored here; subclasses act through the ApplyTarget and RemoveTarget
        // hooks instead.
        this.CheckUse();
    }

    public override void OnIntervalAffector()
    {
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (this.bFirstUpdate)
        {
            this.FirstUpdate();
            this.bFirstUpdate = false;
        }
    }

    /// <summary>
    /// The owner is both the target and the caster of each Aura_Buff ID, using its own attribute
    /// index, heal values and attribute bonus.
    /// </summary>
    public virtual void FirstUpdate()
    {
        if (this.kPlayerController != null)
        {
            for (int i = 0; i < this.AuraProperty.Aura_Buff.Count; i++)
            {
                BuffGenerator.Generatebuff(this.AuraProperty.Aura_Buff[i], this.Level, this.kPlayerController, this.kPlayerController, this.kPlayerController.GetLDPawnStat().AttributeIndex, this.kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD), this.kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT), this.kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS));
            }
        }
    }

    public override void OnFinishAffector()
    {
        // Null entries are skipped, and the list is cleared afterwards so no target is removed
        // twice.
        for (int i = 0; i < this.TargetList.Count; i++)
        {
            if (this.TargetList[i] != null)
            {
                this.RemoveTarget(this.TargetList[i]);
            }
        }
        this.TargetList.Clear();
    }
}
