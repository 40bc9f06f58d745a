// Stands in for the Unity engine: Instantiate as a deep copy of an object tree with its components and their serialized
// field values (references inside the tree point at the copies), and the blank filling of placeholder objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 7;

		internal static Object Instantiate(Object original)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject goSource = original as GameObject ?? (original as Component)?.gameObject;
			if (goSource == null)
			{
				Object kCopy = original.CloneShallow();
				kCopy.name = original.name + "(Clone)";
				return kCopy;
			}
			Dictionary<object, object> dicMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject goClone = CloneTree(goSource, dicMap);
			foreach (KeyValuePair<object, object> kv in dicMap)
			{
				if (kv.Key is Component c && !(c is Transform))
					CopyFields(c, (Component)kv.Value, dicMap);
			}
			goClone.name = goSource.name + "(Clone)";
			goClone.transform.localPosition = goSource.transform.position;
			goClone.transform.localRotation = goSource.transform.rotation;
			goClone.transform.localScale = goSource.transform.localScale;
			Engine.EnterWorld(goClone);
			return (Object)dicMap[original];
		}

		static GameObject CloneTree(GameObject goSource, Dictionary<object, object> dicMap)
		{
			GameObject go = new GameObject(goSource.name, false);
			go.m_bActiveSelf = goSource.m_bActiveSelf;
			go.layer = goSource.layer;
			go.tag = goSource.tag;
			go.transform.localPosition = goSource.transform.localPosition;
			go.transform.localRotation = goSource.transform.localRotation;
			go.transform.localScale = goSource.transform.localScale;
			dicMap[goSource] = go;
			dicMap[goSource.transform] = go.transform;
			foreach (Component c in goSource.m_ltComponents)
			{
				if (c is Transform)
					continue;
				Component kCopy = (Component)Activator.CreateInstance(c.GetType(), true);
				kCopy.m_kGameObject = go;
				go.m_ltComponents.Add(kCopy);
				dicMap[c] = kCopy;
			}
			foreach (Transform kChild in goSource.transform.m_ltChildren)
			{
				Transform kChildCopy = CloneTree(kChild.m_kGameObject, dicMap).transform;
				kChildCopy.m_kParent = go.transform;
				go.transform.m_ltChildren.Add(kChildCopy);
			}
			return go;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		// Unity keeps public or [SerializeField] fields of serializable types; the engine's own components keep all their state.
		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
				return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(t.GetGenericArguments()[0]);
			if (IsEngineType(t) && t.IsValueType)
				return true;
			return IsCustomSerializable(t);
		}

		static bool IsCustomSerializable(Type t)
		{
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t))
				return false;
			string strAssembly = t.Assembly.GetName().Name;
			return t.Assembly != typeof(object).Assembly && !strAssembly.StartsWith("System") && !strAssembly.StartsWith("Microsoft");
		}

		static void CopyFields(Component kSource, Component kCopy, Dictionary<object, object> dicMap)
		{
			for (Type t = kSource.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (IsEngineType(t))
					{
						if (!f.IsStatic && !f.IsInitOnly)
							f.SetValue(kCopy, CopyValue(f.GetValue(kSource), dicMap, MaxDepth));
					}
					else if (IsSerialized(f))
					{
						f.SetValue(kCopy, CopyValue(f.GetValue(kSource), dicMap, 0));
					}
				}
			}
			if (kSource is Behaviour b)
				((Behaviour)kCopy).enabled = b.enabled;
		}

		static object CopyValue(object kValue, Dictionary<object, object> dicMap, int iDepth)
		{
			if (kValue == null)
				return null;
			if (kValue is Object o)
				return dicMap.TryGetValue(o, out object kMapped) ? kMapped : o;
			Type t = kValue.GetType();
			if (t.IsValueType || kValue is string)
				return kValue;
			if (kValue is Array a)
			{
				Array aCopy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; ++i)
					aCopy.SetValue(CopyValue(a.GetValue(i), dicMap, iDepth + 1), i);
				return aCopy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList ltCopy = (IList)Activator.CreateInstance(t);
				foreach (object kItem in (IList)kValue)
					ltCopy.Add(CopyValue(kItem, dicMap, iDepth + 1));
				return ltCopy;
			}
			if (iDepth >= MaxDepth || !IsCustomSerializable(t))
				return kValue;
			object kCopy = Activator.CreateInstance(t, true);
			for (Type tBase = t; tBase != null && tBase != typeof(object); tBase = tBase.BaseType)
			{
				foreach (FieldInfo f in tBase.GetFields(Flags))
				{
					if (IsSerialized(f))
						f.SetValue(kCopy, CopyValue(f.GetValue(kValue), dicMap, iDepth + 1));
				}
			}
			return kCopy;
		}

		// A placeholder object's script gets what Unity's loading would give its empty serialized fields: "" for strings,
		// empty arrays and lists, new instances of serializable classes, and for a GameObject or component field a blank
		// child object named after the field carrying that component. Only scripts outside the engine and UI stand-ins.
		internal static void FillBlankFields(Component c, HashSet<(Component, string)> setLeftEmpty)
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && !IsStandIn(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (!IsSerialized(f) || f.GetValue(c) is object kValue && !(kValue is Object o && Object.IsNull(o)) || setLeftEmpty.Contains((c, f.Name)))
						continue;
					// A field hidden from the inspector is never wired there: an object or component stays null.
					if (f.IsDefined(typeof(HideInInspector), true) && typeof(Object).IsAssignableFrom(f.FieldType))
						continue;
					object kBlank = Blank(c.gameObject, f);
					if (kBlank != null)
						f.SetValue(c, kBlank);
				}
			}
		}

		static readonly string[] s_astrStandIns = { "UnityEngine", "NGUI", "Plugins", "Platform" };

		static bool IsStandIn(Type t)
		{
			return Array.IndexOf(s_astrStandIns, t.Assembly.GetName().Name) >= 0;
		}

		static object Blank(GameObject go, FieldInfo f)
		{
			Type t = f.FieldType;
			if (t == typeof(string))
				return "";
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(t);
			if (t == typeof(GameObject))
				return BlankChild(go, f.Name);
			if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
			{
				GameObject goChild = BlankChild(go, f.Name);
				return goChild.GetComponent(t) ?? goChild.AddComponent(t);
			}
			if (!typeof(Object).IsAssignableFrom(t) && IsCustomSerializable(t) && t.GetConstructor(Type.EmptyTypes) != null)
				return Activator.CreateInstance(t);
			return null;
		}

		static GameObject BlankChild(GameObject go, string strName)
		{
			Transform kChild = go.transform.Find(strName);
			if (kChild != null)
				return kChild.gameObject;
			GameObject goChild = new GameObject(strName, false);
			goChild.transform.m_kParent = go.transform;
			go.transform.m_ltChildren.Add(goChild.transform);
			return goChild;
		}
	}
}
