// Stands in for the Unity engine: the base of every engine object, its null semantics, Instantiate and Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags
	{
		HideInHierarchy = 1,
		DontSave = 4,
		HideAndDontSave = 13
	}

	public class Object
	{
		static int s_iNextID = 1;

		string m_strName = "";
		internal bool m_bDestroyed;
		internal int m_iInstanceID = s_iNextID++;

		public virtual string name
		{
			get { return m_strName; }
			set { m_strName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return m_iInstanceID;
		}

		public override int GetHashCode()
		{
			return m_iInstanceID;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
				return false;
			return this == o;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// A destroyed object compares equal to null, as in Unity.
		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.m_bDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool bNullA = IsNull(a);
			bool bNullB = IsNull(b);
			if (bNullA || bNullB)
				return bNullA && bNullB;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		internal virtual Object CloneShallow()
		{
			Object kCopy = (Object)MemberwiseClone();
			kCopy.m_iInstanceID = s_iNextID++;
			return kCopy;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object kClone = Cloner.Instantiate(original);
			GameObject go = kClone as GameObject ?? (kClone as Component)?.gameObject;
			if (go != null)
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			}
			return kClone;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Engine.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsNull(go))
				go.transform.root.gameObject.m_bKeepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] akFound = Engine.FindObjectsOfType(type);
			return akFound.Length > 0 ? akFound[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] akFound = Engine.FindObjectsOfType(typeof(T));
			T[] akResult = new T[akFound.Length];
			Array.Copy(akFound, akResult, akFound.Length);
			return akResult;
		}
	}
}
