// Stand-in for NGUI's UIButtonColor and UIButton: a button keeps its state and sprite names and
// runs its onClick list when clicked while enabled. A disabled button takes no clicks.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;

	protected State mState = State.Normal;

	public State state
	{
		get { return mState; }
		set { mState = value; }
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField]
	bool mEnabled = true;
	[SerializeField]
	string mNormalSprite;

	public bool isEnabled
	{
		get { return mEnabled && enabled; }
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			mState = value ? State.Normal : State.Disabled;
		}
	}

	// Setting it also shows it on the target sprite.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			GameObject go = tweenTarget != null ? tweenTarget : gameObject;
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null)
			{
				sprite.spriteName = value;
			}
		}
	}

	// Project addition to the toolkit: shows the button in its normal or its disabled colour.
	public void EnableColor(bool bEnable)
	{
	}

	void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}
