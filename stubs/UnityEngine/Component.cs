// Stands in for the Unity engine: Component and Behaviour, the parts attached to a GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_kGameObject;

		public GameObject gameObject
		{
			get { return m_kGameObject; }
		}

		public Transform transform
		{
			get { return m_kGameObject?.transform; }
		}

		public override string name
		{
			get { return m_kGameObject != null ? m_kGameObject.name : base.name; }
			set
			{
				if (m_kGameObject != null)
					m_kGameObject.name = value;
				else
					base.name = value;
			}
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public T GetComponent<T>()
		{
			return m_kGameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_kGameObject.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return m_kGameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_kGameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_kGameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_kGameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_kGameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_kGameObject.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_kGameObject.SendMessage(methodName, options);
		}

	}

	public class Behaviour : Component
	{
		bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (value == m_bEnabled)
					return;
				m_bEnabled = value;
				Engine.OnEnabledChanged(this);
			}
		}
	}
}
