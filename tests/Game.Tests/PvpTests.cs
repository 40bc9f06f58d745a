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
			UnityHost.RunFrame(0.1f);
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
}
