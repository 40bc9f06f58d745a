using System;
using System.Linq;
using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// The dungeon modes that fight from the battle map: the immortal temple's link run, the heroes
/// battle, the weekly dungeon's second stage and the spirit sanctum, against the server stand-in.
/// </summary>
public class DungeonModeTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public DungeonModeTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	static GameManager BattleMap(SocialServer kServer, string strNick)
	{
		GameManager kGame = ModeTests.Lobby(kServer, strNick);
		kGame.NetdataManager.SetServerTime(DateTime.Now);
		kGame.NetworkManager.TowerJoinDateUpdate();
		GameScreen.Until(() => kGame.NetdataManager.GetResetDate() == DateTime.Today);
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.BATTLE_MAP_PANEL) != null);
		return kGame;
	}



	// The lobby scene, whose state the heroes battle's panel tells of its groups, and the battle map.
	static GameManager LobbyMap(SocialServer kServer, string strNick)
	{
		GameManager kGame = ModeTests.Lobby(kServer, strNick);
		UnityHost.LoadScene("Lobby_02");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		return kGame;
	}

	// The sanctum's map, its ladder drawn with strRival among the others.
	static GameManager SanctumMap(SocialServer kServer, string strRival, string strNick)
	{
		kServer.NewPlayer(strRival);
		GameManager kGame = BattleMap(kServer, strNick);
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		GameScreen.Click("SpiritSanctumButton");
		GameScreen.Until(() => GameObject.Find("StageGroup/1/1") != null);
		return kGame;
	}

	// The loading's frames up to the battle's panel in its stage's scene.
	static void Loaded(GameManager kGame, string strScene)
	{
		for (int i = 0; i < 1000 && !(Application.loadedLevelName == strScene && kGame.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL) != null); ++i)
		{
			UnityHost.RunFrame(0.1f);
			System.Threading.Thread.Sleep(1);
		}
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL));
	}

	// The popup's OK once it says strMessage.
	static void Ok(string strMessage)
	{
		GameScreen.Until(() => GameObject.Find("PopupPanel(Clone)") != null && GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel") == strMessage);
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
	}

	[Fact]
	public void HeroesBattleStageClearedShowsItsVictoryAndUsesAnEntry()
	{
		GameManager kGame = LobbyMap(kServer, "Challenger");
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		GameScreen.Click("HeroesBattleButton");
		Assert.Equal("Entries left today: 3", GameScreen.Text("HeroesBattleMainPanel(Clone)/countLabel"));
		Assert.Equal("Today's challenger: Orc Chief", GameScreen.Text("HeroesBattleMainPanel(Clone)/CharacterName"));
		GameScreen.Click("ListGroup/0");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
		GameScreen.Click("StageMapEnterPanel(Clone)/teamSelectButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		Ok("Your heroes are below this stage's recommended level. Start anyway?");
		Loaded(kGame, "stage_forest");
		Assert.Equal("Orc Chief", GameScreen.Text("BaseGamePanel(Clone)/stageNameLabel"));
		foreach (int iGid in kGame.GamedataManager.GetMonsterInfoList().Values)
			kGame.GamedataManager.AddDeathInfo(iGid, 101, 0, 0);
		kGame.NetworkManager.GameEndReq(Define.GAME_END_STATE.STATE_COMPLETE);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		Assert.Equal("Victory", GameScreen.Text("ResultPanel(Clone)/TitleGroup/TitleLabel"));
		// The clear used one of the day's entries and kept its stars.
		System.Text.Json.Nodes.JsonNode kRecord = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFSTDungeonInfo", kGame.NetdataManager.GetSessionKey()))["stDungeons"];
		Assert.Equal(2, (int)kRecord["count"]);
		Assert.Equal(3, (int)kRecord["stages"]["311101"]["stars"]);
	}

	[Fact]
	public void HeroesBattleWithTheDaysEntriesUsedRefusesTheStage()
	{
		GameManager kGame = LobbyMap(kServer, "Weary");
		string strKey = kGame.NetdataManager.GetSessionKey();
		// The day's three clears, as the battle sends them.
		for (int i = 0; i < 3; ++i)
		{
			System.Text.Json.Nodes.JsonNode kStart = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFSTDungeonGameStart", strKey, "\"stageIdx\":311101,\"team\":{\"slots\":[{\"charGrp\":101}]}"));
			kServer.Call("EFSTDungeonGameEnd", strKey, "\"gameKey\":" + kStart["gameKey"] + ",\"endType\":0,\"death\":" + kStart["_monsters"].ToJsonString() + ",\"slots\":[{\"hp\":100}]");
		}
		Assert.Contains("Not_Enough_Count", kServer.Call("EFSTDungeonGameStart", strKey, "\"stageIdx\":311101"));
		kGame.NetdataManager.SetSTDungeon(NJson.Decode<EFSTDungeonInfo.Ack>(kServer.Call("EFSTDungeonInfo", strKey)).stDungeons);
		GameScreen.Click("HeroesBattleButton");
		Assert.Equal("Entries left today: 0", GameScreen.Text("HeroesBattleMainPanel(Clone)/countLabel"));
		GameScreen.Click("ListGroup/0");
		Ok("No Heroes Battle entries are left today.");
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL));
	}

	// A stage's battle (strMode's Start and End) cleared on the server with every monster down and nobody
	// fallen: three stars.
	internal static void Clear(SocialServer kServer, string strKey, string strMode, long lStage)
	{
		System.Text.Json.Nodes.JsonNode kStart = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call(strMode + "Start", strKey, "\"stageIdx\":" + lStage + ",\"team\":{\"slots\":[{\"charGrp\":101}]}"));
		kServer.Call(strMode + "End", strKey, "\"gameKey\":" + kStart["gameKey"] + ",\"endType\":0,\"death\":" + kStart["_monsters"].ToJsonString() + ",\"slots\":[{\"hp\":100}]");
	}

	// The stage entry's sweep, until its result shows the stage's gold.
	static void Sweep(GameManager kGame, string strGold)
	{
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
		GameScreen.Click("StageMapEnterPanel(Clone)/Anchor_MidCenter/Center/ButtonGroup/SkipButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL) != null);
		Assert.Equal(strGold, GameScreen.Text("SkipResultOnePanel(Clone)/0/rewardScrollView/rewardGrid/003/itemCountGroup/itemCountLabel"));
		GameScreen.Until(() => GameObject.Find("SkipResultOnePanel(Clone)/okButton") != null);
		GameScreen.Click("SkipResultOnePanel(Clone)/okButton");
	}

	[Fact]
	public void WeeklyAndHeroesBattleStagesClearedWithThreeStarsAreSweptForTheirGoldATicketTheirEnergyAndAnEntryEach()
	{
		GameManager kGame = LobbyMap(kServer, "Sweeper");
		ModeTests.Today(kGame);
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		string strKey = kGame.NetdataManager.GetSessionKey();
		// Both first stages cleared, as their battles end, and two skip tickets bought.
		Clear(kServer, strKey, "EFAncientGame", 301101);
		Clear(kServer, strKey, "EFSTDungeonGame", 311101);
		kGame.NetdataManager.SetWeeklyStageStarCount(3011, 301101, 3);
		kGame.NetdataManager.SetWeeklyDungeonJoinCount(3011, 1);
		kGame.NetdataManager.SetSTDungeon(NJson.Decode<EFSTDungeonInfo.Ack>(kServer.Call("EFSTDungeonInfo", strKey)).stDungeons);
		kGame.GamedataManager.skipCallBack(kServer.Call("EFSkipTicketBuy", strKey, "\"count\":2"));
		Assert.Equal(2, kGame.NetdataManager.GetCurrency(17));

		GameScreen.Click("WeeklyButton");
		GameScreen.Click("StageGroup/0/301101");
		Sweep(kGame, "200");
		Assert.Equal("Entries left 1 (re-entries 1)", GameScreen.Text("WeeklyDungeonMapPanel(Clone)/leftInfoLabel"));
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		// The weekly dungeon's panels go once their closing ends.
		GameScreen.Until(() => GameObject.Find("StageMapEnterPanel(Clone)") == null);
		GameScreen.Click("HeroesBattleButton");
		GameScreen.Click("ListGroup/0");
		Sweep(kGame, "250");
		Assert.Equal(1, kGame.NetdataManager.GetAccount().stDungeons.count);
		// Each clear and each sweep took the stage's 6 energy; each sweep a ticket and gave the stage's gold.
		Assert.Equal(0, kGame.NetdataManager.GetCurrency(17));
		Assert.Equal(60 - 4 * 6, kGame.NetdataManager.GetTimeGetAssetCount(8));
		Assert.Equal(10000 + 2 * 200 + 2 * 250, kGame.NetdataManager.GetCurrency(1));
	}

	[Fact]
	public void WeeklySecondStageTeamPanelListsItsMonstersAndItsBattleStarts()
	{
		GameManager kGame = BattleMap(kServer, "Delver");
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		// The first stage cleared, as the battle sends it, opens the second.
		string strKey = kGame.NetdataManager.GetSessionKey();
		System.Text.Json.Nodes.JsonNode kStart = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFAncientGameStart", strKey, "\"stageIdx\":301101,\"team\":{\"slots\":[{\"charGrp\":101}]}"));
		kServer.Call("EFAncientGameEnd", strKey, "\"gameKey\":" + kStart["gameKey"] + ",\"endType\":0,\"death\":" + kStart["_monsters"].ToJsonString() + ",\"slots\":[{\"hp\":100}]");
		GameScreen.Click("WeeklyButton");
		GameScreen.Click("StageGroup/1/301102");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
		GameScreen.Click("StageMapEnterPanel(Clone)/teamSelectButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null && GameScreen.Find("monsterListRoot").transform.childCount == 3);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		Ok("Your heroes are below this stage's recommended level. Start anyway?");
		Loaded(kGame, "stage_forest");
		Assert.Equal("Ruins Hall", GameScreen.Text("BaseGamePanel(Clone)/stageNameLabel"));
	}

	[Fact]
	public void SpiritSanctumBattleWonShowsItsVictoryAndMovesToTheNextPosition()
	{
		GameManager kGame = SanctumMap(kServer, "Keeper", "Pilgrim");
		// A position's reward box previews its stage's rewards.
		GameScreen.Click("RewardGroup/2/SpiritSanctumRewardBox(Clone)");
		Assert.Equal("1,000", GameScreen.Text("ItemPreviewPanel(Clone)/rewardGrid/001/itemCountGroup/itemCountLabel"));
		GameScreen.Click("ItemPreviewPanel(Clone)/okButton");
		GameScreen.Click("StageGroup/1/1");
		string strNick = kGame.GamedataManager.GetSpiritSanctumLickAck().opponent.nick;
		Assert.Equal(strNick, GameScreen.Text("SpiritSanctumReadyPanel(Clone)/OtherGroup/nameLabel"));
		GameScreen.Click("SpiritSanctumReadyPanel(Clone)/ReadyButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		UnityHost.RunFrame(0.05f);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		Loaded(kGame, "stage_pvp");
		Assert.Equal("Sanctum Guard 1", GameScreen.Text("BaseGamePanel(Clone)/stageNameLabel"));
		foreach (Opponent.Character kSlot in kGame.GamedataManager.GetSpiritSanctumLickAck().opponent.teams.slots)
			kGame.GamedataManager.AddDeathInfo(kSlot.gid, 101, 0, 0);
		kGame.NetworkManager.GameEndReq(Define.GAME_END_STATE.STATE_COMPLETE);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		Assert.Equal("Victory", GameScreen.Text("ResultPanel(Clone)/TitleGroup/TitleLabel"));
		// The first position is won; the second is the one to fight.
		System.Text.Json.Nodes.JsonNode kList = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFSanctumList", kGame.NetdataManager.GetSessionKey()));
		Assert.Equal(1, (int)kList["listInfo"]["1"]["bWin"]);
		Assert.Equal(2, (int)kList["pos"]);
		// Its history is the battle's stats, the team's as the end sent them.
		EFSanctumHistory.Ack kHistory = NJson.Decode<EFSanctumHistory.Ack>(kServer.Call("EFSanctumHistory", kGame.NetdataManager.GetSessionKey(), "\"historyKey\":\"" + kList["listInfo"]["1"]["historyKey"] + "\""));
		Assert.Equal(1, kHistory.flag);
		Assert.Equal(kGame.GamedataManager.GetSelectCharacterList(), kHistory.teamStats.Values.Select(k => k.charGrp).ToArray());
	}

	[Fact]
	public void SpiritSanctumSweepWinsThePositionWhoseBoxThenGivesItsRewardsOnce()
	{
		GameManager kGame = SanctumMap(kServer, "Warden", "Sweeper");
		string strOpponent = "\"opUid\":" + kGame.GamedataManager.GetSpiritSanctumLickAck().listInfo["1"].uid;
		// No box before its position is fought.
		Assert.Contains("Not_Available_Anymore", kServer.Call("EFSanctumReward", kGame.NetdataManager.GetSessionKey(), strOpponent));
		int iGold = kGame.NetdataManager.GetCurrency(1);
		GameScreen.Click("StageGroup/1/1");
		GameScreen.Click("SpiritSanctumReadyPanel(Clone)/ReadyButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		UnityHost.RunFrame(0.05f);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/SkipButton");
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_CurrencyButton(Clone)");
		// The first position's price: one gold.
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SKIP_VICTORY_PANEL) != null);
		Assert.Equal(iGold - 1, kGame.NetdataManager.GetCurrency(1));
		GameScreen.Until(() => GameObject.Find("SkipVictoryPanel(Clone)/OkButton") != null);
		GameScreen.Click("SkipVictoryPanel(Clone)/OkButton");
		GameScreen.Until(() => GameObject.Find("RewardGroup/1/SpiritSanctumRewardBox(Clone)/GetRewardGroupTop") != null);
		// The box gives the first stage's 500 gold, once.
		GameScreen.Click("RewardGroup/1/SpiritSanctumRewardBox(Clone)");
		GameScreen.Until(() => kGame.NetdataManager.GetCurrency(1) == iGold + 499);
		Assert.Null(GameObject.Find("RewardGroup/1/SpiritSanctumRewardBox(Clone)/GetRewardGroupTop"));
		Assert.Contains("__already_rewarded", kServer.Call("EFSanctumReward", kGame.NetdataManager.GetSessionKey(), strOpponent));
	}

	[Fact]
	public void ImmortalTempleRunEndsWithTheFloorsClearedAndThePlaceThenARetryIsBought()
	{
		GameManager kGame = BattleMap(kServer, "Ascetic");
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		GameScreen.Click("ImmortalButton");
		GameScreen.Click("ImmortalTempleMapPanel(Clone)/enterButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		UnityHost.RunFrame(0.05f);
		// The floor to start from, picked over the team: the first.
		GameScreen.Click("TeamSelectPanel(Clone)/StepPopupButton");
		Assert.Equal("Start from the first floor", GameScreen.Text("ImmortalJumpPanel(Clone)/scrollView/grid/00000/label"));
		GameScreen.Click("ImmortalJumpPanel(Clone)/scrollView/grid/00000");
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.IMMORTAL_JUMP_PANEL));
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		Ok("Your heroes are below this stage's recommended level. Start anyway?");
		Loaded(kGame, "stage_temple");
		// The first floor's mobs come from the server; all fall, then the team.
		GameScreen.Until(() => kGame.GamedataManager.GetImmortalLink() != null && kGame.GamedataManager.GetImmortalLink().mons.Count > 0);
		foreach (EFImmortalLinkStart.Ack.Link.Monster kMon in kGame.GamedataManager.GetImmortalLink().mons)
			kGame.GamedataManager.AddDeathInfo(kMon.gid, 101, 0, 0);
		((APP_STATE_GAME)kGame.AppStateManager.GetAppStateBase()).GB.OnAllTeamDie();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		Assert.Equal("Clear", GameScreen.Text("ResultPanel(Clone)/TitleGroup/TitleLabel"));
		Assert.Contains("Floor 1", GameScreen.Text("ResultPanel(Clone)/RecordGroup/FinalStepLabel"));
		Assert.Contains("Floor 1", GameScreen.Text("ResultPanel(Clone)/RecordGroup/TopRecordLabel"));
		Assert.Contains("New record", GameScreen.Text("ResultPanel(Clone)/RecordGroup/RenewalGroup/RenewalLabel"));
		// Today's run of the temple is spent; a second start is refused.
		Assert.Contains("Not_Enough_Count", kServer.Call("EFImmortalGameStart", kGame.NetdataManager.GetSessionKey(), "\"stageIdx\":" + kGame.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID));

		// Back at the temple, a retry is bought for diamonds and the run starts again.
		GameScreen.Until(() => UnityHost.Find("UIRoot/ResultPanel(Clone)/ButtonGrid/ExitButton").activeInHierarchy);
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/ExitButton");
		for (int i = 0; i < 1000 && !(Application.loadedLevelName == "Lobby_02" && kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null); ++i)
		{
			UnityHost.RunFrame(0.1f);
			System.Threading.Thread.Sleep(1);
		}
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Click("ImmortalButton");
		Assert.Equal("Retry", GameScreen.Text("ImmortalTempleMapPanel(Clone)/enterButton/Label"));
		GameScreen.Click("ImmortalTempleMapPanel(Clone)/enterButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		UnityHost.RunFrame(0.05f);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		Ok("Your heroes are below this stage's recommended level. Start anyway?");
		// The buy prompt's OK is its price button.
		GameScreen.Until(() => GameObject.Find("PopupPanel(Clone)") != null && GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel") == "Buy another try at this temple? (VIP 0: 1 of 1 left today)");
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_CurrencyButton(Clone)");
		Loaded(kGame, "stage_temple");
		Assert.Equal(80, kGame.NetdataManager.GetCurrency(2));
		// The temple ranking lists the best floor.
		System.Text.Json.Nodes.JsonArray ltRows = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFTopRankerList", kGame.NetdataManager.GetSessionKey(), "\"rankType\":1"))["_list"].AsArray();
		Assert.Contains(ltRows, r => r.ToString().Split(',')[2] == "Ascetic" && r.ToString().Split(',')[6] == "1");
	}

	[Fact]
	public void ImmortalTempleSweepSpendsTheDaysRunOfATempleWhoseBestPassedAFloor()
	{
		GameManager kGame = BattleMap(kServer, "Hermit");
		string strKey = kGame.NetdataManager.GetSessionKey();
		int iOrder = 1;
		while (!TableManager.IsDayOfWeekImmortal(iOrder, kGame.NetdataManager.GetWeekID()))
			iOrder++;
		string strStage = "\"stageIdx\":" + TableManager.GetStageInfoByDungeonIDStageOrder(1101L, iOrder).StageID;
		// A temple never run has no floor to sweep to.
		Assert.Contains("Not_Available_Anymore", kServer.Call("EFImmortalGameSkip", strKey, strStage));
		// A run whose first floor's mobs all fall.
		string strRun = "\"attribute\":" + iOrder + ",\"gameKey\":" + System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFImmortalGameStart", strKey, strStage + ",\"team\":{\"slots\":[{\"charGrp\":101}]}"))["gameKey"];
		System.Text.Json.Nodes.JsonArray ltMons = System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFImmortalLinkStart", strKey, strRun))["link"]["mons"].AsArray();
		kServer.Call("EFImmortalGameEnd", strKey, strRun + ",\"death\":[" + string.Join(",", ltMons.Select(m => "\"" + m["idx"] + "," + m["gid"] + "\"")) + "]");
		// That was the day's run; a retry bought is swept instead, and ends on the best floor.
		Assert.Contains("Not_Enough_Count", kServer.Call("EFImmortalGameSkip", strKey, strStage));
		kServer.Call("EFImmortalGameRetry", strKey, strStage);
		Assert.Equal(iOrder, (int)System.Text.Json.Nodes.JsonNode.Parse(kServer.Call("EFImmortalGameSkip", strKey, strStage))["attribute"]);
		Account.Immortal kRun = NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strKey)).account.immortals.Find(r => r.attribute == iOrder);
		Assert.Equal((int)Define.Act.State.END, kRun.state);
		Assert.Equal(1, kRun.maxLvl);
		Assert.Contains("Not_Enough_Count", kServer.Call("EFImmortalGameSkip", strKey, strStage));
	}

	[Fact]
	public void ImmortalTempleRunLeftUnderWayIsResumedAfterLoggingInAgain()
	{
		GameManager kGame = BattleMap(kServer, "Pilgrim");
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		string strKey = kGame.NetdataManager.GetSessionKey();
		int iOrder = 1;
		while (!TableManager.IsDayOfWeekImmortal(iOrder, kGame.NetdataManager.GetWeekID()))
			iOrder++;
		// A run begun on the open temple and left when the game closed; the log-in's account tells of it.
		kServer.Call("EFImmortalGameStart", strKey, "\"stageIdx\":" + TableManager.GetStageInfoByDungeonIDStageOrder(1101L, iOrder).StageID + ",\"team\":{\"slots\":[{\"charGrp\":" + kGame.NetdataManager.GetAccount().team.slots[0].charGrp + "}]}");
		kGame.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strKey)).account);
		GameScreen.Click("ImmortalButton");
		Assert.True(UnityHost.Find("UIRoot/ImmortalTempleMapPanel(Clone)/TabGroup/" + (iOrder - 1) + "/IngState").activeSelf);
		Assert.Equal("Enter", GameScreen.Text("ImmortalTempleMapPanel(Clone)/enterButton/Label"));
		// Entering asks the server for the run (EFImmortalDetail) and resumes it with its own team.
		GameScreen.Click("ImmortalTempleMapPanel(Clone)/enterButton");
		Ok("Go on with your run in " + TableManager.GetStageInfoByDungeonIDStageOrder(1101L, iOrder).StageName + " from floor 1?");
		Loaded(kGame, "stage_temple");
		Assert.Equal(kGame.NetdataManager.GetAccount().team.slots[0].charGrp, kGame.GamedataManager.GetImmortalCharInfos()[0].charGrp);
	}
}
