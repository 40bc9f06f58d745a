// Stands in for the Unity engine: builds scenes and prefabs from their blank placeholder files.
//
// Placeholder format (a scene is Scenes/<Name>.scene under the host's root, a prefab is Resources/<path>.prefab):
//   - one object a line; blank lines and lines starting with '#' are skipped;
//   - the number of leading tabs is the depth: a line one tab deeper than the one above is its child;
//   - a line reads   [!]Name[: Component, Component, ...]
//     '!' makes the object start inactive; components are type names (namespace-qualified or plain), looked up in
//     every loaded assembly (engine, UI stand-ins, the game); an unknown name is logged and skipped;
//   - a line reading   .field = value   gives a serialized field of the object above it (its first component that has
//     the field) its value as the prefab would hold it:
//       text, number, true/false or enum member name as such;
//       an object or component: its path of names below that object, or below the file's root when it starts with
//       '/' (made blank where no line names it), or '@' and the Resources path of a prefab; ':Type' after a path
//       names the component (or GameObject, or engine asset such as AnimationClip) meant where the field's type does
//       not (an event delegate's parameter, an Object array's item);
//       an asset (material, texture...): its Resources path (blank when no file is there);
//       an array, list or serializable class: JSON, with serialized fields by name, enum members by name and objects
//       and assets by path as above;
//     "none" leaves an object or component field empty, as a scene leaves a reference nobody assigned;
//     a property of an engine component takes the same forms, a vector as "x, y, z" (".localPosition = 0, 0, 20"
//     places the object, ".size = 4, 2, 10" sizes its BoxCollider);
//   - a scene may have several top-level lines (its root objects); a prefab has one, its root, which takes the
//     file's name.
// Example:
//   GameManager: GameManager
//   UI Root: UIRoot
//   	Camera: Camera, UICamera
//   	!Popup: PopupPanel
//   	.panelType = POPUP
//   	.buttons = ["Buttons/Ok", "Buttons/Cancel"]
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
using System.Text.Json.Nodes;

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
				Engine.EnterWorld(Build(File.ReadAllLines(strFile), strFile));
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
			List<GameObject> ltRoots = Build(File.ReadAllLines(strFile), strFile);
			if (ltRoots.Count == 0)
				return new GameObject(Path.GetFileNameWithoutExtension(strFile), false);
			return ltRoots[0];
		}

		const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// ".field = value" of a placeholder line, set on the first component of go that has the field.
		// Fields a placeholder line left empty ("none"), which the blank filling passes over.
		static readonly HashSet<(Component, string)> s_setLeftEmpty = new HashSet<(Component, string)>();

		static void SetField(GameObject go, string strSetting, string strFile)
		{
			int iEquals = strSetting.IndexOf('=');
			string strField = (iEquals < 0 ? strSetting : strSetting.Substring(0, iEquals)).Trim();
			string strValue = iEquals < 0 ? "" : strSetting.Substring(iEquals + 1).Trim();
			foreach (Component c in go.m_ltComponents)
			{
				FieldInfo f = FindField(c.GetType(), strField);
				if (f == null)
					continue;
				Type t = f.FieldType;
				if (strValue == "none" && typeof(Object).IsAssignableFrom(t))
				{
					s_setLeftEmpty.Add((c, f.Name));
					return;
				}
				bool bPlain = t == typeof(string) || t.IsEnum || t.IsPrimitive || typeof(Object).IsAssignableFrom(t);
				f.SetValue(c, bPlain ? Parse(go, t, strValue) : FromJson(go, t, JsonNode.Parse(strValue)));
				return;
			}
			foreach (Component c in go.m_ltComponents)
			{
				PropertyInfo p = c.GetType().Assembly == typeof(Component).Assembly ? c.GetType().GetProperty(strField) : null;
				if (p == null || !p.CanWrite)
					continue;
				p.SetValue(c, p.PropertyType == typeof(Vector3) ? ParseVector3(strValue) : Parse(go, p.PropertyType, strValue));
				return;
			}
			Debug.LogWarning(Path.GetFileName(strFile) + ": " + go.name + " has no field named " + strField);
		}

		static Vector3 ParseVector3(string strValue)
		{
			string[] astrXYZ = strValue.Split(',');
			return new Vector3(float.Parse(astrXYZ[0], CultureInfo.InvariantCulture), float.Parse(astrXYZ[1], CultureInfo.InvariantCulture), float.Parse(astrXYZ[2], CultureInfo.InvariantCulture));
		}

		static FieldInfo FindField(Type type, string strField)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(strField, FieldFlags);
				if (f != null)
					return f;
			}
			return null;
		}

		static object Parse(GameObject go, Type t, string strValue)
		{
			if (t == typeof(string))
				return strValue;
			if (t.IsEnum)
				return Enum.Parse(t, strValue);
			if (t.IsPrimitive)
				return Convert.ChangeType(strValue, t, CultureInfo.InvariantCulture);
			return Reference(go, t, strValue);
		}

		// A JSON value as Unity's serialization would give it to a field of type t: objects by their serialized fields,
		// arrays and lists by their items, engine objects by path.
		static object FromJson(GameObject go, Type t, JsonNode kNode)
		{
			if (kNode == null)
				return null;
			if (kNode is JsonValue)
				return Parse(go, t, kNode.GetValueKind() == JsonValueKind.String ? kNode.GetValue<string>() : kNode.ToJsonString());
			Type tElement = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (tElement != null)
			{
				JsonArray kArray = kNode.AsArray();
				Array a = Array.CreateInstance(tElement, kArray.Count);
				for (int i = 0; i < kArray.Count; ++i)
					a.SetValue(FromJson(go, tElement, kArray[i]), i);
				return t.IsArray ? a : Activator.CreateInstance(t, a);
			}
			object kValue = Activator.CreateInstance(t, true);
			foreach (KeyValuePair<string, JsonNode> kv in kNode.AsObject())
			{
				FieldInfo f = FindField(t, kv.Key);
				if (f != null)
					f.SetValue(kValue, FromJson(go, f.FieldType, kv.Value));
			}
			return kValue;
		}

		// The object at a path of names below go, or below its root for a path starting with '/' (made blank where
		// missing), or its component of type t; '@' and a Resources path names a prefab; an asset (material,
		// texture...) is found by its Resources path, else blank.
		static Object Reference(GameObject go, Type t, string strPath)
		{
			int iType = strPath.LastIndexOf(':');
			if (iType >= 0)
			{
				string strType = strPath.Substring(iType + 1);
				t = strType == "GameObject" ? typeof(GameObject) : TypeRegistry.Find(strType) ?? typeof(Object).Assembly.GetType("UnityEngine." + strType) ?? t;
				strPath = strPath.Substring(0, iType);
			}
			if (t == typeof(Object))
				t = typeof(GameObject);
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
			{
				Object kAsset = Resources.Load(strPath, t) ?? (Object)Activator.CreateInstance(t, true);
				kAsset.name = Path.GetFileName(strPath);
				return kAsset;
			}
			if (strPath.StartsWith("@"))
			{
				GameObject goPrefab = Resources.Load(strPath.Substring(1), typeof(GameObject)) as GameObject;
				if (goPrefab == null)
					Debug.LogWarning("no prefab at Resources/" + strPath.Substring(1));
				return goPrefab == null || t == typeof(GameObject) ? goPrefab : goPrefab.GetComponent(t);
			}
			Transform kAt = go.transform;
			if (strPath.StartsWith("/"))
			{
				while (kAt.m_kParent != null)
					kAt = kAt.m_kParent;
			}
			foreach (string strName in strPath.Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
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

		// Builds the objects of a placeholder file's lines as assets (outside the world, no messages yet) and returns the
		// roots.
		internal static List<GameObject> Build(string[] astrLines, string strFile)
		{
			List<GameObject> ltRoots = new List<GameObject>();
			List<GameObject> ltStack = new List<GameObject>();
			List<Component> ltNamed = new List<Component>();
			List<KeyValuePair<GameObject, string>> ltSettings = new List<KeyValuePair<GameObject, string>>();
			foreach (string strRaw in astrLines)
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
				Cloner.FillBlankFields(c, s_setLeftEmpty);
			s_setLeftEmpty.Clear();
			if (strFile.EndsWith(".prefab") && ltRoots.Count > 0)
				ltRoots[0].name = Path.GetFileNameWithoutExtension(strFile);
			return ltRoots;
		}
	}
}
