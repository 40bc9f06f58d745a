using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Object = UnityEngine.Object;
using WELVAVEX;
using Xunit;

/// <summary>
/// What a new player meets in the lobby: the platform's notices, the main tutorial and the help popups.
/// </summary>
public class InventoryTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public InventoryTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	// The lobby scene fetches the platform's notice list and pages through it in the notice popup.
	[Fact]
	public void LobbyShowsThePlatformsNoticeUntilNext()
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, "Nell", out kAccount);
		string strSys = NetworkMessenger.WelmezaSys;
		NetworkMessenger.WelmezaSys = "http://127.0.0.1:" + kServer.iPort + "/platform";
		try
		{
			UnityHost.LoadScene("Lobby_02");
			GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
			// What the lobby state does on entering: the checks the main panel held back.
			kGame.GamedataManager.CheckAccLevelUp();
			GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.NOTICE_POPUP_PANEL) != null);
			Assert.Equal("Welcome", kGame.PluginManager.GetWelmezaNoticeInfo(0).title);
			Assert.Equal("http://127.0.0.1:" + kServer.iPort + "/cdn/Dev/Image/sale_gold.png", GameScreen.Find("NoticePopupPanel(Clone)/UrlTexture").GetComponent<DownloadTexture>().url);
			GameScreen.Click("NoticePopupPanel(Clone)/NextButton");
			GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.NOTICE_POPUP_PANEL) == null);
		}
		finally
		{
			NetworkMessenger.WelmezaSys = strSys;
		}
	}

	// A new player's lobby scene with its characters.
	GameManager Lobby(string strNick)
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, strNick, out kAccount);
		kGame.NetdataManager.SetCharacterList(NJson.Decode<EFCharacterDetail.Ack>(kServer.Call("EFCharacterDetail", kGame.NetdataManager.GetSessionKey())).characters);
		UnityHost.LoadScene("Lobby_02");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		return kGame;
	}

	// A new account at the lobby, whose main tutorial starts once its first quest's story is read.
	GameManager NewAccountAtTheLobby(string strNick)
	{
		GameManager kGame = Lobby(strNick);
		// A new account's step, which the fixture's full skip moved on.
		kServer.Call("EFGuideSetStep", kGame.NetdataManager.GetSessionKey(), "\"guide\":0");
		kGame.NetdataManager.SetGuideStep(0);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null);
		for (int i = 0; i < 10 && kGame.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null; ++i)
		{
			GameScreen.Click("QuestPanel(Clone)/NextButton");
			GameScreen.Until(() => UnityHost.Find("UIRoot/IndicatorPanel(Clone)/backGround") == null || !UnityHost.Find("UIRoot/IndicatorPanel(Clone)/backGround").activeInHierarchy);
		}
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null);
		return kGame;
	}

	// The guide's first step is saved, the mage's lines follow on the back's taps, and the skip goes on
	// to the arrow on the battle button, which the tutorial lifts above its cover and passes the tap to.
	[Fact]
	public void TutorialTalksThenPointsAtTheBattleButton()
	{
		GameManager kGame = NewAccountAtTheLobby("Tia");
		Assert.Equal("Mage", GameScreen.Text("TutorialPanel(Clone)/DescGroup/NPCNameLabel"));
		Assert.Equal("Welcome to town! Heroes gather here before they set out.", GameScreen.Text("TutorialPanel(Clone)/DescGroup/DescLabel"));
		Assert.Contains("\"guide\":{\"step\":1", kServer.Call("EFAccountData", kGame.NetdataManager.GetSessionKey()));
		GameScreen.Click("TutorialPanel(Clone)/DescBack");
		GameScreen.Click("TutorialPanel(Clone)/DescBack");
		Assert.StartsWith("Goblins still hold the forest road.", GameScreen.Text("TutorialPanel(Clone)/DescGroup/DescLabel"));
		GameScreen.Click("TutorialPanel(Clone)/DescGroup/SkipButton");
		Assert.NotNull(UnityHost.Find("UIRoot/TutorialPanel(Clone)/TargetRoot/BattleButton(Clone)"));
		Assert.False(UnityHost.Find("UIRoot/MainPanel(Clone)/Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton").activeSelf);
		Assert.False(UnityHost.Find("UIRoot/TutorialPanel(Clone)/DescGroup").activeSelf);
		// The arrowed button taps the battle button; the tutorial stays over the page it opens.
		GameScreen.Click("TargetRoot/BattleButton(Clone)");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.BATTLE_MAP_PANEL) != null);
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL));
	}

	// Skipped from the mage's first line, the guide's arrows lead from the battle button through the
	// battle map's adventure button and the first stage to its start; that tap ends guide 1 and saves
	// the next step on the server.
	[Fact]
	public void TutorialArrowsLeadIntoTheFirstStageAndEndTheGuide()
	{
		GameManager kGame = NewAccountAtTheLobby("Tom");
		// The battle power table the stage's entry reads, as the login fetches it from the CDN.
		GameScreen.LoadBattlePowerReference();
		GameScreen.Click("TutorialPanel(Clone)/DescGroup/SkipButton");
		foreach (string strTarget in new[] { "BattleButton", "AdventureButton", "10101", "EnterButton" })
		{
			GameScreen.Until(() => UnityHost.Find("UIRoot/TutorialPanel(Clone)/TargetRoot/" + strTarget + "(Clone)") != null && (UnityHost.Find("UIRoot/IndicatorPanel(Clone)/backGround") == null || !UnityHost.Find("UIRoot/IndicatorPanel(Clone)/backGround").activeInHierarchy));
			Assert.Equal(1, kGame.NetdataManager.GetGuide().step);
			GameScreen.Click("TargetRoot/" + strTarget + "(Clone)");
		}
		// The panel closes, the server's answer replaces the guide's data and the stage starts.
		Account.Guide kSent = kGame.NetdataManager.GetGuide();
		Assert.NotEqual(1, kSent.step);
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL));
		GameScreen.Until(() => kGame.NetdataManager.GetGuide() != kSent);
		Assert.Equal(kSent.step, kGame.NetdataManager.GetGuide().step);
		Assert.Equal(kSent.step, (int)JsonNode.Parse(kServer.Call("EFAccountData", kGame.NetdataManager.GetSessionKey()))["account"]["guide"]["step"]);
		GameScreen.Until(() => kGame.GamedataManager.GetMonsterInfoList().Count > 0);
	}

	// The full skip asks first, then the server moves the step past the main tutorial and the panel closes.
	[Fact]
	public void TutorialFullSkipAsksThenEndsTheMainTutorial()
	{
		GameManager kGame = NewAccountAtTheLobby("Theo");
		GameScreen.Click("TutorialPanel(Clone)/DescGroup/FullSkipButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		PopupPanel2 kPopup = kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>();
		Assert.Equal("Skip the rest of the guide? It will not be shown again.", kPopup.messageLabel.text);
		Assert.True(UICamera.Click(kPopup.buttonRoot.transform.GetChild(0).gameObject));
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) == null);
		Assert.Equal(4, kGame.NetdataManager.GetGuide().step);
		Assert.Contains("\"guide\":{\"step\":4", kServer.Call("EFAccountData", kGame.NetdataManager.GetSessionKey()));
	}

	// The immortal temple's help button, from the battle map, opens the help popup with the temple's text.
	[Fact]
	public void TempleHelpButtonOpensTheHelpPopup()
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, "Hal", out kAccount);
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.BATTLE_MAP_PANEL) != null);
		GameScreen.Click("ImmortalButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL) != null);
		GameScreen.Click("ImmortalTempleMapPanel(Clone)/HelpButton");
		Assert.Equal("Immortal temple", GameScreen.Text("UIHelpPopupPanel(Clone)/titleLabel"));
		Assert.StartsWith("Each floor of the temple", GameScreen.Text("UIHelpPopupPanel(Clone)/descScrollView/descLabel"));
		GameScreen.Click("UIHelpPopupPanel(Clone)/CloseButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.UIHELP_POPUP_PANEL) == null);
	}

	// A ranked player's row opens that player's summary; found by nickname on the friends screen, the
	// player is visited from its row and asked to be a friend.
	[Fact]
	public void RankedPlayersSummaryOpensAndAFoundPlayerIsVisited()
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, "Vic", out kAccount);
		kServer.NewPlayer("Vera");
		kGame.UIManager.ShowPanel(UI_PANEL.RANKING_PANEL, new BaseUIRelayData(UI_PANEL.RANKING_PANEL, new object[] { "00", "12,0" }));
		PVPUserListItem kRow = null;
		GameScreen.Until(() => (kRow = System.Array.Find(Object.FindObjectsOfType<PVPUserListItem>(), x => x.transform.parent.name == "rankWrapContent" && x.topLabel.text == "Vera")) != null);
		Assert.True(UICamera.Click(kRow.transform.Find("button").gameObject));
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.USER_SUMMARY_POPUP_PANEL) != null);
		Assert.Equal("Vera", GameScreen.Text("UserSummaryPopupPanel(Clone)/nickLabel"));
		Assert.Equal("Lv. 1", GameScreen.Text("UserSummaryPopupPanel(Clone)/levelLabel"));
		GameScreen.Click("UserSummaryPopupPanel(Clone)/closeButton");

		kGame.UIManager.ShowFriendPanel();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL) != null);
		GameScreen.Click("FriendMainPanel(Clone)/tabs/2");
		GameScreen.Find("requestGroup/findInput").GetComponent<UIInput>().value = "Vera";
		GameScreen.Click("requestGroup/findButton");
		GameScreen.Until(() => GameObject.Find("recommendGrid/FriendRecommendItem(Clone)/nameLabel") != null && GameScreen.Text("recommendGrid/FriendRecommendItem(Clone)/nameLabel") == "Vera");
		GameScreen.Click("FriendRecommendItem(Clone)/visitButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) != null);
		UnityHost.RunFrame();
		Assert.Equal("Vera", GameScreen.Text("VisitPanel(Clone)/AccountGroup/nameLabel"));
		Assert.Equal("1", GameScreen.Text("VisitPanel(Clone)/AccountGroup/levelLabel"));
		// A friend request sent from the visit joins the sent requests that the friends screen lists.
		GameScreen.Click("VisitPanel(Clone)/addFriendButton");
		GameScreen.Until(() => GameObject.Find("PopupPanel(Clone)") != null);
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		GameScreen.Until(() => kGame.NetdataManager.GetFriendsList().request.Count == 1);
	}

	// A first stage cleared in an earlier battle levels the account up at the lobby's check; the survey
	// prompt follows the level-up panel, and its button opens the survey's page and closes it.
	[Fact]
	public void FirstLevelUpBringsTheSurveyPrompt()
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, "Sue", out kAccount);
		string strKey = kGame.NetdataManager.GetSessionKey();
		JsonNode kStart = JsonNode.Parse(kServer.Call("EFDungeonGameStart", strKey, "\"stageIdx\":10101,\"team\":{\"slots\":[{\"charGrp\":101}]}"));
		string strDeaths = string.Join(",", kStart["_monsters"].AsArray().Select(m => "\"1," + m.ToString().Split(',')[1] + ",101,0\""));
		JsonNode kEnd = JsonNode.Parse(kServer.Call("EFDungeonGameEnd", strKey, "\"gameKey\":" + kStart["gameKey"] + ",\"endType\":0,\"death\":[" + strDeaths + "],\"slots\":[{\"charGrp\":101,\"hp\":100}]"));
		// What the battle's end does with the account's exp, then the lobby's check on entering.
		kGame.GamedataManager.UpdateAccExp(0, (int)kEnd["accountExp"]);
		kGame.GamedataManager.CheckAccLevelUp();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL) != null);
		Assert.Equal("Lv.2", GameScreen.Text("AccountLevelUpPanel(Clone)/levelLabel"));
		GameScreen.Click("AccountLevelUpPanel(Clone)/okButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SERVEY_POPUP_PANEL) != null);
		Assert.Equal("Take the survey", GameScreen.Text("ServeyPopupPanel(Clone)/okButton/okButtonLabel"));
		Assert.StartsWith("Tell us what you think", GameScreen.Text("ServeyPopupPanel(Clone)/descLable"));
		GameScreen.Click("ServeyPopupPanel(Clone)/okButton");
		Assert.Contains("http://127.0.0.1/survey", UnityHost.OpenedURLs);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SERVEY_POPUP_PANEL) == null);
	}

	// The lobby's play-games button signs in through the platform: signed out, its list stays shut;
	// with the platform's session open, it opens its leaderboard, achievements and quests buttons.
	[Fact]
	public void PlayGamesListOpensOnlyWhenSignedIn()
	{
		Lobby("Gus");
		DradevoSessionManager.Logout(new LDSystem.LDAction<SessionState, DradevoException>((state, exception) => { }));
		GameObject goQuests = UnityHost.Find("UIRoot/MainPanel(Clone)/GooglePlayButton/GooglePlayList/QuestsButton");
		GameScreen.Until(() => !goQuests.activeSelf && !DradevoSessionManager.isOpened());
		GameScreen.Click("MainPanel(Clone)/GooglePlayButton");
		for (int i = 0; i < 5; ++i)
			UnityHost.RunFrame();
		Assert.False(goQuests.activeSelf);

		bool bOpen = false;
		DradevoSessionManager.Login(AuthType.NONE, new LDSystem.LDAction<SessionState, DradevoException>((state, exception) => bOpen = true));
		GameScreen.Until(() => bOpen);
		try
		{
			GameScreen.Click("MainPanel(Clone)/GooglePlayButton");
			GameScreen.Until(() => goQuests.activeSelf);
			Assert.True(UnityHost.Find("UIRoot/MainPanel(Clone)/GooglePlayButton/GooglePlayList/LeaderboardButton").activeSelf);
		}
		finally
		{
			DradevoSessionManager.Logout(new LDSystem.LDAction<SessionState, DradevoException>((state, exception) => { }));
			GameScreen.Until(() => !DradevoSessionManager.isOpened());
		}
	}
}
