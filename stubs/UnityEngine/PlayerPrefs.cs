// Stands in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under the persistent data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Values are stored with a type tag: "i:5", "f:1.5", "s:text".
		static Dictionary<string, string> s_dicValues;
		static string s_strLoadedFrom;

		static string FilePath
		{
			get { return Path.Combine(UnityHost.PersistentPath ?? "", "PlayerPrefs.json"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_dicValues == null || s_strLoadedFrom != FilePath)
				{
					s_strLoadedFrom = FilePath;
					s_dicValues = File.Exists(s_strLoadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(s_strLoadedFrom)) : new Dictionary<string, string>();
				}
				return s_dicValues;
			}
		}

		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		static void Set(string key, string strTagged)
		{
			Values[key] = strTagged;
			Save();
		}

		static string Get(string key, char cTag)
		{
			return Values.TryGetValue(key, out string strValue) && strValue.Length >= 2 && strValue[0] == cTag ? strValue.Substring(2) : null;
		}

		public static void SetString(string key, string value)
		{
			Set(key, "s:" + value);
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, 's') ?? defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string strValue = Get(key, 'i');
			return strValue == null ? defaultValue : int.Parse(strValue, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string strValue = Get(key, 'f');
			return strValue == null ? defaultValue : float.Parse(strValue, CultureInfo.InvariantCulture);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
