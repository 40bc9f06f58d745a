// The player: plays Unity's part for the game's classes. It starts the engine stand-in at the repository root,
// loads the first scene and runs the frame loop on typed commands, one a line, from standard input or a file:
//   frames N          runs N frames
//   ui                the active objects under the UI roots, with label texts, sprite names, input values and
//                     popup lists' items
//   click PATH        a tap on the object at PATH (a path from a root, or its end; PATH#N: the N-th such object), else
//                     on the OnGUI button labelled PATH; an object under no UI root is tapped where the main camera
//                     sees it
//   drag PATH DX DY   a drag by DX, DY pixels on the object at PATH, tapped as click does
//   type PATH TEXT    sets the input at PATH to TEXT and submits it
//   choose PATH TEXT  taps the popup list at PATH, then its item TEXT
//   quit
// Arguments: [command file] [--data DIR] [--scene NAME]; without --data the persistent data folder is a new temporary
// folder; --scene names the first scene (default Boot), e.g. a sample scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public const string FirstScene = "Boot";

	public static int Main(string[] args)
	{
		string strFile = null;
		string strData = null;
		string strScene = FirstScene;
		for (int i = 0; i < args.Length; ++i)
		{
			if (args[i] == "--data" && i + 1 < args.Length)
				strData = args[++i];
			else if (args[i] == "--scene" && i + 1 < args.Length)
				strScene = args[++i];
			else
				strFile = args[i];
		}
		bool bTemporary = strData == null;
		if (bTemporary)
			strData = Path.Combine(Path.GetTempPath(), "game-player-" + Guid.NewGuid().ToString("N"));
		Start(FindRoot(), strData, strScene);
		using (TextReader reader = strFile != null ? new StreamReader(strFile) : Console.In)
		{
			string strLine;
			while ((strLine = reader.ReadLine()) != null && Execute(strLine, Console.Out))
			{
			}
		}
		UnityHost.Quit();
		if (bTemporary)
			Directory.Delete(strData, true);
		return 0;
	}

	// The folder holding Scenes/ and Resources/: above the program, else the current one.
	static string FindRoot()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			if (Directory.Exists(Path.Combine(dir.FullName, "Scenes")) && Directory.Exists(Path.Combine(dir.FullName, "Resources")))
				return dir.FullName;
		}
		return Directory.GetCurrentDirectory();
	}

	public static void Start(string strRoot, string strData, string strScene = FirstScene)
	{
		// The game's scripts, which the scenes name.
		Assembly.Load("Game");
		UnityHost.Init(strRoot, strData);
		UnityHost.LoadScene(strScene);
	}

	// Runs one command line and prints its result; false after quit.
	public static bool Execute(string strLine, TextWriter output)
	{
		string[] astrWords = strLine.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (astrWords.Length == 0)
			return true;
		string strArgument = astrWords.Length > 1 ? astrWords[1].Trim() : "";
		switch (astrWords[0])
		{
			case "frames":
				int iCount;
				if (!int.TryParse(strArgument, NumberStyles.Integer, CultureInfo.InvariantCulture, out iCount))
					iCount = 1;
				for (int i = 0; i < iCount && !UnityHost.QuitRequested; ++i)
					UnityHost.RunFrame();
				output.WriteLine("ran " + iCount + " frames, scene " + Application.loadedLevelName + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
				break;
			case "ui":
				foreach (UIRoot root in Object.FindObjectsOfType<UIRoot>())
					Print(root.transform, 0, output);
				if (UnityHost.GUIButtons.Count > 0)
					output.WriteLine("OnGUI buttons: " + string.Join(", ", UnityHost.GUIButtons));
				break;
			case "click":
				GameObject goClick = Find(strArgument);
				if (goClick == null && new List<string>(UnityHost.GUIButtons).Contains(strArgument))
				{
					UnityHost.PressGUIButton(strArgument);
					output.WriteLine("clicked " + strArgument);
				}
				else if (goClick == null)
					output.WriteLine("no object at " + strArgument);
				else
					output.WriteLine((Touch(goClick, Vector2.zero) ? "clicked " : "takes no input: ") + strArgument);
				break;
			case "drag":
				string[] astrDrag = strArgument.Split(' ');
				float fX, fY;
				GameObject goDrag = astrDrag.Length < 3 ? null : Find(string.Join(" ", astrDrag, 0, astrDrag.Length - 2));
				if (goDrag == null || !float.TryParse(astrDrag[astrDrag.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out fX)
					|| !float.TryParse(astrDrag[astrDrag.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out fY))
					output.WriteLine("no object to drag: " + strArgument);
				else
					output.WriteLine((Touch(goDrag, new Vector2(fX, fY)) ? "dragged " : "takes no input: ") + strArgument);
				break;
			case "type":
				string[] astrParts = strArgument.Split(new char[] { ' ' }, 2);
				GameObject goInput = Find(astrParts[0]);
				UIInput input = goInput != null ? goInput.GetComponent<UIInput>() : null;
				if (input == null)
				{
					output.WriteLine("no input at " + astrParts[0]);
					break;
				}
				input.value = astrParts.Length > 1 ? astrParts[1] : "";
				input.Submit();
				output.WriteLine("typed " + input.value + " into " + astrParts[0]);
				break;
			case "choose":
				string[] astrChoice = strArgument.Split(new char[] { ' ' }, 2);
				string strItem = astrChoice.Length > 1 ? astrChoice[1] : "";
				GameObject goList = Find(astrChoice[0]);
				UIPopupList popup = goList != null ? goList.GetComponent<UIPopupList>() : null;
				if (popup == null)
					output.WriteLine("no popup list at " + astrChoice[0]);
				else if (!UICamera.Click(goList))
					output.WriteLine("takes no input: " + astrChoice[0]);
				else if (!popup.Choose(strItem))
					output.WriteLine("no item \"" + strItem + "\" in " + astrChoice[0] + ": " + string.Join(" | ", popup.items));
				else
					output.WriteLine("chose " + strItem + " in " + astrChoice[0]);
				break;
			case "quit":
				UnityHost.Quit();
				return false;
			default:
				output.WriteLine("unknown command " + astrWords[0] + " (frames N, ui, click PATH, drag PATH DX DY, type PATH TEXT, choose PATH TEXT, quit)");
				break;
		}
		return true;
	}

	// A touch on go dragged by vDelta: on a widget under a UI root, else at the screen point where the main camera sees
	// it (its collider's centre), if that is on the screen.
	static bool Touch(GameObject go, Vector2 vDelta)
	{
		if (NGUITools.FindInParents<UIRoot>(go) != null)
			return UICamera.Drag(go, vDelta);
		Camera kCamera = Camera.main;
		Collider kCollider = go.GetComponent<Collider>();
		Vector3 vScreen = kCamera == null ? Vector3.zero : kCamera.WorldToScreenPoint(kCollider != null ? kCollider.bounds.center : go.transform.position);
		bool bOnScreen = vScreen.z > 0f && vScreen.x >= 0f && vScreen.x <= Screen.width && vScreen.y >= 0f && vScreen.y <= Screen.height;
		return bOnScreen && UICamera.Touch(new Vector2(vScreen.x, vScreen.y), vDelta);
	}

	// The object at a path from a root, else an active object whose path ends with it: the first, or the N-th for a
	// path ending in "#N" (objects made by the game often share a name).
	static GameObject Find(string strPath)
	{
		int iHash = strPath.LastIndexOf('#');
		int iWanted = 1;
		if (iHash > 0 && int.TryParse(strPath.Substring(iHash + 1), out iWanted))
			strPath = strPath.Substring(0, iHash);
		else
			iWanted = 1;
		GameObject go = iWanted == 1 ? UnityHost.Find(strPath) : null;
		if (go != null)
			return go;
		List<GameObject> ltFound = new List<GameObject>();
		foreach (GameObject goRoot in UnityHost.Roots())
			FindEnd(goRoot.transform, "", "/" + strPath.Trim('/'), ltFound);
		return ltFound.Count >= iWanted ? ltFound[iWanted - 1] : null;
	}

	static void FindEnd(Transform t, string strParent, string strEnd, List<GameObject> ltFound)
	{
		if (!t.gameObject.activeSelf)
			return;
		string strPath = strParent + "/" + t.name;
		if (strPath.EndsWith(strEnd, StringComparison.Ordinal))
			ltFound.Add(t.gameObject);
		for (int i = 0; i < t.childCount; ++i)
			FindEnd(t.GetChild(i), strPath, strEnd, ltFound);
	}

	static void Print(Transform t, int iDepth, TextWriter output)
	{
		GameObject go = t.gameObject;
		if (!go.activeSelf || (go.hideFlags & HideFlags.HideInHierarchy) != 0)
			return;
		string strLine = new string(' ', iDepth * 2) + go.name;
		UILabel label = go.GetComponent<UILabel>();
		if (label != null)
			strLine += " \"" + label.text + "\"";
		UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
		if (text != null)
			strLine += " \"" + text.text + "\"";
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
			strLine += " [" + sprite.spriteName + "]";
		UIInput input = go.GetComponent<UIInput>();
		if (input != null)
			strLine += " input \"" + input.value + "\"";
		UIPopupList popup = go.GetComponent<UIPopupList>();
		if (popup != null)
			strLine += " popup \"" + popup.value + "\": " + string.Join(" | ", popup.items);
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null)
			strLine += toggle.value ? " on" : " off";
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (bar != null)
			strLine += " value " + bar.value.ToString("0.##", CultureInfo.InvariantCulture);
		output.WriteLine(strLine);
		for (int i = 0; i < t.childCount; ++i)
			Print(t.GetChild(i), iDepth + 1, output);
	}
}
