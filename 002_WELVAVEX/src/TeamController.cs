/*
 * Manages one side's combatants across the links of a stage, keeping separate lists of living
 * players, dead players, spawned units, dead spawned units and spirits. A death moves a player
 * from the living or spawned list into the matching dead list. When the last living player dies,
 * every spawned unit is killed and OnTeamAllDie fires. LinkEnter counts arrivals; once the count
 * reaches the living count, DelayEnterLink waits, pauses regen and runs the stage quest check,
 * whose callback sets OtherTeam, resumes regen and calls AllPlayerEnteredLink to start the link.
 * LinkClear resets the entry count, clears control debuffs, kills spawned units and restores MP
 * for team 1. OnUpdate ticks every list, but only while bStartLink is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

[Serializable]
public class TeamController : MonoBehaviour
{
    /// <summary>
    /// Called by DiePlayer before the dead player is moved out of PlayerList.
    /// </summary>
    public delegate void _OnPlayerDie(LDPlayerController diePlayer, int killerGroupIdx, long killerSkill);

    public _OnPlayerDie OnPlayerDie;

    public Action OnLinkStart;
    public Action OnLinkClear;
    public Action OnTeamAllDie;

    /// <summary>
    /// Gates OnUpdate; nothing in this class sets it.
    /// </summary>
    public bool bStartLink;

    [HideInInspector] public bool bGameEnd;

    public List<LDPlayerController> DiePlayerList = new List<LDPlayerController>();
    /// <summary>
    /// Cleared in AllPlayerEnteredLink, and pruned in OnUpdate once an entry's pawn is gone.
    /// </summary>
    public List<LDPlayerController> DieSpawnedPlayerList = new List<LDPlayerController>();
    /// <summary>
    /// Counts LinkEnter calls since the last Init or LinkClear.
    /// </summary>
    protected int EnterCount = 0;
    public LinkGroup CurrentLinkGroup;
    /// <summary>
    /// Passed to target searches as the opposing team, and replaced by the link's team in
    /// DelayEnterLink's quest callback.
    /// </summary>
    public TeamController OtherTeam;
    public List<LDPlayerController> PlayerList = new List<LDPlayerController>();
    public List<LDPlayerController> SpawnedList = new List<LDPlayerController>();
    public List<LDPlayerController> SpiritList = new List<LDPlayerController>();

    public int TeamNumber;
    public SkillController skillController;

    public LDCameraController kCameraController;

    /// <summary>
    /// The team number is set before each player's Init so that Init can read it. Only
    /// DiePlayerList and SpawnedList are cleared here; DieSpawnedPlayerList keeps its entries.
    /// </summary>
    public virtual void Init()
    {
        for (var a = 0; a < PlayerList.Count; a++)
        {
            PlayerList[a].GetLDPawnStat().TeamNumber = TeamNumber;
            PlayerList[a].Init(this);
            PlayerList[a].skillController.AddSkillDone();
        }

        for (var b = 0; b < SpiritList.Count; b++)
        {
            SpiritList[b].GetLDPawnStat().TeamNumber = TeamNumber;
            SpiritList[b].Init(this);
        }

        DiePlayerList.Clear();
        SpawnedList.Clear();

        EnterCount = 0;
    }

    public virtual LDPlayerController[] FindTarget(LDPlayerController Seeker, TargetBase TargetType)
    {
        return TargetType.FindTarget(Seeker, this, OtherTeam);
    }

    /// <summary>
    /// Unlike GetPlayer, this skips players with HP of 0 or less. Both return the first match, or
    /// null when there is none.
    /// </summary>
    public virtual LDPlayerController FindPlayer(int groupIdx)
    {
        for (var idx = 0; idx < PlayerList.Count; ++idx)
        {
            if (PlayerList[idx].GetLDPawnStat().HP > 0 && PlayerList[idx].GetLDPawnStat().GroupIdx == groupIdx)
            {
                return PlayerList[idx];
            }
        }

        return null;
    }

    public virtual LDPlayerController[] GetPlayerList()
    {
        return PlayerList.ToArray();
    }

    public LDPlayerController GetPlayer(int groupIdx)
    {
        foreach (var Player in PlayerList)
        {
            if (Player.GetLDPawnStat().GroupIdx == groupIdx)
            {
                return Player;
            }
        }

        return null;
    }

    public LDPlayerController GetDiePlayer(int groupIdx)
    {
        foreach (var Player in DiePlayerList)
        {
            if (Player.GetLDPawnStat().GroupIdx == groupIdx)
            {
                return Player;
            }
        }

        return null;
    }

    /// <summary>
    /// Listeners are told of the death while the player is still in PlayerList. The camera is
    /// adjusted after the removal, so any replacement target is a survivor. A player in neither
    /// list is ignored, and the camera is not touched.
    /// </summary>
    public virtual void DiePlayer(LDPlayerController player, int KillerGroupIdx, long KillerSkillId)
    {
        if (PlayerList.Contains(player))
        {
            if (OnPlayerDie != null)
            {
                OnPlayerDie(player, KillerGroupIdx, KillerSkillId);
            }

            DiePlayerList.Add(player);
            PlayerList.Remove(player);
            AdjustCameraTarget(player.GetLDPawn().gameObject);

            if (PlayerList.Count <= 0)
            {
                // The loop walks a copy of SpawnedList so it is unaffected if dying units leave
                // the live list. Each unit's death callbacks are cleared before PlayDie, so those
                // callbacks do not run.
                var spawnList = new List<LDPlayerController>(SpawnedList.ToArray());
                
                for (var a = 0; a < spawnList.Count; ++a)
                {
                    spawnList[a].GetLDPawnStat().HP = 0;
                    spawnList[a].OnPlayDie = null;
                    spawnList[a].OnDieCheck = null;
                    spawnList[a].PlayDie(0, 0, false);
                }

                if (OnTeamAllDie != null)
                {
                    OnTeamAllDie();
                }
            }
        }
        else if (SpawnedList.Contains(player))
        {
            SpawnedList.Remove(player);
            DieSpawnedPlayerList.Add(player);
        }
    }

    /// <summary>
    /// Moves a player the same way as DiePlayer, but raises no OnPlayerDie and no team-wipe check.
    /// The camera is adjusted even when the player was in neither list.
    /// </summary>
    public virtual void DiedPlayer(LDPlayerController player)
    {
        if (PlayerList.Contains(player))
        {
            DiePlayerList.Add(player);
            PlayerList.Remove(player);
        }
        else if (SpawnedList.Contains(player))
        {
            SpawnedList.Remove(player);
            DieSpawnedPlayerList.Add(player);
        }

        AdjustCameraTarget(player.GetLDPawn().gameObject);
    }

    public virtual void AdjustCameraTarget(GameObject kTestTarget)
    {
        // Caches the first camera found that carries an LDCameraController, so the search runs
        // only until one is found.
        if (kCameraController == null)
        {
            Camera[] arr = FindObjectsOfType<Camera>();
            if (arr != null)
            {
                foreach (Camera kCamera in arr)
                {
                    kCameraController = kCamera.GetComponent<LDCameraController>();
                    if (kCameraController != null)
                    {
                        break;
                    }
                }
            }
        }


        // Only changes the camera when it was following the given object: it then follows the
        // first living player, or drops to DEFAULT if none remain.
        if (kCameraController != null &&
            kCameraController.Target != null &&
            kCameraController.Target.gameObject == kTestTarget)
        {
            if (PlayerList.Count > 0)
            {
                kCameraController.ChangeTarget(PlayerList[0].GetPawnTransform());
            }
            else
            {
                kCameraController.ChangeStateLD(LDCameraController.CameraType.DEFAULT);
            }
        }
    }

    public virtual void LinkEnter(LDPlayerController EnterPlayer, LinkGroup CurLink)
    {
        EnterCount++;

        CurrentLinkGroup = CurLink;

        // With three living players, the third call starts the entry; with an empty PlayerList,
        // the first call does. Each call overwrites CurrentLinkGroup, and every call at or past
        // the count starts another delayed entry.
        if (EnterCount >= PlayerList.Count)
        {
            if (CurrentLinkGroup != null)
            {
                CurrentLinkGroup.UpdateCamera(this);
            }

            if (Util.IsPVPGame())
            {
                StartCoroutine(DelayEnterLink(0.5f));
            }
            else
            {
                // Guild dungeons wait 0.35 seconds; PVP and all other modes wait 0.5.
                if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == DUNGEON_TYPE.GUILD_DUNGEON)
                {
                    StartCoroutine(DelayEnterLink(0.35f));
                }
                else
                {
                    StartCoroutine(DelayEnterLink(0.5f));
                }
            }
        }
    }

    public IEnumerator DelayEnterLink(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        if (CurrentLinkGroup != null)
        {
            // Regen stays paused until the quest callback turns it back on.
            SetRegenPause(true);

            Singleton<GameManager>.instance.QuestManager.CheckQuest(
                QuestManager.QuestCheckType.CHECK_STAGE,
                delegate
                {
                    // OtherTeam is switched to the link's team before the link starts, so the
                    // targeting done during LinkStart and the idle state works against that team.
                    OtherTeam = CurrentLinkGroup.LinkTeam;

                    SetRegenPause(false);

                    AllPlayerEnteredLink();

                    Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_INGAME,
                        Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID,
                        CurrentLinkGroup.CurrentGameLinkNo);
                },
                Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID,
                CurrentLinkGroup.CurrentGameLinkNo,
                0);

            // 영웅난투극은 퀘스트 다 돌리고 호출
            if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == DUNGEON_TYPE.INTRO)
            {
                // This runs right after CheckQuest returns, not from inside its callback.
                IntroGameNew introGame = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB as IntroGameNew;
                introGame.CheckIntroDialogue((int)IntroGameNew.DungeonType.DUNGEONTYPE_LINK);
            }
        }
        else
        {
            // With no link group, the quest check is skipped and the team starts at once.
            AllPlayerEnteredLink();
        }
    }

    public virtual void AllPlayerEnteredLink()
    {
        if (CurrentLinkGroup != null)
        {
            CurrentLinkGroup.LinkStart(this);
        }

        for (var a = 0; a < PlayerList.Count; a++)
        {
            // Each player's remaining skill activity time is reset to 0 and the player is forced
            // to idle at the start of every link.
            PlayerList[a].fRemainSkillActivityTime = 0.0f;
            PlayerList[a].SetControlState(
                EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Idle),
                true);
        }

        if (OnLinkStart != null)
        {
            OnLinkStart();
        }

        DieSpawnedPlayerList.Clear();
    }

    /// <summary>
    /// For each living player, RemoveAffector(1) runs first. Then stat-buff affectors whose
    /// parameter is STUN, STONE, SHOCK, FREEZE or STOP are removed, and finally the player is reset
    /// to its default state.
    /// </summary>
    public void DebuffClear()
    {
        for (var a = 0; a < PlayerList.Count; a++)
        {
            PlayerList[a].affectorController.RemoveAffector(1);

            var aSets = PlayerList[a].affectorController.GetAffectorSetsToArray();
            if (aSets != null)
            {
                foreach (var aSet in aSets)
                {
                    var args = aSet.GetAffectorsToArray();
                    if (args != null)
                    {
                        foreach (var arg in args)
                        {
                            if (arg is LDAffector_StatBuff)
                            {
                                var procAffector = arg as LDAffector_StatBuff;
                                var baffector = procAffector.kProperty;
                                if (baffector != null)
                                {
                                    if (baffector.Parameter == "STUN" ||
                                        baffector.Parameter == "STONE" ||
                                        baffector.Parameter == "SHOCK" ||
                                        baffector.Parameter == "FREEZE" ||
                                        baffector.Parameter == "STOP")
                                    {
                                        PlayerList[a].affectorController.RemoveAffector(arg);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            PlayerList[a].OnInitDefaultState();
        }
    }

    public void LinkClear(bool bLastLink = false)
    {
        // Link가 진행되면서 바뀌어야하는 애들 초기화
        EnterCount = 0;
        CurrentLinkGroup = null;
        DebuffClear();

        // Link가 진행되면서 죽어 있어야하는 Spawn 몬스터 죽기
        var tempSpawnList = new List<LDPlayerController>(SpawnedList.ToArray());
        for (int a = 0; a < tempSpawnList.Count; ++a)
        {
            tempSpawnList[a].GetLDPawnStat().HP = 0;
            tempSpawnList[a].OnPlayDie = null;
            tempSpawnList[a].OnDieCheck = null;
            tempSpawnList[a].PlayDie(0, 0, false);
        }

        // replay emitter를 보이지 않게만 함
        if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Live)
        {
            // Only in live replay style is the emitter turned off; other styles leave it as it is.
            GameBase.GetInstance().SetReplayEmitterOperationStatus(false);
        }

        if (!bLastLink)
        {
            // MP is restored only for team 1, and only between links, never after the last one.
            if (TeamNumber == 1)
            {
                for (int a = 0; a < PlayerList.Count; a++)
                {
                    // Type 0 adds RecoveryMP as a flat amount. Type 1 treats it as a fraction of
                    // max MP: with max MP 200 and RecoveryMP 0.3, 60 is added. Any other type
                    // restores nothing.
                    switch (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.RecoveryMPType)
                    {
                        case 0:
                            {
                                PlayerList[a].MPHeal(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.RecoveryMP, 0, 0, 3, 0, 0L);
                                break;
                            }

                        case 1:
                            {
                                float mp = PlayerList[a].GetLDPawnStat().GetMaxMP() *
                                           Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.RecoveryMP;
                                PlayerList[a].MPHeal(mp, 0, 0, 3, 0, 0L);
                                break;
                            }
                    }
                }
            }
        }

        if (OnLinkClear != null)
        {
            // OnLinkClear is not raised for the last link.
            if (!bLastLink)
            {
                OnLinkClear();
            }
        }
    }

    public void ClearGame()
    {
        // bGameEnd is set before any of the ceremony work below.
        bGameEnd = true;

        for (var a = 0; a < PlayerList.Count; a++)
        {
            PlayerList[a].SetRegenPause(true);

            if (!GameBase.GetInstance().IsLinkLift())
            {
                // The fanfare is played once per living player inside the loop, and is skipped
                // along with the ceremony state when IsLinkLift is true.
                NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Fanfare]);
                PlayerList[a].SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Ceremony), true);
            }
        }

        if (!GameBase.GetInstance().IsLinkLift())
        {
            var camera = GameBase.GetInstance().CameraController;
            // The ceremony camera runs only when the camera base is a CameraFollowGroupLookAt and
            // the camera object has an LDFXSpotOverlayCamera; otherwise only the player states
            // above change.
            if (camera != null && camera.m_CameraBase != null)
            {
                var followCam = camera.m_CameraBase as CameraFollowGroupLookAt;
                if (followCam != null)
                {
                    followCam.ImmediateUpdate();

                    var screenMask = camera.gameObject.GetComponent<LDFXSpotOverlayCamera>();
                    if (screenMask != null)
                    {
                        // The time scale is forced back to normal speed before the ceremony
                        // animation starts.
                        Time.timeScale = 1.0f;

                        screenMask.enabled = true;
                        screenMask.bInitWithScreenMask = false;
                        screenMask.CreateOverlayCamera();
                        screenMask.SetUpdateTransformFromMain(false);
                        var animator = screenMask.GetRenderCamera().GetComponent<LDCameraAnimation>();
                        if (animator != null)
                        {
                            // A culling mask of -1 renders every layer.
                            animator.camera.cullingMask = -1;
                            animator.camera.fieldOfView = 40.0f;

                            animator.ViewTargetPosOffset = new Vector3(0f, -1f, 0f);
                            // Picks animation index 1 when the follow camera uses auto distance,
                            // and index 0 otherwise.
                            animator.SetAnimation(followCam.GroupTarget, animator.GetAnimationByIndex(animator.strCommonGroupCeremonyKey, followCam.IsAutoDistance ? 1 : 0));
                        }

                        UITransitionor.SetDirectionUI(false);
                        UITransitionor.SetDirectionDamageUI(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Covers living players, spirits and spawned units; dead entries are not touched.
    /// </summary>
    public void SetRegenPause(bool bPause)
    {
        for (var a = 0; a < PlayerList.Count; a++)
        {
            PlayerList[a].SetRegenPause(bPause);
        }

        for (var b = 0; b < SpiritList.Count; b++)
        {
            SpiritList[b].SetRegenPause(bPause);
        }

        for (var c = 0; c < SpawnedList.Count; c++)
        {
            SpawnedList[c].SetRegenPause(bPause);
        }
    }

    private void Start()
    {
    }

    public virtual void OnUpdate()
    {
        if (!bStartLink)
        {
            return;
        }

        for (var a = 0; a < PlayerList.Count; a++)
        {
            PlayerList[a].OnUpdate();
        }

        for (var b = 0; b < SpiritList.Count; b++)
        {
            SpiritList[b].OnUpdate();
        }

        for (var c = 0; c < SpawnedList.Count; c++)
        {
            SpawnedList[c].OnUpdate();
        }

        // Dead players keep updating while their pawn exists, so their death playback can run;
        // this list is never pruned here.
        for (var d = 0; d < DiePlayerList.Count; d++)
        {
            if (DiePlayerList[d].GetLDPawn() != null)
            {
                DiePlayerList[d].OnUpdate();
            }
        }

        for (var e = 0; e < DieSpawnedPlayerList.Count; e++)
        {
            if (DieSpawnedPlayerList[e].GetLDPawn() != null)
            {
                DieSpawnedPlayerList[e].OnUpdate();
            }
            else
            {
                // Stepping e back after RemoveAt keeps the element that shifts into slot e from
                // being skipped: removing index 2 moves index 3 to 2, and the loop checks index 2
                // again.
                DieSpawnedPlayerList.RemoveAt(e);
                --e;
            }
        }

        // The skill controller is updated last, after every unit has been ticked.
        if (skillController != null)
        {
            skillController.Update();
        }
    }
}
