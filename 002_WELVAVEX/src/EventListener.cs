using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide events keyed by the name of the handler method: a handler registers itself and is
/// called by TriggerEvent with its own method name (web-socket packets use the packet name).
/// </summary>
public static class EventListener
{
	public delegate void NoParameterFunc();
	public delegate void OneParameterFunc(object param);

	static Dictionary<string, List<Delegate>> dicEvents = new Dictionary<string, List<Delegate>>();

	public static void RegistEvent(NoParameterFunc func)
	{
		Regist(func);
	}

	public static void RegistEvent(OneParameterFunc func)
	{
		Regist(func);
	}

	public static void RemoveEvent(NoParameterFunc func)
	{
		Remove(func);
	}

	public static void RemoveEvent(OneParameterFunc func)
	{
		Remove(func);
	}

	public static void TriggerEvent(string strName)
	{
		TriggerEvent(strName, null);
	}

	public static void TriggerEvent(string strName, object param)
	{
		List<Delegate> ltHandlers;
		if (strName == null || !dicEvents.TryGetValue(strName, out ltHandlers))
		{
			return;
		}
		// A copy, as handlers may register or remove while running.
		foreach (Delegate kHandler in ltHandlers.ToArray())
		{
			if (kHandler is NoParameterFunc)
			{
				((NoParameterFunc)kHandler)();
			}
			else
			{
				((OneParameterFunc)kHandler)(param);
			}
		}
	}

	static void Regist(Delegate func)
	{
		List<Delegate> ltHandlers;
		if (!dicEvents.TryGetValue(func.Method.Name, out ltHandlers))
		{
			ltHandlers = new List<Delegate>();
			dicEvents.Add(func.Method.Name, ltHandlers);
		}
		if (!ltHandlers.Contains(func))
		{
			ltHandlers.Add(func);
		}
	}

	static void Remove(Delegate func)
	{
		List<Delegate> ltHandlers;
		if (dicEvents.TryGetValue(func.Method.Name, out ltHandlers))
		{
			ltHandlers.Remove(func);
		}
	}
}
