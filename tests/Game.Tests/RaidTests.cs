using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// Friend boss ruins and their relics, and the guild raid, as a player reaches them from the lobby,
/// against the server stand-in.
/// </summary>
public class RaidTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public RaidTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	// The loading's frames up to the named scene with the panel shown.
	static void Loaded(GameManager kGame, string strScene, UI_PANEL ePanel)
	{
		for (int i = 0; i < 1000 && !(Application.loadedLevelName == strScene && kGame.UIManager.GetPanel(ePanel) != null); ++i)
		{
			UnityHost.RunFrame(0.1f);
			System.Threading.Thread.Sleep(1);
		}
		Assert.Equal(strScene, Application.loadedLevelName);
		Assert.NotNull(kGame.UIManager.GetPanel(ePanel));
	}

	// A new player who cleared stage 1-1 and found ruins: the result's popup names them.
	GameManager Finder(string strNick)
	{
		GameManager kGame = ModeTests.Lobby(kServer, strNick);
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Click("BattleMapPanel(Clone)/Anchor_MidCenter/Scroll View/Center/AdventureButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_PANEL) != null);
		GameScreen.Click("StagePanel(Clone)/Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
		GameScreen.Click("StageMapEnterPanel(Clone)/teamSelectButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		GameScreen.Until(() => kGame.GamedataManager.GetMonsterInfoList().Count > 0);
		Loaded(kGame, "stage_forest", UI_PANEL.BASE_GAME_PANEL);
		foreach (int iGid in kGame.GamedataManager.GetMonsterInfoList().Values)
			kGame.GamedataManager.AddDeathInfo(iGid, 101, 0, 0);
		kGame.NetworkManager.GameEndReq(Define.GAME_END_STATE.STATE_COMPLETE);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.FRIENDBOSS_FOUND_POPUP_PANEL) != null);
		return kGame;
	}

	// The popup's way back to the lobby with the level-up of the first clear; the lobby's main quest
	// (this player has not taken the first yet) takes the place of the ruins, so the battle map's
	// ruins button leads there.
	static void ToRuins(GameManager kGame)
	{
		GameScreen.Click("FriendBossFoundPopupPanel(Clone)/GotoButton");
		Loaded(kGame, "Lobby_02", UI_PANEL.ACCOUNT_LEVELUP_PANEL);
		GameScreen.Click("AccountLevelUpPanel(Clone)/okButton");
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Click("FriendBossButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.FRIENDBOSS_MAIN_PANEL) != null && GameObject.Find("RuinsGrid/FriendBossMainRuinsListItem(Clone)") != null);
	}

	// The team panel's first character entered; the game asks about the places left, OK.
	static void FirstTeam(GameManager kGame)
	{
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		UnityHost.RunFrame(0.05f);
		GameScreen.Click("CharacterWrapContent/0");
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
	}

	// The ruins' start with the first character, fought until the time is up with the damage given.
	static void Fight(GameManager kGame, long lDamage)
	{
		GameScreen.Click("FriendBossMainPanel(Clone)/BottomGroup/StartButton");
		FirstTeam(kGame);
		// The stage's recommended level is above the team's: the warning's OK.
		GameScreen.Until(() => GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel") == "Your heroes are below this stage's recommended level. Start anyway?");
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		Loaded(kGame, "stage_forest", UI_PANEL.BASE_GAME_PANEL);
		kGame.GamedataManager.SetFriendBossDamage(lDamage);
		kGame.NetworkManager.GameEndReq(Define.GAME_END_STATE.STATE_COMPLETE);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
	}

	[Fact]
	public void StageClearFindsRuinsWhoseBossIsFoughtForItsDamageTierAndARelic()
	{
		GameManager kGame = Finder("Seeker");
		Assert.Equal("Forgotten Shrine", GameScreen.Text("FriendBossFoundPopupPanel(Clone)/kDungeonNameLabel"));
		ToRuins(kGame);
		Assert.Equal("Forgotten Shrine", GameScreen.Text("RuinsGrid/FriendBossMainRuinsListItem(Clone)/OpenStatusRoot/kOpenNameLabel"));
		Assert.Equal("NEW", GameScreen.Text("RuinsGrid/FriendBossMainRuinsListItem(Clone)/OpenStatusRoot/kOpenTopStatusLabel"));
		Assert.Equal("Seeker", GameScreen.Text("InfomationSheet/kFoundDescLabel"));
		// The damage tiers and the relics each gives.
		GameScreen.Click("FriendBossMainPanel(Clone)/TopGroup/RewardListButton");
		GameScreen.Until(() => GameObject.Find("FriendBossRewardListItem(Clone)/kRuinsCountLabel") != null);
		Assert.Equal("0 points ~", GameScreen.Text("FriendBossRewardListItem(Clone)/kMajorRankNumberLabel"));
		Assert.Equal("x1", GameScreen.Text("FriendBossRewardListItem(Clone)/kRuinsCountLabel"));
		GameScreen.Click("FriendBossRewardPopupPanel(Clone)/kCloseButtonObject");

		Fight(kGame, 1200);
		Assert.Equal("1,200 points", GameScreen.Text("FriendBossInfoGroup/FB_ScoreLabel"));
		Assert.Equal("Next reward at 10000 damage", GameScreen.Text("FriendBossInfoGroup/FB_NextScoreLabel"));
		// The tier of 1,000 to 9,999 damage gives a relic and 300 gold.
		Assert.Equal(1, kGame.NetdataManager.GetCurrency(25, 0));
		JsonNode kBoss = JsonNode.Parse(kServer.Call("EFFriendBossList", kGame.NetdataManager.GetSessionKey()))["iList"][0];
		Assert.Equal(50000 - 1200, (long)kBoss["health"]);
		// The depot filled to RELIC_LIMIT (5): the retry waits until relics are opened.
		kServer.Call("EFUpdateMyData", kGame.NetdataManager.GetSessionKey(), "\"uptDatas\":[{\"key\":\"set_account_asset\",\"value1\":25,\"value2\":5}]");
		Assert.Contains("Not_Enough_Friend_Box", kServer.Call("EFFriendBossStart", kGame.NetdataManager.GetSessionKey(), "\"uid\":" + kGame.NetdataManager.GetAccountUID() + ",\"stageIdx\":140101,\"retry\":1"));
	}

	[Fact]
	public void RuinsResultRetryAsksTheDiamondsItChargesAndStartsTheFight()
	{
		GameManager kGame = Finder("Retrier");
		ToRuins(kGame);
		Fight(kGame, 500);
		string strSession = kGame.NetdataManager.GetSessionKey();
		int iDiamonds = kGame.NetdataManager.GetAccDiamond();
		GameScreen.Until(() => GameObject.Find("ResultPanel(Clone)/ButtonGrid/RetryButton") != null);
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/RetryButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		// Goods 3401, the retry's price: 10 diamonds.
		Assert.Contains(" 10 ", GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel"));
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) == null);
		Loaded(kGame, "stage_forest", UI_PANEL.BASE_GAME_PANEL);
		Assert.Equal(iDiamonds - 10, kGame.NetdataManager.GetAccDiamond());
		JsonNode kBoss = JsonNode.Parse(kServer.Call("EFFriendBossList", strSession))["iList"][0];
		Assert.Equal(2, (int)kBoss["joins"][kGame.NetdataManager.GetAccountUID().ToString()]["num"]);
	}

	[Fact]
	public void RelicOpenedInTheDepotGivesItsFind()
	{
		GameManager kGame = ModeTests.Lobby(kServer, "Keeper");
		// A relic from an earlier fight.
		kServer.Call("EFUpdateMyData", kGame.NetdataManager.GetSessionKey(), "\"uptDatas\":[{\"key\":\"set_account_asset\",\"value1\":25,\"value2\":1}]");
		kGame.NetdataManager.SetCurrency(25, 1, 0);
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Click("FriendBossButton");
		GameScreen.Until(() => GameObject.Find("FriendBossMainRuinsListItem(Clone)") != null);
		Assert.Equal("1/5", GameScreen.Text("FriendBossMainPanel(Clone)/BottomGroup/DepotButton/CountLabel"));
		GameScreen.Click("FriendBossMainPanel(Clone)/BottomGroup/DepotButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.FRIENDBOSS_RUINS_PANEL) != null);
		Assert.Equal("Relics 1/5", GameScreen.Text("RuinsDepotPanel(Clone)/TopGroup/kTopRuinsCountLabel"));
		GameScreen.Click("Grid/FriendBossRuinsPackageListItem(Clone)/kBaseLayerGroup/OpenButton");
		GameScreen.Until(() => GameObject.Find("FriendBossRuinsPackageListItem(Clone)/kResultLayerGroup") != null);
		// FRIEND_DUNGEON_REWARD_DISPLAY's rewards: 500 gold, shown on the slot, and 10 diamonds.
		Assert.Equal("500", GameScreen.Text("FriendBossRuinsPackageListItem(Clone)/Common_Item(Clone)/itemCountGroup/itemCountLabel"));
		Assert.Equal("Relics 0/5", GameScreen.Text("RuinsDepotPanel(Clone)/TopGroup/kTopRuinsCountLabel"));
		Assert.Equal(10500, kGame.NetdataManager.GetCurrency(1, 0));
		Assert.Equal(110, kGame.NetdataManager.GetCurrency(2, 0));
	}

	// A new player who founded a guild, at its raid's map.
	GameManager RaidMap(string strNick, string strGuild)
	{
		GameManager kGame = ModeTests.Lobby(kServer, strNick);
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		kGame.UIManager.ShowGuildPanel();
		GameScreen.Click("GuildCreatePanel(Clone)/createButton");
		GameScreen.Find("GuildCreatePopupPanel(Clone)/input").GetComponent<UIInput>().value = strGuild;
		GameScreen.Click("GuildCreatePopupPanel(Clone)/createButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL) != null && GameObject.Find("GuildMainPanel(Clone)/buttons/dungeonButton") != null);
		GameScreen.Click("GuildMainPanel(Clone)/buttons/dungeonButton");
		GameScreen.Until(() => GameObject.Find("GuildStageButton(Clone)") != null);
		return kGame;
	}

	[Fact]
	public void GuildRaidOpenedByItsMasterIsFoughtForTheMembersPlaceReward()
	{
		GameManager kGame = RaidMap("Raider", "Dragons");
		GameScreen.Click("GuildStageButton(Clone)");
		GameScreen.Until(() => GameObject.Find("GuildDungeonEnterPanel(Clone)/resetButton") != null);
		Assert.Equal("Red Dragon", GameScreen.Text("GuildDungeonEnterPanel(Clone)/titleLabel"));
		Assert.Equal("Not under way", GameScreen.Text("GuildDungeonEnterPanel(Clone)/bossInfoGroup/BossRaidTimeLabel"));
		GameScreen.Click("GuildDungeonEnterPanel(Clone)/resetButton");
		GameScreen.Until(() => GameObject.Find("GuildDungeonEnterPanel(Clone)/enterButton") != null);
		Assert.Equal("Tries left : 2", GameScreen.Text("challengeGroup/ChallengeGroup/ChallengeCountLabel"));

		GameScreen.Click("GuildDungeonEnterPanel(Clone)/enterButton");
		FirstTeam(kGame);
		Loaded(kGame, "stage_raid", UI_PANEL.BASE_GAME_PANEL);
		kGame.GamedataManager.SetDragonDamage(250);
		(kGame.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.TimeOver();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null);
		// The only fighter is first among the guild: the first place's 100 guild points.
		Assert.Equal("250", GameScreen.Text("ResultPanel(Clone)/GD_LastScoreLabel"));
		Assert.Equal("1.", GameScreen.Text("ResultPanel(Clone)/GD_RankLabel"));
		Assert.EndsWith(" 100", GameScreen.Text("ResultPanel(Clone)/GD_GoldLabel"));
		JsonNode kDetail = JsonNode.Parse(kServer.Call("EFClanDungeonDetail", kGame.NetdataManager.GetSessionKey(), "\"clanGid\":" + kGame.NetdataManager.GetJoinClan().gid + ",\"stageIdx\":201101"));
		Assert.Equal(600 - 250, (long)kDetail["health"]);
		Assert.Equal(250, (long)kDetail["scores"][kGame.NetdataManager.GetAccountUID().ToString()]);
	}

	// A new player's guild with its raid's stage opened: the game, and the requests' clan and stage.
	(GameManager, string) OpenedRaid(string strNick, string strGuild)
	{
		GameManager kGame = RaidMap(strNick, strGuild);
		string strClan = "\"clanGid\":" + kGame.NetdataManager.GetJoinClan().gid + ",\"stageIdx\":201101";
		kServer.Call("EFClanDungeonOpen", kGame.NetdataManager.GetSessionKey(), strClan);
		return (kGame, strClan);
	}

	// The raid's boss fought for the damage given, as the battle starts and ends.
	void Hit(string strSession, string strClan, long lDamage)
	{
		long lKey = (long)JsonNode.Parse(kServer.Call("EFClanDungeonStart", strSession, strClan + ",\"team\":{\"slots\":[{\"charGrp\":101}]}"))["gameKey"];
		kServer.Call("EFClanDungeonEnd", strSession, strClan + ",\"gameKey\":" + lKey + ",\"damage\":" + lDamage);
	}

	[Fact]
	public void GuildRaidSweepDealsTheMembersBestScoreForATry()
	{
		(GameManager kGame, string strClan) = OpenedRaid("Reaver", "Claws");
		string strSession = kGame.NetdataManager.GetSessionKey();
		// Without a score there is nothing to sweep.
		Assert.Contains("Not_Available_Anymore", kServer.Call("EFClanDungeonSkip", strSession, strClan));
		Hit(strSession, strClan, 250);
		// The map's list taken again, as the server opened the stage after the map listed it; the sweep
		// from the stage's team panel shows its result over the panel.
		kGame.NetdataManager.SetClanStage(NJson.Decode<EFClanDungeonList.Ack>(kServer.Call("EFClanDungeonList", strSession, strClan)));
		GameScreen.Click("GuildStageButton(Clone)");
		GameScreen.Until(() => GameObject.Find("GuildDungeonEnterPanel(Clone)/enterButton") != null);
		GameScreen.Click("GuildDungeonEnterPanel(Clone)/enterButton");
		GameScreen.Until(() => GameObject.Find("TeamSelectPanel(Clone)/buttonGroup/SkipButton") != null);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/SkipButton");
		GameScreen.Until(() => GameObject.Find("ResultPanel(Clone)/ButtonGrid/ExitButton") != null);
		Assert.Equal("250", GameScreen.Text("ResultPanel(Clone)/GD_LastScoreLabel"));
		// The first place's 100 guild points, as a fight gives them.
		Assert.EndsWith(" 100", GameScreen.Text("ResultPanel(Clone)/GD_GoldLabel"));
		// Exit leads back to the team panel, with the boss's health left: 100 of 600.
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/ExitButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) == null);
		Assert.Equal("16%", GameScreen.Text("TeamSelectPanel(Clone)/AttributeGroup/guildDungeonGroup/HPLabel"));
		Assert.Contains("Not_Enough_Count", kServer.Call("EFClanDungeonSkip", strSession, strClan));
	}

	[Fact]
	public void GuildRaidRankingListsTheBestScoresUnderTheFirstGuildToBeatIt()
	{
		(GameManager kGame, string strClan) = OpenedRaid("Slayer", "Wyrms");
		string strSession = kGame.NetdataManager.GetSessionKey();
		Hit(strSession, strClan, 600);
		// A beaten boss takes no more starts.
		Assert.Contains("Not_Available_Anymore", kServer.Call("EFClanDungeonStart", strSession, strClan));

		GameScreen.Click("GuildStageButton(Clone)");
		GameScreen.Until(() => GameObject.Find("GuildDungeonEnterPanel(Clone)/rankButton") != null);
		GameScreen.Click("GuildDungeonEnterPanel(Clone)/rankButton");
		GameScreen.Until(() => GameObject.Find("GuildDungeonRankListItem(Clone)") != null);
		Assert.Equal("Wyrms", GameScreen.Text("GuildDungeonRankPanel(Clone)/guildName"));
		Assert.Equal("Slayer", GameScreen.Text("GuildDungeonRankPanel(Clone)/guildMasterName"));
		Assert.Equal("Slayer", GameScreen.Text("GuildDungeonRankListItem(Clone)/nickLabel"));
		Assert.Equal("600", GameScreen.Text("GuildDungeonRankListItem(Clone)/scoreLabel"));
	}

	[Fact]
	public void GuildRaidEntryShowsThePlaceRewardsAndTheBossInfo()
	{
		GameManager kGame = RaidMap("Scout", "Lances");
		GameScreen.Click("GuildStageButton(Clone)");
		GameScreen.Until(() => GameObject.Find("GuildDungeonEnterPanel(Clone)/resetButton") != null);
		GameScreen.Click("GuildDungeonEnterPanel(Clone)/rewardButton");
		GameScreen.Until(() => GameObject.Find("GuildDungeonRewardListItem(Clone)") != null);
		// The stage's place rewards: the first place's 100 guild points.
		Assert.Equal("1.", GameScreen.Text("GuildDungeonRewardListItem(Clone)/rankLabel"));
		Assert.Equal("Guild Points", GameScreen.Text("GuildDungeonRewardListItem(Clone)/rewardNameLabel"));
		Assert.Equal("X 100", GameScreen.Text("GuildDungeonRewardListItem(Clone)/rewardCountLabel"));
		GameScreen.Click("GuildDungeonRewardPanel(Clone)/CloseButton");
		GameScreen.Click("GuildDungeonEnterPanel(Clone)/buffIconGrid");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.GUILD_BOSS_INFO_POPUP_PANEL) != null);
		Assert.Equal("Orc Chief", GameScreen.Text("GuildBossInfoPopupPanel(Clone)/nameLabel"));
		Assert.Equal("Raid the red dragon with your guild.", GameScreen.Text("GuildBossInfoPopupPanel(Clone)/DescLabel"));
	}
}
