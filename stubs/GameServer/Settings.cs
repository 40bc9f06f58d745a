// Stands in for the game server: reads the game's own settings file (Resources/NetworkSettings.json)
// and the command-line overrides --port, --guestbook-port and --root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Settings
	{
		public string strRoot;
		public int iPort;
		public int iGuestBookPort;
		public string strCDNRoot;
		public string strPlatformPath;
		public string strEncryptionKey;

		// Used when the settings file is missing or lacks a key.
		static readonly Dictionary<string, string> dicDefaults = new Dictionary<string, string>
		{
			{ "Port", "8030" },
			{ "GuestBookPort", "8032" },
			{ "CDNRoot", "/cdn/" },
			{ "PlatformURL", "http://127.0.0.1:8030/platform" },
			{ "EncryptionKey", "REPLACE_WITH_32_CHAR_NETWORK_KEY" },
		};

		public static Settings Load(string[] args)
		{
			string strRoot = null;
			string strPort = null;
			string strGuestBookPort = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--root": strRoot = args[i + 1]; break;
					case "--port": strPort = args[i + 1]; break;
					case "--guestbook-port": strGuestBookPort = args[i + 1]; break;
					default: throw new ArgumentException("unknown argument " + args[i]);
				}
			}
			if (strRoot == null)
			{
				strRoot = FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory();
			}

			Dictionary<string, string> dicValues = new Dictionary<string, string>(dicDefaults);
			string strFile = Path.Combine(strRoot, "Resources", "NetworkSettings.json");
			if (File.Exists(strFile))
			{
				foreach (KeyValuePair<string, JsonNode> kv in JsonNode.Parse(File.ReadAllText(strFile)).AsObject())
				{
					dicValues[kv.Key] = kv.Value.ToString();
				}
			}

			Settings kSettings = new Settings();
			kSettings.strRoot = Path.GetFullPath(strRoot);
			kSettings.iPort = int.Parse(strPort ?? dicValues["Port"]);
			kSettings.iGuestBookPort = int.Parse(strGuestBookPort ?? dicValues["GuestBookPort"]);
			kSettings.strCDNRoot = dicValues["CDNRoot"];
			kSettings.strPlatformPath = new Uri(dicValues["PlatformURL"]).AbsolutePath.TrimEnd('/');
			kSettings.strEncryptionKey = dicValues["EncryptionKey"];
			return kSettings;
		}

		static string FindRoot(string strDir)
		{
			while (strDir != null)
			{
				if (File.Exists(Path.Combine(strDir, "Game.sln")))
				{
					return strDir;
				}
				strDir = Path.GetDirectoryName(strDir.TrimEnd(Path.DirectorySeparatorChar));
			}
			return null;
		}
	}
}
