// Stands in for the Unity engine: runs coroutines and Invoke calls frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Scheduler
	{
		class InvokeEntry
		{
			internal MonoBehaviour kOwner;
			internal string strName;
			internal float fTime;
			internal float fRepeat;
		}

		static readonly List<Coroutine> s_ltCoroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_ltInvokes = new List<InvokeEntry>();

		// Runs the routine to its first yield at once; a coroutine cannot start on an inactive object.
		internal static Coroutine Start(MonoBehaviour kOwner, IEnumerator routine, string strName)
		{
			GameObject go = kOwner.gameObject;
			if (kOwner.m_bDestroyed || !go.m_bInWorld || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + go.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_kOwner = kOwner, m_kRoutine = routine, m_strName = strName };
			s_ltCoroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.m_iSteppedFrame = Time.frameCount;
			bool bMore;
			try
			{
				bMore = c.m_kRoutine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				bMore = false;
			}
			if (!bMore || c.m_bDone)
			{
				Finish(c);
				foreach (Coroutine kWaiting in s_ltCoroutines.ToArray())
				{
					if (kWaiting.m_kWait == c && !kWaiting.m_bDone)
						Step(kWaiting);
				}
				return;
			}
			object kYield = c.m_kRoutine.Current;
			c.m_kWait = kYield;
			if (kYield is WaitForSeconds kSeconds)
				c.m_fWaitUntil = Time.time + kSeconds.m_fSeconds;
			else if (kYield is IEnumerator kNested)
				c.m_kWait = Start(c.m_kOwner, kNested, null);
		}

		static void Finish(Coroutine c)
		{
			c.m_bDone = true;
			s_ltCoroutines.Remove(c);
		}

		static bool IsReady(Coroutine c, bool bEndOfFrame)
		{
			if (c.m_kWait is WaitForEndOfFrame)
				return bEndOfFrame;
			if (bEndOfFrame || c.m_iSteppedFrame == Time.frameCount)
				return false;
			switch (c.m_kWait)
			{
				case WaitForSeconds _:
					return Time.Reached(c.m_fWaitUntil);
				case WWW www:
					return www.isDone;
				case AsyncOperation op:
					return op.isDone;
				case Coroutine kNested:
					return kNested.m_bDone;
				default:
					return true;
			}
		}

		// Resumes the coroutines whose wait is over: after Update, or at the end of the frame for WaitForEndOfFrame.
		internal static void Resume(bool bEndOfFrame)
		{
			foreach (Coroutine c in s_ltCoroutines.ToArray())
			{
				if (!c.m_bDone && IsReady(c, bEndOfFrame))
					Step(c);
			}
		}

		// Stops the owner's coroutines started by that name, or running that routine, or all of them.
		internal static void Stop(MonoBehaviour kOwner, string strName, IEnumerator routine)
		{
			foreach (Coroutine c in s_ltCoroutines.ToArray())
			{
				if (!ReferenceEquals(c.m_kOwner, kOwner))
					continue;
				if ((strName == null && routine == null) || (strName != null && c.m_strName == strName) || (routine != null && c.m_kRoutine == routine))
					Finish(c);
			}
		}

		internal static void Forget(MonoBehaviour kOwner)
		{
			Stop(kOwner, null, null);
			s_ltInvokes.RemoveAll(e => ReferenceEquals(e.kOwner, kOwner));
		}

		internal static void Invoke(MonoBehaviour kOwner, string strName, float fDelay, float fRepeat)
		{
			s_ltInvokes.Add(new InvokeEntry { kOwner = kOwner, strName = strName, fTime = Time.time + fDelay, fRepeat = fRepeat });
		}

		internal static void CancelInvoke(MonoBehaviour kOwner, string strName)
		{
			s_ltInvokes.RemoveAll(e => ReferenceEquals(e.kOwner, kOwner) && (strName == null || e.strName == strName));
		}

		internal static bool IsInvoking(MonoBehaviour kOwner, string strName)
		{
			return s_ltInvokes.Exists(e => ReferenceEquals(e.kOwner, kOwner) && e.strName == strName);
		}

		internal static void RunInvokes()
		{
			foreach (InvokeEntry e in s_ltInvokes.ToArray())
			{
				if (!Time.Reached(e.fTime) || !s_ltInvokes.Contains(e))
					continue;
				if (e.fRepeat > 0f)
					e.fTime += e.fRepeat;
				else
					s_ltInvokes.Remove(e);
				Messages.Call(e.kOwner, e.strName, null, false);
			}
		}

		internal static void Clear()
		{
			s_ltCoroutines.Clear();
			s_ltInvokes.Clear();
		}
	}
}
