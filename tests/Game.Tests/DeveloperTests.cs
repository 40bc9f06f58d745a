using System;
using System.IO;
using System.Text.Json.Nodes;
using RowDataContainer;
using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// The developer console and its test panels against the server stand-in, and the sample scenes
/// as the player loads them.
/// </summary>
public class DeveloperTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;
	string strSessionKey;

	public DeveloperTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	// A fresh game logged in as a new player, with the console open as UIManager opens a panel.
	GameManager OpenConsole(string strNick)
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, strNick, out kAccount);
		strSessionKey = kGame.NetdataManager.GetSessionKey();
		kGame.UIManager.ShowPanel(UI_PANEL.CHEAT_PANEL);
		UnityHost.RunFrame();
		Assert.Equal("Please Input CheatKey", Input("CheatPanel(Clone)/CheatInput").value);
		return kGame;
	}

	static UIInput Input(string strPath)
	{
		return UnityHost.Find("UIRoot/" + strPath).GetComponent<UIInput>();
	}

	// Types a line into an input and submits it, as the player's "type" does.
	static void Type(string strPath, string strText)
	{
		UIInput kInput = Input(strPath);
		kInput.value = strText;
		kInput.Submit();
	}

	// Runs frames until the condition holds (answers arrive on later frames).
	static void Until(Func<bool> fnDone)
	{
		for (int i = 0; i < 400 && !fnDone(); ++i)
		{
			UnityHost.RunFrame(0.05f);
			System.Threading.Thread.Sleep(5);
		}
		Assert.True(fnDone());
	}

	JsonNode Account()
	{
		return JsonNode.Parse(kServer.Call("EFAccountData", strSessionKey))["account"];
	}

	[Fact]
	public void CheatCommandsChangeTheAccountAndTheClanOnTheServer()
	{
		GameManager kGame = OpenConsole("Cheater");
		Type("CheatPanel(Clone)/CheatInput", "c asset 1 7777");
		Assert.Equal("", Input("CheatPanel(Clone)/CheatInput").value);
		Until(() => (long)Account()["assets"].AsArray()[0]["count"] == 7777);

		// The account starts with 10 soul stones of group 104.
		Type("CheatPanel(Clone)/CheatInput", "c add_soul_stone 104 30");
		Until(() => kServer.Call("EFCharacterDetail", strSessionKey, "\"charGrps\":[104]").Contains("\"soulStone\":40"));

		long lClan = (long)JsonNode.Parse(kServer.Call("EFClanOpen", strSessionKey, "\"name\":\"Devs\""))["clanGid"];
		kGame.NetdataManager.GetJoinClan().gid = lClan;
		Type("CheatPanel(Clone)/CheatInput", "cd set_clan_points 500");
		Until(() => kServer.Call("EFClanInfoGet", strSessionKey, "\"clanGid\":" + lClan).Contains("\"points\":500"));
	}

	[Fact]
	public void TimeShiftMovesTheServerClockAndAnUnknownCheatIsRefusedWithAPopup()
	{
		GameManager kGame = OpenConsole("Mistyper");
		DateTime kBefore = kGame.NetdataManager.GetServerTime();
		Type("CheatPanel(Clone)/CheatInput", "addsecound 3600");
		Assert.InRange((kGame.NetdataManager.GetServerTime() - kBefore).TotalSeconds, 3600, 3610);

		// The refusal's popup waits for the console, itself a popup, to close.
		Type("CheatPanel(Clone)/CheatInput", "c no_such_key 1");
		UICamera.Click(UnityHost.Find("UIRoot/CheatPanel(Clone)/closeButton"));
		Until(() => kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.CHEAT_PANEL));
	}

	[Fact]
	public void TestPanelStartsAPracticePvpStageAgainstTheNicknameTyped()
	{
		GameManager kGame = OpenConsole("Tester");
		kServer.NewPlayer("Rival");
		Type("CheatPanel(Clone)/CheatInput", "test");
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.CHEAT_PANEL));
		UnityHost.RunFrame();
		Type("TestPanel(Clone)/input", "Rival");
		Assert.True(UICamera.Click(UnityHost.Find("UIRoot/TestPanel(Clone)/okButton")));
		Until(() => Application.loadedLevelName == "GameLoading");
		Assert.Equal("Rival", PVPReadyPanel.selectPVPMember.nick);
		Assert.Equal(1701, kGame.GamedataManager.GetDungeonMode());
		Assert.Equal(170101, kGame.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);
		Assert.NotEmpty(kGame.GamedataManager.GetPvpVersusData().slots);
	}

	[Fact]
	public void UiTestCommandOpensTheUiTestPanelWhichItsCloseButtonHides()
	{
		GameManager kGame = OpenConsole("Looker");
		Type("CheatPanel(Clone)/CheatInput", "uitest");
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.UI_TEST_PANEL));
		UICamera.Click(UnityHost.Find("UIRoot/UITestPanel(Clone)/closeButton"));
		Until(() => kGame.UIManager.GetPanel(UI_PANEL.UI_TEST_PANEL) == null);
	}

	// The sample scenes as the player loads them first.
	static void Scene(string strRoot, string strName, int iFrames)
	{
		UnityHost.Init(strRoot, SocialServer.NewFolder());
		UnityHost.LoadScene(strName);
		for (int i = 0; i < iFrames; ++i)
			UnityHost.RunFrame();
	}

	static string Text(string strPath)
	{
		return UnityHost.Find(strPath).GetComponent<UnityEngine.UI.Text>().text;
	}

	[Fact]
	public void TimeSampleShowsEachLayerRunningAtItsScaleAndCountsTheTimers()
	{
		Scene(SocialServer.strRoot, "TimeExample", 100);
		Func<string, float> fnElapsed = strLayer => float.Parse(Text("UIRoot/TimeExample/" + strLayer + "/ElapseTime").Substring("ElapseTime: ".Length), System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(fnElapsed("ScaleA"), 3.2f, 3.3f);
		Assert.Equal(2 * fnElapsed("ScaleA"), fnElapsed("ScaleB"), 3);
		Assert.Equal("NotifyCount: 3", Text("UIRoot/TimeExample/TimerA/NotifyCount"));
		Assert.Equal("NotifyCount: 1", Text("UIRoot/TimeExample/TimerB/NotifyCount"));
	}

	[Fact]
	public void StringParserSampleLogsItsFormattedSentence()
	{
		StringWriter kLog = new StringWriter();
		TextWriter kOut = Console.Out;
		Console.SetOut(kLog);
		try
		{
			Scene(SocialServer.strRoot, "TestLoad", 1);
		}
		finally
		{
			Console.SetOut(kOut);
		}
		Assert.Contains("Warning: 메달 2개 획득 되\n\n었습니다.", kLog.ToString().Replace("\r", ""));
	}

	[Fact]
	public void TableSampleLoadsEveryTableFromItsFolderAndShowsItsFinishLabel()
	{
		string strRoot = SocialServer.NewFolder();
		Directory.CreateDirectory(Path.Combine(strRoot, "Scenes"));
		File.Copy(Path.Combine(SocialServer.strRoot, "Scenes", "DemoRepo_FromPath.scene"), Path.Combine(strRoot, "Scenes", "DemoRepo_FromPath.scene"));
		Assert.Equal(0, TableTool.Main(new[] { "build", Path.Combine(SocialServer.strRoot, "Data", "Tables"), Path.Combine(strRoot, "Resources", "Propertys"), "KOR" }));

		Scene(strRoot, "DemoRepo_FromPath", 1);
		Assert.True(UnityHost.Find("UIRoot/Demo/Finished").activeSelf);
		Repository kLoaded = UnityHost.Find("UIRoot/Demo").GetComponent<DemoRepo_FromPath>().kRepository;
		Assert.Equal(Enum.GetValues(typeof(Repository.TableType)).Length, kLoaded.GetTableDataCount());
	}

	// The bundle list and the blank bundles from the CDN stand-in: the scene bundle's scene loads, and the prefab
	// bundle's prefab is instantiated.
	[Fact]
	public void BundleSamplesLoadTheBundledSceneAndInstantiateTheBundledPrefab()
	{
		Scene(SocialServer.strRoot, "DemoSceneBundle", 0);
		// The samples read the CDN's address when they start, on the first frame.
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		Until(() => Application.loadedLevelName == "BundleScene_C");
		Scene(SocialServer.strRoot, "DemoBundleManager", 1);
		Until(() => UnityHost.Find("ObleTix$BundleManager$Resources$Prefabs$pf_wildboar01(Clone)") != null);
	}

	// A bundle list kept from an earlier run that no longer reads back is fetched again from the CDN.
	[Fact]
	public void BundleSampleFetchesTheBundleListAgainOverADamagedCopy()
	{
		Scene(SocialServer.strRoot, "DemoSceneBundle", 0);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, BundleDefinition.strBundleContentName), "damaged");
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		Until(() => Application.loadedLevelName == "BundleScene_C");
	}

	[Fact]
	public void CameraSampleButtonsSwitchTheCameraMode()
	{
		Scene(SocialServer.strRoot, "CamSampleGUI", 1);
		Assert.Contains("Orbit", UnityHost.GUIButtons);
		UnityHost.PressGUIButton("Orbit");
		UnityHost.RunFrame();
		CameraBase kMode = UnityHost.Find("CamSample/Main Camera").GetComponent<LDCameraControllerSample>().m_CameraBase;
		Assert.True(kMode is CameraOrbit && kMode.enabled);
	}
}
