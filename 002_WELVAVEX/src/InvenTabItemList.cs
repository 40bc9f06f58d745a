/*
 * Shows the account's items in a wrap list that recycles 18 cells. Set raises the list panel above
 * its enclosing panel and rebuilds with clipping reset. An event registered in Start and removed
 * in OnDestroy rebuilds the list when items change. Each rebuild refilters the items, and
 * OnInitializeItem binds a cell to a list entry by its realIndex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InvenTabItemList : InvenTabBase
{
	public EFUIWrapContent WrapContent;
	public GameObject CommonItemSimplePrefab;
	public UILabel EmptyLabel;
	
	public List<WELVAVEX.Item> ItemInfoList = new List<WELVAVEX.Item>();
	
	#region Init
	public override void Start()
	{
		base.Start();
		
		EventListener.RegistEvent(this.UpdateAccItem);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		EventListener.RemoveEvent(this.UpdateAccItem);
	}
	
	public override void Set(object data)
	{
		base.Set(data);
		
		// Sets the scroll panel's depth one above the next panel further up so the list draws over
		// it.
		UIPanel parentPanel = WrapContent.transform.parent.GetComponent<UIPanel>();
		UIPanel accPanel = parentPanel.transform.parent.GetComponentInParent<UIPanel>();
		parentPanel.depth = accPanel.depth+1;
		
		UpdateList(true);
	}
	#endregion
	
	#region List Update
	protected override void UpdateList(bool IsResetClipping = false)
	{
		base.UpdateList(IsResetClipping);
		
		SetItemInfoList();
		
		// Cells are created only on the first rebuild; later rebuilds reuse them and only update
		// the index range.
		if (WrapContent.transform.childCount == 0){
			for (int i=0 ; i < 18 ; i++)
			{
				NGUITools.AddChild(WrapContent.gameObject, CommonItemSimplePrefab);
			}
			WrapContent.onInitializeItem = OnInitializeItem;
			WrapContent.SortBasedOnScrollMovement();
		}
		
		WrapContent.SetMinMaxIndex(ItemInfoList.Count);
		WrapContent.UpdateChildren();
		
		if (IsResetClipping)
		{
			WrapContent.SortBasedOnScrollMovement();
			WrapContent.ResetClipping();
		}
	}
	
	void SetItemInfoList()
	{
		ItemInfoList.Clear();
		
		foreach (WELVAVEX.Item accItem in Singleton<GameManager>.instance.NetdataManager.GetAccItemList())
		{
			// Entries with idx 0 are left out and do not count toward the empty label.
			if (accItem.idx != 0)
			{
				ItemInfoList.Add(accItem);
			}
		}
		
		EmptyLabel.gameObject.SetActive(ItemInfoList.Count == 0);
	}
	
	void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Cells past the end of the list are hidden.
		if (ItemInfoList.Count > realIndex)
		{
			go.SetActive(true);
			
			Common_ItemSimple itemInfo = go.GetComponent<Common_ItemSimple>();
			if (null != itemInfo)
			{
				itemInfo.SetData(ItemInfoList[Mathf.Abs(realIndex)]);
			}
		}
		else
		{
			go.SetActive(false);
		}
	}
	#endregion
	
	void UpdateAccItem()
	{
		UpdateList();
		
		WrapContent.transform.parent.GetComponent<UIScrollView>().restrictWithinPanel = true;
	}
}
