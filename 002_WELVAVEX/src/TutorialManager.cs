/*
 * Decides when to show the tutorial panel by comparing guide entries from the table against the
 * player's server-side state: quest, dungeon, character, achievement and account data. The guide
 * data held by NetdataManager is the shared state. Its step drives the main sequence, its list
 * holds finished grade-2 guides, and a PlayerPrefs flag per account marks grade-2 guides the
 * player declined. Lobby and in-game callers go through CheckTutorial and CheckGuideData, which
 * test conditions with CheckType. NextTutorial and UpdateTutorialStep advance the step on the
 * server, and ReceiveUpdateTutorial stores the reply and runs the pending callback.
 * IsUseableButton gates certain buttons until a guide step has been passed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class TutorialManager
{
    #region Caching Data
    /// <summary>
    /// Holds a single pending callback for the current step update; a second UpdateTutorialStep
    /// call before the reply replaces it.
    /// </summary>
    private Action EndTutorialUpdate = null;
    /// <summary>
    /// Indexes of grade-2 guides whose start message has already been shown by this manager
    /// instance, so later checks of the same guide open the panel directly.
    /// </summary>
    private List<int> UsingMsgBoxGuide = new List<int>();
    #endregion Caching Data

    #region Public Method
    /// <summary>
    /// Looks up the guide for the stored step and reports whether its start condition passes under
    /// the lobby rules; a step with no table entry gives false.
    /// </summary>
    public bool ReadyToTutorial()
    {
        int CurrentStep = Singleton<GameManager>.instance.NetdataManager.GetGuide().step;
        if (CurrentStep == 0) CurrentStep = 1;
        RowDataContainer.Guide.DataSegment guidData = TableManager.GetGuideByIndex(Singleton<GameManager>.instance.NetdataManager.GetGuide().step);
        if ( guidData != null && CheckType(guidData.GuideType, guidData.GuideValue, TutorialCheckType.CHECK_LOBBY) ) return true;
        return false;
    }
    /// <summary>
    /// Scans grade-2 guides in table order, skipping those in the server's finished list, and opens
    /// the first one whose lobby condition passes and whose UiPannel text equals the enum name of
    /// the given panel.
    /// </summary>
    public void CheckTutorialByPanel(UI_PANEL panel)
    {
        RowDataContainer.Guide.DataSegment[] ListDatas = TableManager.GetGuideDatasByGrade(2);
        foreach (RowDataContainer.Guide.DataSegment guideData in ListDatas)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetGuide().list != null && Singleton<GameManager>.instance.NetdataManager.GetGuide().list.Contains(guideData.Index) == true) continue;
            if ( guideData != null &&
                CheckType(guideData.GuideType, guideData.GuideValue, TutorialCheckType.CHECK_LOBBY) &&
                EnumUtility.GetEnumNameByType<UI_PANEL>(panel) == guideData.UiPannel)
            {
                // Reuses an open tutorial panel if there is one, and otherwise shows it as a popup
                // unless one is already reserved, so the panel is never queued twice.
                if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null ) Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL).GetComponent<TutorialPanel>().ProcessTutorial(TableManager.GetGuideStepByIndex(guideData.Index));
                else if (!Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL)) Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.TUTORIAL_PANEL, TableManager.GetGuideStepByIndex(guideData.Index));
                return;
            }
        }
    }
    /// <summary>
    /// Returns true as soon as a guide starts. A step of 0 first advances through NextTutorial and
    /// re-runs a lobby check from the callback, returning true meanwhile. Otherwise the current
    /// step's guide is tried, then each grade-2 guide that is neither finished on the server nor
    /// flagged locally.
    /// </summary>
    public bool CheckTutorial(TutorialCheckType CurrentCheckType = TutorialCheckType.CHECK_LOBBY, long StageID = 0, int LinkID = 0, int LinkEvent = 0)
    {
        if (Singleton<GameManager>.instance.NetdataManager.GetGuide().step == 0)
        {
            NextTutorial(0, () => { CheckTutorial(); });
            return true;
        }
        RowDataContainer.Guide.DataSegment guidData = TableManager.GetGuideByIndex(Singleton<GameManager>.instance.NetdataManager.GetGuide().step);
        if (CheckGuideData(guidData, CurrentCheckType, StageID, LinkID, LinkEvent) == true) return true;
        else
        {
            RowDataContainer.Guide.DataSegment[] ListDatas = TableManager.GetGuideDatasByGrade(2);
            foreach (RowDataContainer.Guide.DataSegment guideData_Si in ListDatas)
            {
                if (Singleton<GameManager>.instance.NetdataManager.GetGuide().list != null && Singleton<GameManager>.instance.NetdataManager.GetGuide().list.Contains(guideData_Si.Index) == true) continue;
                // The local flag key is the account UID, then "Guide", then the index, so UID 1001
                // and guide 7 give "1001Guide7"; a value of 1 skips the guide.
                if (PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "Guide" + guideData_Si.Index, 0) == 1) continue;
                if (CheckGuideData(guideData_Si, CurrentCheckType, StageID, LinkID, LinkEvent) == true) return true;
            }

        }
        return false;
    }
    /// <summary>
    /// When the condition passes in-game, it closes the pause panel, pauses every unit on both
    /// teams, clears their reserved skill slot to -1 and pauses game data before showing anything.
    /// When the condition fails and the app is in the game state, it unpauses the same four lists
    /// and game data.
    /// </summary>
    private bool CheckGuideData(RowDataContainer.Guide.DataSegment guideData, TutorialCheckType CurrentCheckType = TutorialCheckType.CHECK_LOBBY, long StageID = 0, int LinkID = 0, int LinkEvent = 0)
    {
        if ( guideData != null && CheckType(guideData.GuideType, guideData.GuideValue, CurrentCheckType, StageID, LinkID, LinkEvent) == true )
        {
            if (CurrentCheckType == TutorialCheckType.CHECK_INGAME)
            {
                if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
                {
                    Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<BasePanel>().OnEscape();
                }
                APP_STATE_GAME game = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME;
                for(int i = 0; i < game.GB.teamController.PlayerList.Count; ++i)
                {
                    game.GB.teamController.PlayerList[i].Pause( true );
                    game.GB.teamController.PlayerList[i].ReserveSkillSlotIndex = -1;
                }
                for(int i = 0; i < game.GB.teamController.SpawnedList.Count; ++i)
                {
                    game.GB.teamController.SpawnedList[i].Pause( true );
                    game.GB.teamController.SpawnedList[i].ReserveSkillSlotIndex = -1;
                }
                for(int i = 0; i < game.GB.teamController.OtherTeam.PlayerList.Count; ++i)
                {
                    game.GB.teamController.OtherTeam.PlayerList[i].Pause( true );
                    game.GB.teamController.OtherTeam.PlayerList[i].ReserveSkillSlotIndex = -1;
                }
                for(int i = 0; i < game.GB.teamController.OtherTeam.SpawnedList.Count; ++i)
                {
                    game.GB.teamController.OtherTeam.SpawnedList[i].Pause( true );
                    game.GB.teamController.OtherTeam.SpawnedList[i].ReserveSkillSlotIndex = -1;
                }
                Singleton<GameManager>.instance.GamedataManager.SetPause( true );
            }

            // A grade-2 guide shows a start message the first time. The first callback opens the
            // tutorial panel. The second sets the local flag and re-runs CheckTutorial with the
            // same arguments, so the flagged guide is skipped and the next one is tried.
            if (guideData.GuideGrade == 2 && !UsingMsgBoxGuide.Contains(guideData.Index))
            {
                UsingMsgBoxGuide.Add(guideData.Index);
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Guide_Start_Msg", new object[] { guideData.GuideTitle }, () =>
                {
                    if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null ) Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL).GetComponent<TutorialPanel>().ProcessTutorial(TableManager.GetGuideStepByIndex(guideData.Index));
                    else if (!Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL)) Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.TUTORIAL_PANEL, TableManager.GetGuideStepByIndex(guideData.Index));
                }, () =>
                {
                    PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "Guide" + guideData.Index.ToString(), 1);
                    CheckTutorial(CurrentCheckType, StageID, LinkID, LinkEvent);
                }, true);
                                
                return true;
            }
            else if (guideData.GuideGrade == 1 || guideData.GuideGrade == 2)
            {
                if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null) Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL).GetComponent<TutorialPanel>().ProcessTutorial(TableManager.GetGuideStepByIndex(guideData.Index));
                else if (!Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL)) Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.TUTORIAL_PANEL, TableManager.GetGuideStepByIndex(guideData.Index));
            }
            return true;
        }
        APP_STATE_GAME current_game = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME;
        if(current_game != null)
        {
            for(int i = 0; i < current_game.GB.teamController.PlayerList.Count; ++i)
            {
                current_game.GB.teamController.PlayerList[i].Pause( false );
            }
            for(int i = 0; i < current_game.GB.teamController.SpawnedList.Count; ++i)
            {
                current_game.GB.teamController.SpawnedList[i].Pause( false );
            }
            for(int i = 0; i < current_game.GB.teamController.OtherTeam.PlayerList.Count; ++i)
            {
                current_game.GB.teamController.OtherTeam.PlayerList[i].Pause( false );
            }
            for(int i = 0; i < current_game.GB.teamController.OtherTeam.SpawnedList.Count; ++i)
            {
                current_game.GB.teamController.OtherTeam.SpawnedList[i].Pause( false );
            }
            Singleton<GameManager>.instance.GamedataManager.SetPause( false );
        }

        return false;
    }
    /// <summary>
    /// Tests one start condition against ValueArray. In-game checks accept only type 12, and the
    /// LINK_START case also needs CHECK_INGAME, a matching stage and link, and LinkEvent 0.
    /// </summary>
    private bool CheckType(int checkType, long[] ValueArray, TutorialCheckType CurrentCheckType = TutorialCheckType.CHECK_LOBBY, long StageID = 0, int LinkID = 0, int LinkEvent = 0)
    {
        if (CurrentCheckType == TutorialCheckType.CHECK_INGAME && checkType != 12) return false;

        switch (checkType)
        {
            case (int)TUTORIAL_START_TYPE.STAGE_CLEAR:
                RowDataContainer.StageInfo.DataSegment stageInfo = TableManager.GetStageInfoByStageID(ValueArray[0]);
                // StageOrder is 1-based, so order 3 needs at least three recorded stages and stars
                // above 0 on stages[2].
                if (stageInfo != null && Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(stageInfo.DungeonID) &&
                    Singleton<GameManager>.instance.NetdataManager.GetDungeon()[stageInfo.DungeonID].stages.Count >= stageInfo.StageOrder &&
                    Singleton<GameManager>.instance.NetdataManager.GetDungeon()[stageInfo.DungeonID].stages[stageInfo.StageOrder - 1].stars > 0) return true;
                break;
            case (int)TUTORIAL_START_TYPE.QUEST_COMPLETE:
                // With ValueArray {5, 2}, quest index 6 passes, index 5 passes only when value1 is
                // 3 or more, and index 4 fails.
                if (Singleton<GameManager>.instance.NetdataManager.GetQuest().idx > ValueArray[0]) return true;
                else if (Singleton<GameManager>.instance.NetdataManager.GetQuest().idx == ValueArray[0] && Singleton<GameManager>.instance.NetdataManager.GetQuest().value1 > ValueArray[1]) return true;
                break;
            case (int)TUTORIAL_START_TYPE.GET_SOUL_STONE:
                if (Singleton<GameManager>.instance.NetdataManager.GetCharacter((int)ValueArray[0]) != null &&
                    Singleton<GameManager>.instance.NetdataManager.GetCharacter((int)ValueArray[0]).soulStone >= ValueArray[1]) return true;
                break;
            case (int)TUTORIAL_START_TYPE.SPAWN_CHARACTER:
                if (Singleton<GameManager>.instance.NetdataManager.GetCharacter((int)ValueArray[0]) != null &&
                    Singleton<GameManager>.instance.NetdataManager.GetCharacter((int)ValueArray[0]).grade > ValueArray[1]) return true;
                break;
            case (int)TUTORIAL_START_TYPE.ACCOUNT_LEVEL:
                if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() > ValueArray[0]) return true;
                break;
            case (int)TUTORIAL_START_TYPE.ACHIEVEMENT_COMPLETE:
                if (Singleton<GameManager>.instance.NetdataManager.GetAchievement((int)ValueArray[0]) != null &&
                    Singleton<GameManager>.instance.NetdataManager.GetAchievement((int)ValueArray[0]).value >= ValueArray[1]) return true;
                break;
            case (int)TUTORIAL_START_TYPE.CLAER_GUIDE:
                if (Singleton<GameManager>.instance.NetdataManager.GetGuide().step > ValueArray[0]) return true;
                break;
            case (int)TUTORIAL_START_TYPE.LINK_START:
                if (CurrentCheckType == TutorialCheckType.CHECK_INGAME &&
                    StageID == ValueArray[0] && LinkID == ValueArray[1] && LinkEvent == 0) return true;
                break;
            case (int)TUTORIAL_START_TYPE.CHARACTER_COUNT:
                if (Singleton<GameManager>.instance.NetdataManager.GetUseAbleCharacterList().Count >= ValueArray[0]) return true;
                break;
        }
        return false;
    }
    /// <summary>
    /// Stores EndAction, then sends the guide index to the game server with ReceiveUpdateTutorial
    /// as the reply handler.
    /// </summary>
    public void UpdateTutorialStep(int GuideIndex, int Step, Action EndAction = null)
    {
        EndTutorialUpdate = EndAction;
        WELVAVEX.EFGuideSetStep.Req req = new WELVAVEX.EFGuideSetStep.Req();
        req.guide = GuideIndex;
        req.SetCallBack(ReceiveUpdateTutorial);

        CheckKochava(GuideIndex);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }
    public void NextTutorial(int GuideIndex, Action EndAction = null)
    {
        // For index 0 or a grade-1 guide, it sets the local step to the next guide's index from
        // GetGuideNextData, or to the step plus one when there is none, and sends that step. For a
        // grade-2 guide, it sends the guide's own index and leaves the local step unchanged.
        RowDataContainer.Guide.DataSegment guideData = TableManager.GetGuideByIndex(GuideIndex);
        if (GuideIndex == 0 || guideData.GuideGrade == 1)
        {
            RowDataContainer.Guide.DataSegment nextGuideData = TableManager.GetGuideNextData(GuideIndex, 1);
            Singleton<GameManager>.instance.NetdataManager.SetGuideStep(nextGuideData != null ? nextGuideData.Index : Singleton<GameManager>.instance.NetdataManager.GetGuide().step + 1);
            UpdateTutorialStep(Singleton<GameManager>.instance.NetdataManager.GetGuide().step, 0, EndAction);
        }
        else if(guideData.GuideGrade == 2) 
        {   
            UpdateTutorialStep(guideData.Index, 0, EndAction);
        }
    }
    private void ReceiveUpdateTutorial(string data)
    {
        // The server's guide record replaces the local one, including any step set earlier by
        // NextTutorial, before the pending callback runs once and is cleared.
        WELVAVEX.EFGuideSetStep.Ack ack = NJson.Decode<WELVAVEX.EFGuideSetStep.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetGuide(ack.guide);

        if (EndTutorialUpdate != null) EndTutorialUpdate(); //After Last Tutorial
        EndTutorialUpdate = null;
    }
    #endregion Public Method

    #region KochavaStatistic
    private void CheckKochava(int NextGuideIndex)
    {
    }       
    #endregion KochavaStatistic

    #region Using Available Button Check
    /// <summary>
    /// The pause, retry and next-stage buttons need guide 3 passed, meaning the stored step is
    /// above 3.
    /// </summary>
    public bool IsUseableButton(TUTORIAL_CHECK_BUTTON checkButtonType, bool bShowPopup = false)
    {
        int CheckGuide = 0;
        bool Reuslt = false;
        switch (checkButtonType)
        {
            case TUTORIAL_CHECK_BUTTON.INGAME_PAUSE_BUTTON:
            case TUTORIAL_CHECK_BUTTON.RESULT_RETRY_BUTTON:
            case TUTORIAL_CHECK_BUTTON.RESULT_NEXTSTAGE_BUTTON:
                CheckGuide = 3;
                Reuslt = IsCompleteGuide(CheckGuide);
                break;
            default:
                break;
        }

        if (bShowPopup == true && Reuslt == false)
        {
            RowDataContainer.Guide.DataSegment guideData = TableManager.GetGuideByIndex(CheckGuide);
            // For guide type 3, the message names the stage from GuideValue[0] and its difficulty;
            // other types show a generic after-tutorial message.
            if (guideData.GuideType == 3)
            {
                RowDataContainer.StageInfo.DataSegment stageInfo = TableManager.GetStageInfoByStageID(guideData.GuideValue[0]);
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Need_Clear_Stage", new object[] { stageInfo.StageName , LDStringWrapper.ParseDifficulty( stageInfo.StageDifficulty ) });
            }
            else Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("After_Tutor_Use");
        }
        return Reuslt;
    }
    /// <summary>
    /// A step below the index, or equal to it while ReadyToTutorial fails, counts as not started;
    /// any other step counts as in progress.
    /// </summary>
    private bool IsProcessingGuide(int GuideIndex)
    {
        if (Singleton<GameManager>.instance.NetdataManager.GetGuide().step < GuideIndex) return false;
        else if (Singleton<GameManager>.instance.NetdataManager.GetGuide().step == GuideIndex && !ReadyToTutorial()) return false;
        return true;
    }
    private bool IsCompleteGuide(int GuideIndex)
    {
        // A guide counts as complete only once the step has moved past it, so step 4 completes
        // guide 3 but step 3 does not.
        if (Singleton<GameManager>.instance.NetdataManager.GetGuide().step <= GuideIndex) return false;
        return true;
    }
    #endregion
}
