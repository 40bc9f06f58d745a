using System;
using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// Battles that the game plays to their result by itself on the server stand-in: the weekly (ancient)
/// dungeon, the arena against another player, the three-team arena, and the replay of a recorded
/// arena battle.
/// </summary>
public class PvpTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public PvpTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	GameManager BattleMap(string strNick)
	{
		GameManager kGame = ModeTests.Lobby(kServer, strNick);
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		kGame.NetdataManager.SetServerTime(DateTime.Now);
		kGame.NetworkManager.TowerJoinDateUpdate();
		GameScreen.Until(() => kGame.NetdataManager.GetResetDate() == DateTime.Today);
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.BATTLE_MAP_PANEL) != null);
		return kGame;
	}

	// The team panel entered, with its first three characters picked where it starts empty; each
	// question on the way answered OK, up to the battle's panel in its scene.
	static void Fight(GameManager kGame, string strScene, bool bPick)
	{
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		UnityHost.RunFrame(0.05f);
		for (int i = 0; bPick && i < 3; ++i)
			GameScreen.Click("CharacterWrapContent/" + i);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		for (int i = 0; i < 1000 && !(Application.loadedLevelName == strScene && kGame.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL) != null); ++i)
		{
			GameObject goOk = UnityHost.Find("UIRoot/PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
			if (goOk != null && goOk.activeInHierarchy)
				UICamera.Click(goOk);
			UnityHost.RunFrame(0.25f);
			System.Threading.Thread.Sleep(1);
		}
		Assert.Equal(strScene, Application.loadedLevelName);
	}

	// The battle's frames until its result shows.
	static void Played(GameManager kGame)
	{
		for (int i = 0; i < 3000 && kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) == null; ++i)
			UnityHost.RunFrame(0.25f);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
	}

	[Fact]
	public void WeeklyStageBattlePlaysToItsVictory()
	{
		GameManager kGame = BattleMap("Delver");
		GameScreen.Click("WeeklyButton");
		GameScreen.Click("StageGroup/0/301101");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
		GameScreen.Click("StageMapEnterPanel(Clone)/teamSelectButton");
		Fight(kGame, "stage_forest", false);
		Played(kGame);
		Assert.Equal("Victory", GameScreen.Text("ResultPanel(Clone)/TitleGroup/TitleLabel"));
		Assert.Equal("Ruins Gate", UnityHost.Find("UIRoot/ResultPanel(Clone)/StageNameGroup/stageNameLabel").GetComponent<UILabel>().text);
		Assert.Equal("Ancient Dungeon", UnityHost.Find("UIRoot/ResultPanel(Clone)/StageNameGroup/dungeonTypeLabel").GetComponent<UILabel>().text);
	}

	// The arena's ready panel for the first rival listed.
	static void Ready(GameManager kGame)
	{
		GameScreen.Click("PVPButton");
		GameScreen.Until(() => PVPBattleListPanel.pvpBattleList != null);
		GameScreen.Click("PVPBattleListPanel(Clone)/ListGroup/0");
		GameScreen.Click("PVPReadyPanel(Clone)/ReadyButton");
	}

	// The result's statistics, once its buttons show, with the first team's characters.
	static void Statistics()
	{
		GameScreen.Until(() => UnityHost.Find("UIRoot/ResultPanel(Clone)/ButtonGrid/StatisticsButton").activeInHierarchy);
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/StatisticsButton");
		GameScreen.Until(() => GameObject.Find("BattleStatsPanel(Clone)/characterGrid/Common_Character(Clone)") != null);
	}

	// Frames up to the lobby after the result's exit.
	static void Lobby(GameManager kGame)
	{
		GameScreen.Until(() => UnityHost.Find("UIRoot/ResultPanel(Clone)/ButtonGrid/ExitButton").activeInHierarchy);
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/ExitButton");
		for (int i = 0; i < 1000 && !(Application.loadedLevelName == "Lobby_02" && kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null); ++i)
		{
			UnityHost.RunFrame(0.25f);
			System.Threading.Thread.Sleep(1);
		}
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
	}

	// The replay's Exit, with the first story quest done (the lobby opens on the main panel while it
	// is under way), back in the lobby to the page under the records list the replay was started from.
	void ReplayExit(GameManager kGame, UI_PANEL ePage)
	{
		kGame.NetdataManager.SetQuest(NJson.Decode<EFQuestReward.Ack>(kServer.Call("EFQuestReward", kGame.NetdataManager.GetSessionKey(), "\"idx\":1")).quest);
		GameScreen.Until(() => UnityHost.Find("UIRoot/ResultPanel(Clone)/ButtonGrid/ExitButton").activeInHierarchy);
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/ExitButton");
		for (int i = 0; i < 400 && !(Application.loadedLevelName == "Lobby_02" && kGame.UIManager.GetPanel(ePage) != null); ++i)
			UnityHost.RunFrame(0.25f);
		Assert.Equal(ePage, kGame.UIManager.curPagePanel);
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.ASSET_PANEL));
	}

	[Fact]
	public void ArenaBattlePlaysToItsResultAndItsRecordReplaysIt()
	{
		kServer.NewPlayer("Keeper");
		GameManager kGame = BattleMap("Gladiator");
		Ready(kGame);
		Fight(kGame, "stage_pvp", true);
		Played(kGame);
		// The result is the server's: the battle's record with its points.
		EFPvPHistory.Result kRecord = NJson.Decode<EFPvPHistory.Ack>(kServer.Call("EFPvPHistory", kGame.NetdataManager.GetSessionKey())).atkHistory[0];
		Assert.Equal((1000 + kRecord.points).ToString(), GameScreen.Text("ResultPanel(Clone)/PvP_PointLabel"));
		Assert.Equal((kRecord.bWin == 1 ? "▲" : "▼") + Math.Abs(kRecord.points), GameScreen.Text("ResultPanel(Clone)/PvP_PointChangeLabel"));
		// A win against the first rival listed is worth what its row and the table say.
		if (kRecord.bWin == 1)
			Assert.Equal((int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT1").Value, kRecord.points);

		// The attack records' replay plays the battle again to the same result, without its points.
		Lobby(kGame);
		GameScreen.Click("PVPButton");
		GameScreen.Click("PVPBattleListPanel(Clone)/RecordButton");
		GameScreen.Until(() => GameObject.Find("PVPRecordListItem(Clone)") != null);
		Assert.Equal(kRecord.opNick, GameScreen.Text("PVPRecordListItem(Clone)/topLabel"));
		GameScreen.Click("PVPRecordListItem(Clone)/replayButton");
		Played(kGame);
		Assert.Equal(GameBase.ReplayFuncStyle.Style_Replays, kGame.GamedataManager.GetReplayFuncStyle());
		Assert.Equal("Arena", UnityHost.Find("UIRoot/ResultPanel(Clone)/StageNameGroup/stageNameLabel").GetComponent<UILabel>().text);
		Assert.False(UnityHost.Find("UIRoot/ResultPanel(Clone)/PvPInfoGroup").activeSelf);
		// Its statistics are the record's, kept with the battle.
		Statistics();
		GameScreen.Click("BattleStatsPanel(Clone)/CloseButton");
		ReplayExit(kGame, UI_PANEL.PVP_BATTLE_LIST_PAENL);
	}

	[Fact]
	public void MultiArenaLostInTwoRoundsLeavesTheThirdUnplayedAndItsReplayPlaysBoth()
	{
		for (int i = 1; i <= 4; ++i)
			kServer.NewPlayer("Guard" + i);
		GameManager kGame = BattleMap("Tactician");
		GameScreen.Click("MultiPVPButton");
		GameScreen.Until(() => GameScreen.Text("MultiPVPPanel(Clone)/MyPVPPointLabel") == "1000");
		// The season reward of the player's place (rank reward class 91).
		GameScreen.Until(() => GameScreen.Text("MultiPVPPanel(Clone)/RewardCurrencyGroup/CurrencyLabel").StartsWith("X "));
		GameScreen.Click("MultiPVPPanel(Clone)/BattleButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL) != null);
		GameScreen.Click("MultiPVPBattleListPanel(Clone)/ListGroup/0");
		GameScreen.Click("MultiPVPReadyPanel(Clone)/ReadyButton");
		// One character a team, each team's first; the rivals, who set no teams, meet each with all
		// of theirs.
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		UnityHost.RunFrame(0.05f);
		GameScreen.Click("CharacterWrapContent/0");
		for (int i = 2; i <= 3; ++i)
		{
			GameScreen.Click("InfoTeamNumberGroup/" + i + "_Off");
			GameScreen.Click("CharacterWrapContent/0");
		}
		Fight(kGame, "stage_pvp", false);
		Played(kGame);
		Assert.Equal("Defeat", GameScreen.Text("ResultPanel(Clone)/FailTitleGroup/FailTitleLabel"));
		// The rival takes what a win over the player is worth to it.
		Assert.Equal((1000 - Util.GetTeamPVPRatingPoint(MultiPVPReadyPanel.selectPVPMember.points, 1000)).ToString(), GameScreen.Text("ResultPanel(Clone)/PvP_PointLabel"));
		Assert.True(UnityHost.Find("UIRoot/ResultPanel(Clone)/TeamResultGroup/1/FailGroup").activeSelf);
		Assert.True(UnityHost.Find("UIRoot/ResultPanel(Clone)/TeamResultGroup/3/NoGameGroup").activeSelf);
		// The result's statistics show the first round's team as the battle reported it; the arrow
		// turns to the second round, the team button to the rival's team.
		Statistics();
		GameScreen.Click("BattleStatsPanel(Clone)/MultiPVPGroup/RightArrowGroup/RightButton");
		Assert.Equal("Defence team 2", GameScreen.Text("BattleStatsPanel(Clone)/MultiPVPGroup/CurrentTitleLabel"));
		GameScreen.Click("BattleStatsPanel(Clone)/teamSelectButton");
		Assert.Equal(MultiPVPReadyPanel.selectPVPMember.nick + " team", GameScreen.Text("BattleStatsPanel(Clone)/titleLabel"));
		GameScreen.Click("BattleStatsPanel(Clone)/CloseButton");

		Lobby(kGame);
		GameScreen.Click("MultiPVPButton");
		GameScreen.Click("MultiPVPPanel(Clone)/HistoryButton");
		GameScreen.Until(() => GameObject.Find("PVPRecordListItem(Clone)") != null);
		// The record's stats show its first round's team.
		GameScreen.Click("PVPRecordListItem(Clone)/statsButton");
		GameScreen.Until(() => GameObject.Find("BattleStatsPanel(Clone)/characterGrid/Common_Character(Clone)") != null);
		GameScreen.Click("BattleStatsPanel(Clone)/CloseButton");
		GameScreen.Click("PVPRecordListItem(Clone)/replayButton");
		// The replay plays both rounds, one scene load each, to the same result.
		Played(kGame);
		Assert.Equal(2, kGame.GamedataManager.GetSelectMultiPVPTeamIndex());
		Assert.Equal("Defeat", GameScreen.Text("ResultPanel(Clone)/FailTitleGroup/FailTitleLabel"));
		Assert.True(UnityHost.Find("UIRoot/ResultPanel(Clone)/TeamResultGroup/2/FailGroup").activeSelf);
		ReplayExit(kGame, UI_PANEL.MULTI_PVP_PANEL);
	}

	[Fact]
	public void ArenaListShowsMyPointsTheWeeksSeasonEndAndEachRivalsTeamPower()
	{
		kServer.NewPlayer("Warden");
		GameManager kGame = BattleMap("Challenger");
		GameScreen.Click("PVPButton");
		GameScreen.Until(() => PVPBattleListPanel.pvpBattleList != null && GameObject.Find("PVPBattleListPanel(Clone)/ListGroup/0") != null);
		Assert.Equal("1000", GameScreen.Text("PVPBattleListPanel(Clone)/MyGroup/pointLabel"));
		// The season ends at the start of next Monday.
		DateTime kEnd = DateTime.Today.AddDays(7 - ((int)DateTime.Today.DayOfWeek + 6) % 7);
		Assert.Equal(kEnd, kGame.NetdataManager.GetPvP().endDate);
		Assert.StartsWith("Season ends in " + ((kEnd - DateTime.Now).Days > 0 ? (kEnd - DateTime.Now).Days + "d" : ""), GameScreen.Text("PVPBattleListPanel(Clone)/timeLabel"));
		// A rival's power is its defence team's, as the game reckons its own.
		EFPvPBattleList.Member kRival = PVPBattleListPanel.pvpBattleList.members[0];
		Assert.Equal("Team power " + Util.GetTeamStrength(kRival.teams.slots.ConvertAll(c => (Character)c)), GameScreen.Text("PVPBattleListPanel(Clone)/ListGroup/0/teamStrength"));
		Assert.Equal("+" + TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT1").Value + " points", GameScreen.Text("PVPBattleListPanel(Clone)/ListGroup/0/ratingLabel"));
		// The ranking opens over the list, which closing it shows again.
		GameScreen.Click("PVPBattleListPanel(Clone)/RankRewardButton");
		GameScreen.Until(() => GameObject.Find("PVPRankRewardPanel(Clone)/rankGroup/myRankRoot/PVPUserListItem(Clone)") != null);
		Assert.Equal("Challenger", GameScreen.Text("PVPRankRewardPanel(Clone)/rankGroup/myRankRoot/PVPUserListItem(Clone)/topLabel"));
		GameScreen.Click("PVPRankRewardPanel(Clone)/CloseButton");
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.PVP_RANK_REWARD_PANEL));
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.PVP_BATTLE_LIST_PAENL));
	}

	// The three-team arena counts down to the arena's season end in days while a day or more is left.
	[Fact]
	public void MultiArenaSeasonEndShowsTheDaysLeft()
	{
		GameManager kGame = BattleMap("Reckoner");
		GameScreen.Click("MultiPVPButton");
		GameScreen.Until(() => GameScreen.Text("MultiPVPPanel(Clone)/DescLabel").StartsWith("Season ends in "));
		TimeSpan kLeft = kGame.NetdataManager.GetMultiPvP().endDate - kGame.NetdataManager.GetServerTime();
		Assert.StartsWith("Season ends in " + (kLeft.Days > 0 ? kLeft.Days + "d " : "") + kLeft.Hours + "h", GameScreen.Text("MultiPVPPanel(Clone)/DescLabel"));
	}

	[Fact]
	public void ArenaRankRewardTabsListTheirTiersRewards()
	{
		BattleMap("Laureate");
		GameScreen.Click("PVPButton");
		GameScreen.Click("PVPBattleListPanel(Clone)/RankRewardButton");
		// The season's tiers, then the day's, the first tier's reward on top.
		Func<string> fnFirst = () => GameObject.Find("rankRewardRoot/ImmortalRewardListItem(Clone)/rewardLabel0")?.GetComponent<UILabel>().text;
		GameScreen.Click("PVPRankRewardPanel(Clone)/TabGroup/1");
		GameScreen.Until(() => fnFirst() == "X 300");
		GameScreen.Click("PVPRankRewardPanel(Clone)/TabGroup/2");
		GameScreen.Until(() => fnFirst() == "X 100");
	}

	[Fact]
	public void ArenaEntryWithTooFewDiamondsShowsTheShortfall()
	{
		kServer.NewPlayer("Sentry");
		GameManager kGame = BattleMap("Pauper");
		string strKey = kGame.NetdataManager.GetSessionKey();
		kServer.Call("EFUpdateMyData", strKey, "\"uptDatas\":[{\"key\":\"set_account_asset\",\"value1\":2,\"value2\":5},{\"key\":\"set_pvp_ticket\",\"value1\":0}]");
		kGame.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strKey)).account);
		Ready(kGame);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		UnityHost.RunFrame(0.05f);
		GameScreen.Click("CharacterWrapContent/0");
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		GameScreen.Until(() => GameObject.Find("PopupPanel(Clone)/MessageRoot/messageLabel") != null);
		Assert.Equal("Not enough Diamonds. Get more Diamonds in the shop?", GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel"));
		Assert.Equal(5, kGame.NetdataManager.GetCurrency(2));
		Assert.Empty(NJson.Decode<EFPvPHistory.Ack>(kServer.Call("EFPvPHistory", strKey)).atkHistory);
	}

	// A win by the player of the session against the first rival listed, sent as the game sends it
	// (entry paid in diamonds, every one of the rival's characters fallen).
	EFPvPGameEnd.Ack Win(string strKey)
	{
		long lRival = NJson.Decode<EFPvPBattleList.Ack>(kServer.Call("EFPvPBattleList", strKey, "\"type\":1")).members[0].uid;
		System.Text.Json.Nodes.JsonNode kStart = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFPvPGameStart", strKey, "\"stageIdx\":170101,\"currency\":2,\"opponent\":" + lRival));
		return NJson.Decode<EFPvPGameEnd.Ack>(kServer.Call("EFPvPGameEnd", strKey, "\"gameKey\":" + kStart["gameKey"] + ",\"endType\":0,\"death\":[" + Deaths(kStart) + "]"));
	}

	// Every one of an answer's opponent characters reported dead, as an end request names them.
	static string Deaths(System.Text.Json.Nodes.JsonNode kAck)
	{
		return string.Join(",", System.Linq.Enumerable.Select(kAck["opponent"]["slots"].AsArray(), s => "\"0," + s["gid"] + "\""));
	}

	// A three-team win over the first rival listed, entered on a free ticket, takes the points its
	// row promises.
	[Fact]
	public void MultiArenaWinTakesThePointsItsListPromises()
	{
		for (int i = 1; i <= 4; ++i)
			kServer.NewPlayer("Watch" + i);
		GameManager kGame = BattleMap("Victor");
		string strKey = kGame.NetdataManager.GetSessionKey();
		GameScreen.Click("MultiPVPButton");
		GameScreen.Click("MultiPVPPanel(Clone)/BattleButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL) != null);
		string strPromise = GameScreen.Text("MultiPVPBattleListPanel(Clone)/ListGroup/0/ratingLabel");
		System.Text.Json.Nodes.JsonNode kStart = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFMultiPvPGameStart", strKey,
			"\"stageIdx\":190101,\"currency\":31,\"opponent\":" + MultiPVPBattleListPanel.MultiPVPData.members[0].uid));
		Assert.Equal(TableManager.GetCurrencyChargeByCurrencyID(31).Stack_Max - 1, (int)kStart["mPvPTicket"]["count"]);
		System.Text.Json.Nodes.JsonNode kEnd = kStart;
		for (int i = 0; i < 2; ++i)
			kEnd = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFMultiPvPGameLinkEnd", strKey, "\"gameKey\":" + kStart["gameKey"] + ",\"death\":[" + Deaths(kEnd) + "]"));
		Assert.Equal(1, (int)kEnd["gameover"]);
		Assert.Equal(strPromise, "+" + kEnd["gainPoints"] + TableManager.ParseUICode("PVP_UI_26", true));
		Assert.Contains(kEnd["rewards"]["assets"].AsArray(), a => (int)a["currency"] == CURRENCY.VICTORY_POINT && (int)a["count"] == Util.GetPVPVictoryPoint(1));
	}

	[Fact]
	public void ArenaRankFollowsPointsBeforeAccountAge()
	{
		kServer.NewPlayer("Elder");
		GameManager kGame = BattleMap("Climber");
		Win(kGame.NetdataManager.GetSessionKey());
		Win(kGame.NetdataManager.GetSessionKey());
		GameScreen.Click("PVPButton");
		GameScreen.Until(() => GameScreen.Text("PVPBattleListPanel(Clone)/MyGroup/rankLabel").Trim('-').Length > 0);
		Assert.Equal("1", GameScreen.Text("PVPBattleListPanel(Clone)/MyGroup/rankLabel"));
	}

	[Fact]
	public void ArenaWinGrantsTheMedalsTheReadyPanelShows()
	{
		kServer.NewPlayer("Loser");
		GameManager kGame = BattleMap("Medalist");
		GameScreen.Click("PVPButton");
		GameScreen.Until(() => PVPBattleListPanel.pvpBattleList != null);
		GameScreen.Click("PVPBattleListPanel(Clone)/ListGroup/0");
		string strMedals = GameScreen.Text("PVPReadyPanel(Clone)/medalLabel");
		Asset kHonor = Win(kGame.NetdataManager.GetSessionKey()).rewards.assets.Find(a => a.currency == CURRENCY.HONOR_POINT);
		Assert.StartsWith("+" + kHonor.count + " ", strMedals);
		Assert.Equal(kHonor.count, NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", kGame.NetdataManager.GetSessionKey())).account.assets.Find(a => a.currency == CURRENCY.HONOR_POINT).count);
	}

	// A row of the arena's team power ranking opens the rival's arena view beside the player's own,
	// which closes back to the ranking; a row of the three-team power ranking opens its three-team view,
	// on the rival's first team, which the asset bar's back leaves for the ranking.
	[Fact]
	public void RankingRowsOpenTheRivalsArenaViewsThatCloseBackToTheRanking()
	{
		string strRival = kServer.NewPlayer("Paragon").Item1;
		kServer.Call("EFUpdateMyData", strRival, "\"uptDatas\":[{\"key\":\"set_character_level\",\"value1\":101,\"value2\":30}]");
		GameManager kGame = ModeTests.Lobby(kServer, "Onlooker");
		kGame.UIManager.ShowPanel(UI_PANEL.RANKING_PANEL, new BaseUIRelayData(UI_PANEL.RANKING_PANEL, new object[] { "30", "11,0" }));
		// The rival's row in the ranking on the screen (a ranking left for a page closes a moment later).
		Func<GameObject> fnRival = () => Array.Find(kGame.UIManager.GetPanel(UI_PANEL.RANKING_PANEL).GetComponentsInChildren<PVPUserListItem>(), r => r.transform.parent.name == "rankWrapContent" && r.topLabel.text == "Paragon")?.button.gameObject;
		GameScreen.Until(() => fnRival() != null);
		Assert.True(UICamera.Click(fnRival()));
		GameScreen.Until(() => GameScreen.Text("PVPViewPanel(Clone)/OtherGroup/teamStrength").Length > 0);
		Assert.Equal("Onlooker", GameScreen.Text("PVPViewPanel(Clone)/MyGroup/nameLabel"));
		Assert.Equal("Paragon", GameScreen.Text("PVPViewPanel(Clone)/OtherGroup/nameLabel"));
		Assert.NotNull(GameObject.Find("PVPViewPanel(Clone)/OtherGroup/scrollView/grid/Common_Character(Clone)"));
		GameScreen.Click("PVPViewPanel(Clone)/CloseButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RANKING_PANEL) != null);

		Assert.True(UICamera.Click(kGame.UIManager.GetPanel(UI_PANEL.RANKING_PANEL).transform.Find("buttonGrid/18,0").gameObject));
		GameScreen.Until(() => fnRival() != null);
		Assert.True(UICamera.Click(fnRival()));
		GameScreen.Until(() => GameScreen.Text("MultiPVPViewPanel(Clone)/CurrentTeamTitleLabel") == "Defence team 1");
		Assert.Equal("Paragon", GameScreen.Text("MultiPVPViewPanel(Clone)/OtherGroup/nameLabel"));
		Assert.NotNull(GameObject.Find("MultiPVPViewPanel(Clone)/OtherGroup/scrollView/grid/Common_Character(Clone)"));
		Assert.True(UICamera.Click(kGame.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopLeft/A_Top1/BackButton").gameObject));
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RANKING_PANEL) != null);
	}

	// A won battle's stats, as its replay's result opens them, mark the hero the record leaves
	// without health defeated and not the one still standing.
	[Fact]
	public void WonBattlesStatsMarkOnlyTheFallenDefeated()
	{
		GameManager kGame = ModeTests.Lobby(kServer, "Survivor");
		EFReplayDataGet.Ack kReplay = NJson.Decode<EFReplayDataGet.Ack>("{\"flag\":1,\"info\":{\"atk\":{\"nick\":\"Survivor\"},\"def\":{\"nick\":\"Rival\"}},\"singleAck\":{\"bWinner\":1},"
			+ "\"stats\":[{\"atk\":{\"101\":{\"charGrp\":101,\"level\":5,\"grade\":1,\"hp\":50,\"maxHp\":100},\"102\":{\"charGrp\":102,\"level\":1,\"grade\":1,\"hp\":0,\"maxHp\":100}}}]}");
		kGame.NetdataManager.SetReplayData(kReplay);
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_STATS_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_STATS_PANEL, kReplay));
		GameScreen.Until(() => GameObject.Find("BattleStatsPanel(Clone)/characterGrid/Common_Character(Clone)") != null);
		Common_Character[] akHeroes = GameScreen.Find("BattleStatsPanel(Clone)/characterGrid").GetComponentsInChildren<Common_Character>();
		Assert.Equal(new[] { false, true }, Array.ConvertAll(akHeroes, k => k.LabelGroupLabel.gameObject.activeInHierarchy));
		Assert.Equal("Defeated", akHeroes[1].LabelGroupLabel.text);
	}

	// A three-team battle's replay opens its stats on the first team, with the rival's team on the
	// team button and each hero's health in percent.
	[Fact]
	public void ReplayedTeamBattlesStatsOpenOnTheFirstTeam()
	{
		GameManager kGame = ModeTests.Lobby(kServer, "Watcher");
		string strTeam = "{\"atk\":{\"101\":{\"charGrp\":101,\"level\":5,\"grade\":1,\"hp\":50,\"maxHp\":100}}}";
		EFReplayDataGet.Ack kReplay = NJson.Decode<EFReplayDataGet.Ack>("{\"flag\":1,\"info\":{\"atk\":{\"nick\":\"Watcher\"},\"def\":{\"nick\":\"Rival\"}},\"multiAck\":{},"
			+ "\"stats\":[" + strTeam + "," + strTeam + "," + strTeam + "]}");
		kGame.NetdataManager.SetReplayData(kReplay);
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_STATS_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_STATS_PANEL, kReplay));
		GameScreen.Until(() => GameObject.Find("BattleStatsPanel(Clone)/characterGrid/Common_Character(Clone)") != null);
		Assert.Equal("Defence team 1", GameScreen.Text("BattleStatsPanel(Clone)/MultiPVPGroup/CurrentTitleLabel"));
		Assert.Equal("Rival team", GameScreen.Text("BattleStatsPanel(Clone)/teamSelectButton/Label"));
		Assert.Equal("50%", GameScreen.Find("BattleStatsPanel(Clone)/characterGrid").GetComponentInChildren<Common_Character>().expLabel.text);
	}
}
