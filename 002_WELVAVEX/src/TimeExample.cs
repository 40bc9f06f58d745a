/*
 * Creates a TimeModulator with three scale layers and three timers, then each frame writes every
 * layer's fields into UI Text objects and advances the modulator. Layers of each type are matched
 * by position to the roots in ltScaleLayerRoots and ltTimerLayerRoots. Every timer reports to
 * TimerNotifyFunction, which logs its key.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class TimeExample : MonoBehaviour 
{
	/// <summary>
	/// Replaced with a new instance in Awake, so any inspector value is discarded.
	/// </summary>
	public TimeModulator kTimeModulator		= null;
	public bool bApplyUnityTimeScale		= false;
	
	public List<GameObject> ltScaleLayerRoots = new List<GameObject>();
	public List<GameObject> ltTimerLayerRoots = new List<GameObject>();

	void Awake()
	{
		kTimeModulator = new TimeModulator();
		if(null != kTimeModulator)
		{
			kTimeModulator.CreateScaleLayer("ScaleSample_A", 1f, 0.0f, false);
			kTimeModulator.CreateScaleLayer("ScaleSample_B", 2f, 0.0f, false);
			kTimeModulator.CreateScaleLayer("ScaleSample_C", 2f, 10.0f, false);
			
			// All three timers share one callback, so the logged key is what tells them apart.
			kTimeModulator.CreateTimer(TimerNotifyFunction, "TimerSample_A", 1f, true, false);
			kTimeModulator.CreateTimer(TimerNotifyFunction, "TimerSample_B", 3f, true, false);
			kTimeModulator.CreateTimer(TimerNotifyFunction, "TimerSample_C", 5f, true, true);

		}
	}
	
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
		// ScaleLayer를 표시
		ModulateLayer[] kScaleLayerToArray = kTimeModulator.GetModulateLayersToArray(TimeModulator.LayerType.Layer_Scale);
		// Root i shows layer i, so each root list needs at least as many entries as layers of its
		// type, here three.
		for(int i=0; i<kScaleLayerToArray.Length; ++i)
		{
			SetLayerDescriptions(ltScaleLayerRoots[i], kScaleLayerToArray[i]);
		}

		// TimerLayer를 표시
		ModulateLayer[] kTimerLayerToArray = kTimeModulator.GetModulateLayersToArray(TimeModulator.LayerType.Layer_Timer);
		for(int i=0; i<kTimerLayerToArray.Length; ++i)
		{
			SetLayerDescriptions(ltTimerLayerRoots[i], kTimerLayerToArray[i]);
		}

		// Runs after the display, so the text shows values from before this frame's update.
		kTimeModulator.Update();
	}

	/// <summary>
	/// Looks up children by fixed names under the root, and each must exist and carry a Text. Timer
	/// layers also fill interval, repeat, notify count, accumulated time and remaining time.
	/// </summary>
	public void SetLayerDescriptions(GameObject kLayerTextRoot, ModulateLayer kModulateLayer)
	{
		SetTextName(kLayerTextRoot.transform.FindChild("Name").GetComponent<Text>(), kModulateLayer.strLayerName);
		SetTextName(kLayerTextRoot.transform.FindChild("Type").GetComponent<Text>(), kModulateLayer.enLayerType);
		SetTextName(kLayerTextRoot.transform.FindChild("Scale").GetComponent<Text>(), kModulateLayer.fScale);
		SetTextName(kLayerTextRoot.transform.FindChild("ElapseTime").GetComponent<Text>(), kModulateLayer.fElapseTime);
		SetTextName(kLayerTextRoot.transform.FindChild("DeltaTime").GetComponent<Text>(), kModulateLayer.fDeltaTime);
		SetTextName(kLayerTextRoot.transform.FindChild("AffectionScale").GetComponent<Text>(), kModulateLayer.bAffectedUnityTimeScale);
		SetTextName(kLayerTextRoot.transform.FindChild("TryRemove").GetComponent<Text>(), kModulateLayer.bTryToRemove);

		switch(kModulateLayer.enLayerType)
		{
			case TimeModulator.LayerType.Layer_Scale:
				break;
			case TimeModulator.LayerType.Layer_Timer:
				TimerLayer kTimerLayer = kModulateLayer as TimerLayer;
				if (kTimerLayer != null)
				{
					SetTextName(kLayerTextRoot.transform.FindChild("Interval").GetComponent<Text>(), kTimerLayer.fInterval);
					SetTextName(kLayerTextRoot.transform.FindChild("Repeat").GetComponent<Text>(), kTimerLayer.bRepeat);
					SetTextName(kLayerTextRoot.transform.FindChild("NotifyCount").GetComponent<Text>(), kTimerLayer.iNotifyCount);
					SetTextName(kLayerTextRoot.transform.FindChild("AccumDeltaTime").GetComponent<Text>(), kTimerLayer.fAccumIntervalTime);
					SetTextName(kLayerTextRoot.transform.FindChild("RemainTime").GetComponent<Text>(), kTimerLayer.BuildTimeFormatFromRemainSec(TimerLayer.FormatType.Format_HourMinute, string.Empty, string.Empty));
				}
				break;
		}
	}

	/// <summary>
	/// Prefixes the value with the Text object's own name, so a child named Scale holding 2 reads
	/// "Scale: 2".
	/// </summary>
	public void SetTextName(Text kDescText, object kValue)
	{
		kDescText.text = kDescText.name + ": " + kValue.ToString();
	}

	private void TimerNotifyFunction(string strTimerKey)
	{
		Debug.LogWarning("TimerNotifyFunction - Key: " + strTimerKey);
	}
}
