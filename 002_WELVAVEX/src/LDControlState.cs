/*
 * Base class for the player control states, giving them typed access to the controller, its
 * possessed pawn and its skill controller. It also turns AnimationState values into the strings
 * the animator uses. SetAnimationState and CheckAnimationState strip the "State_" prefix from the
 * enum name and pass the result to the base controller on layer 0. Derived states build on these
 * helpers.
 */
using UnityEngine;
using WELVAVEX;
using System;

public class LDControlState : ControlState
{
    /// <summary>
    /// Each member's name is the source of animator strings: the "State_" prefix is swapped out to
    /// form state names, "Is" parameters or "AnimClip_" keys. Renaming a member therefore changes
    /// the string the animator must contain.
    /// </summary>
    public enum AnimationState : int
    {
        State_Idle = 0,
        State_Run,
        State_Damage,
        State_Stun,
        State_Attack,
        State_SkillCast,
        State_SkillAction,
        State_Die,
        State_Direction,
        State_Selection,
        State_Ceremony,
    }

    /// <summary>
    /// The cast runs on every access and yields null when the possessed pawn is not an LDPawn.
    /// </summary>
    public LDPawn kLDPawn { get { return (kController.GetPossessePawn() as LDPawn); } }
    public LDPlayerController kLDPlayerController { get { return (kController as LDPlayerController); } }
    /// <summary>
    /// When the controller is not an LDPlayerController, the cast yields null and reading
    /// skillController throws.
    /// </summary>
    public LDSkillController kLDSkillController { get { return kLDPlayerController.skillController; } }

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
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();
    }

    public override void OnUpdateState()
    {
        base.OnUpdateState();
    }

    public override void OnDestroyState()
    {
        base.OnDestroyState();

        // After this, every accessor that goes through kController fails, so no hook may run on a
        // destroyed state.
        kController = null;
    }

    public virtual void SetAnimationState(AnimationState enAnimationState)
    {
        // Layer 0 is fixed; State_Damage, for example, becomes "Damage".
        base.SetAnimationState(0, LDControlState.ConvAnimStateToString(enAnimationState));
    }

    public virtual bool CheckAnimationState(AnimationState enAnimationState)
    {
        return base.CheckAnimationState(0, LDControlState.ConvAnimStateToString(enAnimationState));
    }

    /// <summary>
    /// Produces the same string as ConvAnimStateToString, e.g. State_Run gives "Run".
    /// </summary>
    public static string ConvAnimatorStateNameByAnimState(LDControlState.AnimationState enAnimState)
    {
        return EnumUtility.GetEnumNameByType(enAnimState).Replace("State_", string.Empty);
    }

    public static string ConvAnimStateToString(LDControlState.AnimationState enAnimState)
    {
        return EnumUtility.GetEnumNameByType(enAnimState).Replace("State_", string.Empty);
    }

    public static string ConvAnimParamByAnimState(LDControlState.AnimationState enAnimState)
    {
        // State_Run gives "IsRun".
        return EnumUtility.GetEnumNameByType(enAnimState).Replace("State_", "Is");
    }

    public static string ConvAnimClipNameByAnimState(LDControlState.AnimationState enAnimState)
    {
        // State_Attack gives "AnimClip_Attack".
        return EnumUtility.GetEnumNameByType(enAnimState).Replace("State_", "AnimClip_");
    }
}
