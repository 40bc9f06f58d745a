// Stands in for the Unity engine: builds scenes and prefabs from their blank placeholder files.
//
// Placeholder format (a scene is Scenes/<Name>.scene under the host's root, a prefab is Resources/<path>.prefab):
//   - one object a line; blank lines and lines starting with '#' are skipped;
//   - the number of leading tabs is the depth: a line one tab deeper than the one above is its child;
//   - a line reads   [!]Name[: Component, Component, ...]
//     '!' makes the object start inactive; components are type names (namespace-qualified or plain), looked up in
//     every loaded assembly (engine, UI stand-ins, the game); an unknown name is logged and skipped;
//   - a line reading   .field = value   gives a serialized field of the object above it (its first component that has
//     the field) its value as the prefab would hold it: text, number, true/false or enum member name as such; for an
//     object or component, its path of names from that object (made blank where no line names it; ".." is the
//     parent), or a prefab asset as Resources/<path> (a template the script instantiates); an array or list of these
//     as a JSON array of paths; any other array, list or serializable class as JSON (enum members by name);
//   - a scene may have several top-level lines (its root objects); a prefab has one, its root, which takes the
//     file's name.
// Example:
//   GameManager: GameManager
//   UI Root: UIRoot
//   	Camera: Camera, UICamera
//   	!Popup: PopupPanel
// After building, each script of the game named in the file gets blank values for its empty serialized fields
// (see Cloner.FillBlankFields): a GameObject or component field gets the child named after the field (a line
// of the file can name it, and give it components) or else a new blank child with that name and component.
// A scene load destroys every root object not kept by DontDestroyOnLoad, builds the scene (an unknown name gives
// an empty scene, logged), gives its active objects Awake and OnEnable, then sends OnLevelWasLoaded(index) to
// every live script; index is the scene's place among the sorted Scenes/*.scene names (-1 when it has no file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	internal static class SceneLoader
	{
		static string s_strPending;
		static bool s_bPendingAdditive;
		static readonly List<AsyncOperation> s_ltPendingOps = new List<AsyncOperation>();

		static string ScenesFolder
		{
			get { return Path.Combine(UnityHost.RootPath ?? "", "Scenes"); }
		}

		// Application.LoadLevel*: the load happens at the end of the frame.
		internal static AsyncOperation Request(string strName, bool bAdditive)
		{
			s_strPending = strName;
			s_bPendingAdditive = bAdditive;
			AsyncOperation op = new AsyncOperation();
			s_ltPendingOps.Add(op);
			return op;
		}

		internal static void ProcessPending()
		{
			if (s_strPending == null)
				return;
			string strName = s_strPending;
			s_strPending = null;
			Load(strName, s_bPendingAdditive);
			foreach (AsyncOperation op in s_ltPendingOps)
				op.isDone = true;
			s_ltPendingOps.Clear();
		}

		internal static void Clear()
		{
			s_strPending = null;
			s_ltPendingOps.Clear();
		}

		internal static void Load(string strName, bool bAdditive)
		{
			if (!bAdditive)
				Engine.DestroyScene();
			string strFile = Path.Combine(ScenesFolder, strName + ".scene");
			if (File.Exists(strFile))
			{
				foreach (GameObject go in Build(strFile))
					Engine.EnterWorld(go);
			}
			else
			{
				Debug.Log("Scene " + strName + " has no placeholder file: loaded an empty scene");
			}
			if (!bAdditive)
			{
				Application.loadedLevelName = strName;
				Time.OnLevelLoaded();
			}
			Engine.Broadcast("OnLevelWasLoaded", SceneIndex(strName));
		}

		static int SceneIndex(string strName)
		{
			if (!Directory.Exists(ScenesFolder))
				return -1;
			List<string> ltNames = new List<string>();
			foreach (string strFile in Directory.GetFiles(ScenesFolder, "*.scene"))
				ltNames.Add(Path.GetFileNameWithoutExtension(strFile));
			ltNames.Sort(StringComparer.Ordinal);
			return ltNames.IndexOf(strName);
		}

		internal static GameObject LoadPrefab(string strFile)
		{
			List<GameObject> ltRoots = Build(strFile);
			if (ltRoots.Count == 0)
				return new GameObject(Path.GetFileNameWithoutExtension(strFile), false);
			return ltRoots[0];
		}

		// ".field = value" of a placeholder line, set on the first component of go that has the field.
		static void SetField(GameObject go, string strSetting, string strFile)
		{
			int iEquals = strSetting.IndexOf('=');
			string strField = (iEquals < 0 ? strSetting : strSetting.Substring(0, iEquals)).Trim();
			string strValue = iEquals < 0 ? "" : strSetting.Substring(iEquals + 1).Trim();
			foreach (Component c in go.m_ltComponents)
			{
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				{
					FieldInfo f = t.GetField(strField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
					if (f == null)
						continue;
					f.SetValue(c, Parse(go, f.FieldType, strValue));
					return;
				}
			}
			Debug.LogWarning(Path.GetFileName(strFile) + ": " + go.name + " has no field named " + strField);
		}

		static readonly JsonSerializerOptions s_kJsonOptions = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

		static object Parse(GameObject go, Type t, string strValue)
		{
			if (t == typeof(string))
				return strValue;
			if (t.IsEnum)
				return Enum.Parse(t, strValue);
			if (t.IsPrimitive)
				return Convert.ChangeType(strValue, t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t))
				return Reference(go, t, strValue);
			Type tElement = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (tElement != null && typeof(Object).IsAssignableFrom(tElement))
			{
				string[] astrPaths = JsonSerializer.Deserialize<string[]>(strValue);
				Array a = Array.CreateInstance(tElement, astrPaths.Length);
				for (int i = 0; i < astrPaths.Length; ++i)
					a.SetValue(astrPaths[i] == null ? null : Reference(go, tElement, astrPaths[i]), i);
				return t.IsArray ? a : Activator.CreateInstance(t, a);
			}
			return JsonSerializer.Deserialize(strValue, t, s_kJsonOptions);
		}

		// The object at a path of names below go (made blank where missing; ".." goes up one), or its component of
		// type t; a path starting with Resources/ names the prefab asset there (a template the script instantiates).
		static Object Reference(GameObject go, Type t, string strPath)
		{
			if (strPath.StartsWith("Resources/"))
			{
				GameObject goAsset = Resources.Load(strPath.Substring("Resources/".Length)) as GameObject;
				return t == typeof(GameObject) || goAsset == null ? goAsset : goAsset.GetComponent(t);
			}
			Transform kAt = go.transform;
			foreach (string strName in strPath.Split('/'))
			{
				if (strName == ".." && kAt.m_kParent != null)
				{
					kAt = kAt.m_kParent;
					continue;
				}
				Transform kChild = kAt.Find(strName);
				if (kChild == null)
				{
					kChild = new GameObject(strName, false).transform;
					kChild.m_kParent = kAt;
					kAt.m_ltChildren.Add(kChild);
				}
				kAt = kChild;
			}
			if (t == typeof(GameObject))
				return kAt.gameObject;
			return kAt.GetComponent(t) ?? kAt.gameObject.AddComponent(t);
		}

		// Builds the objects of a placeholder file as assets (outside the world, no messages yet) and returns the roots.
		static List<GameObject> Build(string strFile)
		{
			List<GameObject> ltRoots = new List<GameObject>();
			List<GameObject> ltStack = new List<GameObject>();
			List<Component> ltNamed = new List<Component>();
			List<KeyValuePair<GameObject, string>> ltSettings = new List<KeyValuePair<GameObject, string>>();
			foreach (string strRaw in File.ReadAllLines(strFile))
			{
				string strLine = strRaw.TrimEnd();
				string strTrimmed = strLine.Trim();
				if (strTrimmed.Length == 0 || strTrimmed.StartsWith("#"))
					continue;
				if (strTrimmed.StartsWith(".") && ltStack.Count > 0)
				{
					ltSettings.Add(new KeyValuePair<GameObject, string>(ltStack[ltStack.Count - 1], strTrimmed.Substring(1)));
					continue;
				}
				int iDepth = 0;
				while (strLine[iDepth] == '\t')
					++iDepth;
				iDepth = Math.Min(iDepth, ltStack.Count);
				bool bInactive = strTrimmed.StartsWith("!");
				if (bInactive)
					strTrimmed = strTrimmed.Substring(1);
				int iColon = strTrimmed.IndexOf(':');
				string strName = (iColon < 0 ? strTrimmed : strTrimmed.Substring(0, iColon)).Trim();
				GameObject go = new GameObject(strName, false);
				go.m_bActiveSelf = !bInactive;
				ltStack.RemoveRange(iDepth, ltStack.Count - iDepth);
				if (iDepth == 0)
				{
					ltRoots.Add(go);
				}
				else
				{
					Transform kParent = ltStack[iDepth - 1].transform;
					go.transform.m_kParent = kParent;
					kParent.m_ltChildren.Add(go.transform);
				}
				ltStack.Add(go);
				if (iColon < 0)
					continue;
				foreach (string strType in strTrimmed.Substring(iColon + 1).Split(','))
				{
					if (strType.Trim().Length == 0)
						continue;
					Type type = TypeRegistry.Find(strType.Trim());
					if (type == null)
						Debug.LogWarning(Path.GetFileName(strFile) + ": no component type named " + strType.Trim());
					else
						ltNamed.Add(go.AddComponent(type));
				}
			}
			foreach (KeyValuePair<GameObject, string> kv in ltSettings)
				SetField(kv.Key, kv.Value, strFile);
			foreach (Component c in ltNamed)
				Cloner.FillBlankFields(c);
			if (strFile.EndsWith(".prefab") && ltRoots.Count > 0)
				ltRoots[0].name = Path.GetFileNameWithoutExtension(strFile);
			return ltRoots;
		}
	}
}
