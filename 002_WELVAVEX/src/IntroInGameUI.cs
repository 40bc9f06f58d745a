/*
 * Drives the intro battle UI. On init it turns auto skills off, hides most of the panel and builds
 * a fixed list of skill buttons to point the player at. SetGuide moves the guide button onto the
 * skill button for a 1-based step and shows that step's text. IntroGuideButtonClicked then presses
 * that same skill and unpauses the players, so SetGuide must run before the click. Skip and
 * log-out freeze time behind a confirmation popup and restore it on either answer; confirming also
 * sets a flag that stops further guide prompts.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntroInGameUI : BaseInGameUI
{
	#region Member variables..
	/// <summary>
	/// 1-based index of the last step SetGuide showed. IntroGuideButtonClicked reads entry
	/// GuideStep - 1, so a click before any SetGuide would index -1.
	/// </summary>
	private int GuideStep = 0;
	/// <summary>
	/// Set once skip or log-out is confirmed; after that, SetGuide returns at once.
	/// </summary>
	private bool bSelectIntroEnd = false;
	/// <summary>
	/// Each entry pairs a SkillGroupUI object name with a button choice: 0 picks skill1Root and any
	/// other value picks skill2Root. Entry n-1 serves guide step n.
	/// </summary>
	List<KeyValuePair<string, int>> ltActivationSenarios = new List<KeyValuePair<string, int>>();
	#endregion

	#region Member properties..
	public int iActivationSenarioCount
	{
		get { return ltActivationSenarios.Count; }
	}
	#endregion

	#region Punction member functions..
	#region Initialize functions..
	public override void InitInGameUI(BaseGamePanel _panel)
	{
		base.InitInGameUI(_panel);

		Singleton<GameManager>.instance.GamedataManager.SetUseSkillAuto(false);

		panel.SkillGroupRoot.SetActive(false);
		panel.IntroSkillGuide.SetActive(true);
		panel.logOutButton.SetActive(true);

		InitActivationSenario();
	}
	/// <summary>
	/// Four steps: the second button of group "2", the second of "3", then the first and the second
	/// of "4".
	/// </summary>
	protected virtual void InitActivationSenario()
	{
		ltActivationSenarios.Add(new KeyValuePair<string, int>("2", 1));
		ltActivationSenarios.Add(new KeyValuePair<string, int>("3", 1));
		ltActivationSenarios.Add(new KeyValuePair<string, int>("4", 0));
		ltActivationSenarios.Add(new KeyValuePair<string, int>("4", 1));
	}
	protected override void InitTopLeft()
	{
		panel.bossInfoGroup.gameObject.SetActive(false);
	}
	protected override void InitTopRightButton()
	{
		panel.DirectionButton.SetActive(false);
		panel.viewButton.SetActive(false);
		panel.autoButton.SetActive(false);
		panel.chatButton.SetActive(false);
		panel.pauseButton.SetActive(true);
		UIEventListener.Get(panel.pauseButton).onClick = SelectPauseButton;

		panel.speedButton.SetActive(false);
		panel.TotalPointGroup.SetActive(false);
		UIEventListener.Get(panel.SkipButton).onClick = SelectSkip;
		// The skip button is visible only when the INTRO_SKIP_SWITCH parameter equals 1, but its
		// click handler is attached either way.
		if (TableManager.GetFixCByParameter("INTRO_SKIP_SWITCH").Value == 1)
		{
			panel.SkipButton.SetActive(true);
		}
		else
		{
			panel.SkipButton.SetActive(false);
		}

		// repositionNow makes the grid lay out its children again after the buttons above were
		// toggled.
		panel.TopRightGrid.repositionNow = true;
	}
	protected override void InitBottomLeftButton()
	{
		panel.DirectionButton.SetActive(false);
		panel.speedButton.SetActive(false);
		panel.replaySkipButton.SetActive(false);
		panel.BottomLeftGrid.repositionNow = true;
	}
	protected override void InitMidRight()
	{
		panel.stageNameLabel.gameObject.SetActive(false);

		panel.MiniMapGroup.SetActive(false);
		panel.stepGroup.SetActive(false);
		panel.clearTimeSandClock.gameObject.SetActive(false);
		panel.clearTimeLabel.gameObject.SetActive(false);
		panel.clearTimeBgSprite.gameObject.SetActive(false);
	}
	#endregion

	#region Showing UI..
	public override void ShowBossInfoGroup(LDPlayerController playerController)
	{
		base.ShowBossInfoGroup(playerController);

		// The skill buttons stay hidden from init until boss info is shown.
		panel.SkillGroupRoot.SetActive(true);
	}
	/// <summary>
	/// These empty overrides suppress the base boss-appear and main-message displays in the intro.
	/// </summary>
	public override void ShowBossAppear() { }
	public override void ShowMainMessage(BaseGamePanel.MESSAGE type) { }
	#endregion

	#region InGame UI Update..
	public override void SetMiniMap(int LinkCount) { }
	public override void MoveMiniMap(int MoveLink) { }
	public override void SetClearTime() { }
	#endregion

	#region Don't Hide UI
	/// <summary>
	/// Hides the listed groups, including skills and player and damage info. It leaves the skip,
	/// log-out, speed and intro guide objects as they are.
	/// </summary>
	public void SetOffAll()
	{
		// 불필요한 UI list
		panel.bossInfoGroup.gameObject.SetActive(false);
		panel.DirectionButton.SetActive(false);
		panel.viewButton.SetActive(false);
		panel.autoButton.SetActive(false);
		panel.chatButton.SetActive(false);
		panel.pauseButton.SetActive(false);
		panel.stageNameLabel.gameObject.SetActive(false);
		panel.MiniMapGroup.SetActive(false);
		panel.stepGroup.SetActive(false);
		panel.clearTimeSandClock.gameObject.SetActive(false);
		panel.clearTimeLabel.gameObject.SetActive(false);
		panel.clearTimeBgSprite.gameObject.SetActive(false);
		panel.DamageInfoRoot.SetActive(false);
		panel.PlayerInfoRoot.SetActive(false);
		panel.mainMessageGroup.SetActive(false);
		panel.buffMessageGroup.SetActive(false);
		panel.BossAppearGroup.SetActive(false);
		panel.SkillGroupRoot.SetActive(false);
	}
	#endregion

	#region etc..
	public void SetStartUI()
	{
		panel.TopLeftGrid.Reposition();
		panel.TopRightGrid.repositionNow = true;

		panel.stageNameLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Fades the intro overlay from almost transparent to opaque over fTime, then back to 0.01 over
	/// 0.5 seconds. The returned tween is the fade-in, so a caller can hook its end. The guide
	/// button and text are hidden first.
	/// </summary>
	public TweenAlpha FadeInOut(Color fadeColor, float fTime = 0.5f)
	{
		panel.IntroSkillGuideButton.SetActive(false);
		panel.IntroSkillGuideDesc.gameObject.SetActive(false);

		// Destroying any old TweenAlpha first means Begin adds a fresh component without the
		// callbacks an earlier fade left in onFinished.
		TweenAlpha twaItem = panel.IntroFadeInOutSprite.GetComponent<TweenAlpha>();
		if (null != twaItem)
		{
			UnityEngine.Object.DestroyImmediate(twaItem);
		}
		panel.IntroFadeInOutSprite.color = fadeColor;
		twaItem = TweenAlpha.Begin(panel.IntroFadeInOutSprite.gameObject, fTime, 1);
		// The sprite's alpha is set to match the tween's start, so the first frame does not flash
		// at its previous alpha.
		twaItem.from = 0.01f;
		panel.IntroFadeInOutSprite.alpha = 0.01f;

		twaItem.onFinished.Add(new EventDelegate(delegate()
		{
			TweenAlpha twaFadeInOut = panel.IntroFadeInOutSprite.GetComponent<TweenAlpha>();
			if (null != twaFadeInOut)
			{
				UnityEngine.Object.DestroyImmediate(twaFadeInOut);
			}

			// The fade-out has no finished callback and rests at alpha 0.01.
			TweenAlpha.Begin(panel.IntroFadeInOutSprite.gameObject, 0.5f, 0.01f);
		}));
		return twaItem;
	}

	public override void SelectSkip(GameObject go)
	{
		// Time stays frozen while the popup is open; the confirm and the cancel callbacks both set
		// timeScale back to 1.
		Time.timeScale = 0.0f;

		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Skip_Intro", null, 
		() =>
		{
			((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).GB.LinkLift();
			((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).GB.ClearGame();

			bSelectIntroEnd = true;
			Time.timeScale = 1.0f;
		},

		() =>
		{
			Time.timeScale = 1.0f;
		});
	}
	public override void SelectLogOut(GameObject go)
	{
		Time.timeScale = 0.0f;

		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Login_Another", null,
		() =>
		{
			// On the WELMEZA platform this calls Util.DradevoLogout(true); on any other platform
			// it reloads the "ReStart" level.
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
			{
				Util.DradevoLogout(true);
			}
			else
			{
				Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
			}
			bSelectIntroEnd = true;
			Time.timeScale = 1.0f;
		},

		() =>
		{
			Time.timeScale = 1.0f;
		});
	}
	/// <summary>
	/// Shows the prompt for a 1-based guide step. A step past the list length shows nothing and
	/// keeps the step of the prompt already shown, which IntroGuideButtonClicked uses.
	/// </summary>
	public void SetGuide(int guideStep)
	{
		// 스킵하면 가이드 처리하지 않음
		if (bSelectIntroEnd)
		{
			return;
		}

		// Steps past the list length return early and keep the earlier GuideStep. guideStep must
		// be 1 or more, because entry guideStep - 1 is read below.
		if (ltActivationSenarios.Count < guideStep)
		{
			return;
		}
		GuideStep = guideStep;
		panel.IntroSkillGuideButton.SetActive(true);
		KeyValuePair<string, int> kvpActivation = ltActivationSenarios[guideStep - 1];

		// Finds the skill group whose object name matches the key and puts the guide button on the
		// chosen root, copying its first child's scale if it has one. With no match, the button
		// stays where it was.
		foreach (SkillGroupUI curSkillGroup in panel.SkillGroupRoot.transform.GetComponentsInChildren<SkillGroupUI>())
		{
			if (curSkillGroup.gameObject.name == kvpActivation.Key)
			{
				Transform tfCopy = (kvpActivation.Value != 0 ? curSkillGroup.skill2Root.transform : curSkillGroup.skill1Root.transform);

				panel.IntroSkillGuideButton.transform.position = tfCopy.position;
				if (tfCopy.childCount > 0)
				{
					panel.IntroSkillGuideButton.transform.localScale = tfCopy.GetChild(0).localScale;
				}
				break;
			}
		}
		panel.IntroSkillGuideDesc.gameObject.SetActive(true);
		// The text comes from UI codes Intro_UI_1 to Intro_UI_5, keyed by step number.
		if(guideStep == 1)
		{
			panel.IntroSkillGuideDesc.SetDescBox(TableManager.ParseUICode("Intro_UI_1"));
		}
		else if (guideStep == 2)
		{
			panel.IntroSkillGuideDesc.SetDescBox(TableManager.ParseUICode("Intro_UI_2"));
		}
		else if (guideStep == 3)
		{
			panel.IntroSkillGuideDesc.SetDescBox(TableManager.ParseUICode("Intro_UI_3"));
		}
		else if (guideStep == 4)
		{
			panel.IntroSkillGuideDesc.SetDescBox(TableManager.ParseUICode("Intro_UI_4"));
		}
		else if (guideStep == 5)
		{
			panel.IntroSkillGuideDesc.SetDescBox(TableManager.ParseUICode("Intro_UI_5"));
		}
	}
	/// <summary>
	/// Hides the prompt, clicks the skill that the current step points at, then unpauses every
	/// player in the team's own list and in its current link group's team.
	/// </summary>
	public void IntroGuideButtonClicked()
	{
		panel.IntroSkillGuideDesc.gameObject.SetActive(false);
		panel.IntroSkillGuideButton.SetActive(false);

		KeyValuePair<string, int> kvpActivation = ltActivationSenarios[GuideStep - 1];

		foreach (SkillGroupUI curSkillGroup in panel.SkillGroupRoot.transform.GetComponentsInChildren<SkillGroupUI>())
		{
			if (curSkillGroup.gameObject.name == kvpActivation.Key)
			{
				Common_SkillInGame curSkill = kvpActivation.Value != 0 ? curSkillGroup.skill2Root.GetComponentInChildren<Common_SkillInGame>() : curSkillGroup.skill1Root.GetComponentInChildren<Common_SkillInGame>();
				if (curSkill != null)
				{
					curSkill.SkillButtonClick(curSkill.gameObject);

					TeamController tareget = curSkill.ldPlayerController.TController;

					// With no TController, the skill is still clicked but no player is unpaused.
					if (tareget != null)
					{
						foreach (LDPlayerController lpc in tareget.CurrentLinkGroup.LinkTeam.PlayerList)
						{
							lpc.Pause(false);
						}
						foreach (LDPlayerController lpc in tareget.PlayerList)
						{
							lpc.Pause(false);
						}
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Pausing is refused outside APP_STATE_GAME, after a clear, or while a dialogue panel is open.
	/// Otherwise camera shake stops, time freezes and the pause panel opens with relay value 1.0.
	/// </summary>
	public override void SelectPauseButton(GameObject go)
	{
		// 준비 상태 또는 클리어 했을 때 일시정지 하지 않음
		if (!(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME) || 
			((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).GB.IsGameClear() == true)
		{
			return;
		}

		// 대화중에는 일시정지 하지 않음
		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DIALOGUE_PANEL) != null)
		{
			return;
		}

		((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).
			GetComponent<APP_STATE_GAME>().GB.CameraController.m_CameraBase.DeActiveShake();

		float fRelayValue = 1.0f;
		Time.timeScale = 0.0f;

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PAUSE_PANEL, new BaseUIRelayData(UI_PANEL.PAUSE_PANEL, fRelayValue));
	}
	#endregion
	#endregion
}
