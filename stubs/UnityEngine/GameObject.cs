// Stands in for the Unity engine: GameObject, a named node holding components, with its active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_ltComponents = new List<Component>();
		internal bool m_bActiveSelf = true;
		internal bool m_bInWorld;
		internal bool m_bKeepOnLoad;
		Transform m_kTransform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		// bInWorld false builds an asset (prefab or scene being loaded) that gets no messages until it enters the world.
		internal GameObject(string name, bool bInWorld)
		{
			this.name = name;
			m_kTransform = new Transform();
			m_kTransform.m_kGameObject = this;
			m_ltComponents.Add(m_kTransform);
			if (bInWorld)
				Engine.EnterWorld(this);
		}

		public Transform transform
		{
			get { return m_kTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool activeSelf
		{
			get { return m_bActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_kTransform; t != null; t = t.m_kParent)
				{
					if (!t.m_kGameObject.m_bActiveSelf)
						return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value == m_bActiveSelf)
				return;
			bool bWasActive = activeInHierarchy;
			m_bActiveSelf = value;
			Engine.OnActiveChanged(this, bWasActive);
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent kRequire in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(kRequire.m_kType) == null)
					AddComponent(kRequire.m_kType);
			}
			Component kComponent = (Component)Activator.CreateInstance(componentType, true);
			kComponent.m_kGameObject = this;
			m_ltComponents.Add(kComponent);
			Engine.OnComponentAdded(kComponent);
			return kComponent;
		}

		public Component AddComponent(string className)
		{
			Type type = TypeRegistry.Find(className);
			if (type == null)
			{
				Debug.LogWarning("AddComponent: no component type named " + className);
				return null;
			}
			return AddComponent(type);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_ltComponents)
			{
				if (c is T t)
					return t;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_ltComponents)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_ltComponents)
			{
				if (c.GetType().Name == type || c.GetType().FullName == type)
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> lt = new List<T>();
			CollectComponents(lt, false, true);
			return lt.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			return m_ltComponents.FindAll(c => type.IsInstanceOfType(c)).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] at = GetComponentsInChildren<T>(false);
			return at.Length > 0 ? at[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> lt = new List<T>();
			CollectComponents(lt, true, includeInactive);
			return lt.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_kTransform; t != null; t = t.m_kParent)
			{
				if (!t.m_kGameObject.activeInHierarchy)
					continue;
				T kFound = t.m_kGameObject.GetComponent<T>();
				if (kFound != null)
					return kFound;
			}
			return default(T);
		}

		void CollectComponents<T>(List<T> lt, bool bChildren, bool bIncludeInactive)
		{
			if (!bIncludeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_ltComponents)
			{
				if (c is T t)
					lt.Add(t);
			}
			if (!bChildren)
				return;
			foreach (Transform kChild in m_kTransform.m_ltChildren)
				kChild.m_kGameObject.CollectComponents(lt, true, bIncludeInactive);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Messages.Send(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.Send(this, methodName, value, true, options);
		}

		// Finds an active object by name, or by a path of names separated by '/' (a leading '/' anchors it at a root).
		public static GameObject Find(string name)
		{
			string[] astrParts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.WorldObjects())
			{
				if (go.activeInHierarchy && MatchesPath(go, astrParts, name.StartsWith("/")))
					return go;
			}
			return null;
		}

		static bool MatchesPath(GameObject go, string[] astrParts, bool bFromRoot)
		{
			Transform t = go.m_kTransform;
			for (int i = astrParts.Length - 1; i >= 0; --i)
			{
				if (t == null || t.m_kGameObject.name != astrParts[i])
					return false;
				t = t.m_kParent;
			}
			return !bFromRoot || t == null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> lt = new List<GameObject>();
			foreach (GameObject go in Engine.WorldObjects())
			{
				if (go.activeInHierarchy && go.tag == tag)
					lt.Add(go);
			}
			return lt.ToArray();
		}
	}
}
