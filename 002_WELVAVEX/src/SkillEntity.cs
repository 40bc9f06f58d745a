/*
 * Runs one skill as a queue-driven state machine over Ready, Activate, Casting, Affecting and
 * Finish, each with enter and update callbacks. Callers queue state changes through
 * SetSequentialState, PassSequentialState, NextState or the Begin, End and Restore helpers.
 * UpdateState, called once per tick, enters at most one queued state and then updates the current
 * one. Subclasses override the OnEnter_ and OnUpdate_ hooks. Initialize must run before updating,
 * and SetUsableAgent must run before kController or RestoreState is used.
 */
using System.Collections.Generic;
using System.Collections;
using System;

using UnityEngine;

public class SkillEntity
{
    public enum StateType { State_Ready, State_Activate, State_Casting, State_Affecting, State_Finish, State_Cooldown, Nonstate, Max };

    /// <summary>
    /// Binds a state to its callbacks; the destroy callback is optional and runs only from
    /// RemoveSequentialState.
    /// </summary>
    public class SequentialState
    {
        public Action kCallback_Enter;
        public Action kCallback_Update;
        public Action kCallback_Destroy;

        public StateType enState;

        public SequentialState(StateType _enState, Action _kCallback_Enter, Action _kCallback_Update, Action _kCallback_Destroy = null)
        {
            enState = _enState;
            kCallback_Enter = _kCallback_Enter;
            kCallback_Update = _kCallback_Update;
            kCallback_Destroy = _kCallback_Destroy;
        }
    }

    public UsableSlotAgent kAgentOwner;
    public Controller kController
    {
        get { return kAgentOwner.kControlOwner.kController; }
    }

    public SequentialState kCurrentSequentialState;

    public int iReservedStateCount { get { return ltReservedState.Count; } }
    /// <summary>
    /// Pending transitions in order; the state at index 0 is entered next.
    /// </summary>
    protected List<StateType/** to be process */> ltReservedState = new List<StateType>();

    public SkillEntity()
    {

    }

    /// <summary>
    /// States must be registered before InitDefaultState, because SetSequentialState queues only
    /// registered states; afterwards Ready is queued but not yet current.
    /// </summary>
    public virtual void Initialize()
    {
        InitSequentialStates();
        InitDefaultState();

        OnInitialize();
    }

    public virtual int GetReplicationCount() { return 1; }
    public virtual void SetUsableAgent(UsableSlotAgent kUsableAgent) { kAgentOwner = kUsableAgent; }

    // StateType 과 설정 순서를 맞추화면 됨.
    private void InitSequentialStates()
    {
        // Cooldown, Nonstate and Max are never registered; the stepping code walks the values 0 to
        // State_Finish and wraps back to Ready.
        AddSequentialState(StateType.State_Ready, OnEnter_Ready, OnUpdate_Ready);
        AddSequentialState(StateType.State_Activate, OnEnter_Activate, OnUpdate_Activate);
        AddSequentialState(StateType.State_Casting, OnEnter_Casting, OnUpdate_Casting);
        AddSequentialState(StateType.State_Affecting, OnEnter_Affecting, OnUpdate_Affecting);
        AddSequentialState(StateType.State_Finish, OnEnter_Finish, OnUpdate_Finish);
    }
    public virtual void InitDefaultState()
    {
        // 첫 스테이트 셋팅.
        SetSequentialState(StateType.State_Ready, true);
    }
    public virtual void ClearSequentialStates()
    {
        // Removal works on an array copy, because changing a Dictionary while enumerating it
        // throws.
        SequentialState[] removeSequentialStates = GetSequentialStatesToArray();
        foreach (SequentialState rss in removeSequentialStates)
            RemoveSequentialState(rss.enState);
    }

    protected Dictionary<StateType, SequentialState> dicSequentialStates = new Dictionary<StateType, SequentialState>();
    /// <summary>
    /// A state that is already registered is kept, so registering it again needs
    /// RemoveSequentialState first.
    /// </summary>
    public virtual void AddSequentialState(StateType enState, Action kCallback_Enter, Action kCallback_Update, Action kCallback_Destory = null)
    {
        if (!dicSequentialStates.ContainsKey(enState))
            dicSequentialStates.Add(enState, new SequentialState(enState, kCallback_Enter, kCallback_Update, kCallback_Destory));
    }
    public virtual void RemoveSequentialState(StateType enState)
    {
        SequentialState FindState = GetSequentialStateByType(enState);
        if (FindState != null)
        {
            if (FindState.kCallback_Destroy != null)
                FindState.kCallback_Destroy();
            dicSequentialStates.Remove(enState);
        }
    }

    public virtual SequentialState GetSequentialStateByType(StateType enState)
    {
        SequentialState FindState = null;
        if (dicSequentialStates.TryGetValue(enState, out FindState) == false)
            return null;

        return FindState;
    }
    public virtual SequentialState[] GetSequentialStatesToArray()
    {
        List<SequentialState> temp = new List<SequentialState>();
        // for문 대신....
        IDictionaryEnumerator ie = dicSequentialStates.GetEnumerator();
        while (ie.MoveNext())
        {
            SequentialState state = ie.Value as SequentialState;
            if (state == null)
                continue;

            temp.Add(state);
        }

        return temp.ToArray();
    }

    public virtual void UpdateState()
    {
        // 예약된 상태로 이동.
        if (ltReservedState.Count > 0)
        {
            SequentialState FindState = null;
            // A queued state that was removed from the dictionary after queuing is dropped without
            // being entered. Enter and update callbacks are called without null checks, so they
            // must be set.
            if (dicSequentialStates.TryGetValue(ltReservedState[0], out FindState))
            {
                kCurrentSequentialState = FindState;
                kCurrentSequentialState.kCallback_Enter();
            }

            ltReservedState.RemoveAt(0);
        }

        if (kCurrentSequentialState != null)
            kCurrentSequentialState.kCallback_Update();
    }

    public virtual void SetSequentialState(StateType enState/** what is has to changed state */, bool bForceState = false)
    {
        // Queuing the same state twice in a row is ignored.
        if (ltReservedState.Count > 0 && ltReservedState[ltReservedState.Count - 1] == enState)
            return;

        // Without force, a state equal to the current one is not queued, even if other states are
        // queued ahead of it. With force, the queue is cleared, so the state is entered again even
        // when it is already current.
        if (bForceState || (kCurrentSequentialState == null || (kCurrentSequentialState != null && kCurrentSequentialState.enState != enState)))
        {
            if (bForceState)
                ltReservedState.Clear();

            if (GetSequentialStateByType(enState) != null)
                ltReservedState.Add(enState);
        }
    }
    // 스테이트를 건너뜀.
    public virtual void PassSequentialState(StateType enState/** what is has to changed state */)
    {
        // 건너 뛸 것이 없으므로 pass..
        if (kCurrentSequentialState != null && kCurrentSequentialState.enState == enState)
            return;

        if (kCurrentSequentialState != null)
        {
            // Counts the forward steps from the current state to the target: Activate to Finish is
            // 3 steps, which queues Casting, Affecting and Finish. A negative difference is raised
            // by EnumUtility.GetEnumCount<StateType>().
            int iEnterCount = (int)enState - (int)kCurrentSequentialState.enState;
            if (iEnterCount < 0) iEnterCount += EnumUtility.GetEnumCount<StateType>();

            // 스테이트 리스트에 예약된 시퀀스순으로 상태변경을 추가
            int iCurrentType = (int)kCurrentSequentialState.enState;
            while (iEnterCount > 0)
            {
                ++iCurrentType;
                // Past State_Finish, the walk wraps around to Ready.
                if (iCurrentType > (int)StateType.State_Finish) iCurrentType = 0;

                SetSequentialState((StateType)iCurrentType); --iEnterCount;
            }
        }
        else
            SetSequentialState(enState);
    }
    // 아래는 외부에서 직접 호출하여 스킬의 사용 초기화 및 쿨타임을 갱신하는 것이니 아예 함수를 따로 이곳에 만듬.
    public virtual void BeginState()
    {
        // From Ready, this queues only Activate.
        PassSequentialState(StateType.State_Activate);
    }
    public virtual void EndState()
    {
        PassSequentialState(StateType.State_Ready);
    }
    /// <summary>
    /// Notifies the owner agent, then forces Ready, which drops the queued states and re-enters
    /// Ready on the next UpdateState.
    /// </summary>
    public virtual void RestoreState()
    {
        kAgentOwner.OnWasRestored();
        SetSequentialState(StateType.State_Ready, true);
    }

    public virtual void NextState()
    {
        // Steps from the last queued state, or from the current one if none is queued: Casting
        // with an empty queue queues Affecting, and Finish wraps to Ready. With an empty queue, a
        // current state must exist.
        int iType = (ltReservedState.Count > 0) ? (int)ltReservedState[ltReservedState.Count - 1] + 1 : (int)kCurrentSequentialState.enState + 1;
        if (iType > (int)StateType.State_Finish) iType = 0;

        SetSequentialState((StateType)iType);
    }

    //////////////////////////////////////////////////////////////////////////
    // default
    public virtual void OnDestroyed()
    {

    }
    public virtual bool ValidateCondition()
    {
        return true;
    }
    public virtual bool OnInitialize()
    {
        return true;
    }
    public virtual bool CheckWasOperated()
    {
        // Returns false with no current state, or at Ready with nothing queued; otherwise it
        // returns true, including right after a state is queued from Ready.
        return (kCurrentSequentialState == null || ((int)kCurrentSequentialState.enState == (int)StateType.State_Ready && ltReservedState.Count <= 0)) ? false : true;
    }

    // Ready
    public virtual void OnEnter_Ready() { }
    /// <summary>
    /// The default hooks do nothing; subclasses override the ones their skill needs.
    /// </summary>
    public virtual void OnEnter_Activate() { }
    public virtual void OnEnter_Casting() { }
    public virtual void OnEnter_Affecting() { }
    public virtual void OnEnter_Finish() { }

    public virtual void OnUpdate_Ready() { }
    public virtual void OnUpdate_Activate() { }
    public virtual void OnUpdate_Casting() { }
    public virtual void OnUpdate_Affecting() { }
    public virtual void OnUpdate_Finish() { }
}
