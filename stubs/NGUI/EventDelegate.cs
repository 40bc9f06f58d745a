// Stand-in for NGUI's EventDelegate: a callback kept in the toolkit's event lists, either a
// delegate or a method named by string on a MonoBehaviour, called with its bound parameters. A
// copied object keeps the ones bound by name, as the engine copies serialized fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public Parameter()
		{
		}

		public Parameter(UnityEngine.Object obj, string field)
		{
			this.obj = obj;
			this.field = field;
		}

		// The bound object, or the named field or property of it.
		internal object Value
		{
			get
			{
				if (obj == null || string.IsNullOrEmpty(this.field))
				{
					return obj;
				}
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo fi = obj.GetType().GetField(this.field, flags);
				if (fi != null)
				{
					return fi.GetValue(obj);
				}
				PropertyInfo pi = obj.GetType().GetProperty(this.field, flags);
				return pi != null ? pi.GetValue(obj, null) : null;
			}
		}
	}

	public bool oneShot;

	Callback mCallback;
	[SerializeField]
	MonoBehaviour mTarget;
	[SerializeField]
	string mMethodName;
	[SerializeField]
	Parameter[] mParameters;
	MethodInfo mMethod;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public Parameter[] parameters
	{
		get { return mParameters; }
	}

	// Binds to the method of that name on target; parameters gets one slot per argument.
	public void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
		mMethod = null;
		int iCount = Method != null ? mMethod.GetParameters().Length : 0;
		mParameters = new Parameter[iCount];
		for (int i = 0; i < iCount; i++)
		{
			mParameters[i] = new Parameter();
		}
	}

	MethodInfo Method
	{
		get
		{
			for (Type t = mMethod == null && mTarget != null ? mTarget.GetType() : null; t != null && mMethod == null; t = t.BaseType)
			{
				mMethod = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			}
			return mMethod;
		}
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || Method == null)
		{
			return false;
		}
		ParameterInfo[] infos = mMethod.GetParameters();
		object[] args = new object[infos.Length];
		for (int i = 0; i < infos.Length; i++)
		{
			// A parameter the delegate does not bind gets a blank one, as NGUI gives it.
			object value = mParameters != null && i < mParameters.Length && mParameters[i] != null ? mParameters[i].Value : null;
			if (value is Component && infos[i].ParameterType == typeof(GameObject))
			{
				value = ((Component)value).gameObject;
			}
			args[i] = value;
		}
		try
		{
			mMethod.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	// Replaces the list's contents with one delegate.
	internal static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}

	// Calls every delegate of the list; one-shot ones are removed after their call. The list may
	// be changed by the handlers while this runs.
	internal static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				continue;
			}
			del.Execute();
			if (i < list.Count && list[i] == del && del.oneShot)
			{
				list.RemoveAt(i);
				i--;
			}
		}
	}
}
