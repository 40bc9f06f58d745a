using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Xunit;

// The start: the player's loop from the first scene to the lobby, as a new player types it, against a server
// stand-in of the test's own on free ports.
public class StartTests : IDisposable
{
	readonly string strRoot = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));

	public StartTests()
	{
		GameScreen.ForgetEvents();
		string strRepo = SocialServer.strRoot;
		int iPort = SocialServer.FreePort();
		int iGuestBookPort = SocialServer.FreePort();
		// The repository's scenes, prefabs and table sources, with settings pointing at the test's ports.
		Directory.CreateDirectory(Path.Combine(strRoot, "Resources"));
		Directory.CreateSymbolicLink(Path.Combine(strRoot, "Scenes"), Path.Combine(strRepo, "Scenes"));
		foreach (string strEntry in Directory.GetFileSystemEntries(Path.Combine(strRepo, "Resources")))
		{
			if (Path.GetFileName(strEntry) != "NetworkSettings.json")
				Directory.CreateSymbolicLink(Path.Combine(strRoot, "Resources", Path.GetFileName(strEntry)), strEntry);
		}
		JsonObject kSettings = JsonNode.Parse(File.ReadAllText(Path.Combine(strRepo, "Resources", "NetworkSettings.json"))).AsObject();
		foreach (string strKey in new[] { "Port", "WebsocketPort", "CDNPort" })
			kSettings[strKey] = iPort.ToString();
		kSettings["GuestBookPort"] = iGuestBookPort.ToString();
		kSettings["PlatformURL"] = "http://127.0.0.1:" + iPort + new Uri(kSettings["PlatformURL"].ToString()).AbsolutePath;
		File.WriteAllText(Path.Combine(strRoot, "Resources", "NetworkSettings.json"), kSettings.ToJsonString());
		Directory.CreateDirectory(Path.Combine(strRoot, "Data", "CDN", "Dev"));
		Directory.CreateSymbolicLink(Path.Combine(strRoot, "Data", "Tables"), Path.Combine(strRepo, "Data", "Tables"));
		foreach (string strEntry in Directory.GetDirectories(Path.Combine(strRepo, "Data", "CDN", "Dev")))
		{
			if (Path.GetFileName(strEntry) != "GameTable")
				Directory.CreateSymbolicLink(Path.Combine(strRoot, "Data", "CDN", "Dev", Path.GetFileName(strEntry)), strEntry);
		}
		Assert.Equal(0, TableTool.Main(new[] { "build", Path.Combine(strRoot, "Data", "Tables"), Path.Combine(strRoot, "Data", "CDN", "Dev", "GameTable", "PlayStore", "KOR"), "KOR" }));
		new GameServer.Server(GameServer.Settings.Load(new[] { "--port", iPort.ToString(), "--guestbook-port", iGuestBookPort.ToString(), "--root", strRoot })).Start();
		// The game's addresses are read once per process (from the engine's root); this run's are the test's.
		UnityEngine.UnityHost.Init(strRoot);
		NetworkMessenger.Settings = NJson.Decode<System.Collections.Generic.Dictionary<string, string>>(kSettings.ToJsonString());
		NetworkMessenger.Port = NetworkMessenger.WebsocketPort = NetworkMessenger.CDNPort = iPort.ToString();
		NetworkMessenger.GuestBookPort = iGuestBookPort.ToString();
	}

	public void Dispose()
	{
		UnityEngine.UnityHost.Init(strRoot);
		Directory.Delete(strRoot, true);
	}

	static string Run(params string[] astrCommands)
	{
		StringWriter output = new StringWriter();
		foreach (string strCommand in astrCommands)
			Assert.True(Program.Execute(strCommand, output));
		return output.ToString();
	}

	// Logos, tables from the CDN, guest sign-in, the first server, a nickname and the intro's opening dialogue read.
	void ToTheIntro()
	{
		Program.Start(strRoot, Path.Combine(strRoot, "PersistentData"));
		Assert.Contains("ServerLabel \"Local 1\"", Run("frames 400", "ui"));
		Run("click ServerSelectButton", "frames 30", "click EnterButton", "frames 60");
		Run("type nickInput Tester", "click checkButton", "frames 30", "click okButton", "frames 150");
		Run("click NextButton", "frames 10", "click NextButton", "frames 10", "click NextButton", "frames 10", "click NextButton", "frames 40");
	}

	// The intro skipped: the lobby's main panel with the asset bar showing the new account as the server holds it.
	[Fact]
	public void NewPlayerReachesTheLobby()
	{
		ToTheIntro();
		Run("click BaseGamePanel(Clone)/SkipButton", "frames 10", "click buttonRoot/Common_LabelButton(Clone)", "frames 150");
		Run("click IntroEndPanel(Clone)/SkipButton", "frames 150", "click IntroEndPanel(Clone)/EventButton", "frames 30");
		string strScreen = Run("click IntroEndPanel(Clone)/EventButton", "frames 200", "ui");

		Assert.Equal("Lobby_02", UnityEngine.Application.loadedLevelName);
		Assert.NotNull(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL));
		Assert.Contains("accountNickLabel \"Tester\"", strScreen);
		Assert.Contains("accountLevelLabel \"1\"", strScreen);
		Assert.Contains("goldCountLabel \"10,000\"", strScreen);
		Assert.Contains("diaCountLabel \"100\"", strScreen);
		// The day's reset came with the account: the lobby's daily check finds no day passed and asks for no refresh.
		Assert.Null(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.POPUP_PANEL));
		Assert.False(Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.POPUP_PANEL));
	}

	// The intro played: its first wave cleared, the mage warns of the chief, whose wave follows, then the intro ends.
	[Fact]
	public void IntroPlayedFightsTheChiefAndEnds()
	{
		ToTheIntro();
		Assert.Contains("RightTextLabel \"Their chief is coming. Strike him down!\"", Run("frames 300", "ui"));
		Run("click DialoguePanel(Clone)/NextButton", "frames 10", "click DialoguePanel(Clone)/NextButton");
		Assert.Contains("bossInfoGroup", Run("frames 100", "ui"));
		Run("frames 600");
		Assert.NotNull(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INTRO_END_PANEL));
	}

	// The intro's skill prompt of the last guide step, then a step past the list: the prompt shown still presses its skill.
	[Fact]
	public void IntroGuidePromptKeepsItsStepPastTheList()
	{
		ToTheIntro();
		BaseGamePanel kPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL).GetComponent<BaseGamePanel>();
		IntroInGameUI kIntroUI = kPanel.baseInGameUI as IntroInGameUI;
		kIntroUI.SetGuide(kIntroUI.iActivationSenarioCount);
		kIntroUI.SetGuide(kIntroUI.iActivationSenarioCount + 1);
		Assert.True(kPanel.IntroSkillGuideButton.activeSelf);
		kPanel.IntroGuideButtonClicked();
		Assert.False(kPanel.IntroSkillGuideButton.activeSelf);
	}
}
