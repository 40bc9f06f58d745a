using System;
using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// The other battle modes (tower, temple, weekly, heroes battle, sanctum, friend boss, guild raid,
/// PvP, records), opened from the battle map as the player taps them, against the server stand-in.
/// </summary>
public class ModeTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public ModeTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	// A new player's game at the lobby with its characters, as the log-in leaves it.
	public static GameManager Lobby(SocialServer kServer, string strNick)
	{
		Account kMe;
		GameManager kGame = GameScreen.Game(kServer, strNick, out kMe);
		// The battle-power reference the game downloads at start.
		GameScreen.LoadBattlePowerReference();
		string strCharGrps = string.Join(",", kGame.NetdataManager.GetCharacterGroupIndexList());
		kGame.NetdataManager.SetCharacterList(NJson.Decode<EFCharacterDetail.Ack>(kServer.Call("EFCharacterDetail", kGame.NetdataManager.GetSessionKey(), "\"charGrps\":[" + strCharGrps + "]")).characters);
		return kGame;
	}

	internal static GameManager BattleMap(SocialServer kServer, string strNick)
	{
		GameManager kGame = Lobby(kServer, strNick);
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.BATTLE_MAP_PANEL) != null);
		return kGame;
	}

	// The day's reset and week day, which the lobby asks for once a day on the server's clock.
	internal static void Today(GameManager kGame)
	{
		kGame.NetdataManager.SetServerTime(DateTime.Now);
		kGame.NetworkManager.TowerJoinDateUpdate();
		GameScreen.Until(() => kGame.NetdataManager.GetResetDate() == DateTime.Today);
		Assert.Equal((int)DateTime.Today.DayOfWeek, kGame.NetdataManager.GetWeekID());
	}

	[Fact]
	public void TowerOfTheDayShowsItsFloorsWithTheEntriesLeft()
	{
		GameManager kGame = BattleMap(kServer, "Climber");
		Today(kGame);

		GameScreen.Click("HeroesTowerButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.HEROES_TOWER_MAP_PANEL) != null);
		Assert.True(GameScreen.Find("HeroesTowerMapPanel(Clone)/Towers/1").activeSelf);

		GameScreen.Click("HeroesTowerMapPanel(Clone)/Towers/1");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.HEROES_TOWER_PANEL) != null);
		// The floors take their places on the wrap content's first frame.
		UnityHost.RunFrame(0.05f);
		Assert.Equal("Earth Tower", GameScreen.Text("HeroesTowerPanel(Clone)/Towers/1/Label"));
		Assert.Equal("Tower 1F", GameScreen.Text("WrapContent/2/LeftStage/NameGroup/Label"));
		Assert.Equal("1/1", GameScreen.Text("WrapContent/2/LeftStage/EnterCountGroup/Label"));
	}

	// Today's earth tower opened from the battle map, its floors in place.
	static void EarthTower(GameManager kGame)
	{
		Today(kGame);
		GameScreen.Click("HeroesTowerButton");
		GameScreen.Click("HeroesTowerMapPanel(Clone)/Towers/1");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.HEROES_TOWER_PANEL) != null);
		UnityHost.RunFrame(0.05f);
	}

	[Fact]
	public void TowerStageFocusedFromAnotherAttributeShowsItsOwnTower()
	{
		GameManager kGame = BattleMap(kServer, "Focuser");
		EarthTower(kGame);
		// Another attribute chosen last (as the soul stone search does), then the earth tower's first floor focused.
		kGame.GamedataManager.SetSelectTowerAttribute(2);
		kGame.UIManager.GetPanel(UI_PANEL.HEROES_TOWER_PANEL).GetComponent<HeroesTowerPanel>().SetFocusStage(1011, 101101);
		Assert.Equal("tower_of_heroes_attribute_01", GameScreen.Find("WrapContent/2/attributeIcon").GetComponent<UISprite>().spriteName);
		Assert.Equal(1, kGame.GamedataManager.GetSelectTowerAttribute());
	}

	// The stage entry's team button and the team panel's enter.
	void Enter(GameManager kGame)
	{
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		GameScreen.Click("StageMapEnterPanel(Clone)/teamSelectButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
	}

	// A mode's first team: the first character of the list, entered; the game asks about the places
	// left, OK.
	void FirstTeam(GameManager kGame)
	{
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		UnityHost.RunFrame(0.05f);
		GameScreen.Click("CharacterWrapContent/0");
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Contains("still has room for more heroes", GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel"));
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
	}

	// The loading's frames up to the battle's panel in its stage's scene.
	internal static void Loaded(GameManager kGame, string strScene)
	{
		for (int i = 0; i < 1000 && !(Application.loadedLevelName == strScene && kGame.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL) != null); ++i)
		{
			UnityHost.RunFrame(0.1f);
			System.Threading.Thread.Sleep(1);
		}
		Assert.Equal(strScene, Application.loadedLevelName);
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL));
	}

	// Each monster's death as the battle records it, then the battle's clear.
	internal static void Won(GameManager kGame)
	{
		foreach (int iGid in kGame.GamedataManager.GetMonsterInfoList().Values)
			kGame.GamedataManager.AddDeathInfo(iGid, 101, 0, 0);
		kGame.NetworkManager.GameEndReq(Define.GAME_END_STATE.STATE_COMPLETE);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
	}

	[Fact]
	public void TowerFloorClearedShowsItsVictoryAndCountsTheEntry()
	{
		GameManager kGame = BattleMap(kServer, "Scaler");
		EarthTower(kGame);
		GameScreen.Click("WrapContent/2/LeftStage");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
		Enter(kGame);
		GameScreen.Until(() => kGame.GamedataManager.GetMonsterInfoList().Count > 0);
		Loaded(kGame, "stage_forest");
		Assert.Equal("Tower 1F", GameScreen.Text("BaseGamePanel(Clone)/stageNameLabel"));
		Won(kGame);
		Assert.Equal("Victory", GameScreen.Text("ResultPanel(Clone)/TitleGroup/TitleLabel"));
		// The floor's entry for today is used; a second start is refused.
		string strTower = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFTowerInfo", kGame.NetdataManager.GetSessionKey()))["_towers"][0].ToString();
		Assert.Equal(1, (int)System.Text.Json.Nodes.JsonNode.Parse(strTower)["stages"]["101101"]["count"]);
		Assert.Contains("Not_Enough_Count", kServer.Call("EFTowerGameStart", kGame.NetdataManager.GetSessionKey(), "\"stageIdx\":101101"));
	}

	[Fact]
	public void TowerFloorSweptUsesItsEntriesAndWaitsForOneBoughtOnceTheyAreUsed()
	{
		(string strKey, Account kMe) = kServer.NewPlayer("Stepper");
		DungeonModeTests.Clear(kServer, strKey, "EFTowerGame", 101101);
		kServer.Call("EFSkipTicketBuy", strKey, "\"count\":2");
		// The clear used the floor's one entry of the day.
		Assert.Contains("Not_Enough_Count", kServer.Call("EFTowerGameSkip", strKey, "\"stageIdx\":101101,\"count\":1"));
		kServer.Call("EFTowerEnterBuy", strKey, "\"stageIdx\":101101");
		System.Text.Json.Nodes.JsonNode kSkip = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFTowerGameSkip", strKey, "\"stageIdx\":101101,\"count\":1"));
		Assert.Equal(1, (int)kSkip["count"]);
		Assert.Equal(1, (int)kSkip["charge"]);
		Assert.Equal(150, (int)kSkip["rewards"][0]["assets"][0]["count"]);
		Assert.Equal(1, (int)kSkip["asset"]["remain"]);
		Assert.Contains("Not_Enough_Count", kServer.Call("EFTowerGameSkip", strKey, "\"stageIdx\":101101,\"count\":1"));
	}

	[Fact]
	public void WeeklyDungeonShowsTodaysDungeonItsStagesAndEntriesLeft()
	{
		GameManager kGame = BattleMap(kServer, "Explorer");
		Today(kGame);
		GameScreen.Click("WeeklyButton");
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL));
		Assert.Equal(DateTime.Today.DayOfWeek.ToString(), GameScreen.Text("DayInfoGroup/dayInfoTitleLabel"));
		Assert.Equal("Ancient Ruins", GameScreen.Text("DayInfoGroup/dayInfoDescLabel"));
		Assert.Equal("Ruins Gate", GameScreen.Text("StageGroup/0/301101/titleLabel"));
		Assert.Equal("Ruins Hall", GameScreen.Text("StageGroup/1/301102/titleLabel"));
		Assert.Equal("Entries left 3 (re-entries 1)", GameScreen.Text("WeeklyDungeonMapPanel(Clone)/leftInfoLabel"));
	}

	[Fact]
	public void WeeklyStageClearedShowsItsVictoryAndGoldAndUsesAnEntry()
	{
		GameManager kGame = BattleMap(kServer, "Digger");
		Today(kGame);
		GameScreen.Click("WeeklyButton");
		GameScreen.Click("StageGroup/0/301101");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
		GameScreen.Click("StageMapEnterPanel(Clone)/teamSelectButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		FirstTeam(kGame);
		// The stage's recommended level is above the team's: the game warns, OK.
		GameScreen.Until(() => GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel") == "Your heroes are below this stage's recommended level. Start anyway?");
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		Loaded(kGame, "stage_forest");
		Assert.Equal("Ruins Gate", GameScreen.Text("BaseGamePanel(Clone)/stageNameLabel"));
		Won(kGame);
		Assert.Equal("Victory", GameScreen.Text("ResultPanel(Clone)/TitleGroup/TitleLabel"));
		Assert.Equal(10200, kGame.NetdataManager.GetCurrency(1));
	}

	[Fact]
	public void WeeklyReEntryBoughtAndUsedTodayIsNotOfferedAgainAfterTheNextLogIn()
	{
		GameManager kGame = BattleMap(kServer, "Rejoiner");
		Today(kGame);
		// The day's three entries and the one re-entry VIP 0 may buy, all used on the server, then the
		// account as a new log-in fetches it.
		string strKey = kGame.NetdataManager.GetSessionKey();
		for (int i = 0; i < 3; ++i)
			DungeonModeTests.Clear(kServer, strKey, "EFAncientGame", 301101);
		kServer.Call("EFAncientGameTicketBuy", strKey, "\"dgIdx\":3011");
		DungeonModeTests.Clear(kServer, strKey, "EFAncientGame", 301101);
		kGame.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strKey)).account);
		GameScreen.Click("WeeklyButton");
		Assert.Equal("VIP 0: 0 more entries to buy today", GameScreen.Text("WeeklyDungeonMapPanel(Clone)/vipInfoLabel"));
		GameScreen.Click("StageGroup/0/301101");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
		Enter(kGame);
		// The team's free places' question, then the client's own refusal.
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		GameScreen.Until(() => GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel") == "Entering the weekly dungeon again opens at VIP 1. Reach VIP 1 with 100 more VIP points.");
	}

	[Fact]
	public void ImmortalTempleOpensTodaysTemplesAndOffersTheFirstRun()
	{
		GameManager kGame = BattleMap(kServer, "Exorcist");
		Today(kGame);
		GameScreen.Click("ImmortalButton");
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL));
		// Two of the four temples open each day, as the day's rows name them.
		int iOpen = 0;
		for (int i = 0; i < 4; ++i)
		{
			string strLabel = GameScreen.Text("ImmortalTempleMapPanel(Clone)/TabGroup/" + i + "/AttributeLabel");
			Assert.Equal(TableManager.IsDayOfWeekImmortal(i + 1, (int)DateTime.Today.DayOfWeek), strLabel != "Closed today");
			iOpen += strLabel == "Closed today" ? 0 : 1;
		}
		Assert.Equal(2, iOpen);
		Assert.Equal("Enter", GameScreen.Text("ImmortalTempleMapPanel(Clone)/enterButton/Label"));

		// The ranking: the player's own place under the list of the server's players.
		GameScreen.Click("ImmortalTempleMapPanel(Clone)/rankButton");
		GameScreen.Until(() => GameObject.Find("myRankRoot/PVPUserListItem(Clone)") != null);
		Assert.Equal("Exorcist", GameScreen.Text("myRankRoot/PVPUserListItem(Clone)/topLabel"));
		Assert.Equal("Floor 0[FFFFFF] / 00:00:00[-]", GameScreen.Text("myRankRoot/PVPUserListItem(Clone)/botLabel"));
		// It opens over the map, which closing it shows again.
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL));
		GameScreen.Click("ImmortalRankPanel(Clone)/CloseButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.IMMORTAL_RANK_PANEL) == null);
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL));
	}

	// A temple run by the server's messages, its first floor's mobs fallen, ended after iWait ms.
	EFImmortalGameEnd.Ack TempleRun(string strKey, int iAttribute, int iWait)
	{
		string strStage = "\"stageIdx\":" + TableManager.GetStageInfoByDungeonIDStageOrder(1101L, iAttribute).StageID;
		string strRun = "\"attribute\":" + iAttribute + ",\"gameKey\":" + System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFImmortalGameStart", strKey, strStage + ",\"team\":{\"slots\":[{\"charGrp\":101}]}"))["gameKey"];
		string strDeaths = "";
		foreach (System.Text.Json.Nodes.JsonNode kMon in System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFImmortalLinkStart", strKey, strRun))["link"]["mons"].AsArray())
			strDeaths += (strDeaths.Length > 0 ? "," : "") + "\"" + kMon["idx"] + "," + kMon["gid"] + "\"";
		System.Threading.Thread.Sleep(iWait);
		return NJson.Decode<EFImmortalGameEnd.Ack>(kServer.Call("EFImmortalGameEnd", strKey, strRun + ",\"death\":[" + strDeaths + "]"));
	}

	// The temple ranking's rows shown, "place. nick".
	static string TempleRows()
	{
		System.Collections.Generic.List<string> ltRows = new System.Collections.Generic.List<string>();
		foreach (PVPUserListItem kRow in UnityHost.Find("UIRoot/ImmortalRankPanel(Clone)/rankGroup/rankScrollView/rankWrapContent").GetComponentsInChildren<PVPUserListItem>(true))
			if (kRow.gameObject.activeInHierarchy)
				ltRows.Add(kRow.rankFrontLabel.text + kRow.rankBackLabel.text + " " + kRow.topLabel.text);
		ltRows.Sort();
		return string.Join(", ", ltRows);
	}

	// Each temple's tab lists the players who ran it, the sooner first on the same floor, and the
	// run's result gives the place its tab lists; the "All" tab's own row shows the best temple's run.
	[Fact]
	public void ImmortalTempleTabsListTheirTemplesRunsWithTheResultsPlace()
	{
		string strHermit = kServer.NewPlayer("Hermit").Item1, strNomad = kServer.NewPlayer("Nomad").Item1;
		GameManager kGame = BattleMap(kServer, "Pilgrim");
		Today(kGame);
		int iFirst = 1;
		while (!TableManager.IsDayOfWeekImmortal(iFirst, kGame.NetdataManager.GetWeekID()))
			++iFirst;
		int iSecond = iFirst + 1;
		while (!TableManager.IsDayOfWeekImmortal(iSecond, kGame.NetdataManager.GetWeekID()))
			++iSecond;
		// The older Hermit and the player reach the first temple's floor 1, the player sooner; Nomad
		// runs the second temple only.
		TempleRun(strHermit, iFirst, 1100);
		TempleRun(strNomad, iSecond, 0);
		EFImmortalGameEnd.Ack kEnd = TempleRun(kGame.NetdataManager.GetSessionKey(), iFirst, 0);
		kGame.NetworkManager.SetImmortalGameEndInfo(kEnd);
		Assert.Equal(1, kEnd.ranking);

		GameScreen.Click("ImmortalButton");
		GameScreen.Click("ImmortalTempleMapPanel(Clone)/rankButton");
		GameScreen.Until(() => TempleRows() == "1. Nomad, 2. Pilgrim, 3. Hermit" && GameObject.Find("myRankRoot/PVPUserListItem(Clone)") != null);
		Assert.Equal("Floor 1[FFFFFF] / 00:00:00[-]", GameScreen.Text("myRankRoot/PVPUserListItem(Clone)/botLabel"));
		// The tabs: All, Fire (3), Aqua (2), Earth (1), Wind (4).
		int[] arrTabs = { 0, 3, 2, 1, 4 };
		GameScreen.Click("ImmortalRankPanel(Clone)/TabGroup/" + arrTabs[iFirst]);
		GameScreen.Until(() => TempleRows() == "1. Pilgrim, 2. Hermit");
		GameScreen.Click("ImmortalRankPanel(Clone)/TabGroup/" + arrTabs[iSecond]);
		GameScreen.Until(() => TempleRows() == "1. Nomad");
	}

	[Fact]
	public void SpiritSanctumLaddersOtherPlayersWithTheFirstPositionToFight()
	{
		kServer.NewPlayer("Guardian");
		GameManager kGame = BattleMap(kServer, "Seeker");
		GameScreen.Click("SpiritSanctumButton");
		GameScreen.Until(() => GameObject.Find("StageGroup/4/4") != null);
		for (int i = 1; i <= 4; ++i)
		{
			string strNick = GameScreen.Text("StageGroup/" + i + "/" + i + "/NickNameLabel");
			Assert.NotEqual("Seeker", strNick);
			Assert.Equal(kGame.GamedataManager.GetSpiritSanctumLickAck().listInfo[i.ToString()].nick, strNick);
		}
		Assert.Equal(1, kGame.GamedataManager.GetSpiritSanctumLickAck().pos);
		// The position to fight bobs its opponent's picture.
		Assert.True(GameScreen.Find("StageGroup/1/1/AccountImgTP").GetComponent<TweenPosition>().enabled);
		Assert.False(GameScreen.Find("StageGroup/2/2/AccountImgTP").GetComponent<TweenPosition>().enabled);
	}

	[Fact]
	public void ArenaListsTheOtherPlayersAndTheReadyPanelShowsTheOneTapped()
	{
		kServer.NewPlayer("Rival");
		GameManager kGame = BattleMap(kServer, "Duelist");
		GameScreen.Click("PVPButton");
		GameScreen.Until(() => PVPBattleListPanel.pvpBattleList != null);
		// Rivals are the others nearest in rating; all start level, the oldest first.
		EFPvPBattleList.Member kFirst = PVPBattleListPanel.pvpBattleList.members[0];
		Assert.NotEqual("Duelist", kFirst.nick);
		Assert.Equal(kFirst.nick, GameScreen.Text("PVPBattleListPanel(Clone)/ListGroup/0/nameLabel"));

		GameScreen.Click("PVPBattleListPanel(Clone)/ListGroup/0");
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.PVP_READY_PANEL));
		Assert.Equal(kFirst.nick, GameScreen.Text("PVPReadyPanel(Clone)/OtherGroup/nameLabel"));
		Assert.Equal("1000", GameScreen.Text("PVPReadyPanel(Clone)/OtherGroup/pointLabel"));
	}

	[Fact]
	public void ArenaBattleWonTakesTheRivalsPointsAndIsInBothRecords()
	{
		(string strRival, Account kRival) = kServer.NewPlayer("Champion");
		GameManager kGame = BattleMap(kServer, "Challenger");
		GameScreen.Click("PVPButton");
		GameScreen.Until(() => PVPBattleListPanel.pvpBattleList != null);
		int iAt = PVPBattleListPanel.pvpBattleList.members.FindIndex(m => m.nick == "Champion");
		GameScreen.Click("PVPBattleListPanel(Clone)/ListGroup/" + iAt);
		GameScreen.Click("PVPReadyPanel(Clone)/ReadyButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		FirstTeam(kGame);
		// A new player holds as many arena tickets as the table lets it: the entry takes one.
		Loaded(kGame, "stage_pvp");
		Assert.Equal(100, kGame.NetdataManager.GetCurrency(2));
		Assert.Equal(TableManager.GetCurrencyChargeByCurrencyID(18).Stack_Max - 1, kGame.NetdataManager.GetTimeGetAssetCount(18));
		// Each of the rival's fighters falls, then the battle's clear.
		foreach (Opponent.Character kSlot in kGame.GamedataManager.GetPvpVersusData().slots)
			kGame.GamedataManager.AddDeathInfo(kSlot.gid, 101, 0, 0);
		kGame.NetworkManager.GameEndReq(Define.GAME_END_STATE.STATE_COMPLETE);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		Assert.Equal("Victory", GameScreen.Text("ResultPanel(Clone)/TitleGroup/TitleLabel"));
		// The win is worth what the rival's place in the list is worth in the table.
		int iWin = (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT" + (iAt + 1)).Value;
		Assert.Equal((1000 + iWin).ToString(), GameScreen.Text("ResultPanel(Clone)/PvP_PointLabel"));
		Assert.Equal("▲" + iWin, GameScreen.Text("ResultPanel(Clone)/PvP_PointChangeLabel"));

		// The battle is in the player's attack records and the rival's defence records.
		GameScreen.Until(() => UnityHost.Find("UIRoot/ResultPanel(Clone)/ButtonGrid/ExitButton").activeInHierarchy);
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/ExitButton");
		for (int i = 0; i < 1000 && !(Application.loadedLevelName == "Lobby_02" && kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null); ++i)
		{
			UnityHost.RunFrame(0.1f);
			System.Threading.Thread.Sleep(1);
		}
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Click("PVPButton");
		GameScreen.Click("PVPBattleListPanel(Clone)/RecordButton");
		GameScreen.Until(() => GameScreen.Find("PVPRecordPanel(Clone)/scrollView/grid").transform.childCount == 1);
		Assert.Equal("Champion", GameScreen.Text("PVPRecordPanel(Clone)/scrollView/grid/PVPRecordListItem(Clone)/topLabel"));
		Assert.Equal("0m  ago : [99FA00]+" + iWin + " points[-]", GameScreen.Text("PVPRecordPanel(Clone)/scrollView/grid/PVPRecordListItem(Clone)/botLabel"));
		Assert.Contains("\"opNick\":\"Challenger\"", kServer.Call("EFPvPHistory", strRival));
	}

	[Fact]
	public void MultiArenaSetsThreeDefenceTeamsFromTheCharactersOwned()
	{
		GameManager kGame = BattleMap(kServer, "Strategist");
		GameScreen.Click("MultiPVPButton");
		GameScreen.Until(() => GameScreen.Text("MultiPVPPanel(Clone)/MyPVPPointLabel") == "1000");
		Assert.Equal("Strategist", GameScreen.Text("MultiPVPPanel(Clone)/MyAccountNameLabel"));
		int iTotal = 0;
		for (int i = 1; i <= 3; ++i)
		{
			Assert.Equal("Defence team " + i, GameScreen.Text("MultiPVPPanel(Clone)/TeamGroup/" + i + "/TitleLabel"));
			Assert.Equal(1, GameScreen.Find("MultiPVPPanel(Clone)/TeamGroup/" + i + "/scrollView/grid").transform.childCount);
			iTotal += int.Parse(GameScreen.Text("MultiPVPPanel(Clone)/TeamGroup/" + i + "/BPLabel").Substring(TableManager.ParseUICode("Battle_Point_2").Length + 1));
		}
		Assert.Equal(iTotal.ToString(), GameScreen.Text("MultiPVPPanel(Clone)/TeamStrengthLabel"));
		Assert.Equal(3, kGame.NetdataManager.GetMultiPVPTeamInfo().Count);
	}

	[Fact]
	public void GuildDungeonWithoutAGuildAsksForOne()
	{
		GameManager kGame = BattleMap(kServer, "Wanderer");
		GameScreen.Click("GuildDungeonButton");
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.GUILD_DUNGEON_MAP_PANEL));
		GameScreen.Until(() => GameObject.Find("messageLabel") != null);
		Assert.Equal("Join a guild to enter the guild raid.", GameScreen.Text("messageLabel"));
	}

	[Fact]
	public void FriendBossWithNoRuinsFoundSaysSo()
	{
		GameManager kGame = BattleMap(kServer, "Finder");
		GameScreen.Click("FriendBossButton");
		GameScreen.Until(() => GameObject.Find("FriendBossMainRuinsListItem(Clone)") != null);
		Assert.Equal("No ruins", GameScreen.Text("FriendBossMainRuinsListItem(Clone)/CloseStatusRoot/kCloseNameLabel"));
		Assert.Equal("No ruins have been found.", GameScreen.Text("FriendBossMainPanel(Clone)/kStatusMessageLabel"));
		Assert.Equal("0/5", GameScreen.Text("FriendBossMainPanel(Clone)/BottomGroup/DepotButton/CountLabel"));
	}

	[Fact]
	public void RecordsOfAPlayerWhoNeverFoughtAreEmpty()
	{
		GameManager kGame = BattleMap(kServer, "Novice");
		GameScreen.Click("PVPButton");
		GameScreen.Click("PVPBattleListPanel(Clone)/RecordButton");
		GameScreen.Until(() => GameScreen.Text("PVPRecordPanel(Clone)/titleLabel") == "Attack records");
		Assert.Equal(0, GameScreen.Find("PVPRecordPanel(Clone)/scrollView/grid").transform.childCount);
		GameScreen.Click("PVPRecordPanel(Clone)/TabGroup/1");
		Assert.Equal("Defence records", GameScreen.Text("PVPRecordPanel(Clone)/titleLabel"));
	}
}

/// <summary>
/// The arena on a server where the player is alone.
/// </summary>
public class ArenaAloneTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public ArenaAloneTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	[Fact]
	public void ArenaWithNoOtherPlayerSaysTheListIsEmpty()
	{
		GameManager kGame = ModeTests.Lobby(kServer, "Loner");
		PVPBattleListPanel.pvpBattleList = null;
		kGame.UIManager.ShowPanel(UI_PANEL.PVP_BATTLE_LIST_PAENL);
		GameScreen.Until(() => GameObject.Find("messageLabel") != null);
		Assert.Equal("No rival can be found right now. Try again later.", GameScreen.Text("messageLabel"));
		Assert.False(GameScreen.Find("PVPBattleListPanel(Clone)/ListGroup").transform.GetChild(0).gameObject.activeSelf);
	}
}
