// Stands in for the Unity engine: the host side of the engine, for the player program and the tests.
//
// Host API (everything the host needs; the game never calls it):
//   UnityHost.Init(root, persistent = null)  fresh start: destroys every object, resets time, prefs and loaded assets;
//                                            root holds Resources/ and Scenes/ (Application.dataPath); persistent is
//                                            Application.persistentDataPath (default <root>/PersistentData)
//   UnityHost.LoadScene(name)                loads Scenes/<name>.scene now (see SceneLoader.cs for the file format)
//   UnityHost.RunFrame() / RunFrame(delta)   one frame: time advances by delta seconds (default 1/targetFrameRate,
//                                            30 frames a second while the game leaves it unset)
//   UnityHost.PressKey(key)                  the next frame sees Input.GetKeyDown/GetKeyUp(key)
//   UnityHost.GUIButtons, PressGUIButton(label)   the labels of the GUI.Button calls of the last OnGUI pass; in the
//                                            next pass the button with that label answers true
//   UnityHost.Roots()                        the root objects of the running world (active or not)
//   UnityHost.Find(path)                     an object by its path of names from a root, inactive ones included
//   UnityHost.Pause(paused)                  OnApplicationFocus(!paused) and OnApplicationPause(paused) to every script
//   UnityHost.Quit()                         OnApplicationQuit to every script (once; RunFrame does it at the end of
//                                            the frame in which the game called Application.Quit)
//   UnityHost.QuitRequested, OpenedURLs      what Application.Quit and Application.OpenURL recorded
//   UnityHost.Platform, ScreenWidth, ScreenHeight, RequestTimeoutSeconds   settings (Android, 1280x720, 30 s)
// HTTP requests made with WWW are waited for at the start of the next frame (up to RequestTimeoutSeconds) and file
// reads made with WWW are done then, so a request is done one frame after it was made. Script exceptions are written
// to standard output and the frame goes on.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class UnityHost
	{
		internal static readonly List<string> s_ltOpenedURLs = new List<string>();
		static bool s_bQuitSent;

		public static string RootPath { get; private set; }
		public static string PersistentPath { get; private set; }
		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;
		public static int ScreenWidth { get; set; } = 1280;
		public static int ScreenHeight { get; set; } = 720;
		public static double RequestTimeoutSeconds { get; set; } = 30;
		public static bool QuitRequested { get; internal set; }

		public static IReadOnlyList<string> OpenedURLs
		{
			get { return s_ltOpenedURLs; }
		}

		public static void Init(string strRootPath, string strPersistentPath = null)
		{
			Engine.Reset();
			SceneLoader.Clear();
			Resources.Clear();
			Time.Reset();
			RootPath = Path.GetFullPath(strRootPath);
			PersistentPath = Path.GetFullPath(strPersistentPath ?? Path.Combine(RootPath, "PersistentData"));
			Directory.CreateDirectory(PersistentPath);
			Application.targetFrameRate = -1;
			Application.loadedLevelName = "";
			QuitRequested = false;
			s_bQuitSent = false;
			s_ltOpenedURLs.Clear();
		}

		public static void LoadScene(string strName)
		{
			SceneLoader.Load(strName, false);
		}

		public static void RunFrame()
		{
			RunFrame(1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30));
		}

		public static void RunFrame(float fDelta)
		{
			Engine.Frame(fDelta);
			Input.s_setKeysDown.Clear();
			if (QuitRequested)
				Quit();
		}

		public static void PressKey(KeyCode key)
		{
			Input.s_setKeysDown.Add(key);
		}

		public static IReadOnlyList<string> GUIButtons
		{
			get { return GUI.s_ltDrawn; }
		}

		public static void PressGUIButton(string strLabel)
		{
			GUI.s_strPressed = strLabel;
		}

		public static GameObject[] Roots()
		{
			List<GameObject> lt = new List<GameObject>();
			foreach (GameObject go in Engine.WorldObjects())
			{
				if (go.transform.parent == null)
					lt.Add(go);
			}
			return lt.ToArray();
		}

		public static GameObject Find(string strPath)
		{
			string[] astrParts = strPath.Trim('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in Roots())
			{
				if (go.name != astrParts[0])
					continue;
				Transform t = astrParts.Length == 1 ? go.transform : go.transform.Find(astrParts[1]);
				if (t != null)
					return t.gameObject;
			}
			return null;
		}

		public static void Pause(bool bPaused)
		{
			Engine.Broadcast("OnApplicationFocus", !bPaused);
			Engine.Broadcast("OnApplicationPause", bPaused);
		}

		public static void Quit()
		{
			if (s_bQuitSent)
				return;
			s_bQuitSent = true;
			foreach (MonoBehaviour mb in Engine.Behaviours())
			{
				if (mb.m_bLive)
					Messages.Call(mb, "OnApplicationQuit", null, false);
			}
		}
	}
}
