/*
 * Keeps one focused tab among the UITabbase items in UIGroup, calling FocusOn on it and FocusOff
 * on every other. Start picks the first item when bInitFocus is set and nothing was preassigned;
 * SetFocus switches focus and reports whether it changed; LoseFocus clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITabGroup : MonoBehaviour
{
	public List< UITabbase > UIGroup;
	public UITabbase FocusedItem;
	public bool bInitFocus = true;
	public int FocusIndex = -1;
	// Use this for initialization
	void Start ()
	{
	    if (bInitFocus)
	    {
	        if (FocusedItem == null)
	        {
	            InitFocus();
	        }
            else
            {
                bInitFocus = false;
            }
	    }
		
	}
	
	// GameObject 建立後，會執行Awake or Start 一次
	public void InitFocus()
	{
		if(UIGroup.Count>0)
		{
			if(FocusedItem ==null)
			{
				FocusedItem = UIGroup[0];
				FocusIndex = 0;   
			}
			UpdateFocus();
		}
	}

	public void UpdateFocus()
	{
		if(FocusedItem!=null)
		{
			foreach(UITabbase uitab in UIGroup)
			{
				if (uitab == FocusedItem)
				{
					uitab.FocusOn();
				}
				else
				{
					uitab.FocusOff();
				}
			}
		}
	}
	
	//執行tab的focus功能，如果這次的tab跟焦點的tab一樣，回傳false，不執行功能；如果不一樣，回傳true，執行功能
	public bool SetFocus(UITabbase NewFocus)
	{
		if(NewFocus == FocusedItem)
		{
			return false;
		}
		else
		{	
			// A tab not in UIGroup leaves FocusedItem unchanged, yet the method still refreshes
			// and returns true.
			for(int i =0 ; i< UIGroup.Count;i++)
			{
				if(UIGroup[i]==NewFocus)
				{
					FocusedItem = NewFocus;
					FocusIndex = i;
					break;
				}
			}
			UpdateFocus();
			return true;//new focus
		}
		
	}
	
	public void LoseFocus()
	{
		FocusIndex = -1;
		FocusedItem = null;
		foreach(UITabbase uitab in UIGroup)
		{
			uitab.FocusOff();
		}
	} 
}
