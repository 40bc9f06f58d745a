using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds LayerType, so both the modulator (TimeModulator.LayerType) and its layers (LayerType)
/// name the same enum.
/// </summary>
public class ModulateDefinition
{
	public enum LayerType
	{
		Layer_Scale,
		Layer_Timer,
	}
}

/// <summary>
/// Time service owned by GameManager and updated once a frame: scale layers (a time scale of
/// their own) and timers that notify after an interval. A layer that is not affected by
/// Time.timeScale runs on real time, so timers keep counting while the game is paused or slowed.
/// Layers are found by type and name; removal is marked at once and the layer leaves the list on
/// the next Update.
/// </summary>
public class TimeModulator : ModulateDefinition
{
	private Dictionary<LayerType, List<ModulateLayer>> dicLayers = new Dictionary<LayerType, List<ModulateLayer>>();
	private float fLatestRealTime = -1f;

	public TimeModulator()
	{
		dicLayers.Add(LayerType.Layer_Scale, new List<ModulateLayer>());
		dicLayers.Add(LayerType.Layer_Timer, new List<ModulateLayer>());
	}

	/// <summary>
	/// Drops every layer and restarts the real-time clock.
	/// </summary>
	public void Reset()
	{
		Clear();
		fLatestRealTime = Time.realtimeSinceStartup;
	}

	public void Clear()
	{
		foreach (List<ModulateLayer> ltLayers in dicLayers.Values)
		{
			foreach (ModulateLayer kLayer in ltLayers.ToArray())
				kLayer.Clear();
			ltLayers.Clear();
		}
	}

	/// <summary>
	/// fLifeTime above zero removes the layer once that much of its own time has passed.
	/// </summary>
	public ModulateLayer CreateScaleLayer(string strLayerName, float fScale, float fLifeTime, bool bAffectedUnityTimeScale)
	{
		ModulateLayer kLayer = new ModulateLayer();
		kLayer.enLayerType = LayerType.Layer_Scale;
		kLayer.strLayerName = strLayerName;
		kLayer.fScale = fScale;
		kLayer.fLifeTime = fLifeTime;
		kLayer.bAffectedUnityTimeScale = bAffectedUnityTimeScale;
		dicLayers[LayerType.Layer_Scale].Add(kLayer);
		return kLayer;
	}

	public TimerLayer CreateTimer(Action<string> kNotifyFunc, string strTimerKey, float fInterval, bool bRepeat = false, bool bAffectedUnityTimeScale = false)
	{
		return CreateTimer<TimerLayer>(kNotifyFunc, strTimerKey, fInterval, bRepeat, bAffectedUnityTimeScale);
	}

	/// <summary>
	/// One timer per key: a running timer under the same key is removed first.
	/// </summary>
	public T CreateTimer<T>(Action<string> kNotifyFunc, string strTimerKey, float fInterval, bool bRepeat = false, bool bAffectedUnityTimeScale = false) where T : TimerLayer, new()
	{
		RemoveModulateLayer(LayerType.Layer_Timer, strTimerKey);
		return AddTimer<T>(kNotifyFunc, strTimerKey, fInterval, bRepeat, bAffectedUnityTimeScale);
	}

	/// <summary>
	/// Adds a timer beside any others under the same key (a group); each notifies on its own.
	/// </summary>
	public TimerLayer CreateTimerToGroup(Action<string> kNotifyFunc, string strTimerKey, float fInterval, bool bRepeat = false, bool bAffectedUnityTimeScale = false)
	{
		return AddTimer<TimerLayer>(kNotifyFunc, strTimerKey, fInterval, bRepeat, bAffectedUnityTimeScale);
	}

	private T AddTimer<T>(Action<string> kNotifyFunc, string strTimerKey, float fInterval, bool bRepeat, bool bAffectedUnityTimeScale) where T : TimerLayer, new()
	{
		T kTimer = new T();
		kTimer.enLayerType = LayerType.Layer_Timer;
		kTimer.strLayerName = strTimerKey;
		kTimer.kNotifyFunc = kNotifyFunc;
		kTimer.fInterval = fInterval;
		kTimer.fRemainIntervalTime = fInterval;
		kTimer.bRepeat = bRepeat;
		kTimer.bAffectedUnityTimeScale = bAffectedUnityTimeScale;
		dicLayers[LayerType.Layer_Timer].Add(kTimer);
		return kTimer;
	}

	/// <summary>
	/// Returns the first live layer with that name, or null.
	/// </summary>
	public ModulateLayer GetModulateLayer(LayerType enLayerType, string strLayerName)
	{
		return dicLayers[enLayerType].Find(x => x.strLayerName == strLayerName && !x.bTryToRemove && !x.bRequestRemove);
	}

	public ModulateLayer[] GetModulateLayersToArray(LayerType enLayerType)
	{
		return dicLayers[enLayerType].ToArray();
	}

	/// <summary>
	/// Clears every layer with that name; the list drops them on the next Update.
	/// </summary>
	public void RemoveModulateLayer(LayerType enLayerType, string strLayerName)
	{
		foreach (ModulateLayer kLayer in dicLayers[enLayerType])
		{
			if (kLayer.strLayerName == strLayerName && !kLayer.bTryToRemove)
				kLayer.Clear();
		}
	}

	public void RemoveTimer(string strTimerKey)
	{
		RemoveModulateLayer(LayerType.Layer_Timer, strTimerKey);
	}

	public void Update()
	{
		float fNow = Time.realtimeSinceStartup;
		float fRealDelta = fLatestRealTime < 0f ? 0f : Mathf.Max(0f, fNow - fLatestRealTime);
		fLatestRealTime = fNow;

		foreach (List<ModulateLayer> ltLayers in dicLayers.Values)
		{
			// Copied, since a notify may create or remove layers.
			foreach (ModulateLayer kLayer in ltLayers.ToArray())
			{
				if (kLayer.bTryToRemove)
					continue;
				if (kLayer.bRequestRemove)
				{
					kLayer.Clear();
					continue;
				}
				kLayer.Update(kLayer.bAffectedUnityTimeScale ? Time.deltaTime : fRealDelta);
				if (kLayer.bRequestRemove && !kLayer.bTryToRemove)
					kLayer.Clear();
			}
			ltLayers.RemoveAll(x => x.bTryToRemove);
		}
	}
}

/// <summary>
/// A named clock with its own scale; fDeltaTime is this frame's scaled step.
/// </summary>
public class ModulateLayer : ModulateDefinition
{
	public LayerType enLayerType = LayerType.Layer_Scale;
	public string strLayerName = string.Empty;
	public float fScale = 1f;
	public float fDeltaTime;
	public float fElapseTime;
	public float fLifeTime;
	public bool bAffectedUnityTimeScale;
	// Set by Clear: the layer is finished and is skipped from then on.
	public bool bTryToRemove;
	// Set by the layer itself (or Remove) to have the modulator clear it on its next Update.
	public bool bRequestRemove;

	public virtual void Update(float fTickTime)
	{
		fDeltaTime = fTickTime * fScale;
		fElapseTime += fDeltaTime;
		if (fLifeTime > 0f && fElapseTime >= fLifeTime)
			bRequestRemove = true;
	}

	public void Remove()
	{
		bRequestRemove = true;
	}

	public virtual void Clear()
	{
		bTryToRemove = true;
	}
}

/// <summary>
/// Calls kNotifyFunc with its key each time fInterval has passed; a timer that does not repeat
/// asks for removal after its notify.
/// </summary>
public class TimerLayer : ModulateLayer
{
	public enum FormatType
	{
		Format_HourMinuteSec,
		Format_HourMinute,
		Format_MinuteSec,
	}

	public Action<string> kNotifyFunc;
	public float fInterval;
	public float fAccumIntervalTime;
	// Time left until the next notify.
	public float fRemainIntervalTime;
	public bool bRepeat;
	public int iNotifyCount;

	public TimerLayer()
	{
		enLayerType = LayerType.Layer_Timer;
	}

	public override void Update(float fTickTime)
	{
		base.Update(fTickTime);
		fAccumIntervalTime += fDeltaTime;
		fRemainIntervalTime = Mathf.Max(0f, fInterval - fAccumIntervalTime);
		if (fAccumIntervalTime < fInterval)
			return;

		// One notify per update; a repeating timer carries the overshoot into its next interval.
		if (bRepeat)
		{
			fAccumIntervalTime = fInterval > 0f ? (fAccumIntervalTime - fInterval) % fInterval : 0f;
			fRemainIntervalTime = fInterval - fAccumIntervalTime;
		}
		else
		{
			fAccumIntervalTime = fInterval;
			fRemainIntervalTime = 0f;
			bRequestRemove = true;
		}
		++iNotifyCount;
		if (kNotifyFunc != null)
			kNotifyFunc(strLayerName);
	}

	public override void Clear()
	{
		kNotifyFunc = null;
		base.Clear();
	}

	public string BuildTimeFormatFromRemainSec(FormatType enFormatType, string strPrefix, string strPostfix)
	{
		return BuildTimeFormatFromSeconds(enFormatType, fRemainIntervalTime, strPrefix, strPostfix);
	}

	/// <summary>
	/// Whole seconds, counted down: 3725.6 s gives "01:02:05" (hours are not capped at 24).
	/// </summary>
	public static string BuildTimeFormatFromSeconds(FormatType enFormatType, float fSeconds, string strPrefix, string strPostfix)
	{
		long lSeconds = (long)Mathf.Max(0f, fSeconds);
		long lHour = lSeconds / 3600;
		long lMinute = lSeconds % 3600 / 60;
		long lSecond = lSeconds % 60;

		string strTime;
		switch (enFormatType)
		{
			case FormatType.Format_HourMinute:
				strTime = string.Format("{0:00}:{1:00}", lHour, lMinute);
				break;
			case FormatType.Format_MinuteSec:
				strTime = string.Format("{0:00}:{1:00}", lSeconds / 60, lSecond);
				break;
			default:
				strTime = string.Format("{0:00}:{1:00}:{2:00}", lHour, lMinute, lSecond);
				break;
		}
		return strPrefix + strTime + strPostfix;
	}
}
