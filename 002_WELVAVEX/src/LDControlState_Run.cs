/*
 * Movement state that steers the pawn itself along a NavMesh path instead of letting the agent
 * move it. With a target, each update switches to an attack, walks toward the target's z, or goes
 * idle once in range. Without a target, it walks toward the controller's stored destination z
 * until within attack range. Each moving frame recomputes the path, aims at a corner, eases the
 * speed toward a goal and translates the transform.
 */
using UnityEngine;

public class LDControlState_Run : LDControlState
{
    /// <summary>
    /// Reused buffer that each CalculatePath call overwrites.
    /// </summary>
    public NavMeshPath kNavMeshPath = new NavMeshPath();
    /// <summary>
    /// Set on each OverrideCalculatePath call: 1 when the first corner sits on the pawn, else 0.
    /// </summary>
    public int iPathIndex = 0;
    /// <summary>
    /// Copied from the MoveSpeed stat on every path calculation.
    /// </summary>
    public float fMoveSpeed = 0.0f;
    /// <summary>
    /// Eased speed used for translation; it carries over between frames.
    /// </summary>
    public float fLerpSpeed = 0.0f;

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

        // Starts slow: MoveSpeed 5 gives an initial speed of 0.5.
        fLerpSpeed = kLDPlayerController.GetLDPawnStat().MoveSpeed * 0.1f;
        SetAnimationState(LDControlState.AnimationState.State_Run);
    }

    public virtual void OverrideCalculatePath(Vector3 vDestination)
    {
        fMoveSpeed = kLDPlayerController.GetLDPawnStat().MoveSpeed;

        NavMeshAgent kNavMeshAgent = kLDPawn.GetNavMeshAgent();
        if (kNavMeshAgent != null)
        {
            kNavMeshAgent.CalculatePath(vDestination, kNavMeshPath);
            // Skips a first corner that equals the pawn position so the pawn does not aim at
            // itself. A path with no corners leaves 0, and the caller's length check then skips
            // movement.
            iPathIndex = (kNavMeshPath.corners.Length > 0 && kNavMeshPath.corners[0] - kLDPlayerController.GetPawnPosition() == Vector3.zero) ? 1 : 0;
        }
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();

        if (kLDPawn.GetNavMeshAgent().enabled != false)
        {
            kLDPawn.GetNavMeshAgent().Stop();
            kLDPawn.GetNavMeshAgent().velocity = Vector3.zero;
        }
    }

    public override void OnUpdateState()
    {
        base.OnUpdateState();

        if (kLDPlayerController.FindTarget() == true)
        {
            // Same attack choice and replay record as Idle and Damage.
            if (GameBase.GetInstance().GetReplayFuncStyle() != GameBase.ReplayFuncStyle.Style_Replays && kLDPlayerController.IsAttack() == true)
            {
                int iUsePassiveSkillSlotIndex = kLDPlayerController.UsePassiveSkillSlotIndex;
                kController.SetControlState(EnumUtility.GetEnumNameByType((LDPlayerStateCollection)(iUsePassiveSkillSlotIndex > -1 ? LDPlayerStateCollection.LDControlState_ActivenessAttack : LDPlayerStateCollection.LDControlState_Attack)), true);

                if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Records)
                {
                    // The passive flag here matches the one Idle and Damage record for
                    // the same case.
                    GameBase.GetInstance().AddReplayEvent(new ReplayEvent(ReplayEvent.EventType.Type_Attack, kLDPlayerController.GetLDPawnStat().TeamNumber, new ReplayEvent_Attack(iUsePassiveSkillSlotIndex > -1 ? iUsePassiveSkillSlotIndex : kLDPlayerController.NormalAttackSlotIndex, iUsePassiveSkillSlotIndex > -1 ? true : false)), new ReplayEventArgs(kLDPlayerController));
                }
            }
            else if (kLDPlayerController.IsAttackRange(0.0f) == false)
            {
                // Reached when the target is out of attack range; only z is taken from the target.
                Vector3 vPos = kLDPlayerController.GetPawnPosition();
                Vector3 vDestination = new Vector3(vPos.x, kLDPlayerController.GetPawnPosition().y, kLDPlayerController.GetTarget().GetPawnPosition().z);
                // Moves only when the z gap exceeds both radii plus range. Example: radii 0.5 and
                // 0.5 with range 2 needs more than 3. A smaller gap does nothing this frame and
                // stays in Run.
                if ((vDestination - vPos).magnitude > kLDPlayerController.GetTarget().GetLDPawn().GetNavMeshAgent().radius + kLDPlayerController.GetLDPawn().GetNavMeshAgent().radius + kLDPlayerController.GetLDPawnStat().AttackRange)
                {

                    kLDPawn.GetTransform().LookAt(vDestination);
                    // Stored so the no-target branch keeps heading here if the target is lost.
                    kLDPlayerController.SetDestination(vDestination);

                    OverrideCalculatePath(vDestination);

                    // Only warns; movement still follows the path.
                    if (kNavMeshPath.corners.Length > 2)
                    {
                        Debug.LogWarning("kNavMeshPath.corners.Length is : " + kNavMeshPath.corners.Length);
                    }

                    NavMeshAgent kNavMeshAgent = kLDPawn.GetNavMeshAgent();
                    if (kNavMeshAgent != null && kNavMeshPath != null && kNavMeshPath.corners.Length > iPathIndex)
                    {
                        kLDPawn.GetTransform().LookAt(kNavMeshPath.corners[iPathIndex]);
                        // On the last corner within 2.5 units, the speed eases toward 20% of
                        // MoveSpeed; otherwise it eases toward 170% but is capped at MoveSpeed.
                        // Example: speed 0.5, MoveSpeed 5, deltaTime 0.02 gives 0.5 + (8.5 - 0.5)
                        // * 0.02 = 0.66.
                        fLerpSpeed = ((kNavMeshPath.corners.Length == (iPathIndex + 1)) && ((vPos - kNavMeshPath.corners[iPathIndex]).magnitude < 2.5f)) ? Mathf.Lerp(fLerpSpeed, fMoveSpeed * 0.2f, Time.deltaTime) : (Mathf.Min(Mathf.Lerp(fLerpSpeed, fMoveSpeed * 1.7f, Time.deltaTime), fMoveSpeed));

                        Vector3 vDirection = (kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).normalized;
                        // The step is the smaller of the distance to the corner and speed *
                        // deltaTime, so the pawn does not overshoot the corner.
                        kLDPawn.transform.Translate(vDirection * Mathf.Min((kNavMeshPath.corners[iPathIndex] - vPos).magnitude, fLerpSpeed * Time.deltaTime), Space.World);

                        // Moves on to the next corner within 1 unit, but only if another corner
                        // exists.
                        if ((kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).magnitude <= 1.0f && kNavMeshPath.corners.Length > iPathIndex + 1)
                        {
                            iPathIndex++;
                        }
                    }
                }
            }
            else
            {
                // In range but IsAttack refused, so the pawn rests.
                kLDPlayerController.Idle();
            }
        }
        else
        {
            Vector3 v = kLDPlayerController.GetPawnPosition();

            // Only the z distance counts; x and y offsets are ignored.
            float gap = Mathf.Abs(v.z - kLDPlayerController.GetDestination().z);

            // Example: destination z 10, pawn z 8.5, range 2 gives a gap of 1.5, so the pawn goes
            // idle.
            if (gap <= kLDPlayerController.GetLDPawnStat().AttackRange)
            {
                kLDPlayerController.Idle();
            }
            else
            {

                Vector3 vPos = kLDPlayerController.GetPawnPosition();
                Vector3 vDestination = new Vector3(vPos.x, kLDPlayerController.GetPawnPosition().y, kLDPlayerController.GetDestination().z);

                // Here the threshold is only the pawn's own radius, and the stored destination is
                // not updated.
                if ((vDestination - vPos).magnitude > kLDPlayerController.GetLDPawn().GetNavMeshAgent().radius)
                {
                    kLDPawn.GetTransform().LookAt(vDestination);

                    OverrideCalculatePath(vDestination);

                    if (kNavMeshPath.corners.Length > 2)
                    {
                        Debug.LogWarning("kNavMeshPath.corners.Length is : " + kNavMeshPath.corners.Length);
                    }

                    NavMeshAgent kNavMeshAgent = kLDPawn.GetNavMeshAgent();
                    if (kNavMeshAgent != null && kNavMeshPath != null && kNavMeshPath.corners.Length > iPathIndex)
                    {
                        kLDPawn.GetTransform().LookAt(kNavMeshPath.corners[iPathIndex]);
                        fLerpSpeed = ((kNavMeshPath.corners.Length == (iPathIndex + 1)) && ((vPos - kNavMeshPath.corners[iPathIndex]).magnitude < 2.5f)) ? Mathf.Lerp(fLerpSpeed, fMoveSpeed * 0.2f, Time.deltaTime) : (Mathf.Min(Mathf.Lerp(fLerpSpeed, fMoveSpeed * 1.7f, Time.deltaTime), fMoveSpeed));

                        Vector3 vDirection = (kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).normalized;
                        kLDPawn.transform.Translate(vDirection * Mathf.Min((kNavMeshPath.corners[iPathIndex] - vPos).magnitude, fLerpSpeed * Time.deltaTime), Space.World);

                        if ((kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).magnitude <= 1.0f && kNavMeshPath.corners.Length > iPathIndex + 1)
                        {
                            iPathIndex++;
                        }
                    }
                }
            }
        }
    }
}
