// Stands in for the Unity engine: the object registry, the message lifecycle (Awake, OnEnable, Start, Update...),
// deferred Destroy and the frame loop that the host drives through UnityHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Engine
	{
		static readonly List<GameObject> s_ltWorld = new List<GameObject>();
		static readonly List<MonoBehaviour> s_ltBehaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_ltDestroy = new List<KeyValuePair<Object, float>>();

		internal static GameObject[] WorldObjects()
		{
			return s_ltWorld.ToArray();
		}

		internal static MonoBehaviour[] Behaviours()
		{
			return s_ltBehaviours.ToArray();
		}

		// Brings an object tree built as an asset into the running world; active ones get Awake and OnEnable.
		internal static void EnterWorld(GameObject go)
		{
			Register(go);
			if (go.activeInHierarchy)
				Activate(go);
		}

		// A scene's roots: all of them are in the world before the first Awake, as a loaded scene is.
		internal static void EnterWorld(List<GameObject> ltRoots)
		{
			foreach (GameObject go in ltRoots)
				Register(go);
			foreach (GameObject go in ltRoots)
			{
				if (go.activeInHierarchy)
					Activate(go);
			}
		}

		static void Register(GameObject go)
		{
			if (go.m_bInWorld)
				return;
			go.m_bInWorld = true;
			s_ltWorld.Add(go);
			foreach (Component c in go.m_ltComponents)
			{
				if (c is MonoBehaviour mb)
					s_ltBehaviours.Add(mb);
			}
			foreach (Transform kChild in go.transform.m_ltChildren)
				Register(kChild.m_kGameObject);
		}

		internal static void OnComponentAdded(Component c)
		{
			if (!c.m_kGameObject.m_bInWorld || !(c is MonoBehaviour mb))
				return;
			s_ltBehaviours.Add(mb);
			if (c.m_kGameObject.activeInHierarchy)
				Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_bAwake)
			{
				mb.m_bAwake = true;
				Messages.Call(mb, "Awake", null, false);
			}
			if (mb.enabled && !mb.m_bLive && !mb.m_bDestroyed && mb.m_kGameObject.activeInHierarchy)
			{
				mb.m_bLive = true;
				Messages.Call(mb, "OnEnable", null, false);
			}
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				if (!go.activeInHierarchy || go.m_bDestroyed)
					return;
				if (c is MonoBehaviour mb && !mb.m_bDestroyed)
					Wake(mb);
			}
			foreach (Transform kChild in go.transform.m_ltChildren.ToArray())
			{
				if (kChild.m_kGameObject.m_bActiveSelf)
					Activate(kChild.m_kGameObject);
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.m_bLive)
					{
						mb.m_bLive = false;
						Messages.Call(mb, "OnDisable", null, false);
					}
					Scheduler.Stop(mb, null, null);
				}
				else if (c is Animator kAnimator)
					kAnimator.Rebind();
			}
			foreach (Transform kChild in go.transform.m_ltChildren.ToArray())
			{
				if (kChild.m_kGameObject.m_bActiveSelf)
					Deactivate(kChild.m_kGameObject);
			}
		}

		internal static void OnActiveChanged(GameObject go, bool bWasActive)
		{
			if (!go.m_bInWorld)
				return;
			bool bActive = go.activeInHierarchy;
			if (bActive && !bWasActive)
				Activate(go);
			else if (!bActive && bWasActive)
				Deactivate(go);
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.m_bAwake || mb.m_bDestroyed || !mb.m_kGameObject.activeInHierarchy)
				return;
			if (mb.enabled && !mb.m_bLive)
			{
				mb.m_bLive = true;
				Messages.Call(mb, "OnEnable", null, false);
			}
			else if (!mb.enabled && mb.m_bLive)
			{
				mb.m_bLive = false;
				Messages.Call(mb, "OnDisable", null, false);
			}
		}

		// Reparents keeping the world position, rotation and scale, as Unity's Transform.parent does.
		internal static void SetParent(Transform t, Transform kParent)
		{
			if ((object)kParent == t.m_kParent)
				return;
			for (Transform k = kParent; k != null; k = k.m_kParent)
			{
				if (k == t)
				{
					Debug.LogError("SetParent: " + t.name + " cannot become a child of its own descendant");
					return;
				}
			}
			Vector3 vPosition = t.position;
			Quaternion qRotation = t.rotation;
			Vector3 vScale = t.lossyScale;
			bool bWasActive = t.m_kGameObject.activeInHierarchy;
			if (t.m_kParent != null)
				t.m_kParent.m_ltChildren.Remove(t);
			t.m_kParent = kParent;
			if (kParent != null)
				kParent.m_ltChildren.Add(t);
			t.position = vPosition;
			t.rotation = qRotation;
			t.localScale = kParent == null ? vScale : Vector3.InverseScale(vScale, kParent.lossyScale);
			GameObject go = t.m_kGameObject;
			if (kParent != null && kParent.m_kGameObject.m_bInWorld && !go.m_bInWorld)
				EnterWorld(go);
			else
				OnActiveChanged(go, bWasActive);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			s_ltDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_bDestroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.m_bInWorld && go.activeInHierarchy)
					Deactivate(go);
				SendDestroy(go);
				if (go.transform.m_kParent != null)
					go.transform.m_kParent.m_ltChildren.Remove(go.transform);
				go.transform.m_kParent = null;
				Unregister(go);
			}
			else if (obj is Transform)
			{
				Debug.LogWarning("Destroying a Transform is not permitted; destroy its GameObject instead");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.m_bLive)
					{
						mb.m_bLive = false;
						Messages.Call(mb, "OnDisable", null, false);
					}
					if (mb.m_bAwake)
						Messages.Call(mb, "OnDestroy", null, false);
					Scheduler.Forget(mb);
					s_ltBehaviours.Remove(mb);
				}
				c.m_kGameObject.m_ltComponents.Remove(c);
				c.m_bDestroyed = true;
			}
			else
			{
				obj.m_bDestroyed = true;
			}
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				if (c is MonoBehaviour mb && mb.m_bAwake)
					Messages.Call(mb, "OnDestroy", null, false);
			}
			foreach (Transform kChild in go.transform.m_ltChildren.ToArray())
				SendDestroy(kChild.m_kGameObject);
		}

		static void Unregister(GameObject go)
		{
			go.m_bDestroyed = true;
			s_ltWorld.Remove(go);
			foreach (Component c in go.m_ltComponents)
			{
				c.m_bDestroyed = true;
				if (c is MonoBehaviour mb)
				{
					Scheduler.Forget(mb);
					s_ltBehaviours.Remove(mb);
				}
			}
			foreach (Transform kChild in go.transform.m_ltChildren.ToArray())
				Unregister(kChild.m_kGameObject);
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> lt = new List<Object>();
			foreach (GameObject go in s_ltWorld)
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					lt.Add(go);
				foreach (Component c in go.m_ltComponents)
				{
					if (type.IsInstanceOfType(c))
						lt.Add(c);
				}
			}
			return lt.ToArray();
		}

		static void StartIfNeeded(MonoBehaviour mb)
		{
			if (mb.m_bStarted)
				return;
			mb.m_bStarted = true;
			if (Messages.Call(mb, "Start", null, false) is System.Collections.IEnumerator routine)
				Scheduler.Start(mb, routine, null);
		}

		static void CallAll(string strMessage, bool bStart)
		{
			foreach (MonoBehaviour mb in s_ltBehaviours.ToArray())
			{
				if (!mb.m_bLive || mb.m_bDestroyed)
					continue;
				if (bStart)
					StartIfNeeded(mb);
				if (mb.m_bStarted && strMessage != null && mb.m_bLive)
					Messages.Call(mb, strMessage, null, false);
			}
		}

		// Sends a message with one argument to every live script (OnLevelWasLoaded, OnApplicationPause...).
		internal static void Broadcast(string strMessage, object arg)
		{
			foreach (MonoBehaviour mb in s_ltBehaviours.ToArray())
			{
				if (mb.m_bLive && !mb.m_bDestroyed)
					Messages.CallIfPresent(mb, strMessage, arg);
			}
		}

		internal static void Frame(float fDelta)
		{
			Time.Advance(fDelta);
			WWW.WaitForPending();
			CallAll(null, true);
			CallAll("FixedUpdate", false);
			CallAll("Update", true);
			Scheduler.Resume(false);
			Scheduler.RunInvokes();
			StepAnimators(Time.deltaTime);
			CallAll("LateUpdate", false);
			GUI.s_ltDrawn.Clear();
			CallAll("OnGUI", false);
			GUI.s_strPressed = null;
			Scheduler.Resume(true);
			ProcessDestroys();
			SceneLoader.ProcessPending();
		}

		// The animation update between Update and LateUpdate: each enabled Animator of an active object.
		static void StepAnimators(float fDelta)
		{
			foreach (GameObject go in s_ltWorld.ToArray())
			{
				if (go.m_bDestroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_ltComponents.ToArray())
				{
					if (c is Animator a && a.enabled && !a.m_bDestroyed)
						a.Step(fDelta);
				}
			}
		}

		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> kv in s_ltDestroy.ToArray())
			{
				if (Time.Reached(kv.Value))
				{
					s_ltDestroy.Remove(kv);
					DestroyNow(kv.Key);
				}
			}
		}

		// Destroys every root object not kept by DontDestroyOnLoad (a scene load).
		internal static void DestroyScene()
		{
			foreach (GameObject go in s_ltWorld.ToArray())
			{
				if (!go.m_bDestroyed && go.transform.m_kParent == null && !go.m_bKeepOnLoad)
					DestroyNow(go);
			}
		}

		// Forgets everything (a fresh start for the host).
		internal static void Reset()
		{
			// Newest first, so that what the first objects made goes while they are still there.
			GameObject[] aWorld = s_ltWorld.ToArray();
			System.Array.Reverse(aWorld);
			foreach (GameObject go in aWorld)
			{
				if (!go.m_bDestroyed && go.transform.m_kParent == null)
					DestroyNow(go);
			}
			s_ltDestroy.Clear();
			Scheduler.Clear();
		}
	}
}
