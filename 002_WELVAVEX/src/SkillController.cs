/*
 * Owns the skill slots of one Controller and a shared global cooldown. Each slot index maps to one
 * UsableSlotAgent, created on the first registration for that slot. ActivateSkill checks the
 * global cooldown and the agent, starts the global cooldown, then activates the agent. Update
 * drives the agents first and then counts the global cooldown down by frame time. Initialize must
 * run first to set kController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;

public class SkillController
{
    public Controller kController;
    /// <summary>
    /// Holds one agent per slot index; repeated registrations reuse it.
    /// </summary>
    public Dictionary<int/** slot index */, UsableSlotAgent> dicSlotAgents = new Dictionary<int, UsableSlotAgent>();

    /** count of seconds */
    public float fUsableCoolTime = 1.0f;
    /// <summary>
    /// Seconds left on the global cooldown; any value above zero blocks activation.
    /// </summary>
    public float fRemainCoolTime;

    public SkillController()
    {

    }

    public virtual void Initialize(Controller kInitController)
    {
        kController = kInitController;
        OnInitialize();
    }

    public virtual void OnInitialize()
    {

    }
    public virtual void OnEnterCoolDown(UsableSlotAgent kSlotAgent)
    {

    }
    public virtual void OnLeaveCoolDown(UsableSlotAgent kSlotAgent)
    {

    }
    /// <summary>
    /// Starts the global cooldown at fUsableCoolTime, which is 1 second by default.
    /// </summary>
    public virtual void OnEnterGlobalCoolDown()
    {
        fRemainCoolTime = fUsableCoolTime;
    }
    public virtual void OnLeaveGlobalCoolDown()
    {

    }
    /// <summary>
    /// Clears the global cooldown at once, without calling OnLeaveGlobalCoolDown.
    /// </summary>
    public virtual void OnWasRestored()
    {
        fRemainCoolTime = 0.0f;
    }

    /// <summary>
    /// Creates the agent only when the slot is empty, from kAgentClasses or else UsableSlotAgent;
    /// kEntityClasses is used only in that case. A failed creation or OnInitialize leaves the slot
    /// empty and returns false. Every successful call, new or repeated, adds one entity reference,
    /// and a negative result from that returns false.
    /// </summary>
    public virtual bool RegisterEntity(int iSlotIndex, Type kEntityClasses, Type kAgentClasses = null)
    {
        UsableSlotAgent FindAgent = null;
        if (dicSlotAgents.TryGetValue(iSlotIndex, out FindAgent) == false)
        {
            FindAgent = Activator.CreateInstance((kAgentClasses == null) ? typeof(UsableSlotAgent) : kAgentClasses) as UsableSlotAgent;
            if (FindAgent == null || !FindAgent.OnInitialize(kEntityClasses, this))
            {
                Debug.LogError("RegisterEntity - AgentClass Creation or Initialization Failed.. kEntityClasses: " + kEntityClasses + " / kAgentClasses: " + kAgentClasses);
                FindAgent = null;

                return false;
            }

            dicSlotAgents.Add(iSlotIndex, FindAgent);
        }

        return (FindAgent.AddEntityReference() < 0) ? false : true; ;
    }
    public virtual UsableSlotAgent GetUsableAgent(int iSlotIndex)
    {
        UsableSlotAgent FindAgent = null;
        if (dicSlotAgents.TryGetValue(iSlotIndex, out FindAgent) == false)
            return null;

        return FindAgent;
    }
    /// <summary>
    /// Returns a snapshot array, so callers can loop over the agents while the dictionary changes.
    /// </summary>
    public virtual UsableSlotAgent[] GetUsableAgentsToArray()
    {
        List<UsableSlotAgent> temp = new List<UsableSlotAgent>();
        // for문 대신....
        IDictionaryEnumerator ie = dicSlotAgents.GetEnumerator();
        while (ie.MoveNext())
            temp.Add(ie.Value as UsableSlotAgent);

        return temp.ToArray();
    }

    protected virtual bool ValidateCondition()
    {
        return !CheckGlobalCoolDown();
    }
    /// <summary>
    /// The global cooldown starts before Activate and stays set even when Activate returns false.
    /// </summary>
    public virtual bool ActivateSkill(int iSlotIndex)
    {
        UsableSlotAgent FindAgent = GetUsableAgent(iSlotIndex);
        if (FindAgent == null)
            return false;

        if (!ValidateCondition() || !FindAgent.ValidateCondition())
            return false;

        OnEnterGlobalCoolDown();

        return FindAgent.Activate();
    }
    /// <summary>
    /// Runs the same checks as ActivateSkill but has no side effects.
    /// </summary>
    public virtual bool ValidateUsableSlot(int iSlotIndex)
    {
        UsableSlotAgent FindAgent = GetUsableAgent(iSlotIndex);
        if (FindAgent == null)
            return false;

        if (!ValidateCondition() || !FindAgent.ValidateCondition())
            return false;

        return true;
    }
    public virtual bool CheckGlobalCoolDown()
    {
        return (fRemainCoolTime <= 0) ? false : true;
    }

    /// <summary>
    /// Shortens each agent's own cooldown, skipping the agent whose skill ID equals
    /// ExceptionSkillID; with the default of 0, agents whose ID is 0 are skipped. Each kProperty
    /// must be an LDSkillPropertyContainerContoller, because the cast result is used directly. The
    /// global cooldown is not touched.
    /// </summary>
    public virtual void DecreaseCoolDown(float fDecreaseTime, long ExceptionSkillID = 0)
    {
        UsableSlotAgent[] allSlots = GetUsableAgentsToArray();
        foreach (UsableSlotAgent agent in allSlots)
        {
            if ((agent.kProperty as LDSkillPropertyContainerContoller).GetSkillProperty().ID == ExceptionSkillID)
                continue;

            agent.DecreaseCoolDown(fDecreaseTime);
        }
    }

    public virtual void RestoreUsableSlot(int iSlotIndex)
    {
        UsableSlotAgent FindAgent = GetUsableAgent(iSlotIndex);

        if (FindAgent != null)
            FindAgent.RestoreEntitys();
    }
    public virtual void RestoreAllUsableSlots()
    {
        // for문 대신....
        IDictionaryEnumerator ie = dicSlotAgents.GetEnumerator();
        while (ie.MoveNext())
        {
            UsableSlotAgent agent = ie.Value as UsableSlotAgent;
            if (agent == null)
                continue;

            agent.RestoreEntitys();
        }
    }

    public virtual void OnUpdateTimeStamp()
    {
        if (CheckGlobalCoolDown())
        {
            // Floors at zero: with 0.3 left and a 0.5 frame, Clamp(-0.2, 0, 0.3) gives 0, so
            // OnLeaveGlobalCoolDown fires once, on that frame, and later frames skip this block.
            fRemainCoolTime = Mathf.Clamp(fRemainCoolTime - Time.deltaTime, 0, fRemainCoolTime);
            if (fRemainCoolTime <= 0)
                OnLeaveGlobalCoolDown();
        }
    }
    public virtual void OnUpdateSlotAgnet()
    {
        // for문 대신....
        IDictionaryEnumerator ie = dicSlotAgents.GetEnumerator();
        while (ie.MoveNext())
        {
            UsableSlotAgent agent = ie.Value as UsableSlotAgent;
            if (agent == null)
                continue;

            agent.OnUpdate();
        }
    }

    public virtual void Update()
    {
        OnUpdateSlotAgnet();
        OnUpdateTimeStamp();
    }
}
