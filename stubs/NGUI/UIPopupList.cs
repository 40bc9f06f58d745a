// Stand-in for NGUI's UIPopupList: a list of items with one selected value. Setting another
// value runs onChange, then onSelectionChange with the value. A tap opens the list, and Choose
// then picks one of its items, as a tap on the item does, and closes it.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public delegate void LegacyEvent(string val);

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public LegacyEvent onSelectionChange;
	// A Font in the engine; the engine stand-in has no Font type, and the game only copies it.
	public Object trueTypeFont;
	// Project addition to the toolkit: when set, Start selects the first item if none is.
	public bool isUseStart = true;

	[SerializeField]
	string mSelectedItem;
	bool mOpen;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value)
			{
				return;
			}
			mSelectedItem = value;
			EventDelegate.Execute(onChange);
			if (onSelectionChange != null)
			{
				onSelectionChange(mSelectedItem);
			}
		}
	}

	public void AddItem(string text)
	{
		items.Add(text);
	}

	public void Clear()
	{
		items.Clear();
	}

	// The item of the open list whose text is item; false when the list is not open or has no such item.
	public bool Choose(string item)
	{
		if (!mOpen || !items.Contains(item))
		{
			return false;
		}
		mOpen = false;
		value = item;
		return true;
	}

	void OnClick()
	{
		mOpen = enabled && items.Count > 0;
	}

	void Start()
	{
		if (isUseStart && string.IsNullOrEmpty(mSelectedItem) && items.Count > 0)
		{
			value = items[0];
		}
	}
}
