/*
 * Replays recorded events against live players. Initialize builds a controller index keeper and
 * loads the stored replay bundle. FlushValidateLinkInfo selects one link's events and rebuilds the
 * slot indexes. Once SetOperationStatus(true) is called, Update hands every event whose fEmitTime
 * has passed to ProcessEvent, which resolves the team and slot back to a controller and replays
 * the attack, skill, damage or death. Initialize and FlushValidateLinkInfo must run before an
 * operated Update, which reads ltOperationEvents.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReplayEventEmitter : SequentialEventEmitter
{
	public ReplayEventBundle kLoadedReplayEvents;

	public ReplayEventReceiver.ControllerIndexKeeper kIndexKeeper;
	public List<ReplayEvent> ltOperationEvents;
	public bool bWasOperated;

	// Constructor...
	public ReplayEventEmitter()
		: base()
	{ }

	// 초기화...
	public virtual void Initialize(TeamController kTeamController)
	{
		kIndexKeeper = ReplayEventReceiver.CreateIndexKeeper(kTeamController);
		kLoadedReplayEvents = new ReplayEventBundle(Singleton<GameManager>.instance.GamedataManager.GetReplayEventSet());
	}
	// 링크 별 ReplayEvents 등록...
	public virtual void FlushValidateLinkInfo(int iLinkIndex)
	{
		// The List constructor copies the link's events, so removals in Update leave the bundle
		// intact. The indexes are rebuilt so that slot numbers match the current team lists.
		ltOperationEvents = new List<ReplayEvent>(kLoadedReplayEvents.GetEventsToArrayByLinkIndex(iLinkIndex));
		if (ltOperationEvents != null) {
			kIndexKeeper.BuildUniqueIndexs();
		}
	}
	public virtual void SetOperationStatus(bool bOperationStatus)
	{
		bWasOperated = bOperationStatus;
	}

	// 이벤트 출력 처리...
	public virtual void ProcessEvent(ReplayEvent kProcessEvent)
	{
		LDPlayerController kController;
		kController = kIndexKeeper.GetController(kProcessEvent.iTeamNumber, kProcessEvent.iPlayerIndex);
		// Events for a missing or dead controller are ignored here. Update still removes them from
		// the queue.
		if((kController == null) || (kController.GetCurrentState() as LDControlState_Die) != null)
			return;

		switch (kProcessEvent.enType) {
		case ReplayEvent.EventType.Type_Attack:
			if (kProcessEvent.kPlayerAttack != null) {
				if(kProcessEvent.kPlayerAttack.bActiveness == true) {
					// The slot is set before the state change, presumably for the activeness
					// attack state to read.
					kController.UsePassiveSkillSlotIndex = kProcessEvent.kPlayerAttack.iActiveSlot;
					kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_ActivenessAttack), true);
				}
				else {
					kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Attack), true);
				}
			}
			break;
		case ReplayEvent.EventType.Type_UseSkill:
			ReplayEvent_UseSkill kUseSkill;
			kUseSkill = kProcessEvent.kUseSkill;
			if (kUseSkill != null) {
				kController.UseSkill(kUseSkill.iActiveSlot);
			}
			break;
		case ReplayEvent.EventType.Type_PlayerDamage:
			ReplayEvent_PlayerDamage kPlayerDamage;
			kPlayerDamage = kProcessEvent.kPlayerDamage;
			if(kPlayerDamage != null) {
				// A slot above -1 means a hit from another player. Otherwise a positive
				// lAffectionID means damage over time. If neither holds, nothing is applied.
				if(kPlayerDamage.iInstigatorSlot > -1) {
					LDPlayerController kInstigator;
					kInstigator = kIndexKeeper.GetController(kPlayerDamage.iInstigatorTeamNumber, kPlayerDamage.iInstigatorSlot);
					if(kInstigator != null) {
						switch(kPlayerDamage.enDamageType) {
						case ReplayEvent_PlayerDamage.DamageType.Type_Normal:
							kController.TakeDamage(Util.ConvEventResultToDamageResult(kPlayerDamage.kDamageResult), -1, -1, -1, kInstigator);
							break;
						case ReplayEvent_PlayerDamage.DamageType.Type_Skill:
							kController.TakeSkillDamage(Util.ConvEventResultToDamageResult(kPlayerDamage.kDamageResult), -1, -1, -1, kInstigator);
							break;
						}
					}
				}
				else if(kPlayerDamage.lAffectionID > 0) {
					kController.TakeDotDamage(Util.ConvEventResultToDamageResult(kPlayerDamage.kDamageResult), -1, -1, -1, kPlayerDamage.lAffectionID);
				}
			}
			break;
		case ReplayEvent.EventType.Type_PlayerDead:
			ReplayEvent_PlayerDead kPlayerDead;
			kPlayerDead = kProcessEvent.kPlayerDead;
			if(kPlayerDead != null) {
				kController.PlayDie(kPlayerDead.iInstigatorGroupID, kPlayerDead.lInstigatorSkillID, true);
			}
			break;
		}
	}

	// 경과시간 리턴...
	public virtual float GetElepsedTime()
	{
		// This reads the same clock that ReplayEventReceiver stamps into fEmitTime, so recorded
		// and replayed times compare directly.
		return Singleton<GameManager>.instance.GamedataManager.GetPlayTime();
	}

	// 갱신...매 프레임마다 처리할 것...
	public virtual void Update()
	{
		if(bWasOperated == true) {
			// The list must be sorted by fEmitTime, because the loop stops at the first future
			// event. For example, with times 1, 2 and 3 at elapsed 2.5, the first two are
			// processed and removed, i-- keeps the index at 0, and the loop breaks at 3.
			for (int i = 0; i < ltOperationEvents.Count; ++i) {
				ReplayEvent kReplayEvent;
				kReplayEvent = ltOperationEvents[i];
				if (kReplayEvent.fEmitTime <= GetElepsedTime()) {
					ProcessEvent(kReplayEvent);
					ltOperationEvents.RemoveAt(i--);
				}
				else break;
			}
		}
	}
}
