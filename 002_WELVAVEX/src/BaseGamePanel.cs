/*
 * Picks one in-game UI behaviour object from the current dungeon mode during Init and then hands
 * nearly every display request to it. It passes itself in so that behaviour can drive the widgets
 * declared here. Start registers that behaviour's events plus this panel's chat and
 * skill-direction handlers, and Destroy removes the same set, so the two calls pair up. Update
 * throttles the clear-time refresh to about once a second and player-info depth sorting to about
 * ten times a second. Delayed messages go through the game's time modulator, and every callback
 * checks bDestroy so nothing runs after teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseGamePanel : BasePanel
{
	/// <summary>
	/// ShowMainMessage also uses these names, via ToString, as timer names when a message is
	/// delayed.
	/// </summary>
	public enum MESSAGE
	{
		BATTLE_START, BATTLE_NEXT, BATTLE_FAIL, BATTLE_TIME_OVER, BATTLE_VICTORY, BATTLE_TEAMSTART,
	}

	public UIGrid TopLeftGrid;

	public BossInfoGroup bossInfoGroup;

	public GameObject viewButton;
	public UILabel viewButtonLabel;

	public GameObject viewButtonImage;

	public GameObject chatButton;
	
	public GameObject autoButton;
	public UILabel AutoOnOffLabel;

	public GameObject pauseButton;
	
	public UIGrid TopRightGrid;

    public GameObject TotalPointGroup;
    public UILabel TotalPointLabel;

	public GameObject alarmGroup;
	public UILabel alarmNickLabel;
	public UILabel alarmLabel;
	
	public GameObject SkipButton;

	public UILabel HelpMessageLabel;


	public UIGrid SkillDirectionGrid;
	public GameObject SkillDirectionGrid_Right;
    public GameObject SkillDirectionAttackItemObj;
    public GameObject SkillDirectionBuffItemObj;


	public GameObject PlayerInfoRoot;

	public GameObject DamageInfoRoot;

	public GameObject mainMessageGroup;
	public UISprite mainMessageSprite;
	public UILabel mainMessageLabel;

	public GameObject buffMessageGroup;
	public UILabel buffMessageLabel;



	public GameObject BossAppearGroup;

	public UISprite DirectionBack;

	public UISprite IntroFadeInOutSprite;

	public GameObject SkillGroupRoot;

	public GameObject IntroSkillGuide;
	public GameObject IntroSkillGuideButton;
	public IntroInGameUIDescBox IntroSkillGuideDesc;


	public UILabel stageNameLabel;
	public GameObject stepGroup;
	public UILabel stepLabel;


	public GameObject clearTimeGroup;
	public UILabel clearTimeLabel;
	public UISprite clearTimeBgSprite;
	public UISprite clearTimeSandClock;

	public GameObject MiniMapGroup;
	public Transform MiniMap_MyPos;
	public GameObject MiniMapLink1Group;
	public GameObject MiniMapLink2Group;
	public GameObject MiniMapLink3Group;
	float MovePos;
	public float Link1MoveGap, Link2MoveGap, Link3MoveGap;

	public UIGrid skillUseDirUIGrid;

	public GameObject logOutButton;

	public UIGrid BottomLeftGrid;

	public GameObject DirectionButton;
	public UILabel DirectionOnOffLabel;

	public GameObject speedButton;
	public GameObject normalSpeedGroup;
	public GameObject fastSpeedGroup;
	public GameObject speedBackGroup;

	public GameObject replaySkipButton;

	public BaseInGameUI baseInGameUI;

	/// <summary>
	/// Filled in Init from the UIPanel on this same object rather than from the inspector.
	/// </summary>
	[HideInInspector]
	public UIPanel CachedUIPanel;

	/// <summary>
	/// Timestamps compared against Time.time in Update to throttle the two periodic refreshes.
	/// </summary>
	float LastUpdateTimeBySortDepthPlayerInfo;
	float LastUpdateTime = 0.0f;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		// With a zero duration, an NGUI TweenAlpha jumps straight to its end value, so the panel
		// does not fade in.
		TweenAlpha tweenalpha = GetComponent<TweenAlpha>();
		if (null != tweenalpha)
			tweenalpha.duration = 0.0f;

		base.Init(panel, data);

		CachedUIPanel = GetComponent<UIPanel>();

		// The three PvP modes share PvPInGameUI, and any mode not listed falls back to
		// NormalInGameUI, so baseInGameUI is set whatever the mode.
		int dungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
		if ((int)DUNGEON_TYPE.GENERAL == dungeonMode)
			baseInGameUI = new NormalInGameUI();
		else if ((int)DUNGEON_TYPE.HERO == dungeonMode)
			baseInGameUI = new HeroInGameUI();
		else if ((int)DUNGEON_TYPE.IMMORTAL == dungeonMode)
			baseInGameUI = new ImmortalInGameUI();
		else if ((int)DUNGEON_TYPE.INTRO == dungeonMode)
			baseInGameUI = new IntroInGameUI();
		else if ((int)DUNGEON_TYPE.PVP == dungeonMode)
			baseInGameUI = new PvPInGameUI();
		else if ((int)DUNGEON_TYPE.ASYNC_PVP == dungeonMode)
			baseInGameUI = new PvPInGameUI();
		else if ((int)DUNGEON_TYPE.SYNC_PVP == dungeonMode)
			baseInGameUI = new PvPInGameUI();
		else if ((int)DUNGEON_TYPE.GUILDRAID == dungeonMode)
			baseInGameUI = new GuildInGameUI();
        else if ((int)DUNGEON_TYPE.WEEKLY == dungeonMode)
            baseInGameUI = new WeeklyDungeonInGameUI();
		else if ((int)DUNGEON_TYPE.FRIENDBOSS == dungeonMode)
			baseInGameUI = new FriendBossInGameUI();
        else
			baseInGameUI = new NormalInGameUI();

		// This must run before Start, because Start calls RegistEventByGameUI on the same object.
		baseInGameUI.InitInGameUI(this);

        // Counts attribute values 0 through LIGHT inclusive. Each aura effect that loads is passed
        // to ResourceManager.TextureCache, and the loaded instance is then destroyed rather than
        // kept.
        for (int i = 0, count = (int)(ATTRIBUTE.LIGHT+1); i < count; ++i)
		{
			GameObject tempObj = Util.LoadAuraEffect((ATTRIBUTE)i);
			if (null != tempObj)
			{
				ResourceManager.TextureCache(tempObj);
				GameObject.Destroy(tempObj);
			}
		}
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
		// Guarded because OnDestroy can run on an object whose Init never assigned the behaviour.
		if(baseInGameUI != null)
		baseInGameUI.OnDestroy();
	}

	public override void Start()
	{
		base.Start();

		baseInGameUI.RegistEventByGameUI();

		// Destroy builds new delegates over the same methods and target, and C# delegate equality
		// compares method and target, so RemoveEvent matches these registrations.
		EventListener.RegistEvent(new EventListener.NoParameterFunc(ChangeSkillUseDirUI));
		EventListener.RegistEvent(new EventListener.OneParameterFunc(UpdateChat));
	}

	public override void Destroy()
	{
		base.Destroy();

		baseInGameUI.RemoveEventByGameUI();

		EventListener.RemoveEvent(new EventListener.NoParameterFunc(ChangeSkillUseDirUI));
		EventListener.RemoveEvent(new EventListener.OneParameterFunc(UpdateChat));
	}

	public void ShowMainMessage(MESSAGE type, float delayTime)
	{
		// A delay at or below float.Epsilon, including zero or a negative value, shows the message
		// at once. Otherwise a one-shot timer named after the type, such as "BATTLE_VICTORY",
		// shows it later, unless the panel was destroyed in the meantime.
		if (delayTime > float.Epsilon)
		{
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate(string obj) {
				if (bDestroy) return;
				baseInGameUI.ShowMainMessage(type);
			}, type.ToString(), delayTime, false, false);
		}
		else
			baseInGameUI.ShowMainMessage(type);
	}
	public void ShowBuffMessage(LDBuffProperty buff, float delayTime)
	{
		// Same scheme as ShowMainMessage, with the timer named by the buff's BuffName.
		if (delayTime > float.Epsilon)
		{
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate(string obj) {
				if (bDestroy) return;
				baseInGameUI.ShowBuffMessage(buff);
			}, buff.BuffName, delayTime, false, false);
		}
		else
			baseInGameUI.ShowBuffMessage(buff);
	}

	/// <summary>
	/// Resetting alpha to 1 makes a half-faded alarm fully visible again. Each new chat message
	/// then restarts the fade-out after a 2 second delay.
	/// </summary>
	void UpdateChat(object msg)
	{
		alarmNickLabel.text = Util.GetChatNickMessage(msg);
        alarmLabel.text = Util.GetEncodingChatMessage(msg);
        alarmLabel.supportEncoding = Common_ChatLabel.IsEncoding(msg);
		alarmGroup.GetComponent<UIWidget>().alpha = 1f;

		CUSTOM_ANIMATION_DATA data = new CUSTOM_ANIMATION_DATA();
		data.delayTime = 2f;
		UIDirectionManager.SetAnimation(alarmGroup, UIDirectionManager.ANIMAIONTYPE.FADE_OUT, null, data);
	}

	/// <summary>
	/// From here to GameStart, each method simply passes its arguments on to the mode-specific
	/// behaviour chosen in Init.
	/// </summary>
	public void AddPlayerInfoUI(UI_OBJECT uiObjType, LDPawn ldPawn)
	{
		baseInGameUI.AddPlayerInfoUI(uiObjType, ldPawn);
	}

	public void SetPlayerInfoByGameEnd(List<int> levelUpCharList)
	{
		baseInGameUI.SetPlayerInfoByGameEnd(levelUpCharList);
	}

	public void ShowDamageInfoUI(DamageInfoUI.Damage type, LDPawn ldPawn, int Value, int hitAttributeType)
	{
		baseInGameUI.ShowDamageInfoUI(type, ldPawn, Value, hitAttributeType);
	}
	public void ShowNoneDamageInfoUI(DamageInfoUI.NoneDamage type, LDPawn ldPawn, int Value = 0, string OptionStr = "", float OptionValue = 0.0f)
	{
		baseInGameUI.ShowNoneDamageInfoUI(type, ldPawn, Value, OptionStr, OptionValue);
	}
	public void ShowDamageInfoString(LDPawn ldPawn, string valueString)
	{
		baseInGameUI.ShowDamageInfoString(ldPawn, valueString);
	}

	public void ShowBossInfoGroup(LDPlayerController playerController)
	{
		baseInGameUI.ShowBossInfoGroup(playerController);
	}

	public void ShowBossAppear()
	{
		baseInGameUI.ShowBossAppear();
	}
	public void BossAppearEnd()
	{
		baseInGameUI.BossAppearEnd();
	}

	public void InitSkillGroupUI()
	{
		baseInGameUI.InitSkillGroupUI();
	}
	public void AttachSkillGroupUI(UI_OBJECT uiObjType, LDPlayerController ldPlayerController)
	{
		baseInGameUI.AttachSkillGroupUI(uiObjType, ldPlayerController);
	}

	public void AddSkillUseDirectionUI(string skillName, bool bAttackSkill, bool bComboSkill)
	{
		baseInGameUI.AddSkillUseDirectionUI(skillName, bAttackSkill, bComboSkill);
	}
	public void ChangeSkillUseDirUI()
	{
		baseInGameUI.ChangeSkillUseDirUI();
	}

	public void SetMiniMap(int LinkCount)
	{
		baseInGameUI.SetMiniMap(LinkCount);
	}

	public void MoveMiniMap(int MoveLink)
	{
		baseInGameUI.MoveMiniMap(MoveLink);
	}

	public void GameStart()
	{
		baseInGameUI.GameStart();
	}

	/// <summary>
	/// Time.time follows time scale. At a steady 60 fps the strict comparison with 0.1 lets depth
	/// sorting run about every sixth or seventh frame, while the clear time refreshes about once
	/// per second.
	/// </summary>
	void Update()
	{
		if(Time.time - LastUpdateTime > 1.0f)
		{
			LastUpdateTime = Time.time;
			baseInGameUI.SetClearTime();
        }

        if(Time.time - LastUpdateTimeBySortDepthPlayerInfo > 0.1f)
        {
            LastUpdateTimeBySortDepthPlayerInfo = Time.time;
            baseInGameUI.SortDepthPlayerInfo();
        }
	}


	/// <summary>
	/// Reaches the intro-only handler by casting the behaviour chosen in Init to IntroInGameUI.
	/// </summary>
	public void IntroGuideButtonClicked()
	{
		(baseInGameUI as IntroInGameUI).IntroGuideButtonClicked();
	}

	public void SetDirectionUI(bool bSetActive)
	{
		baseInGameUI.SetDirectionUI(bSetActive);
	}

	public void SetDirectionDamageUI(bool bSetActive)
	{
		baseInGameUI.SetDirectionDamageUI(bSetActive);
	}
		

	public void FadeBackGroundEnd()
	{
	}

	/// <summary>
	/// The coroutine is started by its string name.
	/// </summary>
	public void ShowCharacterAuraDirection()
	{
		StartCoroutine("ShowCharacterAuraDirectionCor");
	}

	System.Collections.IEnumerator ShowCharacterAuraDirectionCor()
	{
		// realtimeSinceStartup ignores Time.timeScale, so the wait stays 0.8 real seconds at fast
		// speed or at time scale zero.
		float fStartTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - fStartTime < 0.8f)
			yield return null;

		SetCharacterAuraDirection();
		yield break;
	}

	void SetCharacterAuraDirection()
	{
		// Reads the team from the current app state, cast directly to APP_STATE_GAME.
		GameBase gb = ((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).GB;
		foreach (LDPlayerController ldPlayerController in gb.teamController.PlayerList)
		{
			// Each player is linked to the team controller before its affectors are checked.
			ldPlayerController.TController = gb.teamController;
			Debug.Log(ldPlayerController.GetLDPawn().name);
			List<string> directionMsgList = new List<string>();

			bool isAuraUse = false;
			foreach (AffectorSet affectorSet in ldPlayerController.affectorController.GetAffectorSetsToArray())
			{
				foreach (Affector affector in affectorSet.GetAffectorsToArray())
				{

					// Only AURA_PASSIVE affectors add text. A description that is empty or the
					// literal "Blank" is skipped, so isAuraUse becomes true only when at least one
					// line was kept.
					if (affector is AURA_PASSIVE)
					{
						AURA_PASSIVE aura = (affector as AURA_PASSIVE);
						aura.CheckUse();
						RowDataContainer.Skills_Aura_Apply.DataSegment temp = TableManager.GetSkillAuraApplyByApplyID(aura.AuraProperty.ApplyID);

						if (!string.IsNullOrEmpty(temp.Simple_Description) && !temp.Simple_Description.Equals("Blank"))
						{
							directionMsgList.Add(temp.Simple_Description);
							isAuraUse = true;
						}
					}
				}
			}

			if (isAuraUse == true)
			{
				// The character's group index selects a Char_List row, and that row's Attribute
				// picks which aura effect is attached to the pawn.
				RowDataContainer.Char_List.DataSegment charList = TableManager.GetChar_ListByCharGroupIndex(ldPlayerController.GetLDPawnStat().GroupIdx);
				ldPlayerController.GetLDPawn().EFXAttachToLocator(Util.LoadAuraEffect((ATTRIBUTE)charList.Attribute));
			}

			// Called even with an empty list, which ShowCharBuffDirection ignores.
			ShowCharBuffDirection(ldPlayerController.GetLDPawn(), directionMsgList.ToArray());
		}
	}

	/// <summary>
	/// Shows the last string, drops it from the array and schedules itself again 0.3 s later with
	/// the shorter array. For ["A","B","C"], C shows at once, B after 0.3 s and A after 0.6 s, so
	/// lines appear in reverse order. Resize runs before the delegate is made, so the closure
	/// captures the shortened array.
	/// </summary>
	public virtual void ShowCharBuffDirection(LDPawn ldPawn, params string[] strArray)
	{
		if (null == ldPawn || null == strArray || 0 == strArray.Length)
			return;

		string t_string = strArray[strArray.Length - 1];
		UITransitionor.AddDamageInfoStringUI(ldPawn, t_string);
		System.Array.Resize(ref strArray, strArray.Length - 1);
		if (0 >= strArray.Length) return;
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate(string obj) {
			if (bDestroy) return;
			ShowCharBuffDirection(ldPawn, strArray);
		}, "ShowCharBuffDirection", 0.3f, false, false);
	}

	/// <summary>
	/// Escape opens the pause menu while the pause button is visible and the game is running and
	/// not cleared. In every other case it shows the ending popup.
	/// </summary>
	public override void OnEscape()
	{
		if (pauseButton.activeSelf && Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME &&
				false == (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.IsGameClear())
		{
			baseInGameUI.SelectPauseButton(null);
		}
		else
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL);
	}

    /// <summary>
    /// "###,##0" groups thousands and keeps at least one digit. For example 1234567 becomes
    /// "1,234,567" (the separator depends on culture) and 0 becomes "0", and the PVP_UI_26 text is
    /// appended after the number.
    /// </summary>
    public void SetTotalPointUpdate(long totalDamage)
    {
        TotalPointLabel.text = totalDamage.ToString("###,##0") + TableManager.ParseUICode("PVP_UI_26", true);
    }

	/// <summary>
	/// Only "Notify_WhiteOut" is handled. It tweens DirectionBack from opaque white to transparent
	/// white over 1.5 s, and any other name does nothing.
	/// </summary>
	public void UIDirectionNotify(string EventName)
	{
		
		switch (EventName)
		{ 
			case "Notify_WhiteOut":
				{
				TweenColor.Begin(DirectionBack.gameObject, 1.5f, Variable.GetColor(1.0f, 1.0f, 1.0f, 0.0f)).from = Variable.GetColor(1.0f, 1.0f, 1.0f, 1.0f);
				}
				break;
		}
		
	}

	/// <summary>
	/// Uses the same condition as OnEscape. The paused argument is not read, so this runs both when
	/// the app loses focus and when it returns.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (pauseButton.activeSelf && Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME &&
				false == (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.IsGameClear())
		{
			baseInGameUI.SelectPauseButton(null);
		}
	}
}
