/*
 * Resting state and main decision loop. Entry ends skill direction, clears the used skill slot and
 * plays Idle. On each update, with a target found, no pause, a possessed pawn and positive HP, it
 * tries an auto skill, then an attack (recorded while recording replays), and otherwise moves the
 * pawn toward the target along z.
 */
using UnityEngine;

public class LDControlState_Idle : LDControlState
{
    public override void OnInitialize()
    {
        base.OnInitialize();
    }

    public override void OnAnimationEvent(string strEventName)
    {
        base.OnAnimationEvent(strEventName);
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        kLDPlayerController.EndSkillDirection();
        // -1 means no slot, matching the > -1 tests used for the passive slot.
        kLDPlayerController.UseSkillSlotIndex = -1;
        SetAnimationState(LDControlState.AnimationState.State_Idle);
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();
    }

    public override void OnUpdateState()
    {
        base.OnUpdateState();

        if (kLDPlayerController.FindTarget() == true)
		{
            if (kLDPlayerController.GetPause() == false)
            {
                if (kLDPlayerController.GetPossessePawn() != null)
                {
                    if (kLDPlayerController.GetLDPawnStat().HP > 0.0f)
                    {
                        // In replay playback the auto skill and attack branches are skipped, but
                        // the move branch below can still run.
                        if (GameBase.GetInstance().GetReplayFuncStyle() != GameBase.ReplayFuncStyle.Style_Replays)
                        {
                            if (kLDPlayerController.CheckAutoSkill() == true)
                            {
                                return;
                            }
                        }

                        if (GameBase.GetInstance().GetReplayFuncStyle() != GameBase.ReplayFuncStyle.Style_Replays && kLDPlayerController.IsAttack() == true)
                        {
                            // Passive slot above -1 selects ActivenessAttack; otherwise the normal
                            // Attack state is used.
                            int iUsePassiveSkillSlotIndex = kLDPlayerController.UsePassiveSkillSlotIndex;
                            kController.SetControlState(EnumUtility.GetEnumNameByType((LDPlayerStateCollection)(iUsePassiveSkillSlotIndex > -1 ? LDPlayerStateCollection.LDControlState_ActivenessAttack : LDPlayerStateCollection.LDControlState_Attack)), true);

                            if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Records)
                            {
                                GameBase.GetInstance().AddReplayEvent(new ReplayEvent(ReplayEvent.EventType.Type_Attack, kLDPlayerController.GetLDPawnStat().TeamNumber, new ReplayEvent_Attack(iUsePassiveSkillSlotIndex > -1 ? iUsePassiveSkillSlotIndex : kLDPlayerController.NormalAttackSlotIndex, iUsePassiveSkillSlotIndex > -1 ? true : false)), new ReplayEventArgs(kLDPlayerController));
                            }
                        }
                        else if (kLDPlayerController.IsAttackRange(0.0f) == false && kLDPlayerController.GetTarget() != null)
                        {
                            Vector3 vPos = kLDPlayerController.GetPawnPosition();
                            // Keeps the pawn's x and y and sets z short of the target by both
                            // agent radii plus attack range. Example: target z 20, radii 0.5 and
                            // 0.5, range 2 gives z 17, on the lower-z side of the target.
                            Vector3 vDestination = new Vector3(vPos.x, kLDPlayerController.GetPawnPosition().y, kLDPlayerController.GetTarget().GetPawnPosition().z - kLDPlayerController.GetTarget().GetLDPawn().GetNavMeshAgent().radius - kLDPlayerController.GetLDPawn().GetNavMeshAgent().radius - kLDPlayerController.GetLDPawnStat().AttackRange);

                            kLDPlayerController.Move(vDestination);
                        }
                    }
                }
            }
        }
    }
}
