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

	static GameManager BattleMap(SocialServer kServer, string strNick)
	{
		Account kMe;
		GameManager kGame = GameScreen.Game(kServer, strNick, out kMe);
		// The badge prefab the start scene gives the UI manager: the map flags new content with it.
		kGame.UIManager.NewObj = Resources.Load("UI/Common/NewObject") as GameObject;
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.BATTLE_MAP_PANEL) != null);
		return kGame;
	}

	[Fact]
	public void TowerOfTheDayShowsItsFloorsWithTheEntriesLeft()
	{
		GameManager kGame = BattleMap(kServer, "Climber");
		// The server's clock, as the log-in sets it; the lobby asks for the day's towers once a day.
		kGame.NetdataManager.SetServerTime(DateTime.Now);
		kGame.NetworkManager.TowerJoinDateUpdate();
		GameScreen.Until(() => kGame.NetdataManager.GetResetDate() == DateTime.Today);
		Assert.Equal((int)DateTime.Today.DayOfWeek, kGame.NetdataManager.GetWeekID());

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
}
