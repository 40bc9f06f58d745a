/*
 * Runs one battle character: it registers the control states and switches between them under rules
 * that make the Die state final, starts skills from direct, reserved or automatic requests, and
 * stages a skill "direction" during which every other character is paused and Time.timeScale is
 * changed through a chain of named timers. Hits arrive through TakeDamage, TakeSkillDamage and
 * TakeDotDamage. Each passes the hit through immunity, dodge, shield absorption and the
 * OnTakeDamage hook, then updates statistics, records, UI and HP, and may call PlayDie. OnPossess
 * and SetLDPawnStat must run before Init, because Init reads both the pawn and the stat object.
 * Each frame, unless paused, OnUpdate updates the base, the skill controller, pending skills, HP
 * and MP regeneration and the affectors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 캐릭터 컨트롤러
/// 캐릭터별 동작, 캐릭터별 스텟 등
/// </summary>
public class LDPlayerController : LDController
{
    /// <summary>
    /// Read only by Init: a character on team 1 gets the active skill group UI only while this is
    /// true.
    /// </summary>
    public bool bRegistSkillUI = true;

    private LDPawn ldPawn = null;	// 캐릭터 모델과 그 모델에 연계된 컨트롤러/이펙트
    /// <summary>
    /// Set by SetLDPawnStat, which also hooks ApplyUpdate into it. Init, regeneration, healing and
    /// all damage paths read and write HP and MP on this object.
    /// </summary>
    private LDPawnStatInfo ldPawnStatInfo = null;

    // Target
    public TargetBase TargetAgent = null;

    public Vector3 DefaultPosition;
    /// <summary>
    /// Animation speed that Pause(false) puts back on the pawn when it resumes. It is changed
    /// through SetDefaultAnimationSpeed.
    /// </summary>
    private float DefaultAnimationSpeed = 1.0f;

    //이동
    private Vector3 Destination = Vector3.zero;
    /// <summary>
    /// Captured by the first Pause(true) of a run and written back by Pause(false). A second pause
    /// while already paused does not overwrite it, so the saved value never becomes the zero that
    /// pausing writes.
    /// </summary>
    private float SavedMoveSpeed = 1.0f;
    /// <summary>
    /// Captured and restored together with SavedMoveSpeed, and under the same one-capture-per-pause
    /// rule.
    /// </summary>
    private float SavedAcceleration = 1.0f;

    // 자동 스킬 사용
    public bool bUseAutoSkill = false;
    /// <summary>
    /// Slot of the skill now in progress, or -1 for none. OnUpdate only starts reserved or
    /// automatic skills while this is -1. CancelSkill resets it to -1, and UseSkill puts the
    /// previous value back whenever it does not activate.
    /// </summary>
    public int UseSkillSlotIndex = -1;
    /// <summary>
    /// Queued slot. OnUpdate calls UseSkill for it once skillController.ValidateUsableSlot accepts
    /// it, then clears it to -1. While it is set, CheckAutoSkill returns false, so the queued slot
    /// takes priority over automatic choices.
    /// </summary>
    public int ReserveSkillSlotIndex = -1;
    /// <summary>
    /// Passed to skillController.GetAutoUseSkill by CheckAutoSkill as the list of slots for the
    /// automatic search to respect.
    /// </summary>
    public List<int> AutoLockSkillSlotIndex = new List<int>();
    /// <summary>
    /// Seconds accumulated toward the next HP regeneration tick. When RegenerationAbility finds it
    /// at or over HP_REGEN_TICK it sets it to 0, so any overshoot is dropped: with a 1.0 tick and
    /// 1.02 accumulated, 0.02 is lost.
    /// </summary>
    [HideInInspector]
    public float fHPRegenTick = 0f;
    /// <summary>
    /// Seconds accumulated toward the next MP regeneration tick. The threshold depends on the
    /// dungeon mode, and the value is reset to 0 in the same way as the HP tick.
    /// </summary>
    [HideInInspector]
    public float fMPRegenTick = 0f;
    /// <summary>
    /// Time.time at which CheckAutoSkill may next try an automatic skill. Each attempt sets it to
    /// now plus AUTO_SKILL_CHECK, so the search runs at most once per that interval.
    /// </summary>
    [HideInInspector]
    public float fRemainSkillActivityTime = 0f;

    /// <summary>
    /// Owns the skill slots. UseSkill, CancelSkill, IsAttack, CheckAutoSkill, SetSkillDirection and
    /// ApplyUpdate all look up slot agents through it by index.
    /// </summary>
    public LDSkillController skillController = null;
    /// <summary>
    /// Slot whose agent IsAttack checks for a normal attack. Idle also records this index in the
    /// replay attack event when no passive slot is set.
    /// </summary>
    public int NormalAttackSlotIndex = -1;
    /// <summary>
    /// Written by IsAttack when a passive skill slot is ready. Idle reads it to choose
    /// ActivenessAttack over Attack. IsAttack writes it only when a slot is found, so an earlier
    /// value stays otherwise.
    /// </summary>
    public int UsePassiveSkillSlotIndex = -1;

    /// <summary>
    /// Scratch result that GetAttackDamage resets with LDDamageCalc.InitDamageResult and then fills
    /// on every call.
    /// </summary>
    [HideInInspector]
    private LDDamageResult damageResult = new LDDamageResult();

    [System.Serializable]
    public enum ANIMATION_EVENT
    {
          ANIMATION_START = 0
        , ANIMATION_ACTION
        , ANIMATION_END
    };

    /// <summary>
    /// Team this character belongs to, set by Init. Target search, pausing during a direction, link
    /// entry, killer lookup and death reporting all go through it.
    /// </summary>
    public TeamController TController = null;

    /// <summary>
    /// Invoked by UseSkill after skillController.ActivateSkill succeeds and before the control
    /// state changes to SkillCast or Skill.
    /// </summary>
    public delegate void _OnUseSkill(int iSkillSlotIndex, LDPlayerController ldPlayerController);
    public _OnUseSkill OnUseSkill = null;

    public delegate void _OnUseSkillEnd();
    public _OnUseSkillEnd OnUseSkillEnd = null;

    ////////////////////////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////
    public enum KindDirectionTime
    { Time_PreDirection = 0
    , Time_PostDirection
    , Time_SumDirection     // 온보드 UI 등 고려한 시간: LINKSKILL_DIRECTION_LIMIT_TIME
    }
    /// <summary>
    /// 특정 스킬-액션의 연출 처리 상태인지 여부.
    /// 집계를 통해 연출 처리 상태인지 여부를 확인하므로, 지속 스킬 처리시엔 자신의 스킬 Deactivate()와 별도로 SetDirectionStatus()-false API의 호출이 필요하다.
    /// </summary>
    protected bool bSkillDirection = false;
    protected bool bSkillDirectionOwner = false; // 이 캐릭터가 연출 처리 상태 참여여부

    /// <summary>
    /// GameObjects of the pawns the directed skill affects. SetSkillDirection fills it,
    /// PostSkillDirection adds them to the overlay camera, and EndSkillDirection clears it.
    /// </summary>
    protected List<GameObject> ltDirectionAffectors = new List<GameObject>();
    /// <summary>
    /// Holds buffs and debuffs. The damage methods read its shield set, OnUpdate updates it each
    /// frame, and PlayDie calls its OnDestroy.
    /// </summary>
    public LDAffectorsController affectorController = null;

    /// <summary>
    /// Static, so it is shared by every controller. It holds the pawn name of the last character
    /// whose direction reached the overlay camera setup, and its partner below holds the last one
    /// that left.
    /// </summary>
    public static string strDebug_LatestEnteredDirectionOwner = string.Empty;
    public static string strDebug_LatestLeavedDirectionOwner = string.Empty;

    // 맞는 대상
    private LDPlayerController Target = null;

    /// <summary>
    /// Bit values 1, 2 and 4. Each damage method passes exactly one of them to OnTakeDamage to say
    /// which path delivered the hit.
    /// </summary>
    public enum TAKE_DAMAGE_TYPE
    {
        TAKE_DAMAGE_TYPE_NORMALATTACK = 1 << 0,
        TAKE_DAMAGE_TYPE_SKILLATTACK = 1 << 1,
        TAKE_DAMAGE_TYPE_DOTATTACK = 1 << 2,
    };

    /// <summary>
    /// Hook that can replace outgoing damage. OnPostAttackDamage returns whatever it returns, or
    /// the damage unchanged when no hook is set.
    /// </summary>
    public delegate float _OnAttackDamage(ATTACK_TYPE damageType, float fResultDamage, LDPlayerController Player, LDPlayerController targetPlayer, string Parameter);
    public _OnAttackDamage OnAttackDamage;
    /// <summary>
    /// KillNotify invokes this with this controller, not with the argument it receives.
    /// </summary>
    public delegate void _OnKill(LDPlayerController ldPlayerController);
    public _OnKill OnKill;
    /// <summary>
    /// Receives the MP value after the heal, clamped to maximum, and the maximum MP. MPHeal only
    /// calls it for visible heals, never for healType 0 or 5.
    /// </summary>
    public delegate void _OnMPHeal(float cur, float max);
    public _OnMPHeal OnMPHeal;
    /// <summary>
    /// Called by TakeDamage and TakeSkillDamage when the damage result reports no hit, just before
    /// the dodge UI is shown.
    /// </summary>
    public delegate void _OnAvoid(LDPlayerController ldPlayerController);
    public _OnAvoid OnAvoid;
    /// <summary>
    /// Hook called after shield absorption with the remaining damage. Its return value is what the
    /// damage methods then record and subtract, so returning 0 or less turns the hit into a blocked
    /// one.
    /// </summary>
    public delegate float _OnTakeDamage(TAKE_DAMAGE_TYPE damageType, LDPlayerController ldPlayerController, float fResultDamage, LDPlayerController targetPlayer, string LinkActionValue, bool bReflect);
    public _OnTakeDamage OnTakeDamage;

    /// <summary>
    /// Stored by PlayDie and passed to TController.DiePlayer from DieEnd. They stay at -1 until a
    /// death is played.
    /// </summary>
    public int KillerGroupIdx = -1;
    public long KillerSkillId = -1;
    /// <summary>
    /// Invoked as the last step of PlayDie, after the Die state, HP, replay event and affector
    /// cleanup are done.
    /// </summary>
    public delegate void _OnPlayDie(LDPlayerController ldPlayerController);
    public _OnPlayDie OnPlayDie;
    /// <summary>
    /// If set and it returns true, PlayDie stops before changing anything. The ref flag passed in
    /// starts false, and its value afterwards is not read.
    /// </summary>
    public delegate bool _OnDieCheck(LDPlayerController ldPlayerController, ref bool bAlreadyLive);
    public _OnDieCheck OnDieCheck;

    /// <summary>
    /// Set by StageMove and handed to TController.LinkEnter when the character arrives.
    /// </summary>
    public LinkGroup linkGroup = null;
    /// <summary>
    /// While true, OnUpdate returns at once, before even base.OnUpdate. Only Pause changes it.
    /// </summary>
    bool bPause = false;

    /// <summary>
    /// Unlike bPause, this still lets base.OnUpdate run but skips skill updates, regeneration and
    /// affector updates.
    /// </summary>
    private bool bRegenPause = false;

    /// <summary>
    /// UI kind Init registers for this pawn. SetPlayerInfoUI only changes what happens if it is
    /// called before Init.
    /// </summary>
    private UI_OBJECT playerInfoUIType = UI_OBJECT.PLAYER_INFO_UI;

	/// <summary>
	/// State를 사용하기 위한 초기화 작업
	/// </summary>
	public override void OnInitStates()
    {
        /// <summary>
        /// 실제 State Class 상속
        /// </summary>
        RegisterControlState<LDControlState_Idle>();
        // SetControlState finds states in dicControlStates by the name EnumUtility gives each
        // LDPlayerStateCollection value. A state that is not registered here is silently ignored
        // when requested.
        RegisterControlState<LDControlState_Run>();
        RegisterControlState<LDControlState_Attack>();
        RegisterControlState<LDControlState_Damage>();
        RegisterControlState<LDControlState_Ready>();
        RegisterControlState<LDControlState_StageMove>();
        RegisterControlState<LDControlState_Die>();
        RegisterControlState<LDControlState_Skill>();
        RegisterControlState<LDControlState_SkillCast>();
        RegisterControlState<LDControlState_UnControlable>();
        RegisterControlState<LDControlState_Direction>();
        RegisterControlState<LDControlState_ActivenessAttack>();
        RegisterControlState<LDControlState_Ceremony>();
	}

    public override void OnPossess(Pawn kPossessPawn)
    {
        // The base call stores the pawn in kPossesedPawn, which the cast below reads. The cast
        // throws if the pawn is not an LDPawn.
        base.OnPossess(kPossessPawn);

        this.ldPawn = (LDPawn)kPossesedPawn;
        // Each possession creates a fresh targeting agent. FindTarget() with no argument uses it
        // to search the enemy team for the nearest foe.
        TargetAgent = TargetGenerator.GenerateTarget("TARGET_NEAR_FOE");
    }

    public virtual void Init(TeamController tController)
    {
        TController = tController;

        // GetLDPawn and GetLDPawnStat must already return objects here. That means OnPossess and
        // SetLDPawnStat have to come first.
        UITransitionor.AddPawnInfoUI(playerInfoUIType, GetLDPawn());
        if (GetLDPawnStat().TeamNumber == 1 && bRegistSkillUI)
        {
            UITransitionor.AddActiveSkillGroupUI(UI_OBJECT.SKILL_GROUP_UI, this);
        }
        
        // MP starts at the STARTMP stat, replacing whatever MP the stat object held.
        ldPawnStatInfo.MP = ldPawnStatInfo.GetData(TypeConverter.TYPE.STARTMP);
    }

    public override void OnInitDefaultState()
    {
        // Forcing lets Ready be entered even when it is already the current state.
        SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Ready), true);
    }

    public void SetDefaultAnimationSpeed(float NewAnimationSpeed)
    {
        DefaultAnimationSpeed = NewAnimationSpeed;
    }

    public float GetDefaultAnimationSpeed()
    {
        return DefaultAnimationSpeed;
    }

    /// <summary>
    /// Returns false only when the slot has no usable agent or ActivateSkill fails. When the
    /// agent's condition check fails, nothing is activated, the old index is restored, and the call
    /// still returns true. For example, with the index at -1, UseSkill(2) on a slot whose condition
    /// fails leaves the index at -1 and returns true.
    /// </summary>
    public virtual bool UseSkill(int NewUseSkillSlotIndex)
    {
        // Stored before validation. A failed call puts the previous index back, and OnUpdate only
        // starts auto skills while it is -1.
        int iPrevUseSkillSlotIndex = UseSkillSlotIndex;
        UseSkillSlotIndex = NewUseSkillSlotIndex;

        // Looks the slot up through the index just stored, so a missing agent is caught before any
        // state or UI changes.
        LDUsableSlotAgent kNewUsableSlotAgent = skillController.GetUsableAgent(UseSkillSlotIndex) as LDUsableSlotAgent;
        if (kNewUsableSlotAgent == null)
        {
            UseSkillSlotIndex = iPrevUseSkillSlotIndex;
            return false;
        }

        // The slot is looked up again. This agent's ValidateCondition decides whether activation
        // is attempted, and its entry skill 0 is what both skill states receive.
        LDUsableSlotAgent kTempUsableSlotAgent = skillController.GetUsableAgent(UseSkillSlotIndex) as LDUsableSlotAgent;
        if (kTempUsableSlotAgent != null && kTempUsableSlotAgent.ValidateCondition())
        {
            kNewUsableSlotAgent.ValidateCondition();

            kNewUsableSlotAgent.ValidateInstaceEffectCondition(false);

            // The skill is handed to both SkillCast and Skill states before switching. That way a
            // cast state that later moves on to Skill still knows which entity it runs.
            if (skillController.ActivateSkill(UseSkillSlotIndex) == true)
            {
                if (OnUseSkill != null)
                    OnUseSkill(UseSkillSlotIndex, this);

                // The do/while(false) blocks run once; they only scope the state variables.
                do
                {
                    LDControlState_SkillCast kControlState_SCast = GetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_SkillCast)) as LDControlState_SkillCast;
                    if (kControlState_SCast != null)
                    {
                        kControlState_SCast.SetActivatedSkill(kTempUsableSlotAgent.GetEntrySkill(0) as LDSkillEntity);
                    }
                }
                while (false);
                do
                {
                    LDControlState_Skill kControlState_Skill = GetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Skill)) as LDControlState_Skill;
                    if (kControlState_Skill != null)
                    {
                        kControlState_Skill.SetActivatedSkill(kTempUsableSlotAgent.GetEntrySkill(0) as LDSkillEntity);
                    }
                }
                while (false);

                // A Skills_Casting value of -1 means no cast phase, so the Skill state is entered
                // directly. Otherwise the SkillCast state goes first.
                if (kNewUsableSlotAgent.kLDProperty.GetSkillProperty().Skills_Casting != -1)
                {
                    SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_SkillCast), true);
                }
                else
                {
                    SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Skill), true);
                }

                // Only the recording replay style stores the skill use, keyed by team number and
                // slot index.
                if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Records)
                {
                    GameBase.GetInstance().AddReplayEvent(new ReplayEvent(ReplayEvent.EventType.Type_UseSkill, ldPawnStatInfo.TeamNumber, new ReplayEvent_UseSkill(UseSkillSlotIndex)), new ReplayEventArgs(this));
                }
            }
            else
            {
                {
                    Util.AddCrashLog("LDPlayerController.cs LDControlState_Attack::OnAnimationEvent - Exception.. ValidateUsableSlot Was Failed..");
                    Debug.LogWarning("LDControlState_Attack::OnAnimationEvent - Exception.. ValidateUsableSlot Was Failed..");
                    UseSkillSlotIndex = iPrevUseSkillSlotIndex;
                    return false;
                }
            }
        }
        else
        {
            // Condition not met: the index reverts, and the method falls through to return true.
            UseSkillSlotIndex = iPrevUseSkillSlotIndex;
        }
        return true;
    }    

    /// <summary>
    /// Called by SetControlState while the old state is still current. That ordering matters,
    /// because the method does nothing unless the current state is SkillCast or Skill and a slot
    /// index is set.
    /// </summary>
    public void CancelSkill()
    {
        if (UseSkillSlotIndex != -1)
        {
            if (kCurrentState is LDControlState_SkillCast || kCurrentState is LDControlState_Skill)
            {
                LDUsableSlotAgent kUsableAgent = skillController.GetUsableAgent(UseSkillSlotIndex) as LDUsableSlotAgent;
                if (kUsableAgent != null)
                {
                    SkillEntity[] ltEntrySkills = kUsableAgent.GetEntrySkillsToArray();
                    if (ltEntrySkills != null)
                    {
                        LDSkillEntity kEntrySkill;
                        foreach (SkillEntity kSkill in ltEntrySkills)
                        {
                            kEntrySkill = (LDSkillEntity)kSkill;

                            // Only entry skills with no projectiles still in flight and that are
                            // not continuous are reset to Ready. Others keep running after the
                            // cancel.
                            if (kEntrySkill.ltSpawnedProjectiles.Count <= 0)
                                if (kEntrySkill.bContinuous == false)
                                    kEntrySkill.SetSequentialState(SkillEntity.StateType.State_Ready);
                        }
                    }
                }
                // Clearing the index lets OnUpdate pick up reserved or automatic skills again.
                UseSkillSlotIndex = -1;

                // 연출중이라면 이를 해제해야 한다.
                EndSkillDirection();
            }
        }
    }

    /// <summary>
    /// Both this and GetDirectionStatus report bSkillDirection. Subclasses may override either one
    /// separately.
    /// </summary>
    public virtual bool GetDirectionOwnerStatus()
    {
        if (kPossesedPawn == null) return false;    // 죽음등의 이유로 Pawn이 없다면 false
        return bSkillDirection;
    }
    public virtual bool GetDirectionStatus()
    {
        if (kPossesedPawn == null) return false;    // 죽음등의 이유로 Pawn이 없다면 false
        return bSkillDirection;
    }
    /// <summary>
    /// Stores both flags as given. SetSkillDirection passes (true, true), and EndSkillDirection
    /// passes (false, false).
    /// </summary>
    public virtual void SetDirectionStatus(bool bSetStatus, bool bDirectionOwner)
    {
        bSkillDirection = bSetStatus;
        bSkillDirectionOwner = bDirectionOwner;
    }

    /// <summary>
    /// Returns null unless a direction is active, so it must be called after
    /// SetDirectionStatus(true, ...). It finds the LDFXSpotOverlayCamera on the game's camera
    /// controller object.
    /// </summary>
    public virtual FXSpotOverlayCamera GetOverlayEffect()
    {
        if (GetDirectionStatus() == false)
            return null;

        CameraController kCameraController = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.CameraController;
        if (kCameraController != null)
        {
            LDFXSpotOverlayCamera kOverlayCamera = kCameraController.gameObject.GetComponent<LDFXSpotOverlayCamera>();
            if (kOverlayCamera != null)
                return kOverlayCamera;
        }

        return null;
    }

    /// <summary>
    /// 연출 처리를 수행해야 할 스킬슬롯 에이전트인지 반환.
    /// </summary>
    public virtual bool ValidateDirectCondition(LDUsableSlotAgent kLDSlotAgent)
    {
        // A null agent never qualifies. In PVP the team is not checked, so either side's skills of
        // types 1 and 4 qualify. Outside PVP only team 1 does: a team 2 character using a type 1
        // skill gets false.
        if (kLDSlotAgent == null)
            return false;

        if (Util.IsPVPGame() == true)
        {
            //PVP게임일 때에만, 방어:4, 단일기:1 연출한다.
            if (kLDSlotAgent.kLDProperty.GetSkillProperty().Type == 4 || kLDSlotAgent.kLDProperty.GetSkillProperty().Type == 1)
                return true;
        }
        if (Util.IsPVPGame() == false && GetLDPawnStat().TeamNumber == 1)
        {
            //PVP게임이 아닌 경우 단일기(1), 방어기(4)만 연출한다.
            if (kLDSlotAgent.kLDProperty.GetSkillProperty().Type == 1 || kLDSlotAgent.kLDProperty.GetSkillProperty().Type == 4)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Prefixing the instance hash code gives each controller its own timer keys. OnTimerNotify
    /// builds the same keys again to recognise which of its timers fired.
    /// </summary>
    protected virtual string GetDirectionTimerKey(KindDirectionTime enTimeKind)
    {
        switch (enTimeKind)
        {
            case KindDirectionTime.Time_PreDirection: return GetHashCode() + "_EndPreDirection";
            case KindDirectionTime.Time_PostDirection: return GetHashCode() + "_EndPostDirection";
            case KindDirectionTime.Time_SumDirection: return GetHashCode() + "_EndDirection";
            default: return string.Empty;
        }
    }
    /// <param name="bMultipleDirectionTime">연출 연계를 위해 LINKSKILL_DIRECTION_PLAY_SPEED를 곱해 연출중 시간을 늘릴지 여부</param>
    public static float GetDirectionTimeScale(bool bMultipleDirectionTime = true)
    {
        // Product of the optional direction multiplier and the speed set by the game speed
        // setting. For example, with a play speed of 0.3 and GAMEPLAY_SPEED_2 of 1.5 at a nonzero
        // game speed, the result is 0.45; passing false gives 1.5.
        return (bMultipleDirectionTime ? TableManager.GetFixCByParameter("LINKSKILL_DIRECTION_PLAY_SPEED").Value : 1.0f) * (Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() != 0 ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value);
    }
    public static float GetDirectionTime(KindDirectionTime enTimeKind)
    {
        switch (enTimeKind)
        {
            // The pre and post phases split the total limit. With a limit of 2 and a release rate
            // of 0.25, post is 0.5 and pre is 1.5, and the two add up to the sum value of 2.
            case KindDirectionTime.Time_PreDirection: return TableManager.GetFixCByParameter("LINKSKILL_DIRECTION_LIMIT_TIME").Value - GetDirectionTime(KindDirectionTime.Time_PostDirection);
            case KindDirectionTime.Time_PostDirection: return TableManager.GetFixCByParameter("LINKSKILL_DIRECTION_LIMIT_TIME").Value * TableManager.GetFixCByParameter("LINKSKILL_DIRECTION_RELEASE_TIME_RATE").Value;
            case KindDirectionTime.Time_SumDirection: return TableManager.GetFixCByParameter("LINKSKILL_DIRECTION_LIMIT_TIME").Value;
            default:return 0.0f;
        }
    }

    /// <summary>
    /// 스킬 연출 개시
    /// </summary>
    public virtual void SetSkillDirection(LDSkillEntity kSkill)
    {
        // Uses UseSkillSlotIndex, not the passed skill, to find the slot. This must therefore run
        // while that index still names the skill UseSkill started.
        LDUsableSlotAgent kSlotAgent = skillController.GetUsableAgent(UseSkillSlotIndex) as LDUsableSlotAgent;
        if (ValidateDirectCondition(kSlotAgent) == false)
            return;

        // Everyone else is paused first, and this also sets GameData.bPause to true.
        SetPauseStatus_ExceptMe(true);
        kSlotAgent.ValidateCondition();
        // Set Shader
        ldPawn.SetMaterialBrightness(-1);

        // Must come before GetOverlayEffect, which returns null until the direction status is
        // true. All remaining steps run only if that overlay camera exists.
        SetDirectionStatus(true, true);

        FXSpotOverlayCamera kOverlayCamera = GetOverlayEffect();
        if (kOverlayCamera != null)
        {
            // 집중 시간 이펙트 시작
            if (Time.timeScale > 0)
                Time.timeScale = GetDirectionTimeScale();

            strDebug_LatestEnteredDirectionOwner = ldPawn.name;
            kOverlayCamera.enabled = true;
            kOverlayCamera.CreateOverlayCamera();
            kOverlayCamera.AddSubject(ldPawn.gameObject, FXSpotOverlayCamera.LayerSearchOption.Type_ImmediateChilds);
            kOverlayCamera.SetUpdateTransformFromMain(false);
            ltDirectionAffectors.Clear();
            // Collected now but only handed to the overlay camera in PostSkillDirection, so the
            // affected pawns appear in the overlay for the second phase.
            foreach (LDPlayerController ldPlayerController in kSkill.arrAffectTargets)
            {
                ltDirectionAffectors.Add(ldPlayerController.ldPawn.gameObject);
            }

            // Direction on/off Option 처리
            //ShortCut type은 PVP무조건 연출 처리, PVP아닐때 사용자의 방어, 단일기 설정에 따라....
            if (Util.IsPVPGame() == false && Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1) != 0
                || Util.IsPVPGame() == true && kSlotAgent.kLDProperty.GetSkillProperty().Type == 4)
            {
                LDCameraAnimation kAnimation = kOverlayCamera.GetRenderCamera().GetComponent<LDCameraAnimation>();
                if (kAnimation != null)
                {
                    AnimationClip kSelectedState = null;
                    // A Skill_IE_Produce of "0" means no specific clip. Otherwise the pawn clip
                    // whose enClipType name matches it, ignoring case, is used. Without a match,
                    // the camera's sequential direction clip is played.
                    if (kSkill.kProperty.GetSkillProperty().Skill_IE_Produce != "0")
                    {
                        LDPawn.CameraClipInfo kFoundClipInfo = ldPawn.ltCameraClipInfos.Find(x => x.enClipType.ToString().ToLower() == kSkill.kProperty.GetSkillProperty().Skill_IE_Produce.ToLower());
                        if (kFoundClipInfo != null)
                        {
                            kSelectedState = kFoundClipInfo.kCameraClip;
                        }
                    }
                    kAnimation.SetAnimation(ldPawn.gameObject, kSelectedState != null ? kSelectedState : kAnimation.GetSequencialDirectionClip());
                }
            }
            else
            {
                // Skipping the camera animation moves straight to the post phase without its
                // timer. The pre-direction timer below still fires later and calls
                // PostSkillDirection again, this time scheduling the end.
                PostSkillDirection(true);
            }

            // Starts the chain: the pre timer calls PostSkillDirection, which starts the post
            // timer, which calls EndSkillDirection. The whole direction therefore lasts about
            // LINKSKILL_DIRECTION_LIMIT_TIME.
            Singleton<GameManager>.instance.timeModulator.CreateTimer(OnTimerNotify, GetDirectionTimerKey(KindDirectionTime.Time_PreDirection), GetDirectionTime(KindDirectionTime.Time_PreDirection), false);
            UITransitionor.SetDirectionUI(false);
            UITransitionor.SetDirectionDamageUI(true);
            // The second argument is true unless the skill's Target_Type contains "FRIEND".
            UITransitionor.AddSkillUseDirectionUI(kSlotAgent.kLDProperty.GetSkillProperty().Name, !kSlotAgent.kLDProperty.GetSkillProperty().Target_Type.Contains("FRIEND"), false);
        }
    }
    /// <summary>
    /// Compares the fired key against this instance's own three keys. A key belonging to another
    /// controller matches none of them and is ignored.
    /// </summary>
    protected virtual void OnTimerNotify(string strTimerKey)
    {
        if (GetDirectionTimerKey(KindDirectionTime.Time_PreDirection) == strTimerKey)
            PostSkillDirection();
        else if (GetDirectionTimerKey(KindDirectionTime.Time_PostDirection) == strTimerKey)
            EndSkillDirection();
        else if (GetDirectionTimerKey(KindDirectionTime.Time_SumDirection) == strTimerKey)
            SetPauseStatus_ExceptMe(false);
    }

    /// <summary>
    /// 스킬-액션 정상 시퀀스가 마무리 된 상태
    /// </summary>
    public virtual void PostSkillDirection(bool bIgnoreTimer = false)
    {
        // Runs only while the direction status is set, so a call after EndSkillDirection does
        // nothing.
        if (GetDirectionOwnerStatus() == false)
            return;

        APP_STATE_GAME kAppState = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>();
        if (kAppState == null)
            return;
        FXSpotOverlayCamera kOverlayCamera = GetOverlayEffect();
        if (kOverlayCamera != null)
        {
            // 집중 시간 이펙트 종료
            kOverlayCamera.SetUpdateTransformFromMain(true);
            // Iterates a copy. Entries that compare equal to null, such as destroyed pawns, are
            // skipped.
            foreach (GameObject _ltDirectionAffector in ltDirectionAffectors.ToArray())
            {
                if (_ltDirectionAffector == null) continue;
                kOverlayCamera.AddSubject(_ltDirectionAffector, FXSpotOverlayCamera.LayerSearchOption.Type_MostLowerChilds);
            }
            // Drops the direction multiplier but keeps the game speed scale, again only when time
            // is not stopped.
            if (Time.timeScale > 0)
                Time.timeScale = GetDirectionTimeScale(false);
            // bIgnoreTimer is true only when SetSkillDirection skipped the camera animation; in
            // that case the pre timer later calls this again.
            if (bIgnoreTimer == false)
                Singleton<GameManager>.instance.timeModulator.CreateTimer(OnTimerNotify, GetDirectionTimerKey(KindDirectionTime.Time_PostDirection), GetDirectionTime(KindDirectionTime.Time_PostDirection), false);
        }
    }
    /// <summary>
    /// 연출 발동기 제외한 나머지 모든 캐릭터의 정지 설정
    /// </summary>
    /// <param name="bStatus"></param>
    public virtual void SetPauseStatus_ExceptMe(bool bStatus)
    {
        GameData kGameData = Singleton<GameManager>.instance.GamedataManager.GetGameData();
        //Delegate<GameData>를 사용하고 있지 않기 때문에 불필요한 루틴같지만, 다른 곳에서 '일시정지'로 판단하는 경우들이 있어서 적용함.
        kGameData.bPause = !bStatus && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.OPTION_PANEL) == null && TController.OtherTeam != null ? false : true;

        for (int i = 0; i < TController.PlayerList.Count; i++)
        {
            // Null entries are always skipped, and this character is skipped when pausing. When
            // unpausing, every non-null entry is resumed, this one included.
            if (TController.PlayerList[i] == null || (bStatus == true && TController.PlayerList[i] == this))
                continue;
            TController.PlayerList[i].Pause(bStatus);
        }
        // Spawned units of both teams and all players of the other team are paused without any
        // exception for this controller.
        for (int i = 0; i < TController.SpawnedList.Count; i++)
            TController.SpawnedList[i].Pause(bStatus);
        for (int i = 0; i < TController.OtherTeam.PlayerList.Count; i++)
            TController.OtherTeam.PlayerList[i].Pause(bStatus);
        for (int i = 0; i < TController.OtherTeam.SpawnedList.Count; i++)
            TController.OtherTeam.SpawnedList[i].Pause(bStatus);
        // When bPause stayed true, or time is stopped, Time.timeScale is left as it is. Otherwise
        // it returns to the normal game speed scale.
        if (Singleton<GameManager>.instance.GamedataManager.GetGameData().bPause == false && Time.timeScale > 0) //GameBase 등에서 중지 여부 판단에 사용되는 체크여서, 조건 필요. bStatus값을
            Time.timeScale = GetDirectionTimeScale(false);
    }
    /// <summary>
    /// 스킬 연출을 종료합니다.
    /// 주의: 0이 아닐 때 time을 1로 해주거나, 게임 속도 0,1에 따라 Time.timescale값을 설정하지 않습니다.
    /// </summary>
    public virtual void EndSkillDirection()
    {
        // Returns unless the direction status is set, so calling it twice, or from CancelSkill
        // without a direction, is harmless.
        if (GetDirectionOwnerStatus() == false)
            return;

        APP_STATE_GAME kAppState = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>();
        if (kAppState == null)
            return;

        // Clears the timer layer named "EndSkillDirection" if the time modulator has one.
        ModulateLayer kModulateLayer = Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "EndSkillDirection");
        if (kModulateLayer != null)
            kModulateLayer.Clear();
        // The UI and affector list are reset even when no overlay camera is found below.
        UITransitionor.SetDirectionUI(true);
        ltDirectionAffectors.Clear();

        FXSpotOverlayCamera kOverlayCamera = GetOverlayEffect();
        if (kOverlayCamera != null)
        {
            strDebug_LatestLeavedDirectionOwner = ldPawn.name;
            kOverlayCamera.ClearMostSubjects();
            kOverlayCamera.enabled = false;
            // Status and pause are released only when the overlay camera exists, which matches
            // SetSkillDirection setting them up inside the same condition.
            SetDirectionStatus(false, false);
            SetPauseStatus_ExceptMe(false);
        }
    }

    /// <summary>
    /// bForceState is not consulted here; SetControlState applies it separately.
    /// </summary>
    public override bool ValidateSetStateCondition(string strStateName, bool bForceState)
    {
        // 죽으면 어떤 것도 할 수 없습니다.
        if (GetCurrentState() is LDControlState_Die)
            return false;

        // A Die request is always accepted, as long as the character is not already dead.
        if (strStateName == EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Die))
            return true;

        // The request is accepted only when the Skill state's ValidateCancelCondition returns
        // false. From any state other than Skill it falls through to true.
        if (strStateName == EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_UnControlable))
        {
            LDControlState_Skill kSkillState = GetCurrentState() as LDControlState_Skill;
            if (kSkillState != null)
            {
                // cancel조건이면 true, 아니면, false
                return !kSkillState.ValidateCancelCondition();
            }
        }

        return true;
    }

    /// <summary>
	/// 상태 변경
	/// </summary>
    public override void SetControlState(string strStateName, bool bForceState)
    {
        // A Die request skips every check in this block: an empty name, a failed validation, an
        // unregistered name, the same state unforced, and an unforced change away from
        // UnControlable.
        if (strStateName != EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Die))
        {
            // 유효성 검사
            if (string.IsNullOrEmpty(strStateName)
                || ValidateSetStateCondition(strStateName, bForceState) == false // 유효하지 않으면, 변경 불가
	            || dicControlStates.ContainsKey(strStateName) == false
                || ((kCurrentState != null && kCurrentState.ToString() == strStateName) == true			// 기존 상태와 같고,
                      && bForceState == false)															// force하지 않다면, 변경 요청 무시
                || (kCurrentState != null && kCurrentState.GetType() == typeof(LDControlState_UnControlable) == true	// 기존 상태가 넉백이고,
                      && bForceState == false))
            {
	            return;
            }
        }

        // Also catches a Die request while already dead, since that request skipped validation
        // above.
        if (GetCurrentState() is LDControlState_Die)
        {
            return;
        }
        // ControlState_SkillCast -> !ControlState_Skill가 되었을 경우 Cancel Skill 호출.
        if (kCurrentState != null && kCurrentState.GetType() == typeof(LDControlState_SkillCast) &&
            strStateName != EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Skill))
        {
            CancelSkill();
        }
        if (kCurrentState != null && kCurrentState.GetType() == typeof(LDControlState_Skill))
        {
            // Leaving Skill for anything other than Idle cancels the skill. A forced re-entry of
            // Skill goes through here too.
            if (strStateName != EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Idle))
            {
                CancelSkill();
            }
            // When SkillCast is requested from Skill, CancelSkill above has just reset any set
            // index to -1, so the request ends here.
            if (UseSkillSlotIndex < 0 && strStateName == EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_SkillCast))
            {
                return;
            }
        }

        ControlState kNewState = null;

        if (dicControlStates.TryGetValue(strStateName, out kNewState) == true)
        {
            if (kCurrentState != null)
            {
                // Leaving and entering each call the state's own hook first, then the
                // controller's.
                kCurrentState.OnLeaveState();
                OnLeaveState(kCurrentState);
            }

            // Clear Initiate Animation State of Pawn
            if (kPossesedPawn != null)
	            kPossesedPawn.ClearInitiateAnimState();

            // Change
            kCurrentState = kNewState;

            kCurrentState.OnEnterState();
            OnEnterState(kCurrentState);
        }
    }

	/// <summary>
	/// 대상 타겟
	/// </summary>
	/// <param name="NewTarget">New target.</param>
	public void SetTarget(LDPlayerController NewTarget)
	{
		// Turns the pawn to face the new target at once. A null target, or one without a
		// transform, leaves the facing as it was.
		Target = NewTarget;

        // 타겟 수정되면, 타겟팅된 대상 쪽으로 방향변환
        if (Target != null && Target.GetPawnTransform() != null)
            GetPawnTransform().LookAt(Target.GetPawnTransform());
	}

	/// <summary>
	/// 대상 타겟 가져오기 (사망인 경우, 대상 NULL)
	/// </summary>
	/// <returns>The target.</returns>
	public LDPlayerController GetTarget()
	{
		// Target Change
		if (Target != null)
		{
			// A target with no pawn, no state, the Die state, no stat or HP at or below 0 is
			// dropped. Callers then get null, and the stored Target is cleared too.
			if (Target.kPossesedPawn == null || Target.GetCurrentState() == null || Target.GetCurrentState().GetType() == typeof(LDControlState_Die) || Target.GetLDPawnStat() == null || Target.GetLDPawnStat().HP <= 0)
            {
				Target = null;
            }
	    }

		return Target;
	}

    public void LinkEnter()
    {
        // Forced Ready happens before TController.LinkEnter, so the team sees this character
        // already in Ready.
        SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Ready), true);
        TController.LinkEnter(this, linkGroup);
    }

	/// <summary>
	/// ldPawn 셋팅
	/// </summary>
	/// <param name="NewLDPawnStatInfo">New ldpawnstatinfo.</param>
	public void SetLDPawnStat(LDPawnStatInfo NewLDPawnStatInfo)
	{
		ldPawnStatInfo = NewLDPawnStatInfo;
        // Assigns the delegate rather than adding to it, so any previous ApplyUpdate handler on
        // that stat object is replaced.
        ldPawnStatInfo.ApplyUpdate = ApplyUpdate;
	}

	/// <summary>
	/// ldPawn 반환
	/// </summary>
	/// <returns>The ldpawn stat.</returns>
	public LDPawnStatInfo GetLDPawnStat()
	{
        if (ldPawnStatInfo == null)
            return null;
        return ldPawnStatInfo;
	}

	public LDPawn GetLDPawn()
	{
		return ldPawn;
	}

	/// <summary>
	/// ldPawn Root 위치
	/// </summary>
	/// <returns>The pawn position.</returns>
	public Transform GetPawnRoot()
	{
        if (ldPawn == null)
            return null;

        return ldPawn.GetRoot();
	}

    public Transform GetPawnTransform()
    {
        if (ldPawn == null)
            return null;

        return ldPawn.GetTransform();
    }

    public Vector3 GetPawnPosition()
    {
        if (GetPawnTransform() != null)
            return GetPawnTransform().position;

        return Vector3.zero;
    }

    public float GetColliderSize()
    {
        if (ldPawn == null)
            return 0.0f;

        // Returns the capsule radius of the pawn's collider, or 0 when no pawn is possessed.
        CapsuleCollider kCapsuleCollider = ldPawn.collider as CapsuleCollider;
        return kCapsuleCollider.radius;
    }

    public bool FindTarget()
    {
        if (TController == null)
            return false;

        // Only the first result becomes the target. When the search returns nothing, the previous
        // Target is kept and still checked below.
        LDPlayerController[] foundTargets = TController.FindTarget(this, TargetAgent);
        if (foundTargets != null && foundTargets.Length > 0)
            SetTarget(foundTargets[0]);

        if (Target == null)
            return false;

        // 대상 체크
        if (Target.GetLDPawnStat() == null || Target.GetLDPawnStat().HP <= 0)
        {
            SetTarget(null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Searches with a given targeting rule and returns all matches without changing Target.
    /// </summary>
    public LDPlayerController[] FindTarget(TargetBase NewTargetBase)
    {
        return TController.FindTarget(this, NewTargetBase);
    }

    public virtual bool IsAttack()
    {
        // 죽었는가?
        if (kPossesedPawn == null || GetLDPawnStat().HP <= 0 || kCurrentState == null || kCurrentState.GetType() == typeof(LDControlState_Die))
            return false;

        if (IsAttackRange() == true)
        {
            if (kCurrentState.GetType() != typeof(LDControlState_Die) && kCurrentState.GetType() != typeof(LDControlState_UnControlable))
            {
                // Check PassiveSkill
                int PassiveSkillSlotIndex = skillController.GetAutoUseSkill((int)SKILL_TYPE_FLAG.UNITED | (int)SKILL_TYPE_FLAG.PASSIVE, null, false);
                if (PassiveSkillSlotIndex != -1)
                {
                    UsePassiveSkillSlotIndex = PassiveSkillSlotIndex;
                    return true;
                }

                LDUsableSlotAgent kLDUsableSlotAgent = skillController.GetUsableAgent(NormalAttackSlotIndex) as LDUsableSlotAgent;
                // Without a passive, attacking depends on the normal attack slot agent's condition
                // check, such as its cooldown and cost.
                if (kLDUsableSlotAgent != null && kLDUsableSlotAgent.ValidateCondition() == true)
                    return true;
            }
        }

        return false;
    }

    public bool IsAttackRange(float AddRange = 0f)
    {
        // 죽었는가?
        if (kCurrentState == null || kCurrentState.GetType() == typeof(LDControlState_Die) || kPossesedPawn == null || GetLDPawnStat().HP <= 0 || GetTarget() == null)
            return false;

        Vector3 kCurPos = GetPawnPosition();

        // Only the z distance is compared, after rounding both sides to 2 decimals. For example, z
        // 0 against 3.004, with radii 0.5 and 0.5 and range 2: 3.00 <= 3.00 is in range, though
        // unrounded 3.004 would not be.
        if ((float)decimal.Round(Convert.ToDecimal(Mathf.Abs(kCurPos.z - GetTarget().GetPawnPosition().z)), 2) <= (float)decimal.Round(Convert.ToDecimal(
            GetLDPawn().GetNavMeshAgent().radius + GetTarget().GetLDPawn().GetNavMeshAgent().radius + GetLDPawnStat().AttackRange + AddRange), 2))
            return true;

        return false;
    }

    public float OnPostAttackDamage(ATTACK_TYPE damageType, float fResultDamage, LDPlayerController targetPlayer, string Parameter)
    {
        if (OnAttackDamage != null)
            return OnAttackDamage(damageType, fResultDamage, this, targetPlayer, Parameter);

        return fResultDamage;
    }

    public LDDamageResult GetAttackDamage(ATTACK_TYPE attackType, LDPlayerController TargetInfo = null, string LinkActionValue = "", float SkillValue = 0f, int SkillAttributeIndex = 0, float PluralValue = 1f, params float[] SubValue)
    {
        // The shared result is reset first, so fields from the previous attack cannot leak into
        // this one.
        LDDamageCalc.InitDamageResult(ref damageResult);

        /// <summary>
        /// 1. 명중율 계산
        /// </summary>
        float CriticalValue = 1.0f;
        // Hit and critical rolls apply only to normal and skill attacks. A miss returns at once
        // with the result as CalcHit left it.
        switch (attackType)
        {
	        case ATTACK_TYPE.NORMAL_ATTACK:
            case ATTACK_TYPE.SKILL_ATTACK:
				{
                    if (LDDamageCalc.CalcHit(ref damageResult, attackType, this, TargetInfo) == false)
		                return damageResult;

                    /// <summary>
                    /// 2. 크리율 계산
                    /// </summary>
                    CriticalValue = LDDamageCalc.CalcCritical(ref damageResult, this, TargetInfo);
                    break;
	            }
        }

        /// <summary>
        /// 3. Damage 량 계산
        /// </summary>
        switch (attackType)
        {
	        case ATTACK_TYPE.NORMAL_ATTACK:
	            {
                    LDDamageCalc.CalcNormalAttackDamage(ref damageResult, this, TargetInfo, CriticalValue, LinkActionValue);
	                break;
	            }
	        case ATTACK_TYPE.SKILL_ATTACK:
	            {
                    LDDamageCalc.CalcSkillAttackDamage(ref damageResult, this, TargetInfo, CriticalValue, LinkActionValue, SkillValue, PluralValue);
	                break;
	            }
	        case ATTACK_TYPE.DOT_ATTACK:
	            {
                    LDDamageCalc.CalcDotAttackDamage(ref damageResult, this, SkillValue, SkillAttributeIndex, SubValue);
	                break;
	            }
        }

        return damageResult;
    }

    public string GetAffectionEffect(int iAttributeConstant)
    {
        // Maps the sign from ProcessAttributeConstant to an effect prefab path. Any other value
        // gives an empty string.
        switch (iAttributeConstant)
        {
            case 1: return "Effects/Sharing/common_hit_strongly";
            case 0: return "Effects/Sharing/common_a_skill_01_h";
            case -1: return "Effects/Sharing/common_hit_weakly";
            default: return string.Empty;
        }
    }

    public int ProcessAttributeConstant(int AttributeValue, LDPawn kAffectionTarget)
    {
        // Reduces the value to its sign: 7 gives 1, -3 gives -1, 0 gives 0. That sign both picks
        // the effect and is returned.
        int iAttributeConstant = 0;
        if (AttributeValue > 0)
            iAttributeConstant = 1;
        else if (AttributeValue < 0)
            iAttributeConstant = -1;

        // 공격에 의한 상성에 따라, 피격자에게 버프 또는 디버프 이펙트
        GameObject kAttributeAttachEffect = LDResourceManager.LoadBundlePrefabUsingPool(GetAffectionEffect(iAttributeConstant), Variable.GetVector3(1000f, 0, 1000f), Quaternion.Euler(Vector3.one));
        if (kAttributeAttachEffect != null)
        {
            kAffectionTarget.EFXAttachToLocator(kAttributeAttachEffect);
        }
        return iAttributeConstant;
    }

    /// <summary>
    /// The killed controller passed in is not used. Listeners receive this controller, the killer.
    /// </summary>
    public virtual void KillNotify(LDPlayerController ldPlayerController)
    {
        if (OnKill != null)
            OnKill(this);
    }

    /// <summary>
    /// Dead or HP-less characters are not healed. The amount scales as fHeal * (1 + COMING_HEAL) *
    /// (1 + fHealRate): 100 with 0.2 and 0.5 gives 180.
    /// </summary>
    public void Heal(float fHeal, int CasterGid, int CasterGroupIndex, int iType, long SkillID, int CasterTeamNumber, float fHealRate = 0f, string LinkActionValue = "")
    {
        if (GetLDPawnStat() != null
            && GetLDPawnStat().HP > 0
            && GetCurrentState() is LDControlState_Die == false)
        {
            fHeal = fHeal * (1 + GetLDPawnStat().GetData(TypeConverter.TYPE.COMING_HEAL)) * (1 + fHealRate);
            // Healing statistics count only the part that fits under max HP. Healing 180 at 950 of
            // 1000 HP records 50.
            if (GetLDPawnStat().GetMaxHP() < GetLDPawnStat().HP + fHeal)
            {
                Singleton<GameManager>.instance.GamedataManager.SetTotalHealDic(CasterGroupIndex, CasterTeamNumber, (long)(GetLDPawnStat().GetMaxHP() - GetLDPawnStat().HP));
            }
            else
            {
                Singleton<GameManager>.instance.GamedataManager.SetTotalHealDic(CasterGroupIndex, CasterTeamNumber, (long)fHeal);
            }
            // The floating number shows the full scaled heal, not the capped amount, and only
            // while HP is below max.
            if (GetLDPawnStat().HP < GetLDPawnStat().GetMaxHP() && fHeal > 0)
                UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.HEAL, ldPawn, (int)fHeal);

            Singleton<GameManager>.instance.GamedataManager.AddBattleRecord(CasterGid, GetLDPawnStat().Gid, 1, iType, SkillID, (long)(GetLDPawnStat().HP + fHeal <= GetLDPawnStat().GetMaxHP() ? fHeal : GetLDPawnStat().GetMaxHP() - GetLDPawnStat().HP), (int)Singleton<GameManager>.instance.GamedataManager.GetPlayTime());

            // HP is capped at max. A negative result, for example with fHealRate -2, lowers HP and
            // can reach the PlayDie call below.
            GetLDPawnStat().HP = Mathf.Min(GetLDPawnStat().HP + fHeal, GetLDPawnStat().GetMaxHP());
            if (GetLDPawnStat().HP <= 0)
            {
                PlayDie(CasterGroupIndex, 0);
            }
        }
    }
    /// <summary>
    /// Does nothing for a dead character or a non-positive amount. healType selects the record type
    /// and the UI: 2 sets iType 5 with the kill text (PlayDie uses 2 for the killer), 3 sets 6 with
    /// the link clear text, and 0 sets 4 with no UI.
    /// </summary>
    public void MPHeal(float fHeal, int CasterGid, int CasterGroupIndex, int healType, int iType, long SkillID)
    {
        if (GetLDPawnStat() != null && GetLDPawnStat().HP > 0 && fHeal > 0)
        {

            switch (healType)
            {
                case 2:
                    {
                        iType = 5;
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.MP, ldPawn, (int)fHeal, TableManager.ParseUICode("MP_Regain_01"), TableManager.GetFixCByParameter("MP_RECOVERY_KILL_TEXT_TIME").Value);
                        break;
                    }
                case 3:
                    {
                        iType = 6;
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.MP, ldPawn, (int)fHeal, TableManager.ParseUICode("MP_Regain_02"), TableManager.GetFixCByParameter("MP_RECOVERY_LINKCLEAR_TEXT_TIME").Value);
                        break;
                    }
                case 0:
                    {
                        iType = 4;
                        break;
                    }
                // Type 5 keeps the caller's iType and shows no number.
                case 5:
                    {
                        break;
                    }
                default:
                    {
                        // Other types show a plain MP number, only while MP is below max.
                        if (GetLDPawnStat().MP < GetLDPawnStat().GetMaxMP() && fHeal > 0)
                            UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.MP, ldPawn, (int)fHeal);
                        break;
                    }
            }

            // The listener hears only about visible heals. Regeneration, which uses healType 0,
            // and type 5 heals are silent.
            if (GetLDPawnStat().MP < GetLDPawnStat().GetMaxMP() && fHeal > 0 && healType != 0 && healType != 5)
            {
                if (OnMPHeal != null)
                    OnMPHeal(Mathf.Min(GetLDPawnStat().MP + fHeal, GetLDPawnStat().GetMaxMP()), GetLDPawnStat().GetMaxMP());
            }
            // The record stores the amount that fits under max MP. MP itself is clamped right
            // after.
            Singleton<GameManager>.instance.GamedataManager.AddBattleRecord(CasterGid, GetLDPawnStat().Gid, 2, iType, SkillID, (long)(GetLDPawnStat().MP + fHeal <= GetLDPawnStat().GetMaxMP() ? fHeal : GetLDPawnStat().GetMaxMP() - GetLDPawnStat().MP), (int)Singleton<GameManager>.instance.GamedataManager.GetPlayTime());

            GetLDPawnStat().MP = Mathf.Min(GetLDPawnStat().MP + fHeal, GetLDPawnStat().GetMaxMP());
        }
    }
    /// <summary>
    /// The hit counts only while the character is alive and out of the Die state. Immunity or a
    /// dodge returns 0 before any shield or HP change. Otherwise the return value is the damage
    /// after shields and the hook, capped to remaining HP.
    /// </summary>
    public virtual float TakeDamage(LDDamageResult DR, int AttackerGroupIdex, int AttackTeamNumber, long SkillId, LDPlayerController attacker)
    {
        if (GetCurrentState() is LDControlState_Die == false && GetLDPawnStat() != null && GetLDPawnStat().HP > 0)
        {
            if (GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL) || GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_DAMAGE_IMMUNE))
            {
                UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.IMMUNE, ldPawn);
                return 0f;
            }

            if (DR.bHit == false)
            {
                if (OnAvoid != null)
                    OnAvoid(this);
                UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.DODGE, ldPawn);
                return 0f;
            }

            // > Replay Mode: PlayerDamage
            if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Records)
            {
                // Only characters whose SummonerGroupIdx is 0 or below produce replay damage
                // events.
                if (GetLDPawnStat().SummonerGroupIdx <= 0)
                {
                    GameBase.GetInstance().AddReplayEvent(new ReplayEvent(ReplayEvent.EventType.Type_PlayerDamage, ldPawnStatInfo.TeamNumber, new ReplayEvent_PlayerDamage(ReplayEvent_PlayerDamage.DamageType.Type_Normal, Util.ConvDamageResultToEventResult(DR))), new ReplayEventArgs_PlayerDamage(this, attacker));
                }
            }
            // < Replay Mode: PlayerDamage

            // 보호막 처리
            float fShieldDamage = 0f;
            float fOriDamage = DR.Damage;
            // Shields absorb in array order. Against shields of 30 and 50, a 60 hit empties the
            // first (30 absorbed, shield removed) and cuts the second to 20, for 60 absorbed and 0
            // left. Shields at 0 or below are also removed.
            if (affectorController.GetAffectorSet("LDAffector_Shield") != null)
            {
                LDAffectorSet_Shield kShieldAffectorSet = affectorController.GetAffectorSet("LDAffector_Shield") as LDAffectorSet_Shield;
                List<Affector> RemoveAffectors = new List<Affector>();
                LDAffector_Shield[] arrAffectors = kShieldAffectorSet.GetAffectorsToArray<LDAffector_Shield>();
                if (arrAffectors != null)
                {
                    foreach (LDAffector_Shield kShieldAffector in arrAffectors)
                    {
                        if (fOriDamage == 0)
                            break;
                        if (kShieldAffector.kProperty.Values[0] > 0)
                        {
                            if (fOriDamage < kShieldAffector.kProperty.Values[0])
                            {
                                kShieldAffector.kProperty.Values[0] = kShieldAffector.kProperty.Values[0] - fOriDamage;
                                fShieldDamage += fOriDamage;
                                fOriDamage = 0f;
                            }
                            else
                            {
                                fOriDamage = fOriDamage - kShieldAffector.kProperty.Values[0];
                                fShieldDamage += kShieldAffector.kProperty.Values[0];
                                RemoveAffectors.Add(kShieldAffector);
                            }
                        }
                        else
                        {
                            RemoveAffectors.Add(kShieldAffector);
                        }
                        
                    }
                }
                // Removal waits until after the loop, so the affector set is not changed while its
                // array is still being read.
                for (int i = 0; i < RemoveAffectors.Count; ++i)
                {
                    affectorController.RemoveAffector(RemoveAffectors[i]);
                }
            }
            // 보호막 처리
            fOriDamage = OnPostTakeDamage(TAKE_DAMAGE_TYPE.TAKE_DAMAGE_TYPE_NORMALATTACK, fOriDamage, attacker, DR.LinkParameter, DR.bReflect);
            if (fOriDamage > 0)
            {
                /// <summary>
                /// 사용자 - 총 피해량 추가.
                /// </summary>
                if (AttackerGroupIdex > -1)
                {
                    // The attack and taken statistics use the pre-shield DR.Damage, capped to
                    // current HP. Friend boss damage below uses the post-shield value.
                    if (GetLDPawnStat().HP < DR.Damage)
                    {
                        Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)GetLDPawnStat().HP);
                        Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)GetLDPawnStat().HP);
                    }
                    else
                    {
                        Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)DR.Damage);
                        Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)DR.Damage);
                    }
                }

                /// <summary>   Adds friend boss damage information for statistics. </summary>
                if (AttackerGroupIdex > -1 && Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1401 && AttackTeamNumber == 1)
                {
                    if (GetLDPawnStat().HP < fOriDamage)
                    {
                        Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)GetLDPawnStat().HP);
                        Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, SkillId, (long)GetLDPawnStat().HP);
                    }
                    else
                    {
                        Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)fOriDamage);
                        Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, SkillId, (long)fOriDamage);
                    }
                }
                /// <summary>
                /// END
                /// </summary>

                // << 게임 기록 정보
                // Type 1：Damage
                // Type 2：Heal
                if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() != 0 ||
                    AttackerGroupIdex == -1 && AttackTeamNumber == -1 && SkillId == -1)
                {
                    if (DR.LinkParameter != string.Empty)
                    {
                        if (DR.bCritical)
                            UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.CRITICAL_DAMAGE_LINK_ACTION, ldPawn, (int)fOriDamage, DR.nHitAttributeType);
                        else
                            UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.NORMAL_DAMAGE_LINK_ACTION, ldPawn, (int)fOriDamage, DR.nHitAttributeType);
                    }
                    else if (DR.bCritical)
                        UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.CRITICAL_DAMAGE, ldPawn, (int)fOriDamage, DR.nHitAttributeType);
                    else
                        UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.NORMAL_DAMAGE, ldPawn, (int)fOriDamage, DR.nHitAttributeType);
                }

                // Capped to remaining HP before recording. The record also needs a non-null
                // attacker with a stat object.
                if (fOriDamage > GetLDPawnStat().HP)
                    fOriDamage = GetLDPawnStat().HP;
                Singleton<GameManager>.instance.GamedataManager.AddBattleRecord(attacker.GetLDPawnStat().Gid, GetLDPawnStat().Gid, 1, 1, SkillId, -(long)fOriDamage, (int)Singleton<GameManager>.instance.GamedataManager.GetPlayTime());

                if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() != 0 ||
                    AttackerGroupIdex == -1 && AttackTeamNumber == -1 && SkillId == -1)
                {
                    GetLDPawnStat().HP = GetLDPawnStat().HP - fOriDamage;
                }
            }
            else
            {
                // Fully absorbed or hook-cancelled hits show the shield total as a defence number
                // instead.
                if (fShieldDamage > 0f)
                    UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.DEFENCE, ldPawn, (int)fShieldDamage);
            }

            // 사망 체크
            if (GetLDPawnStat().HP > 0)
            {
                {
                    // Only an Idle character is pushed into the Damage state. Attacks, skills and
                    // movement are not interrupted.
                    if (kCurrentState.GetType() == typeof(LDControlState_Idle))
                        SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Damage), true);
                }
                {
                    // Shader Process
                    if (ldPawn != null)
                        ldPawn.ApplyDamageEffect(1.0f, 0.2f);
                }
            }
            else
            {
                // The character reaching 0 HP dies here only with a nonzero replay style. The
                // killer group index is passed, with skill id 0.
                if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() != 0)
                {
                    PlayDie(AttackerGroupIdex, 0);
                }
            }
            return fOriDamage;
        }
        return 0f;
    }
    /// <summary>
    /// Same flow as TakeDamage, except that it flags the hit as a skill attack to the hook and the
    /// replay. It adds a camera shake when the target is not on team 1, and passes SkillId to
    /// PlayDie.
    /// </summary>
    public virtual float TakeSkillDamage(LDDamageResult DR, int AttackerGroupIdex, int AttackTeamNumber, long SkillId, LDPlayerController attacker)
    {
        if (GetCurrentState() is LDControlState_Die == false && GetLDPawnStat() != null && GetLDPawnStat().HP > 0)
        {
            if (GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL) || GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_DAMAGE_IMMUNE))
            {
                UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.IMMUNE, ldPawn);
                return 0f;
            }

            if (DR.bHit == false)
            {
                if (OnAvoid != null)
                    OnAvoid(this);
                UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.DODGE, ldPawn);
                return 0f;
            }

            // > Replay Mode: PlayerDamage
            if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Records)
            {
                if (GetLDPawnStat().SummonerGroupIdx <= 0)
                {
                    GameBase.GetInstance().AddReplayEvent(new ReplayEvent(ReplayEvent.EventType.Type_PlayerDamage, ldPawnStatInfo.TeamNumber, new ReplayEvent_PlayerDamage(ReplayEvent_PlayerDamage.DamageType.Type_Skill, Util.ConvDamageResultToEventResult(DR))), new ReplayEventArgs_PlayerDamage(this, attacker));
                }
            }
            // < Replay Mode: PlayerDamage

            // 보호막 처리
            float fShieldDamage = 0f;
            float fOriDamage = DR.Damage;
            if (affectorController.GetAffectorSet("LDAffector_Shield") != null)
            {
                LDAffectorSet_Shield kShieldAffectorSet = affectorController.GetAffectorSet("LDAffector_Shield") as LDAffectorSet_Shield;
                List<Affector> RemoveAffectors = new List<Affector>();
                LDAffector_Shield[] arrAffectors = kShieldAffectorSet.GetAffectorsToArray<LDAffector_Shield>();
                if (arrAffectors != null)
                {
                    foreach (LDAffector_Shield kShieldAffector in arrAffectors)
                    {
                        if (fOriDamage == 0)
                            break;
                        if (kShieldAffector.kProperty.Values[0] > 0)
                        {
                            if (fOriDamage < kShieldAffector.kProperty.Values[0])
                            {
                                kShieldAffector.kProperty.Values[0] = kShieldAffector.kProperty.Values[0] - fOriDamage;
                                fShieldDamage += fOriDamage;
                                fOriDamage = 0f;
                            }
                            else
                            {
                                fOriDamage = fOriDamage - kShieldAffector.kProperty.Values[0];
                                fShieldDamage += kShieldAffector.kProperty.Values[0];
                                RemoveAffectors.Add(kShieldAffector);
                            }
                        }
                        else
                        {
                            RemoveAffectors.Add(kShieldAffector);
                        }
                    }
                }
                for (int i = 0; i < RemoveAffectors.Count; ++i)
                {
                    affectorController.RemoveAffector(RemoveAffectors[i]);
                }
            }
            // 보호막 처리
            fOriDamage = OnPostTakeDamage(TAKE_DAMAGE_TYPE.TAKE_DAMAGE_TYPE_SKILLATTACK, fOriDamage, attacker, DR.LinkParameter, DR.bReflect);
            if (fOriDamage > 0)
            {
                /// <summary>
                /// 사용자 - 총 피해량 추가.
                /// </summary>
                if (AttackerGroupIdex > -1)
                {
                    if (GetLDPawnStat().HP < DR.Damage)
                    {
                        Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)GetLDPawnStat().HP);
                        Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)GetLDPawnStat().HP);
                    }
                    else
                    {
                        Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)DR.Damage);
                        Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)DR.Damage);
                    }
                }

                /// <summary>   Adds friend boss damage information for statistics. </summary>
                if (AttackerGroupIdex > -1 && Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1401 && AttackTeamNumber == 1)
                {
                    if (GetLDPawnStat().HP < fOriDamage)
                    {
                        Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)GetLDPawnStat().HP);
                        Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, SkillId, (long)GetLDPawnStat().HP);
                    }
                    else
                    {
                        Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)fOriDamage);
                        Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, SkillId, (long)fOriDamage);
                    }
                }
                /// <summary>
                /// END
                /// </summary>

                // > 화면 진동 수정
                if (GetLDPawnStat().TeamNumber != 1)
                {
                    ((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.stateBase).GB.CameraController.m_CameraBase.ActiveShake(CameraBase.CameraShakeType.DURATION, 0.08f, 0.35f);
                }
                // <

                // << 게임 기록 정보
                // Type 1：Damage
                // Type 2：Heal
                if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() != 0 ||
                    AttackerGroupIdex == -1 && AttackTeamNumber == -1 && SkillId == -1)
                {
                    // Skill hits choose their floating number by both bMiss and bCritical, giving
                    // four variants.
                    if (DR.bMiss)
                    {
                        if (DR.bCritical)
                            UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.SKILL_CRITICAL_DAMAGE_MISS, ldPawn, (int)fOriDamage, DR.nHitAttributeType);
                        else
                            UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.SKILL_NORMAL_DAMAGE_MISS, ldPawn, (int)fOriDamage, DR.nHitAttributeType);
                    }
                    else
                    {
                        if (DR.bCritical)
                            UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.SKILL_CRITICAL_DAMAGE, ldPawn, (int)fOriDamage, DR.nHitAttributeType);
                        else
                            UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.SKILL_NORMAL_DAMAGE, ldPawn, (int)fOriDamage, DR.nHitAttributeType);
                    }
                }

                if (fOriDamage > GetLDPawnStat().HP)
                    fOriDamage = GetLDPawnStat().HP;
                Singleton<GameManager>.instance.GamedataManager.AddBattleRecord(attacker.GetLDPawnStat().Gid, GetLDPawnStat().Gid, 1, 1, SkillId, -(long)fOriDamage, (int)Singleton<GameManager>.instance.GamedataManager.GetPlayTime());

                if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() != 0 ||
                    AttackerGroupIdex == -1 && AttackTeamNumber == -1 && SkillId == -1)
                {
                    GetLDPawnStat().HP = GetLDPawnStat().HP - fOriDamage;
                }
            }
            else
            {
                if (fShieldDamage > 0f)
                    UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.DEFENCE, ldPawn, (int)fShieldDamage);
            }

            // 사망 체크
            if (GetLDPawnStat().HP > 0)
            {
                {
                    if (kCurrentState.GetType() == typeof(LDControlState_Idle))
                        SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Damage), true);
                }
                {
                    // Shader Process
                    if (ldPawn != null)
                        ldPawn.ApplyDamageEffect(1.0f, 0.2f);
                }
            }
            else
            {
                if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() != 0)
                {
                    PlayDie(AttackerGroupIdex, SkillId);
                }
            }
            
            return fOriDamage;
        }
        return 0f;
    }
    /// <summary>
    /// Damage-over-time has no dodge check and gives the hook a null attacker. The whole damage
    /// block, including the HP loss, needs a nonzero replay style or both attacker indices at -1.
    /// </summary>
    public virtual float TakeDotDamage(LDDamageResult DR, int AttackerGid, int AttackerGroupIdex, int AttackTeamNumber, long BuffID)
    {
        if (GetCurrentState() is LDControlState_Die == false && GetLDPawnStat() != null && GetLDPawnStat().HP > 0)
        {
            if (GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL) || GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_DAMAGE_IMMUNE))
            {
                UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.IMMUNE, ldPawn);
                return 0f;
            }

            // > Replay Mode: PlayerDamage
            if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Records)
            {
                if (GetLDPawnStat().SummonerGroupIdx <= 0)
                {
                    GameBase.GetInstance().AddReplayEvent(new ReplayEvent(ReplayEvent.EventType.Type_PlayerDamage, ldPawnStatInfo.TeamNumber, new ReplayEvent_PlayerDamage(ReplayEvent_PlayerDamage.DamageType.Type_Dot, Util.ConvDamageResultToEventResult(DR))), new ReplayEventArgs_PlayerDamage(this, BuffID));
                }
            }
            // < Replay Mode: PlayerDamage

            // 보호막 처리
            float fShieldDamage = 0f;
            float fOriDamage = DR.Damage;
            if (affectorController.GetAffectorSet("LDAffector_Shield") != null)
            {
                LDAffectorSet_Shield kShieldAffectorSet = affectorController.GetAffectorSet("LDAffector_Shield") as LDAffectorSet_Shield;
                List<Affector> RemoveAffectors = new List<Affector>();
                LDAffector_Shield[] arrAffectors = kShieldAffectorSet.GetAffectorsToArray<LDAffector_Shield>();
                if (arrAffectors != null)
                {
                    foreach (LDAffector_Shield kShieldAffector in arrAffectors)
                    {
                        if (fOriDamage == 0)
                            break;
                        if (kShieldAffector.kProperty.Values[0] > 0)
                        {
                            if (fOriDamage < kShieldAffector.kProperty.Values[0])
                            {
                                kShieldAffector.kProperty.Values[0] = kShieldAffector.kProperty.Values[0] - fOriDamage;
                                fShieldDamage += fOriDamage;
                                fOriDamage = 0f;
                            }
                            else
                            {
                                fOriDamage = fOriDamage - kShieldAffector.kProperty.Values[0];
                                fShieldDamage += kShieldAffector.kProperty.Values[0];
                                RemoveAffectors.Add(kShieldAffector);
                            }
                        }
                        else
                        {
                            RemoveAffectors.Add(kShieldAffector);
                        }
                    }
                }
                for (int i = 0; i < RemoveAffectors.Count; ++i)
                {
                    affectorController.RemoveAffector(RemoveAffectors[i]);
                }
            }
            // 보호막 처리
            fOriDamage = OnPostTakeDamage(TAKE_DAMAGE_TYPE.TAKE_DAMAGE_TYPE_DOTATTACK, fOriDamage, null, DR.LinkParameter, DR.bReflect);
            if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() != 0 ||
                AttackerGroupIdex == -1 && AttackTeamNumber == -1)
            {
                if (fOriDamage > 0)
                {
                    /// <summary>
                    /// 사용자 - 총 도트 피해량 추가.
                    /// </summary>
                    if (AttackerGroupIdex > -1) // 공격자 Gid == 0 일 수 있으므로
                    {
                        if (GetLDPawnStat().HP < DR.Damage)
                        {
                            Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)GetLDPawnStat().HP);
                            Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)GetLDPawnStat().HP);
                        }
                        else
                        {
                            Singleton<GameManager>.instance.GamedataManager.SetTotalAttackDamageDic(AttackerGroupIdex, AttackTeamNumber, (long)DR.Damage);
                            Singleton<GameManager>.instance.GamedataManager.SetTotalTakeDamageDic(GetLDPawnStat().GroupIdx, GetLDPawnStat().TeamNumber, (long)DR.Damage);
                        }
                    }

                    /// <summary>   Adds friend boss damage information for statistics. </summary>
                    if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1401 && AttackTeamNumber == 1)
                    {
                        // The AttackerGroupIdex test is part of the HP comparison here. With an
                        // index of -1, the else branch records the full damage.
                        if (AttackerGroupIdex > -1 && GetLDPawnStat().HP < fOriDamage)
                        {
                            Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)GetLDPawnStat().HP);
                            Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, BuffID, (long)GetLDPawnStat().HP);
                        }
                        else
                        {
                            Singleton<GameManager>.instance.GamedataManager.SetFriendBossDamage((long)fOriDamage);
                            Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterDamage(AttackerGroupIdex, BuffID, (long)fOriDamage);
                        }
                    }
                    /// <summary>
                    /// END
                    /// </summary>

                    // << 게임 기록 정보
                    // Type 1：Damage
                    // Type 2：Heal
                    UITransitionor.AddDamageInfoUI(DamageInfoUI.Damage.DOT_DAMAGE, ldPawn, (int)fOriDamage, DR.nHitAttributeType);

                    if (fOriDamage > GetLDPawnStat().HP)
                        fOriDamage = GetLDPawnStat().HP;
                    // Recorded as type 2 under the attacker's Gid and the buff id, with damage
                    // capped to remaining HP.
                    Singleton<GameManager>.instance.GamedataManager.AddBattleRecord(AttackerGid, GetLDPawnStat().Gid, 1, 2, BuffID, -(long)fOriDamage, (int)Singleton<GameManager>.instance.GamedataManager.GetPlayTime());
                    GetLDPawnStat().HP = GetLDPawnStat().HP - fOriDamage;
                }
                else
                {
                    if (fShieldDamage > 0f)
                        UITransitionor.AddNoneDamageInfoUI(DamageInfoUI.NoneDamage.DEFENCE, ldPawn, (int)fShieldDamage);
                }
            }

            // 사망 체크
            if (GetLDPawnStat().HP > 0)
            {
                {
                    if (kCurrentState.GetType() == typeof(LDControlState_Idle))
                        SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Damage), true);
                }
                {
                    // Shader Process
                    if (ldPawn != null)
                        ldPawn.ApplyDamageEffect(1.0f, 0.2f);
                }
            }
            else
            {
                if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() != 0)
                {
                    PlayDie(AttackerGroupIdex, BuffID);
                }
            }
            
            return fOriDamage;
        }
        return 0f;
    }
    /// <summary>
    /// Without a hook, the damage is returned unchanged.
    /// </summary>
    public float OnPostTakeDamage(TAKE_DAMAGE_TYPE damageType, float fResultDamage, LDPlayerController targetPlayer, string Parameter, bool bReflect)
    {
        if (OnTakeDamage != null)
            return OnTakeDamage(damageType, this, fResultDamage, targetPlayer, Parameter, bReflect);

        return fResultDamage;
    }

    /// <summary>
    /// With a zero replay style, only bForce lets death happen. OnDieCheck can still cancel it.
    /// </summary>
    public void PlayDie(int iKillerGroupIdx = 0, long lKillerSkillID = 0L, bool bForce = false)
    {
        // 죽일 수 있습니다.
        if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == 0 && bForce == false)
            return;
        if (OnDieCheck != null)
        {
            bool bAlive = false;
            if (OnDieCheck(this, ref bAlive))
                return;
        }

        // Unpausing first restores movement values and animation speed, for example if another
        // character's direction had paused this one.
        this.Pause(false);

        KillerGroupIdx = iKillerGroupIdx;
        KillerSkillId = lKillerSkillID;
        if (TController.OtherTeam != null)
        {
            LDPlayerController kKillerPlayerController = TController.OtherTeam.FindPlayer(iKillerGroupIdx);
            if (kKillerPlayerController != null)
            {
                // Killer MP reward: type 0 gives a flat KillerRegenMPValue, and type 1 gives that
                // fraction of the killer's max MP. A killer with 200 max MP and a value of 0.1
                // gets 20.
                switch (GetLDPawnStat().KillerRegenMPType)
                {
                    case 0: kKillerPlayerController.MPHeal(GetLDPawnStat().KillerRegenMPValue, GetLDPawnStat().Gid, GetLDPawnStat().GroupIdx, 2, 0, 0); break;
                    case 1: kKillerPlayerController.MPHeal(kKillerPlayerController.GetLDPawnStat().GetMaxMP() * GetLDPawnStat().KillerRegenMPValue, GetLDPawnStat().Gid, GetLDPawnStat().GroupIdx, 2, 0, 0); break;
                }
            }
        }
        // Entering Die makes the state final: SetControlState and ValidateSetStateCondition refuse
        // every later change.
        SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Die), true);

        ldPawn.GetNavMeshAgent().enabled = false;

        // A forced death at positive HP sets HP to -1, so the HP checks elsewhere treat the
        // character as dead.
        if (GetLDPawnStat().HP > 0)
        {
            GetLDPawnStat().HP = -1;
        }

        // > Replay Mode: PlayerDead
        if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Records)
        {
            if (GetLDPawnStat().SummonerGroupIdx <= 0)
            {
                GameBase.GetInstance().AddReplayEvent(new ReplayEvent(ReplayEvent.EventType.Type_PlayerDead, ldPawnStatInfo.TeamNumber, new ReplayEvent_PlayerDead(iKillerGroupIdx, lKillerSkillID)), new ReplayEventArgs(this));
            }
        }
        // < Replay Mode: PlayerDead

        // 이펙트 제거
        affectorController.OnDestroy();

        if (OnPlayDie != null)
            OnPlayDie(this);
    }

    public void DieEnd()
    {
        if (Singleton<GameManager>.instance != null)
        {
            StateBase kAppStateBase = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase();
            if (kAppStateBase != null)
            {
                APP_STATE_GAME kAppStateGame = kAppStateBase as APP_STATE_GAME;
                // While the game is neither cleared nor in a link lift, and HP is at or below 0,
                // the team handles the death with the stored killer data. Otherwise DiedPlayer is
                // used.
                if (kAppStateGame != null && kAppStateGame.GB != null
                    && kAppStateGame.GB.IsGameClear() == false && kAppStateGame.GB.IsLinkLift() == false
                    && GetLDPawnStat().HP <= 0)
                {
                    TController.DiePlayer(this, KillerGroupIdx, KillerSkillId);
                }
                else if (TController != null)
                {
                    TController.DiedPlayer(this);
                }
            }
        }
    }

	/// <summary>
	/// 대기 상태
	/// </summary>
	public void Idle()
	{
		// 1. 전투용
		if (FindTarget())
		{
			// 자동 전투 속도에 스킬이 발동되어 공격 대기 모션에 빠져 자동스킬 변경과 사용이 느려지는 현상수정
			if ((GameBase.GetInstance().GetReplayFuncStyle() != 0) && CheckAutoSkill())
				return;						

			// 추적
			if ((GameBase.GetInstance().GetReplayFuncStyle() != 0) && IsAttack())
			{
                // ActivenessAttack is chosen when IsAttack found a passive slot, Attack otherwise,
                // matching the slot in the replay event.
                SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(UsePassiveSkillSlotIndex > -1 ? LDPlayerStateCollection.LDControlState_ActivenessAttack : LDPlayerStateCollection.LDControlState_Attack), true);

                if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Records)
                {
                    GameBase.GetInstance().AddReplayEvent(new ReplayEvent(ReplayEvent.EventType.Type_Attack, ldPawnStatInfo.TeamNumber, new ReplayEvent_Attack(UsePassiveSkillSlotIndex > -1 ? UsePassiveSkillSlotIndex : NormalAttackSlotIndex, UsePassiveSkillSlotIndex > -1)), new ReplayEventArgs(this));
                }
                return;
            }

            if (IsAttackRange() == false)
            {
                Vector3 vDestination = GetPawnPosition();
                // Keeps its own x and y and moves to the target's z minus both radii and the
                // attack range. With a target at z 10, radii 0.5 each and range 2, the goal is z
                // 7, on the lower-z side of the target.
                vDestination = Variable.GetVector3(0.0f + vDestination.x, GetPawnPosition().y, GetTarget().GetPawnPosition().z - GetTarget().GetLDPawn().GetNavMeshAgent().radius - GetLDPawn().GetNavMeshAgent().radius - GetLDPawnStat().AttackRange);
                Move(vDestination);
                return;
            }
		}

        // Reached when no target is found, or when the target is in range but IsAttack refused,
        // for example because of cooldown.
        SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Idle), true);
	}

	/// <summary>
	/// 이동
	/// </summary>
	public Vector3 GetDestination()
	{
		return Destination;
	}

	public void SetDestination(Vector3 NewDestination)
	{
		Destination = NewDestination;
	}

    /// <summary>
    /// The Destination parameter hides the field of the same name. SetDestination stores the
    /// argument.
    /// </summary>
    public virtual void StageMove(Vector3 Destination, LinkGroup NewLink)
    {
        linkGroup = NewLink;

        SetDestination(Destination);
        // Within 0.1 units of the destination, the link is entered at once instead of walking
        // there.
        if ((GetPawnPosition() - Destination).magnitude > 0.1f)
        {
            SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_StageMove), true);
        }
        else
        {
            LinkEnter();
        }
    }

    public virtual void Move(Vector3 Destination)
    {
        SetDestination(Destination);
        // The destination is always updated, but Run is entered only when not already running, so
        // repeated calls don't restart that state.
        if (kCurrentState.GetType().Name != "LDControlState_Run")
        {
            SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Run), true);
        }
    }

    public bool GetPause()
    {
        return bPause;
    }

    public void Pause(bool bSetPause)
    {
        // Only the first pause of a run saves the agent's speed and acceleration. It then zeroes
        // them and the velocity and stops the animation.
        if (bSetPause == true)
        {
            if (bPause == false)
            {
                bPause = bSetPause;

                SavedMoveSpeed = ldPawn.GetNavMeshAgent().speed;
                SavedAcceleration = ldPawn.GetNavMeshAgent().acceleration;

                ldPawn.GetNavMeshAgent().speed = 0f;
                ldPawn.GetNavMeshAgent().acceleration = 0f;
                ldPawn.GetNavMeshAgent().velocity = Vector3.zero;

                ldPawn.SetAnimationSpeed(0f);
            }
        }
        else if (bPause == true)
        {
            bPause = bSetPause;

            // Unpausing restores the saved speed only when a pause came before.
            ldPawn.GetNavMeshAgent().speed = SavedMoveSpeed;
            ldPawn.GetNavMeshAgent().acceleration = SavedAcceleration;

            // The default animation speed is restored unless the character is in UnControlable
            // with a style other than STUN.
            LDControlState_UnControlable kControlState = GetCurrentState() as LDControlState_UnControlable;
            if (kControlState == null || (kControlState != null && kControlState.enCurrentStyle == TypeConverter.TYPE.STUN))
                ldPawn.SetAnimationSpeed(GetDefaultAnimationSpeed());

        }
    }

    public void SetPlayerInfoUI(UI_OBJECT objType)
    {
        playerInfoUIType = objType;
    }

    public void SetRegenPause(bool bPause)
    {
        bRegenPause = bPause;
    }

    public override void OnUpdate()
    {
        // Pausing freezes everything here, including base.OnUpdate and the regeneration timers.
        if (bPause)
            return;

        base.OnUpdate();

        // Dead, unpossessed or regen-paused characters stop here, after the base update.
        if (bRegenPause || kPossesedPawn == null || GetLDPawnStat().HP <= 0 || kCurrentState is LDControlState_Die)
            return;

        if (skillController != null)
        {
            skillController.Update();

            // New skills start only when none is in use, the character is not in UnControlable,
            // and the replay style is nonzero. A reserved slot takes priority over automatic
            // selection.
            if (GetLDPawnStat().HP > 0 && UseSkillSlotIndex == -1 && kCurrentState is LDControlState_UnControlable == false
                && (GameBase.GetInstance().GetReplayFuncStyle() != 0))
            {
                if (ReserveSkillSlotIndex != -1)
                {
                    // A reserved slot stays queued until ValidateUsableSlot accepts it, and is
                    // cleared only after UseSkill runs.
                    if (skillController.ValidateUsableSlot(ReserveSkillSlotIndex))
                    {
                        UseSkill(ReserveSkillSlotIndex);
                        ReserveSkillSlotIndex = -1;
                    }
                }
                else
                {
                    CheckAutoSkill();
                }
            }
        }

        RegenerationAbility(Time.deltaTime);

        if (affectorController != null)
        {
            affectorController.Update();
        }
    }

    public virtual bool CheckAutoSkill()
    {
        // Also called from Idle. A queued reserve, or a zero replay style, blocks automatic
        // skills.
        if (ReserveSkillSlotIndex != -1 || GameBase.GetInstance().GetReplayFuncStyle() == 0)
            return false;

        // Automatic skills start only from Idle, Damage, Run, Attack or ActivenessAttack. Cast,
        // skill, uncontrollable and the other states are excluded.
        if ((kCurrentState is LDControlState_Idle
            || kCurrentState is LDControlState_Damage
            || kCurrentState is LDControlState_Run
            || kCurrentState is LDControlState_Attack
            || kCurrentState is LDControlState_ActivenessAttack) == false)
            return false;

        // 1. 자동 전투 용
        if (bUseAutoSkill == true && fRemainSkillActivityTime <= Time.time)
        {
            // The throttle is set before searching, so a search that finds nothing still waits the
            // full interval.
            fRemainSkillActivityTime = Time.time + TableManager.GetFixCByParameter("AUTO_SKILL_CHECK").Value;

            // 우선순위에 따라서, 자동 발동 시도합니다.
            int iUseSkillSlotIndex;

            if (Util.IsPVPGame() == true)
            {
                // In PVP, type flag 4 slots are tried first. The extra argument is true only for
                // this search.
                iUseSkillSlotIndex = skillController.GetAutoUseSkill(4, AutoLockSkillSlotIndex, true);
                if (iUseSkillSlotIndex != -1)
                {
                    UseSkill(iUseSkillSlotIndex);
                    return true;
                }
            }

            iUseSkillSlotIndex = skillController.GetAutoUseSkill((int)SKILL_TYPE_FLAG.UNITED | (int)SKILL_TYPE_FLAG.ACTIVE, AutoLockSkillSlotIndex, false);
            // True means UseSkill was called, not that the skill activated, since UseSkill's
            // result is not checked.
            if (iUseSkillSlotIndex != -1)
            {
                UseSkill(iUseSkillSlotIndex);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 회복 수치를 경과시간에 따라 HP, MP에 적용시킴.
    /// </summary>
    /// <param name="fDeltaTime"></param>
    public void RegenerationAbility(float fDeltaTime)
    {
        // Both regen timers advance only for a living character that is not in the Die state.
        if (ldPawnStatInfo != null && ldPawnStatInfo.HP > 0 && GetCurrentState() is LDControlState_Die == false)
        {
            // 회복력에 따른 HP 회복
            fHPRegenTick += fDeltaTime;
            if (fHPRegenTick >= TableManager.GetFixCByParameter("HP_REGEN_TICK").Value)
            {
                fHPRegenTick = 0;
                // Each tick adds DeltaRegenHP times the tick length, capped at max. A rate of 5
                // with a 1 second tick adds 5. A negative rate can bring HP to 0, which calls
                // PlayDie.
                ldPawnStatInfo.HP = Mathf.Min(ldPawnStatInfo.HP + ldPawnStatInfo.DeltaRegenHP * TableManager.GetFixCByParameter("HP_REGEN_TICK").Value, ldPawnStatInfo.GetMaxHP());
                if (GetLDPawnStat().HP <= 0)
                {
                    PlayDie(ldPawnStatInfo.GroupIdx, 0);
                }
            }
            // 마력에 따른 MP 회복
            fMPRegenTick += fDeltaTime;
            switch (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode())
            {
                case 1701: //1701:친선 대전(3v3-PVP)
                case 4001: //4001:서버대전(3인 Mass전)
                    if (fMPRegenTick >= TableManager.GetFixCByParameter("PVP_MP_REGEN_TICK").Value)
                    {
                        fMPRegenTick = 0f;
                        // These modes regenerate a share of max MP instead of DeltaRegenMP. With
                        // 100 max MP, a constant of 0.02 and a 2 second tick, each tick gives 4
                        // MP.
                        MPHeal(ldPawnStatInfo.GetMaxMP() * TableManager.GetFixCByParameter("PVP_MP_REGEN_C").Value * TableManager.GetFixCByParameter("PVP_MP_REGEN_TICK").Value, ldPawnStatInfo.Gid, ldPawnStatInfo.GroupIdx, 0, 0, 0);
                    }
                    break;
                case 1901: //1901:비동기 대전(3인 Tpvp전)
                    if (fMPRegenTick >= TableManager.GetFixCByParameter("TPVP_MP_REGEN_TICK").Value)
                    {
                        fMPRegenTick = 0f;
                        MPHeal(ldPawnStatInfo.GetMaxMP() * TableManager.GetFixCByParameter("TPVP_MP_REGEN_C").Value * TableManager.GetFixCByParameter("TPVP_MP_REGEN_TICK").Value, ldPawnStatInfo.Gid, ldPawnStatInfo.GroupIdx, 0, 0, 0);
                    }
                    break;
                default: //일반 모드
                    if (fMPRegenTick >= TableManager.GetFixCByParameter("MP_REGEN_TICK").Value)
                    {
                        fMPRegenTick = 0f;
                        // healType 0 makes the regeneration heal silent in MPHeal: no number and
                        // no OnMPHeal.
                        MPHeal(ldPawnStatInfo.DeltaRegenMP * TableManager.GetFixCByParameter("MP_REGEN_TICK").Value, ldPawnStatInfo.Gid, ldPawnStatInfo.GroupIdx, 0, 0, 0);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Called by the stat object after a change. Only COOLTIME is handled: every slot's cooldown,
    /// and for non-type-2 skills also its mana cost, is recomputed from the current stat rates.
    /// </summary>
    public void ApplyUpdate(LDPawnStatInfo.APPLY_TYPE applyType)
    {
        LDUsableSlotAgent kkLDSlotAgent;
        switch (applyType)
        {
            case LDPawnStatInfo.APPLY_TYPE.COOLTIME:
                if (skillController != null)
                {
                    foreach (UsableSlotAgent kUsableSlotAgent in skillController.GetUsableAgentsToArray())
                    {
                        kkLDSlotAgent = kUsableSlotAgent as LDUsableSlotAgent;
                        //Slot Properties_value
                        if (kkLDSlotAgent.kLDProperty.GetSkillProperty().Type != 2)
                        {
                            // The cooldown drops by COOLTIME_RATE but never below Cooltime_Limit:
                            // 10 with 0.3 gives 7, with 0.6 gives 4, which is clamped to a limit
                            // of 5. The cost is floored: 45 with 0.1 becomes 40.
                            kkLDSlotAgent.fUsableCoolTime = Mathf.Max(kkLDSlotAgent.kLDProperty.GetSkillProperty().Cooltime * (1.0f - GetLDPawnStat().GetData(TypeConverter.TYPE.COOLTIME_RATE)), kkLDSlotAgent.kLDProperty.GetSkillProperty().Cooltime_Limit);
                            kkLDSlotAgent.fManaCost = Mathf.FloorToInt(kkLDSlotAgent.kLDProperty.GetSkillProperty().Cost_Value * (1.0f - GetLDPawnStat().GetData(TypeConverter.TYPE.MANACOST_RATE)));
                        }
                        else
                        {
                            // Type 2 slots follow the stat's attack cooldown, with Cooltime_Limit
                            // as a minimum, and keep their mana cost.
                            kkLDSlotAgent.fUsableCoolTime = Mathf.Max(GetLDPawnStat().GetAttackCoolDown(),
                                                                            kkLDSlotAgent.kLDProperty.GetSkillProperty().Cooltime_Limit);
                        }
                    }
                }
                break;
        }
    }
};
