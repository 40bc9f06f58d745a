// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar: a value from 0 to 1, rounded to
// numberOfSteps when that is above 1; a change runs onChange. A drag on a slider moves its value by
// the drag's share of the foreground widget's width.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float fValue = Mathf.Clamp01(value);
			if (numberOfSteps > 1)
			{
				fValue = Mathf.Round(fValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			if (fValue == mValue)
			{
				return;
			}
			mValue = fValue;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
	void OnDrag(Vector2 delta)
	{
		if (foregroundWidget != null && foregroundWidget.width > 0)
		{
			value += delta.x / foregroundWidget.width;
		}
	}
}

public class UIScrollBar : UISlider
{
	public float barSize = 1f;
}
