/*
 * Records replay events during play. SetEventArguments, which the base AddEvent calls, stamps each
 * event with the owner's slot index, the attacker's slot or affection ID for damage, and the play
 * time. ControllerIndexKeeper maps each team number to a ControllerSet that keys controllers by
 * their position in that team's PlayerList, so ReplayEventEmitter can resolve the same slot later.
 * The indexes are rebuilt whenever the current link index changes. OnFinishReceiveEvents hands the
 * collected events to GamedataManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ReplayEventArgs : SequentialEventArgs
{
	public LDPlayerController kOwner;

	public ReplayEventArgs(LDPlayerController _kOwner)
		: base()
	{ kOwner = _kOwner; }
}

public class ReplayEventArgs_PlayerDamage : ReplayEventArgs
{
	public LDPlayerController kInstigator;
	/// <summary>
	/// The value stays -1 unless the affection constructor sets it. ReplayEventEmitter treats only
	/// values above 0 as damage over time.
	/// </summary>
	public long lAffectionID = -1;

	public ReplayEventArgs_PlayerDamage(LDPlayerController _kOwner, LDPlayerController _kInstigator)
		: base(_kOwner)
	{ kInstigator = _kInstigator; }
	public ReplayEventArgs_PlayerDamage(LDPlayerController _kOwner, long _lAffectionID)
		: base(_kOwner)
	{ lAffectionID = _lAffectionID; }
}

public class ReplayEventReceiver : SequentialEventReceiver
{
	public class ControllerSet
	{
		public int iTeamNumber;
		public Dictionary<int, LDPlayerController> dicControllers = new Dictionary<int, LDPlayerController>();

		public ControllerSet(int _iTeamNumber) { iTeamNumber = _iTeamNumber; }
		public void AddController(int iSlotKey, LDPlayerController kController)
		{
			// Dictionary.Add throws if the slot key is already present.
			dicControllers.Add(iSlotKey, kController);
		}
		public void RemoveController(int iSlotKey)
		{
			if (dicControllers.ContainsKey(iSlotKey) == true) {
				// The key stays with a null value, so other slots keep their numbers and
				// GetControllerByIndex returns null for this one.
				dicControllers[iSlotKey] = null;
			}
		}
		/// <summary>
		/// Scans every entry and returns the first key whose controller equals kController, or -1
		/// if none does.
		/// </summary>
		public int FindControlIndex(LDPlayerController kController)
		{
			IDictionaryEnumerator dicEnumerator = dicControllers.GetEnumerator();
			while(dicEnumerator.MoveNext() == true) {
				if((dicEnumerator.Value as LDPlayerController) == kController) {
					return System.Convert.ToInt32(dicEnumerator.Key);
				}
			}
			return -1;
		}
		public LDPlayerController GetControllerByIndex(int iControllerIndex)
		{
			if(dicControllers.ContainsKey(iControllerIndex) == false)
				return null;
			return dicControllers[iControllerIndex];
		}
	}
	public class ControllerIndexKeeper
	{
		protected TeamController kTeamController;
		protected Dictionary<int, ControllerSet> dicControllerSets = new Dictionary<int, ControllerSet>();

		public ControllerIndexKeeper() { }

		public virtual void Initialize(TeamController _kTeamController) {
			kTeamController = _kTeamController;
		}
		/// <summary>
		/// Each team's number is read from PlayerList[0], so both teams need at least one player or
		/// indexing throws.
		/// </summary>
		public virtual void BuildUniqueIndexs() {
			dicControllerSets.Clear();
			
			SetControllers(kTeamController.PlayerList[0].GetLDPawnStat().TeamNumber, kTeamController.PlayerList.ToArray());
			SetControllers(kTeamController.OtherTeam.PlayerList[0].GetLDPawnStat().TeamNumber, kTeamController.OtherTeam.PlayerList.ToArray());
		}
		public virtual void SetControllers(int iTeamNumber, LDPlayerController[] arrControllers) {
			ControllerSet kControllerSet;
			kControllerSet = new ControllerSet(iTeamNumber);
			
			for(int i = 0; i < arrControllers.Length; ++i) {
				kControllerSet.AddController(i, arrControllers[i]);
			}
			// Add throws if both teams report the same team number.
			dicControllerSets.Add(iTeamNumber, kControllerSet);
		}
		
		public virtual int GetUniqueIndex(int iTeamNumber, LDPlayerController kController) {
			if (dicControllerSets.ContainsKey(iTeamNumber) == false)
				return -1;
			return dicControllerSets[iTeamNumber].FindControlIndex(kController);
		}
		public virtual LDPlayerController GetController(int iTeamNumber, int iSlotIndex) {
			if (dicControllerSets.ContainsKey(iTeamNumber) == false)
				return null;
			return dicControllerSets[iTeamNumber].GetControllerByIndex(iSlotIndex);
		}
	}


	protected ControllerIndexKeeper kIndexKeeper;
	protected int iLatestLinkIndex = -1;

	// Constructor...
	public ReplayEventReceiver()
		: base()
	{ }

	// 초기화...
	public virtual void Initialize(TeamController kTeamController)
	{
		kIndexKeeper = CreateIndexKeeper(kTeamController);
		// Starting at -1 forces a rebuild on the first event, unless the current link index is
		// itself -1.
		iLatestLinkIndex = -1;
	}
	public static ControllerIndexKeeper CreateIndexKeeper(TeamController kTeamController)
	{
		ControllerIndexKeeper kNewIndexKeeper;
		kNewIndexKeeper = new ControllerIndexKeeper();
		if(kNewIndexKeeper != null) {
			kNewIndexKeeper.Initialize(kTeamController);
		}
		return kNewIndexKeeper;
	}

	// 경과시간 리턴...
	public float GetElepsedTime()
	{
		return Singleton<GameManager>.instance.GamedataManager.GetPlayTime();
	}

	public override void SetEventArguments(SequentialEvent kSequentialEvent, SequentialEventArgs kEventArgs)
	{
		ReplayEventArgs kReplayEventArgs;
		kReplayEventArgs = kEventArgs as ReplayEventArgs;
		if(kReplayEventArgs == null)
			return;

		ReplayEvent kReplayEvent;
		kReplayEvent = kSequentialEvent as ReplayEvent;

		// Events other than deaths are dropped for an owner with HP at or below 0, or in the die
		// state. Returning here leaves the event's index and time fields as they were.
		if((kReplayEvent.enType != ReplayEvent.EventType.Type_PlayerDead) && (kReplayEventArgs.kOwner.GetLDPawnStat().HP <= 0 || (kReplayEventArgs.kOwner.GetCurrentState() as LDControlState_Die) != null))
			return;

		// Team lists can differ between links, so slot indexes are rebuilt once per link change.
		if (iLatestLinkIndex != Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.GetCurrentLinkIndex()) {
			iLatestLinkIndex = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.GetCurrentLinkIndex();
			kIndexKeeper.BuildUniqueIndexs();
		}

		// The caller must set iTeamNumber before AddEvent, since the lookup uses it. An owner not
		// found on that team gives -1.
		kReplayEvent.iPlayerIndex = kIndexKeeper.GetUniqueIndex(kReplayEvent.iTeamNumber, kReplayEventArgs.kOwner);
		if(kReplayEvent.iPlayerIndex == -1/*invalid..*/)
			return;

		if (kReplayEvent.enType == ReplayEvent.EventType.Type_PlayerDamage) {
			ReplayEventArgs_PlayerDamage kDamageEventArgs;
			ReplayEvent_PlayerDamage kPlayerDamage;
			kDamageEventArgs = kEventArgs as ReplayEventArgs_PlayerDamage;
			kPlayerDamage = kReplayEvent.kPlayerDamage;
			if(kDamageEventArgs != null && kPlayerDamage != null) {
				// With an attacker, its team and slot are recorded. Without one, the affection ID
				// is copied instead.
				if(kDamageEventArgs.kInstigator != null) {
					kPlayerDamage.iInstigatorTeamNumber = kDamageEventArgs.kInstigator.GetLDPawnStat().TeamNumber;
					kPlayerDamage.iInstigatorSlot = kIndexKeeper.GetUniqueIndex(kPlayerDamage.iInstigatorTeamNumber, kDamageEventArgs.kInstigator);
				}
				else kPlayerDamage.lAffectionID = kDamageEventArgs.lAffectionID;
			}
		}
		// The timestamp is set last and only for events that passed every check.
		kReplayEvent.fEmitTime = GetElepsedTime();
	}

	public void OnFinishReceiveEvents()
	{
		// The receiver's own dictionary object is passed in, not a copy.
		Singleton<GameManager>.instance.GamedataManager.SetReplayEventSet(new ReplayLinkEventSet(GetEventRegistry()));
	}
}
