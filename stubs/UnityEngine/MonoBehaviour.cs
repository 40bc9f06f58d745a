// Stands in for the Unity engine: MonoBehaviour (scripts with messages, coroutines and Invoke) and the yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwake;
		internal bool m_bLive;
		internal bool m_bStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = Messages.Call(this, methodName, null, false) as IEnumerator;
			if (routine == null)
			{
				Debug.LogWarning("StartCoroutine: " + GetType().Name + " has no coroutine " + methodName);
				return null;
			}
			return Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Scheduler.Stop(this, methodName, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Scheduler.Stop(this, null, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				Scheduler.Stop(this, null, routine.m_kRoutine);
		}

		public void StopAllCoroutines()
		{
			Scheduler.Stop(this, null, null);
		}

		public void Invoke(string methodName, float time)
		{
			Scheduler.Invoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.Invoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Scheduler.CancelInvoke(this, methodName);
		}

		public void CancelInvoke()
		{
			Scheduler.CancelInvoke(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Scheduler.IsInvoking(this, methodName);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_fSeconds;

		public WaitForSeconds(float seconds)
		{
			m_fSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_kOwner;
		internal IEnumerator m_kRoutine;
		internal string m_strName;
		internal object m_kWait;
		internal float m_fWaitUntil;
		internal int m_iSteppedFrame = -1;
		internal bool m_bDone;
	}
}
