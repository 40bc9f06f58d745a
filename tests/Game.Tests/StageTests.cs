using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// Adventure stages as a new player plays them from the battle map: the stage map and a stage's entry,
/// the team, the battle's start and end on the server stand-in, its result and the sweep.
/// </summary>
public class StageTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public StageTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	// The battle map's adventure button, then the first stage's button on the stage map; fnLogIn is
	// done at the lobby first.
	GameManager OpenFirstStage(string strNick, System.Action<GameManager> fnLogIn = null)
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, strNick, out kAccount);
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		// The battle power table the loading reads from the CDN, and the account's characters, as the
		// lobby holds them.
		GameScreen.LoadBattlePowerReference();
		kGame.NetworkManager.CharacterListByGrpIDReq(new System.Collections.Generic.List<int>(kGame.NetdataManager.GetCharacterGroupIndexList()));
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(101) != null);
		fnLogIn?.Invoke(kGame);
		ToFirstStage(kGame);
		return kGame;
	}

	static void ToFirstStage(GameManager kGame)
	{
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Click("BattleMapPanel(Clone)/Anchor_MidCenter/Scroll View/Center/AdventureButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_PANEL) != null);
		GameScreen.Click("StagePanel(Clone)/Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
	}

	// The team panel's enter button; a new player's jewel stash has room, so the battle starts.
	void Enter(GameManager kGame)
	{
		GameScreen.Click("StageMapEnterPanel(Clone)/teamSelectButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		GameScreen.Until(() => kGame.GamedataManager.GetMonsterInfoList().Count > 0);
	}

	JsonNode Account(GameManager kGame)
	{
		return JsonNode.Parse(kServer.Call("EFAccountData", kGame.NetdataManager.GetSessionKey()))["account"];
	}

	static long Currency(JsonNode kAccount, int iType)
	{
		return kAccount["assets"].AsArray().Where(a => (int)a["currency"] == iType).Select(a => (long)a["remain"]).FirstOrDefault();
	}

	[Fact]
	public void BattleMapAdventureShowsTheChapterWhoseFirstStageOpensItsEntry()
	{
		GameManager kGame = OpenFirstStage("Mapper");
		Assert.False(GameScreen.Find("StagePanel(Clone)/Anchor_MidCenter/StageRoot/1/StageButtonRoot/10102").GetComponent<Collider>().enabled);
		Assert.Equal("Chapter 1", GameScreen.Text("StageMapEnterPanel(Clone)/chapterLabel"));
		Assert.Equal("Stage 1-1", GameScreen.Text("StageMapEnterPanel(Clone)/stageNameBackground/stageNameLabel"));
		Assert.Equal("Easy", GameScreen.Text("StageMapEnterPanel(Clone)/difficultyLabel"));
		Assert.NotNull(GameScreen.Find("StageMapEnterPanel(Clone)/Anchor_MidCenter/Center/ButtonGroup/EnterButton"));
		Assert.Null(UnityHost.Find("UIRoot/StageMapEnterPanel(Clone)/Anchor_MidCenter/Center/ButtonGroup/SkipButton"));
	}

	[Fact]
	public void TeamStartSpendsTheStagesEnergyAndItsBattlePausesUntilContinue()
	{
		GameManager kGame = OpenFirstStage("Leader");
		Enter(kGame);
		Assert.Equal(3, kGame.GamedataManager.GetSelectLDCharacterDATAList().Count);
		Assert.Equal(6, kGame.GamedataManager.GetMonsterInfoList().Count);
		Assert.Equal(55, Currency(Account(kGame), 8));
		Loaded(kGame);
		Assert.Equal("Stage 1-1", GameScreen.Text("BaseGamePanel(Clone)/stageNameLabel"));

		// The battle pauses until the pause panel's continue.
		GameScreen.Click("BaseGamePanel(Clone)/pauseButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null);
		Assert.True(kGame.GamedataManager.GetGameData().bPause);
		GameScreen.Click("PausePanel(Clone)/continueButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) == null);
		Assert.False(kGame.GamedataManager.GetGameData().bPause);
	}

	// A started stage's battle, until its game panel shows.
	GameManager Battle(string strNick)
	{
		GameManager kGame = OpenFirstStage(strNick);
		Enter(kGame);
		Loaded(kGame);
		return kGame;
	}

	// The loading's frames up to the battle's panel, in longer steps than the fixture's.
	static void Loaded(GameManager kGame)
	{
		Frames(() => Application.loadedLevelName == "stage_forest" && kGame.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL) != null);
	}

	static void Frames(System.Func<bool> fnDone)
	{
		for (int i = 0; i < 1000 && !fnDone(); ++i)
		{
			UnityHost.RunFrame(0.1f);
			System.Threading.Thread.Sleep(1);
		}
		Assert.True(fnDone());
	}

	// The first hero's skill button in a started battle.
	const string strSkillButton = "BaseGamePanel(Clone)/SkillGroupRoot/1/skill2Root/Common_SkillInGame(Clone)";

	static Common_SkillInGame SkillButton()
	{
		Frames(() => UnityHost.Find("UIRoot/" + strSkillButton) != null);
		return UnityHost.Find("UIRoot/" + strSkillButton).GetComponent<Common_SkillInGame>();
	}

	// The first hero's skill as one costing 30 mana: a button set up for it shows the cost.
	[Fact]
	public void SkillButtonOfAManaCostSkillShowsTheCost()
	{
		Battle("Caster");
		Common_SkillInGame kButton = SkillButton();
		kButton.ldSlotAgent.kLDProperty.GetSkillProperty().Cost_Type2 = 1;
		kButton.ldSlotAgent.fManaCost = 30f;
		Common_SkillInGame kCostButton = NGUITools.AddChild(kButton.transform.parent.gameObject, Resources.Load<GameObject>("UI/Common/Common_SkillInGame")).GetComponent<Common_SkillInGame>();
		kCostButton.SetSkillSlotAgent(kButton.skillSlot, kButton.ldPlayerController);
		Assert.Equal("30", kCostButton.costLabel.text);
	}

	// The first hero's skill as one with no cooldown: its button's cooldown gauge is empty.
	[Fact]
	public void SkillButtonOfASkillWithNoCooldownShowsAnEmptyCooldownGauge()
	{
		Battle("Swift");
		Common_SkillInGame kButton = SkillButton();
		kButton.ldSlotAgent.fUsableCoolTime = 0f;
		kButton.ldSlotAgent.fRemainCoolTime = 0f;
		UnityHost.RunFrame(0.1f);
		UnityHost.RunFrame(0.1f);
		Assert.Equal(0f, kButton.costTimeSlider.value);
	}

	// A tap on a skill button while its skill cools down reserves the skill; a second tap clears it.
	[Fact]
	public void SkillButtonTappedDuringItsCooldownReservesTheSkill()
	{
		Battle("Tapper");
		Common_SkillInGame kButton = SkillButton();
		kButton.ldSlotAgent.fRemainCoolTime = 5f;
		GameScreen.Click(strSkillButton);
		Assert.Equal(kButton.skillSlot, kButton.ldPlayerController.ReserveSkillSlotIndex);
		GameScreen.Click(strSkillButton);
		Assert.Equal(-1, kButton.ldPlayerController.ReserveSkillSlotIndex);
	}

	// A hero group with no hero: both its buttons are set up as empty slots.
	[Fact]
	public void EmptySkillGroupSetsUpTwoEmptySlots()
	{
		Battle("Vacant");
		GameObject goGroup = NGUITools.AddChild(GameScreen.Find("BaseGamePanel(Clone)/SkillGroupRoot"), Resources.Load<GameObject>("UI/InGame/SkillGroupUI"));
		goGroup.GetComponent<SkillGroupUI>().SetSkillGroupUIEmpty();
		foreach (string strRoot in new[] { "skill1Root", "skill2Root" })
		{
			Common_SkillInGame kEmpty = goGroup.transform.Find(strRoot + "/Common_SkillInGame(Clone)").GetComponent<Common_SkillInGame>();
			Assert.Equal(1f, kEmpty.costTimeSlider.value);
			Assert.Equal("Queued", kEmpty.reserveLabel.text);
			Assert.False(kEmpty.reserveGroup.activeSelf);
		}
	}

	[Fact]
	public void BattleWonWhenEveryMonsterDiedShowsThreeStarsAndTheStagesGoldLevelsTheAccountUpAndItsSweepRepeatsTheGoldForASkipTicket()
	{
		GameManager kGame = Battle("Winner");
		Win(kGame);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		Assert.Equal("Victory", GameScreen.Text("ResultPanel(Clone)/TitleGroup/TitleLabel"));
		GameScreen.Until(() => UnityHost.Find("UIRoot/ResultPanel(Clone)/TitleGroup/StarGrid").activeInHierarchy);
		Assert.Equal(3, Enumerable.Range(0, 3).Count(i => GameScreen.Find("ResultPanel(Clone)/TitleGroup/StarGrid").transform.GetChild(i).gameObject.activeSelf));
		Assert.Equal(10100, Currency(Account(kGame), 1));

		// The battle's stats: one bar group for each fighter.
		GameScreen.Until(() => UnityHost.Find("UIRoot/ResultPanel(Clone)/ButtonGrid/StatisticsButton").activeInHierarchy);
		Assert.Equal("Stage 1-1", GameScreen.Text("ResultPanel(Clone)/StageNameGroup/stageNameLabel"));
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/StatisticsButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.BATTLE_STATS_PANEL) != null);
		Assert.Equal(3, GameScreen.Find("BattleStatsPanel(Clone)/characterGrid").transform.childCount);

		// The result's next records the clear and goes back to the lobby, where the stage's entry now
		// offers its sweep: a skip ticket is bought at the first tap, the second sweeps for the stage's gold.
		GameScreen.Click("BattleStatsPanel(Clone)/CloseButton");
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/NextButton");
		Frames(() => Application.loadedLevelName == "Lobby_02" && kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		Assert.Equal(3, kGame.NetdataManager.GetStageByDungeonID(1, 1).stars);
		// The clear's exp reaches level 2: the lobby's level check shows the level-up panel.
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL) != null);
		Assert.EndsWith("2", GameScreen.Text("AccountLevelUpPanel(Clone)/levelLabel"));
		GameScreen.Click("AccountLevelUpPanel(Clone)/okButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL) == null);
		Assert.Equal(2, kGame.NetdataManager.GetAccLevel());
		ToFirstStage(kGame);
		GameScreen.Click("StageMapEnterPanel(Clone)/Anchor_MidCenter/Center/ButtonGroup/SkipButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Equal("Not enough skip tickets: buy 1 more?", GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel"));
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_CurrencyButton(Clone)");
		GameScreen.Until(() => kGame.NetdataManager.GetCurrency(17) == 1);
		GameScreen.Click("StageMapEnterPanel(Clone)/Anchor_MidCenter/Center/ButtonGroup/SkipButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL) != null);
		Assert.Equal("100", GameScreen.Text("SkipResultOnePanel(Clone)/0/rewardScrollView/rewardGrid/003/itemCountGroup/itemCountLabel"));
		Assert.Equal(10200, Currency(Account(kGame), 1));
		Assert.Equal(0, Currency(Account(kGame), 17));
		Assert.Equal(50, Currency(Account(kGame), 8));
	}

	// The first stage cleared on the server with all its monsters down and nobody fallen.
	void Clear(string strKey)
	{
		JsonNode kStart = JsonNode.Parse(kServer.Call("EFDungeonGameStart", strKey, "\"stageIdx\":10101,\"team\":{\"slots\":[{\"charGrp\":101}]}"));
		string strDeaths = string.Join(",", kStart["_monsters"].AsArray().Select(m => "\"1," + m.ToString().Split(',')[1] + ",101,0\""));
		kServer.Call("EFDungeonGameEnd", strKey, "\"gameKey\":" + kStart["gameKey"] + ",\"endType\":0,\"death\":[" + strDeaths + "],\"slots\":[{\"charGrp\":101,\"hp\":100}]");
	}

	// Every monster of the running battle dead, and the battle's clear.
	static void Win(GameManager kGame)
	{
		foreach (int iGid in kGame.GamedataManager.GetMonsterInfoList().Values)
			kGame.GamedataManager.AddDeathInfo(iGid, 101, 0, 0);
		kGame.NetworkManager.GameEndReq(Define.GAME_END_STATE.STATE_COMPLETE);
	}

	// The stage cleared with three stars (its first clear found the ruins) offers its auto-play; the
	// result's retry waits for the first story quest's end. Returns in its first run's battle.
	GameManager AutoPlay(string strNick)
	{
		GameManager kGame = OpenFirstStage(strNick);
		string strKey = kGame.NetdataManager.GetSessionKey();
		Clear(strKey);
		kGame.NetdataManager.SetQuest(NJson.Decode<EFQuestReward.Ack>(kServer.Call("EFQuestReward", strKey, "\"idx\":" + kGame.NetdataManager.GetQuest().idx)).quest);
		kGame.NetdataManager.SetStageByDungeon(new Dungeon { dgIdx = 1, stages = { new Dungeon.Stage { stars = 3 } } });
		GameScreen.Click("StagePanel(Clone)/Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101");
		GameScreen.Click("StageMapEnterPanel(Clone)/Anchor_MidCenter/Center/ButtonGroup/AutoButton");
		Loaded(kGame);
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL));
		return kGame;
	}

	[Fact]
	public void AutoPlayOfAThreeStarStageGoesIntoTheBattleAndStartsItAgainFromTheResult()
	{
		GameManager kGame = AutoPlay("Repeater");
		Win(kGame);
		Frames(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		// The result, over the battle's panel, counts down to the next run's battle.
		Frames(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) == null);
		Loaded(kGame);
		Assert.Equal("18/20", GameScreen.Text("AutoPlayPanel(Clone)/IngameGroup/IngameDescLabel"));
	}

	[Fact]
	public void AutoPlaysCancelEndsItAtTheResultAndItsRestartTakesItBack()
	{
		GameManager kGame = AutoPlay("Canceller");
		GameScreen.Click("AutoPlayPanel(Clone)/IngameGroup/IngameCancelButton");
		GameScreen.Click("AutoPlayPanel(Clone)/IngameGroup/IngameRestartButton");
		Assert.Equal("19/20", GameScreen.Text("AutoPlayPanel(Clone)/IngameGroup/IngameDescLabel"));
		GameScreen.Click("AutoPlayPanel(Clone)/IngameGroup/IngameCancelButton");
		Assert.True(GameScreen.Find("AutoPlayPanel(Clone)/IngameGroup/IngameRestartButton").activeSelf);
		// Cancelled, the result ends the auto-play and stays: no next run.
		Win(kGame);
		Frames(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL));
		for (int i = 0; i < 100; ++i)
			UnityHost.RunFrame(0.1f);
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL));
	}

	[Fact]
	public void ClearedStagesComeBackWithTheAccountAtTheNextLogIn()
	{
		// The first stage cleared on the server, then the account as a new log-in fetches it.
		GameManager kGame = OpenFirstStage("Returner", kLobby =>
		{
			string strKey = kLobby.NetdataManager.GetSessionKey();
			Clear(strKey);
			kLobby.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strKey)).account);
		});
		Assert.True(GameScreen.Find("StagePanel(Clone)/Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101/starGroup/Star3").activeInHierarchy);
		Assert.True(GameScreen.Find("StagePanel(Clone)/Anchor_MidCenter/StageRoot/1/StageButtonRoot/10102").GetComponent<Collider>().enabled);
		Assert.NotNull(GameScreen.Find("StageMapEnterPanel(Clone)/Anchor_MidCenter/Center/ButtonGroup/AutoButton"));
	}

	[Fact]
	public void StageOneOnesFirstZoneClearedBringsTheSecondStoryQuest()
	{
		GameManager kGame = OpenFirstStage("Scout");
		// The first story quest done, as its panel's taps in the lobby end it.
		kGame.NetdataManager.SetQuest(NJson.Decode<EFQuestReward.Ack>(kServer.Call("EFQuestReward", kGame.NetdataManager.GetSessionKey(), "\"idx\":1")).quest);
		Enter(kGame);
		Loaded(kGame);
		Frames(() => kGame.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null);
		Assert.Equal("The forest is ahead. Stay close.", GameScreen.Text("QuestPanel(Clone)/LeftTextGroup/LeftTextLabel"));
	}

	// The camera a battle's skill and victory shots add: its clips come from the shared template.
	[Fact]
	public void BattleCameraTakesItsSkillAndVictoryClipsFromTheTemplate()
	{
		Account kAccount;
		GameScreen.Game(kServer, "Director", out kAccount);
		GameObject goCamera = new GameObject("OverlayCamera");
		goCamera.AddComponent<Camera>();
		LDCameraAnimation kAnimation = goCamera.AddComponent<LDCameraAnimation>();
		Assert.Equal("CameraDirection", kAnimation.dicCommonAnimClips["Common_Directions"].Single().name);
		Assert.Equal("CameraCeremony", kAnimation.dicCommonAnimClips["Common_Ceremonys"].Single().name);
	}

	[Fact]
	public void BattleEndedWithMonstersStandingShowsTheFailHintsAndGivesNothing()
	{
		GameManager kGame = Battle("Loser");
		// The battle's end when the whole team fell.
		((APP_STATE_GAME)kGame.AppStateManager.GetAppStateBase()).GB.OnAllTeamDie();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_FAIL_PANEL) != null);
		Assert.Equal("Defeat", GameScreen.Text("StageFailPanel(Clone)/TitleLabel"));
		Assert.Equal("Level your heroes in the training ground", GameScreen.Text("StageFailPanel(Clone)/Grid/StageFailTrainningItem(Clone)/descLabel"));
		Assert.Equal(10000, Currency(Account(kGame), 1));
	}

	[Fact]
	public void ClearTeamsListTheFriendsWhoClearedTheStageWithTheirStarsAndTeams()
	{
		// A friend who cleared the first stage with all its monsters down and nobody fallen.
		(string strFriend, Account kFriend) = kServer.NewPlayer("Veteran");
		Clear(strFriend);
		GameManager kGame = OpenFirstStage("Rookie");
		kServer.Call("EFFriendAdd", kGame.NetdataManager.GetSessionKey(), "\"uid\":" + kFriend.uid);
		kServer.Call("EFFriendAccept", strFriend, "\"uid\":" + kGame.NetdataManager.GetAccountUID());

		GameScreen.Click("StageMapEnterPanel(Clone)/teamSelectButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		GameScreen.Click("TeamSelectPanel(Clone)/ClearTeamButton");
		GameScreen.Until(() => UnityHost.Find("UIRoot/StageClearTeamPanel(Clone)/scrollView/grid/StageClearTeamListItem(Clone)") != null);
		Assert.Equal("Veteran", GameScreen.Text("StageClearTeamPanel(Clone)/scrollView/grid/StageClearTeamListItem(Clone)/nickNameLabel"));
		Assert.Equal(1, GameScreen.Find("StageClearTeamPanel(Clone)/scrollView/grid/StageClearTeamListItem(Clone)/scrollView/grid").transform.childCount);
		Assert.False(UnityHost.Find("UIRoot/StageClearTeamPanel(Clone)/emptyLabel").activeSelf);
	}
}
