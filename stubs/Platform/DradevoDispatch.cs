// Stands in for the platform SDK: its native side answers every request on a later frame. The
// answers are queued here and delivered by a hidden runner object, as the SDK's callbacks would
// arrive. The game's callbacks are its own delegate types, so they are called through
// DynamicInvoke.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Welmeza
{
	internal static class DradevoDispatch
	{
		static DradevoDispatchRunner kRunner;

		// Runs kAction on the next frame.
		public static void Post(Action kAction)
		{
			if (kRunner == null)
			{
				GameObject kObject = new GameObject("DradevoDispatchRunner");
				kObject.hideFlags = HideFlags.HideInHierarchy;
				UnityEngine.Object.DontDestroyOnLoad(kObject);
				kRunner = kObject.AddComponent<DradevoDispatchRunner>();
			}
			kRunner.StartCoroutine(Deliver(kAction));
		}

		// Calls kCallback with arArgs on the next frame; a null callback is dropped, as the SDK does.
		public static void Post(Delegate kCallback, params object[] arArgs)
		{
			Post(() => Call(kCallback, arArgs));
		}

		// The type of the callback's parameter at iIndex.
		public static Type ParameterType(Delegate kCallback, int iIndex)
		{
			return kCallback.GetType().GetMethod("Invoke").GetParameters()[iIndex].ParameterType;
		}

		// A value of the callback's enum parameter at iIndex, by member name (the enum is the game's).
		public static object EnumValue(Delegate kCallback, int iIndex, string strName)
		{
			if (kCallback == null)
			{
				return null;
			}
			return Enum.Parse(ParameterType(kCallback, iIndex), strName);
		}

		static IEnumerator Deliver(Action kAction)
		{
			yield return null;
			kAction();
		}

		// Calls kCallback with arArgs now; a null callback is dropped.
		public static void Call(Delegate kCallback, params object[] arArgs)
		{
			if (kCallback == null)
			{
				return;
			}
			try
			{
				kCallback.DynamicInvoke(arArgs);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	internal class DradevoDispatchRunner : MonoBehaviour
	{
	}
}
