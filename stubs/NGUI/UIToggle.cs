// Stand-in for NGUI's UIToggle: an on/off state. A change asks validator first, runs onChange,
// and switching one toggle of a group (group != 0) on switches the others of that group off. A
// click switches it, except that a group's active toggle stays on.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public delegate bool Validate(bool choice);

	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public Validate validator;
	public bool startsActive;

	[SerializeField]
	bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	public void Set(bool state)
	{
		if (validator != null && !validator(state))
		{
			return;
		}
		if (mIsActive == state)
		{
			return;
		}
		if (state && group != 0)
		{
			foreach (UIToggle other in FindObjectsOfType<UIToggle>())
			{
				if (other != this && other.group == group && other.mIsActive)
				{
					other.Set(false);
				}
			}
		}
		mIsActive = state;
		EventDelegate.Execute(onChange);
	}

	// A toggle that starts active switches itself on when it starts, through its validator.
	void Start()
	{
		if (startsActive)
		{
			mIsActive = false;
			Set(true);
		}
	}

	void OnClick()
	{
		if (enabled && !(group != 0 && mIsActive))
		{
			value = !mIsActive;
		}
	}
}
