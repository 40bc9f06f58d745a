/*
 * Shows an in-game pause menu and, depending on which button is pressed, either resumes play or
 * leaves the battle for a lobby panel chosen by the current dungeon mode. Init reads the time
 * scale saved before pausing and an optional panel to return to. It marks the game paused, wires
 * the four buttons and sets the label texts. Continue and Escape restore that time scale and close
 * the panel, and Hide clears the pause flag and notifies the return panel. The two exit buttons
 * reserve parameters for the GameLoading state and make every living pawn immortal. They then mark
 * the pause as exited and send a game-end request.
 */
using UnityEngine;

public class PausePanel : BasePanel
{
    public GameObject continueButton;
    public GameObject optionButton;
    public GameObject adventureButton;
    public GameObject mainButton;

    public UILabel continueLabel;
    public UILabel ExplainLabel;

    /// <summary>
    /// Filled only from the second element of an object[] relay value in Init; Hide calls
    /// OnEscapeReturn on it when it is set.
    /// </summary>
    BasePanel returnpanel;

    /// <summary>
    /// Time scale restored by ContinueClick and OnEscape; it keeps its default of 0f if Init
    /// received no float.
    /// </summary>
    float beforeTimeScale;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

        // Two relay shapes are accepted: a bare float, or object[] { float, BasePanel } such as {
        // 1.5f, somePanel }, which sets both fields.
        if (data != null && data.relayValue is float)
        {
            this.beforeTimeScale = (float)data.relayValue;
        }
        else if (data != null && data.relayValue is object[])
        {
            object[] tmpParam = data.relayValue as object[];

            // Each element is checked for length and type separately, so either one can be left
            // out and the matching field keeps its prior value.
            if (tmpParam.Length > 0 && tmpParam[0] is float)
            {
                this.beforeTimeScale = (float)tmpParam[0];
            }

            if (tmpParam.Length > 1 && tmpParam[1] is BasePanel)
            {
                this.returnpanel = tmpParam[1] as BasePanel;
            }
        }

		// 일시정지 알림
		Singleton<GameManager>.instance.GamedataManager.SetPause( true );

        UIEventListener.Get(continueButton).onClick = ContinueClick;
        UIEventListener.Get(optionButton).onClick = OptionClick;

        // When the tutorial reports the pause button as not usable, the lobby and main buttons are
        // disabled; the click handlers below are assigned in both cases.
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.INGAME_PAUSE_BUTTON, false) == false)
        {
            Util.SetButtonStatus(adventureButton.GetComponent<UIButton>(), false);
            Util.SetButtonStatus(mainButton.GetComponent<UIButton>(), false);
        }
        else
        {
            Util.SetButtonStatus(adventureButton.GetComponent<UIButton>(), true);
            Util.SetButtonStatus(mainButton.GetComponent<UIButton>(), true);
        }

        UIEventListener.Get(adventureButton).onClick = AdventureClick;
        UIEventListener.Get(mainButton).onClick = MainClick;

        int nDungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

        // Mode 1101 uses a different label key for the continue button than every other mode.
        if (nDungeonMode == 1101)
        {
            continueLabel.text = TableManager.ParseUICode("Immortal_UI_27");
        }
        else
        {
            continueLabel.text = TableManager.ParseUICode("Result_Success_UI_4");
        }

		// 카메라 흔들림 초기화
		(Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.CameraController.m_CameraBase.DeActiveShake();

        ExplainLabel.text = TableManager.ParseUICode("Ingame_UI_7");
    }

    void ContinueClick( GameObject go )
    {
        // Restores the time scale recorded by whoever opened the panel before closing it, so play
        // resumes at the speed it had before the pause.
        Time.timeScale = beforeTimeScale;

		CloseClick();
    }

    void OptionClick(GameObject go)
    {
		// The option panel opens as a popup on top of the pause menu.
		GameObject OptionPanel = Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.OPTION_PANEL );
        OptionPanel.GetComponent<BasePanel>().panelType = BasePanel.PANEL_TYPE.POPUP;

        // Places the panel 1000 below the last popup depth. For example, a last depth of 2000
        // gives local z 1000 and panel depth -1000.
        float depth = Singleton<GameManager>.instance.UIManager.GetLastPanelDepth(PANEL_TYPE.POPUP) + -1000f;
        OptionPanel.transform.localPosition = Variable.GetVector3( 0f, 0f, depth );
        UIManager.SetPanelDepth(OptionPanel, -(int)depth);

        // Depths are refreshed only after this panel's position and depth are set, and SetOption
        // runs last on the fully placed panel.
        Singleton<GameManager>.instance.UIManager.RefreshPanelDepth(PANEL_TYPE.POPUP);

        OptionPanel.GetComponent<OptionPanel>().SetOption();
    }

    void AdventureClick(GameObject go)
    {
        // Closes the auto-play panel first if it is open.
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL) != null)
        {
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
        }

        (Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.LinkLift();

        // The dungeon mode decides which lobby panel the GameLoading state opens. Each reservation
        // has the layout { scene name, panel to open, load type }.
        int DungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

        // Mode 1101 clears any earlier reservation, reserves the temple map, loads the GameLoading
        // scene at once and resets time to 1. Its early return skips the immortality pass,
        // SetPauseExit and GameEndReq below.
        if (DungeonMode == 1101)
        {
            Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING); 
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
				new object[] { "Lobby", UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
            Time.timeScale = 1.0f;

            return;
        }
        else if (DungeonMode == 1)
        {
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                new object[] { "Lobby",
                               UI_PANEL.STAGE_MAP_PANEL,
                               GameLoadingPanel.LoadType.TYPE_LOBBY });
        }
        else if (DungeonMode == 1001)
        {
            // Mode 1001 also passes null and the Attribute of the daily stage matching the
            // selected stage's DungeonID as fourth and fifth parameters.
            object tmpObj = TableManager.GetDailyStageByValue(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(1001).DungeonID).Attribute;

            Singleton<GameManager>.instance.AppStateManager.SetReserve( AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                new object[]{"Lobby", UI_PANEL.HEROES_TOWER_PANEL, 
                            GameLoadingPanel.LoadType.TYPE_LOBBY, null, tmpObj} );
        }
        else if (DungeonMode == 2001)
        {
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                new object[] { "Lobby",
                               UI_PANEL.GUILD_DUNGEON_ENTER_PANEL,
                               GameLoadingPanel.LoadType.TYPE_LOBBY });
        }
        else if (DungeonMode == 1701)// pvp
        {
			// Modes 1701, 1901 and 4001 also hide this pause panel at once. Mode 1401 only hides
			// it and reserves nothing.
			Singleton<GameManager>.instance.UIManager.HidePanel( UI_PANEL.PAUSE_PANEL );
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                new object[] { "Lobby",
                               UI_PANEL.PVP_BATTLE_LIST_PAENL,
                               GameLoadingPanel.LoadType.TYPE_LOBBY });
        }
        else if (DungeonMode == 1901)
        {
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.PAUSE_PANEL);
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                new object[] { "Lobby",
                               UI_PANEL.MULTI_PVP_PANEL,
                               GameLoadingPanel.LoadType.TYPE_LOBBY });
        }
        else if (DungeonMode == 4001)
        {
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.PAUSE_PANEL);
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                new object[] { "Lobby",
                               UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL,
                               GameLoadingPanel.LoadType.TYPE_LOBBY });
        }
        else if (DungeonMode == 1401)
        {
            // 종료 처리
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.PAUSE_PANEL);
        }
        else if (DungeonMode == 3001)
        {
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                new object[] { "Lobby",
                               UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL,
                               GameLoadingPanel.LoadType.TYPE_LOBBY });
        }
        else if (DungeonMode == 3101)
        {
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                new object[] { "Lobby",
                               UI_PANEL.HEROES_BATTLE_MAIN_PANEL,
                               GameLoadingPanel.LoadType.TYPE_LOBBY });
        }

        // Reached by every mode except 1101, which returned above.
        GameBase GB = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB;

        // Each controller on the player's team with a pawn and HP above 0 gets the IMMORTAL
        // condition. Null controllers, missing pawns and dead pawns are skipped.
        foreach (LDPlayerController tmpPlayerController in GB.teamController.GetPlayerList())
        {
            // check null
            if (tmpPlayerController == null)
                continue;

            // check LDPawn
            if (tmpPlayerController.GetLDPawn() == null || tmpPlayerController.GetLDPawnStat().HP <= 0)
                continue;

            tmpPlayerController.GetLDPawnStat().ApplyCondition(TypeConverter.TYPE.IMMORTAL);
        }

        // The opposing team may be absent, so it is checked for null before its living pawns get
        // the same treatment.
        if (GB.teamController.OtherTeam != null)
        {
            foreach (LDPlayerController tmpPlayerController in GB.teamController.OtherTeam.GetPlayerList())
            {
                // check null
                if (tmpPlayerController == null)
                    continue;

                // check LDPawn
                if (tmpPlayerController.GetLDPawn() == null || tmpPlayerController.GetLDPawnStat().HP <= 0)
                    continue;

                tmpPlayerController.GetLDPawnStat().ApplyCondition(TypeConverter.TYPE.IMMORTAL);
            }
        }

        // Time scale is reset to 1 here only for modes 1701 and 1901, and only when the replay
        // style is Style_None. Other modes keep the current scale.
        if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_None)
        {
            if (DungeonMode == 1701 ||
                DungeonMode == 1901)
            {
                Time.timeScale = 1f;
            }
        }

        // Unlike the 1101 branch, this path loads no scene itself. It only marks the pause exit
        // and sends the CONTINUE end request.
        Singleton<GameManager>.instance.GamedataManager.SetPauseExit();
        Singleton<GameManager>.instance.NetworkManager.GameEndReq(NetworkManager.GAME_END_TYPE.END_TYPE_CONTINUE);
    }

    void MainClick(GameObject go)
    {
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL) != null)
        {
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
        }

        (Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.LinkLift();

        int DungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

        // Same early path as in AdventureClick, but it returns to MAIN_PANEL.
        if (DungeonMode == 1101)
        {
            Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                new object[] { "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
            Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
            Time.timeScale = 1.0f;

            return;
        }
        else if (DungeonMode == 1401)
        {
            // 종료 처리
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.PAUSE_PANEL);
        }
        else
        {
            // With replay style Style_None, modes 1701, 1901 and 4001 load the main panel at once
            // and return. With any other replay style they hide the pause panel and fall through
            // to the common reservation below.
            if (DungeonMode == 1701 ||
                DungeonMode == 1901 ||
                DungeonMode == 4001)
            {
                if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_None)
                {
                    Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
                    Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                    new object[] { "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                    Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                    Time.timeScale = 1.0f;
                    Singleton<GameManager>.instance.GamedataManager.SetReplayFuncStyle(GameBase.ReplayFuncStyle.Style_None);

                    return;
                } 
                else
                {
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.PAUSE_PANEL);
                }
            }

            // 종료 처리
            Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                new object[] { "Lobby",
                                UI_PANEL.MAIN_PANEL,
                                GameLoadingPanel.LoadType.TYPE_LOBBY});
        }

        // Reached by every mode except 1101 and by 1701/1901/4001 outside Style_None. This is the
        // same immortality pass as in AdventureClick.
        GameBase GB = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB;

        foreach (LDPlayerController tmpPlayerController in GB.teamController.GetPlayerList())
        {
            // check null
            if (tmpPlayerController == null)
                continue;

            // check LDPawn
            if (tmpPlayerController.GetLDPawn() == null || tmpPlayerController.GetLDPawnStat().HP <= 0)
                continue;

            tmpPlayerController.GetLDPawnStat().ApplyCondition(TypeConverter.TYPE.IMMORTAL);
        }

        if (GB.teamController.OtherTeam != null)
        {
            foreach (LDPlayerController tmpPlayerController in GB.teamController.OtherTeam.GetPlayerList())
            {
                // check null
                if (tmpPlayerController == null)
                    continue;

                // check LDPawn
                if (tmpPlayerController.GetLDPawn() == null || tmpPlayerController.GetLDPawnStat().HP <= 0)
                    continue;

                tmpPlayerController.GetLDPawnStat().ApplyCondition(TypeConverter.TYPE.IMMORTAL);
            }
        }

        // Mode 4001 is not included here, so its time scale is left as it is.
        if (Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_None)
        {
            if (DungeonMode == 1701 ||
                DungeonMode == 1901)
            {
                Time.timeScale = 1f;
            }
        }

        Singleton<GameManager>.instance.GamedataManager.SetPauseExit();
        // Differs from AdventureClick in sending END_TYPE_EXIT instead of END_TYPE_CONTINUE.
        Singleton<GameManager>.instance.NetworkManager.GameEndReq(NetworkManager.GAME_END_TYPE.END_TYPE_EXIT);
    }

    /// <summary>
    /// Undoes the SetPause(true) from Init and then hands control back to the panel passed in
    /// through the relay data, if any.
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        Singleton<GameManager>.instance.GamedataManager.SetPause(false);

        if (this.returnpanel != null)
        {
            this.returnpanel.OnEscapeReturn();
        }
    }

    /// <summary>
    /// Behaves like ContinueClick after the base escape handling: it restores the saved time scale
    /// and closes.
    /// </summary>
    public override void OnEscape()
    {
        base.OnEscape();

        Time.timeScale = beforeTimeScale;

        CloseClick();
    }
}
