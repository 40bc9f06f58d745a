// Stands in for the platform SDK: its manager (configuration, global-server lookup, device
// information, language, runtime permissions, native events) and the promotion list of its
// plug-in side. The global-server answer carries the addresses of the game's settings file
// (Resources/NetworkSettings.json); the lookup address the game passes is never called.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Welmeza.Platform;

namespace Welmeza
{
	public enum LanguageType
	{
		GAME_LANG_EN = 1,
		GAME_LANG_KO,
		GAME_LANG_JA,
		GAME_LANG_CN,
		GAME_LANG_TW
	}

	public class DradevoManager
	{
		// No SIM on this machine: the test network's country code.
		const string strDefaultMCC = "001";

		static readonly DradevoManager kInstance = new DradevoManager();
		static string strLanguage = "en";

		public Action<string> onHandleNativeEvent;

		public static DradevoManager Instance
		{
			get { return kInstance; }
		}

		public DradevoPluginManager PluginManager { get; } = new DradevoPluginManager();

		// Market and log level are the game's enums. Nothing here depends on them.
		public static void ConfigurSDKWithGlobalInfo(string clientSecretKey, int gameCode, Enum market, Enum logLevel)
		{
		}

		public static void SetGameLanguage(LanguageType languageType)
		{
			strLanguage = languageType.ToString().Substring("GAME_LANG_".Length).ToLowerInvariant();
		}

		public static string GetCurrentLanguage()
		{
			return strLanguage;
		}

		public static string GetMCC()
		{
			return strDefaultMCC;
		}

		public static string GetDeviceId()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		// Storage is always granted here.
		public static bool CheckRuntimePermission(string permission)
		{
			return true;
		}

		public static void GetRuntimePermission(string permission, bool showRationale, Delegate callback)
		{
			DradevoDispatch.Post(callback, true, permission);
		}

		// Answers (true, JSON with sys/bill/account/content/push, all the settings' PlatformURL, and
		// game_server/game_cdn) from the settings file, or (false, reason) when it cannot be read.
		public static void GetGlobalServerInfo(string branchURL, Delegate callback)
		{
			string strInfo;
			try
			{
				strInfo = BuildGlobalServerInfo();
			}
			catch (Exception e)
			{
				DradevoDispatch.Post(callback, false, "NetworkSettings: " + e.Message);
				return;
			}
			DradevoDispatch.Post(callback, true, strInfo);
		}

		static string BuildGlobalServerInfo()
		{
			TextAsset kAsset = Resources.Load("NetworkSettings") as TextAsset;
			if (kAsset == null)
			{
				throw new InvalidOperationException("Resources/NetworkSettings.json not found");
			}
			Dictionary<string, string> dicSettings = JsonSerializer.Deserialize<Dictionary<string, string>>(kAsset.text);
			string strPlatform = dicSettings["PlatformURL"].TrimEnd('/');
			JsonObject kInfo = new JsonObject();
			foreach (string strService in new[] { "sys", "bill", "account", "content", "push" })
			{
				kInfo[strService] = strPlatform;
			}
			kInfo["game_server"] = "http://" + dicSettings["IPAddress"] + ":" + dicSettings["Port"];
			kInfo["game_cdn"] = dicSettings["CDNAddress"] + ":" + dicSettings["CDNPort"];
			return kInfo.ToJsonString();
		}

		// The SDK's native side reports its views' events as JSON {"result":{"eventKey":...}}.
		internal static void RaiseNativeEvent(string strEventKey)
		{
			DradevoDispatch.Post(() =>
			{
				if (kInstance.onHandleNativeEvent != null)
				{
					JsonObject kEvent = new JsonObject();
					kEvent["result"] = new JsonObject { ["eventKey"] = strEventKey };
					kInstance.onHandleNativeEvent(kEvent.ToJsonString());
				}
			});
		}
	}
}

namespace Welmeza.Platform
{
	public class DradevoPluginManager
	{
		readonly List<string> ltPromotionItems = new List<string>();

		public void SetPromotionItems(List<string> skus)
		{
			ltPromotionItems.Clear();
			if (skus != null)
			{
				ltPromotionItems.AddRange(skus);
			}
		}
	}
}

namespace Welmeza.DataObject
{
	// The game imports this namespace but uses none of its types.
	internal static class NamespaceAnchor
	{
	}
}
