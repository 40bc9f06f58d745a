// Stand-in for NGUI's UITweener: the base of the Tween* components. A tween moves its factor
// from 0 to 1 (or back) over its duration after its delay, in unscaled time, applying the value
// each frame; a Once tween that reaches its end disables itself, runs onFinished and sends
// callWhenFinished to eventReceiver. Every method eases linearly.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor;
	int mDirection = 1;
	bool mStarted;
	float mDelayLeft;

	public float tweenFactor
	{
		get { return mFactor; }
		set { Sample(Mathf.Clamp01(value), false); }
	}

	void Update()
	{
		float fDelta = RealTime.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= fDelta;
			if (mDelayLeft > 0f)
			{
				return;
			}
			fDelta = -mDelayLeft;
			mDelayLeft = 0f;
		}
		float fFactor = mFactor + (duration > 0f ? fDelta / duration : 1f) * mDirection;
		bool bFinished = false;
		if (style == Style.Once)
		{
			bFinished = mDirection > 0 ? fFactor >= 1f : fFactor <= 0f;
		}
		else if (style == Style.Loop)
		{
			fFactor -= (float)System.Math.Floor(fFactor);
		}
		else if (fFactor > 1f || fFactor < 0f)
		{
			fFactor = fFactor > 1f ? 2f - fFactor : -fFactor;
			mDirection = -mDirection;
		}
		Sample(Mathf.Clamp01(fFactor), bFinished);
		if (bFinished)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Sample(float factor, bool isFinished)
	{
		mFactor = factor;
		OnUpdate(factor, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		mStarted = false;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	// Plays forward from the start, or back from any later point.
	internal void Toggle()
	{
		Play(mFactor <= 0f);
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		Sample(mDirection < 0 ? 1f : 0f, false);
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, new EventDelegate(del));
	}

	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		onFinished.Add(new EventDelegate(del));
	}

	// Gets or adds the tween of type T on go and starts it from its current value, once, forward.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.style = Style.Once;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1;
		comp.mStarted = false;
		comp.enabled = true;
		return comp;
	}
}
