using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using RowDataContainer;
using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// A game server stand-in on free ports, with the shipped tables built, shared by the social tests.
/// Players other than the one at the game's screen are accounts the test makes on it.
/// </summary>
public class SocialServer : IDisposable
{
	public static readonly string strRoot = FindRoot();
	public readonly int iPort = FreePort();
	public readonly int iGuestBookPort = FreePort();
	public readonly Repository kTables;
	readonly Process kProcess;
	readonly HttpClient kHttp = new HttpClient();
	int iNextPlayer;

	static string FindRoot()
	{
		string strDirectory = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(strDirectory, "Game.sln")))
			strDirectory = Path.GetDirectoryName(strDirectory);
		return strDirectory;
	}

	public static int FreePort()
	{
		TcpListener kListener = new TcpListener(IPAddress.Loopback, 0);
		kListener.Start();
		int iFree = ((IPEndPoint)kListener.LocalEndpoint).Port;
		kListener.Stop();
		return iFree;
	}

	public static string NewFolder()
	{
		string strFolder = Path.Combine(Path.GetTempPath(), "social-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(strFolder);
		return strFolder;
	}

	public SocialServer()
	{
		ProcessStartInfo kStart = new ProcessStartInfo("dotnet");
		foreach (string strArgument in new[] { Path.Combine(strRoot, "stubs", "GameServer", "bin", "Debug", "net10.0", "GameServer.dll"),
			"--port", iPort.ToString(), "--guestbook-port", iGuestBookPort.ToString(), "--root", strRoot })
			kStart.ArgumentList.Add(strArgument);
		kStart.RedirectStandardOutput = true;
		kProcess = Process.Start(kStart);
		while (!kProcess.StandardOutput.ReadLine().StartsWith("game server on"))
		{
		}
		// The server logs each message; its log is read on so it never blocks.
		System.Threading.Tasks.Task.Run(() => kProcess.StandardOutput.ReadToEnd());

		// The shipped tables, with a side guide (grade 2) that never starts: every panel's opening
		// looks the side guides up.
		string strSources = NewFolder(), strOut = NewFolder();
		foreach (string strFile in Directory.GetFiles(Path.Combine(strRoot, "Data", "Tables"), "*.csv", SearchOption.AllDirectories))
		{
			string strTarget = Path.Combine(strSources, Path.GetRelativePath(Path.Combine(strRoot, "Data", "Tables"), strFile));
			Directory.CreateDirectory(Path.GetDirectoryName(strTarget));
			File.Copy(strFile, strTarget);
		}
		File.AppendAllLines(Path.Combine(strSources, "Table_Guide", "Guide.csv"), new[] { "2,2,0,0,NONE,-,0" });
		Assert.Equal(0, TableTool.Main(new[] { "build", strSources, strOut, "KOR" }));
		kTables = new Repository();
		foreach (string strTable in kTables.GetTableNamesToArray())
			Assert.True(kTables.LoadTableFromPath(strOut, Path.GetFileNameWithoutExtension(strTable)));
	}

	public void Dispose()
	{
		kProcess.Kill();
		kProcess.WaitForExit();
	}

	// One message as the client sends it; the answer's text.
	public string Call(string strMessage, string strSessionKey, string strFields = "")
	{
		string strBody = "{\"tid\":1,\"appSessionKey\":\"" + strSessionKey + "\"" + (strFields.Length > 0 ? "," + strFields : "") + "}";
		StringContent kContent = new StringContent(strBody, Encoding.UTF8);
		kContent.Headers.Remove("Content-Type");
		kContent.Headers.TryAddWithoutValidation("Content-Type", "mode=1;client=1;application/x-www-form-urlencoded;charset=utf8");
		return kHttp.PostAsync("http://127.0.0.1:" + iPort + "/" + strMessage, kContent).Result.Content.ReadAsStringAsync().Result;
	}

	// A new named account, logged in: its session key and account.
	public (string, Account) NewPlayer(string strNick)
	{
		string strKey = NJson.Decode<EFClientLogin.Ack>(Call("EFClientLogin", "")).appSessionKey;
		Call("EFUserLogin", strKey, "\"userKey\":\"player" + (++iNextPlayer) + "-" + Guid.NewGuid().ToString("N") + "\"");
		Call("EFNickUpdate", strKey, "\"nick\":\"" + strNick + "\"");
		return (strKey, NJson.Decode<EFAccountData.Ack>(Call("EFAccountData", strKey)).account);
	}
}

/// <summary>
/// A game at the lobby's UI root as the program joins it, logged in as a new player on the server
/// stand-in, and the player's ways of reading and tapping it.
/// </summary>
public static class GameScreen
{
	// A fresh game logged in as a new player named strNick, at the lobby's UI root.
	public static GameManager Game(SocialServer kServer, string strNick, out Account kAccount)
	{
		ForgetEvents();
		UnityHost.Init(SocialServer.strRoot, SocialServer.NewFolder());
		GameObject goRoot = new GameObject("UIRoot");
		goRoot.AddComponent<UIRoot>();
		GameObject goCamera = new GameObject("UICamera");
		goCamera.transform.parent = goRoot.transform;
		goCamera.AddComponent<Camera>();
		goCamera.AddComponent<UICamera>();
		GameObject goManager = new GameObject("GameManager");
		goManager.AddComponent<UIManager>();
		GameManager kGame = goManager.AddComponent<GameManager>();
		Assert.Same(kGame, Singleton<GameManager>.instance);
		// What the start scene gives the UI manager: its badge and pointer prefabs and its UI sounds.
		kGame.UIManager.NewObj = Resources.Load<GameObject>("UI/Common/NewObject");
		kGame.UIManager.PointObj = Resources.Load<GameObject>("UI/Common/PointObject");
		kGame.UIManager.UISoundList.AddRange(new AudioClip[32]);
		kGame.LDRepository.kRepository = kServer.kTables;
		NetworkMessenger.IPAddress = NetworkMessenger.WebsocketAddress = "127.0.0.1";
		NetworkMessenger.Port = NetworkMessenger.WebsocketPort = kServer.iPort.ToString();
		string strKey;
		(strKey, kAccount) = kServer.NewPlayer(strNick);
		// The main tutorial's first step begun and fully skipped, as the README's start does, so no
		// tutorial covers the lobby.
		kServer.Call("EFGuideSetStep", strKey, "\"guide\":1");
		kAccount.guide.step = NJson.Decode<EFGuideFullSkip.Ack>(kServer.Call("EFGuideFullSkip", strKey, "\"guide\":1")).guide;
		kGame.NetdataManager.SetSessionKey(strKey);
		kGame.NetdataManager.SetAccount(kAccount);
		kGame.NetdataManager.SetFriendsList(NJson.Decode<EFFriendsList.Ack>(kServer.Call("EFFriendsList", strKey)));
		UnityHost.RunFrame();
		return kGame;
	}

	// A game's handlers stay in the static EventListener after its objects go; a new game in the same
	// process starts without the last one's.
	public static void ForgetEvents()
	{
		((System.Collections.IDictionary)typeof(EventListener).GetField("dicEvents", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
	}

	// The battle-power reference that the loading scene downloads from the CDN.
	public static void LoadBattlePowerReference()
	{
		TableManager.BpTable = NJson.Decode<BpRef>(File.ReadAllText(Path.Combine(SocialServer.strRoot, "Data", "CDN", "Dev", "Server", "bpRef.1.json")));
	}

	// Runs frames until the condition holds (the server's answers arrive on later frames).
	public static void Until(Func<bool> fnDone)
	{
		for (int i = 0; i < 500 && !fnDone(); ++i)
		{
			UnityHost.RunFrame(0.05f);
			System.Threading.Thread.Sleep(5);
		}
		Assert.True(fnDone());
	}

	public static string Text(string strPath)
	{
		return Find(strPath).GetComponent<UILabel>().text;
	}

	// The object at a path from a root, else the first active one whose path ends with it, as the
	// player finds it.
	public static GameObject Find(string strPath)
	{
		GameObject go = UnityHost.Find(strPath) ?? GameObject.Find(strPath);
		Assert.True(go != null, "no object at " + strPath);
		return go;
	}

	public static void Click(string strPath)
	{
		Assert.True(UICamera.Click(Find(strPath)));
	}

	public static void Dump(string strFile)
	{
		StringBuilder kOut = new StringBuilder();
		foreach (UIRoot kRoot in UnityEngine.Object.FindObjectsOfType<UIRoot>())
			Print(kRoot.transform, 0, kOut);
		File.WriteAllText(strFile, kOut.ToString());
	}

	public static void Print(Transform t, int iDepth, StringBuilder kOut)
	{
		if (!t.gameObject.activeSelf)
			return;
		string strLine = new string(' ', iDepth * 2) + t.gameObject.name;
		UILabel kLabel = t.GetComponent<UILabel>();
		if (kLabel != null)
			strLine += " \"" + kLabel.text + "\"";
		UIInput kInput = t.GetComponent<UIInput>();
		if (kInput != null)
			strLine += " input \"" + kInput.value + "\"";
		UIButton kButton = t.GetComponent<UIButton>();
		if (kButton != null && !kButton.isEnabled)
			strLine += " (off)";
		kOut.AppendLine(strLine);
		for (int i = 0; i < t.childCount; ++i)
			Print(t.GetChild(i), iDepth + 1, kOut);
	}
}
