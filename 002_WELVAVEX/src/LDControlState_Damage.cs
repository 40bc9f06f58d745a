/*
 * Hit reaction state. It plays the Damage clip and returns to Idle when the clip finishes. Outside
 * replay playback, each update may cut the reaction short with an auto skill or an attack when a
 * target exists. An attack taken while recording is stored as a replay event.
 */
using UnityEngine;

public class LDControlState_Damage : LDControlState
{
    public override void OnInitialize()
    {
        base.OnInitialize();
    }

    public override void OnAnimationEvent(string strEventName)
    {
        base.OnAnimationEvent(strEventName);

        if (strEventName == EnumUtility.GetEnumNameByType(Controller.AnimationEvent.Event_AnimWasFinished))
        {
            kController.SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Idle), false);
        }
    }

	public override void OnEnterState()
	{
		base.OnEnterState();

        SetAnimationState(LDControlState.AnimationState.State_Damage);
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();
    }

    public override void OnUpdateState()
    {
        base.OnUpdateState();

        // During replay playback this state makes no decisions of its own.
        if (GameBase.GetInstance().GetReplayFuncStyle() != GameBase.ReplayFuncStyle.Style_Replays)
        {
            if (kLDPlayerController.FindTarget() == true)
            {
                // True means an auto skill took over, so the attack check is skipped.
                if (kLDPlayerController.CheckAutoSkill() == true)
                {
                    return;
                }

                if (kLDPlayerController.IsAttack() == true)
                {
                    // Read once so the chosen state and the recorded event use the same value.
                    int iUsePassiveSkillSlotIndex = kLDPlayerController.UsePassiveSkillSlotIndex;
                    // Example: slot 2 selects ActivenessAttack and records slot 2 with true; -1
                    // selects Attack and records NormalAttackSlotIndex with false.
                    kController.SetControlState(EnumUtility.GetEnumNameByType((LDPlayerStateCollection)(iUsePassiveSkillSlotIndex > -1 ? LDPlayerStateCollection.LDControlState_ActivenessAttack : LDPlayerStateCollection.LDControlState_Attack)), true);

                    if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Records)
                    {
                        GameBase.GetInstance().AddReplayEvent(new ReplayEvent(ReplayEvent.EventType.Type_Attack, kLDPlayerController.GetLDPawnStat().TeamNumber, new ReplayEvent_Attack(iUsePassiveSkillSlotIndex > -1 ? iUsePassiveSkillSlotIndex : kLDPlayerController.NormalAttackSlotIndex, iUsePassiveSkillSlotIndex > -1 ? true : false)), new ReplayEventArgs(kLDPlayerController));
                    }
                }
            }
        }
    }
}
