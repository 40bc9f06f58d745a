// Stands in for the Unity engine: Time, Application, Debug, Screen, SystemInfo and the other global services.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage
	{
		Afrikaans = 0
	}

	public static class Time
	{
		static float s_fTimeScale = 1f;
		// Sums are kept in double so that many small frames add up without drift.
		static double s_dTime;
		static double s_dRealtime;
		static double s_dSinceLevelLoad;

		public static float time { get { return (float)s_dTime; } }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)s_dRealtime; } }
		public static float timeSinceLevelLoad { get { return (float)s_dSinceLevelLoad; } }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return s_fTimeScale; }
			set { s_fTimeScale = Math.Max(0f, value); }
		}

		// One frame: real time advances by fDelta, game time by fDelta scaled by timeScale.
		internal static void Advance(float fDelta)
		{
			frameCount++;
			deltaTime = fDelta * s_fTimeScale;
			s_dTime += (double)fDelta * s_fTimeScale;
			s_dSinceLevelLoad += (double)fDelta * s_fTimeScale;
			s_dRealtime += fDelta;
		}

		// Whether game time has reached fTime (a time computed earlier from Time.time plus a delay).
		internal static bool Reached(float fTime)
		{
			return s_dTime + 1e-4 >= fTime;
		}

		internal static void OnLevelLoaded()
		{
			s_dSinceLevelLoad = 0.0;
		}

		internal static void Reset()
		{
			s_dTime = s_dRealtime = s_dSinceLevelLoad = 0.0;
			deltaTime = 0f;
			frameCount = 0;
			s_fTimeScale = 1f;
		}
	}

	public static class Application
	{
		public static string dataPath
		{
			get { return UnityHost.RootPath; }
		}

		public static string persistentDataPath
		{
			get { return UnityHost.PersistentPath; }
		}

		public static RuntimePlatform platform
		{
			get { return UnityHost.Platform; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		// -1 leaves the platform's default (30 frames a second on a phone).
		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName { get; internal set; } = "";

		public static void OpenURL(string url)
		{
			UnityHost.s_ltOpenedURLs.Add(url);
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			UnityHost.QuitRequested = true;
		}

		public static void LoadLevel(string name)
		{
			SceneLoader.Request(name, false);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return SceneLoader.Request(levelName, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return SceneLoader.Request(levelName, true);
		}
	}

	// Native crash reports of earlier runs; the stand-in never crashes natively, so there are none.
	public sealed class CrashReport
	{
		public DateTime time;
		public string text;
		public static CrashReport[] reports { get { return new CrashReport[0]; } }
		public void Remove() { }
	}

	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return false; }
		}

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void Log(object message, Object context)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		internal static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
		{
		}
	}

	public static class Screen
	{
		public static int width
		{
			get { return UnityHost.ScreenWidth; }
		}

		public static int height
		{
			get { return UnityHost.ScreenHeight; }
		}

		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		// A stable identifier per persistent data folder, like a device's.
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] abyKey = System.Text.Encoding.UTF8.GetBytes(UnityHost.PersistentPath ?? "");
				return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(abyKey)).ToLowerInvariant();
			}
		}

		public static string operatingSystem
		{
			get { return "Android OS 4.4.2 / API-19"; }
		}

		public static int systemMemorySize
		{
			get { return 2048; }
		}

		public static bool supportsImageEffects
		{
			get { return false; }
		}
	}
}
