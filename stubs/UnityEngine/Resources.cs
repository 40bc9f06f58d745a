// Stands in for the Unity engine: Resources.Load reading the Resources/ folder under the host's root (text assets,
// blank placeholder prefabs), TextAsset, AssetBundle (from a placeholder file) and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_abyBytes;

		public byte[] bytes
		{
			get { return m_abyBytes; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_abyBytes).TrimStart('\uFEFF'); }
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_dicLoaded = new Dictionary<string, Object>();
		static readonly string[] s_astrTextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

		// The asset type a placeholder file stands for, by its extension.
		static Type AssetType(string strExtension)
		{
			if (strExtension == ".prefab")
				return typeof(GameObject);
			if (Array.IndexOf(s_astrTextExtensions, strExtension) >= 0)
				return typeof(TextAsset);
			switch (strExtension)
			{
				case ".mat":
					return typeof(Material);
				case ".png":
				case ".jpg":
					return typeof(Texture);
				case ".wav":
				case ".ogg":
				case ".mp3":
					return typeof(AudioClip);
				case ".controller":
					return typeof(RuntimeAnimatorController);
				case ".anim":
					return typeof(AnimationClip);
				case ".shader":
					return typeof(Shader);
			}
			return null;
		}

		static Object LoadFile(string strFile, Type type)
		{
			string strKey = strFile + "|" + type.FullName;
			if (s_dicLoaded.TryGetValue(strKey, out Object kLoaded) && kLoaded)
				return kLoaded;
			Type typeAsset = AssetType(Path.GetExtension(strFile).ToLowerInvariant());
			if (typeAsset == null || !type.IsAssignableFrom(typeAsset))
				return null;
			Object kAsset;
			if (typeAsset == typeof(GameObject))
				kAsset = SceneLoader.LoadPrefab(strFile);
			else if (typeAsset == typeof(TextAsset))
				kAsset = new TextAsset { m_abyBytes = File.ReadAllBytes(strFile) };
			else if (typeAsset == typeof(RuntimeAnimatorController))
				kAsset = AnimatorController.Read(strFile);
			else if (typeAsset == typeof(AnimationClip))
				kAsset = AnimationClip.Read(strFile);
			else
				kAsset = (Object)Activator.CreateInstance(typeAsset, true);
			kAsset.name = Path.GetFileNameWithoutExtension(strFile);
			s_dicLoaded[strKey] = kAsset;
			return kAsset;
		}

		static string ResourcesPath(string strPath)
		{
			return Path.Combine(UnityHost.RootPath ?? "", "Resources", strPath);
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string strFull = ResourcesPath(path);
			string strFolder = Path.GetDirectoryName(strFull);
			if (!Directory.Exists(strFolder))
				return null;
			string strName = Path.GetFileName(strFull);
			foreach (string strFile in Directory.GetFiles(strFolder))
			{
				if (Path.GetFileNameWithoutExtension(strFile) != strName)
					continue;
				Object kAsset = LoadFile(strFile, systemTypeInstance);
				if (kAsset != null)
					return kAsset;
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> lt = new List<Object>();
			string strFolder = ResourcesPath(path);
			if (Directory.Exists(strFolder))
			{
				string[] astrFiles = Directory.GetFiles(strFolder, "*", SearchOption.AllDirectories);
				Array.Sort(astrFiles, StringComparer.Ordinal);
				foreach (string strFile in astrFiles)
				{
					Object kAsset = LoadFile(strFile, systemTypeInstance);
					if (kAsset != null)
						lt.Add(kAsset);
				}
			}
			return lt.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return AsyncOperation.Done();
		}

		internal static void Clear()
		{
			s_dicLoaded.Clear();
		}
	}

	// A bundle file is a placeholder file (see SceneLoader.cs) whose root objects are its assets, each named as the
	// bundle stores it.
	public class AssetBundle : Object
	{
		readonly List<GameObject> m_ltAssets;

		internal AssetBundle(byte[] abyBytes, string strFile)
		{
			m_ltAssets = SceneLoader.Build(Encoding.UTF8.GetString(abyBytes).TrimStart('\uFEFF').Split('\n'), strFile);
		}

		public Object Load(string name)
		{
			return Load(name, typeof(Object));
		}

		public Object Load(string name, Type type)
		{
			GameObject go = m_ltAssets.Find(x => x.name == name);
			return type.IsAssignableFrom(typeof(GameObject)) ? go : null;
		}

		public Object[] LoadAll()
		{
			return m_ltAssets.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public static class Caching
	{
		public static bool ready
		{
			get { return true; }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		internal static AsyncOperation Done()
		{
			return new AsyncOperation { isDone = true };
		}
	}
}
