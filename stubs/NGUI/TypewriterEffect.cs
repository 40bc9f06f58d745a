// Stand-in for NGUI's TypewriterEffect: times the typing of its label's text (twenty characters a
// second of unscaled time, markup not counted) and runs onFinished when it is done or when
// Finish is called. The label keeps its whole text throughout.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	const float kCharsPerSecond = 20f;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mActive = true;
	bool mReset = true;
	float mLength;
	float mElapsed;

	void Update()
	{
		if (!mActive)
		{
			return;
		}
		if (mReset)
		{
			UILabel label = GetComponent<UILabel>();
			mLength = label != null ? NGUIText.StripSymbols(label.text).Length : 0;
			mElapsed = 0f;
			mReset = false;
		}
		mElapsed += RealTime.deltaTime;
		if (mElapsed * kCharsPerSecond >= mLength)
		{
			Finish();
		}
	}

	public void ResetToBeginning()
	{
		mActive = true;
		mReset = true;
	}

	public void Finish()
	{
		if (mActive)
		{
			mActive = false;
			EventDelegate.Execute(onFinished);
		}
	}
}
