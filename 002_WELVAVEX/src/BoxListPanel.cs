/*
 * Lists the distinct boxes of one shop category. Init takes the category from the relay value and
 * colors and titles the header for gold, diamond or VIP categories. It then builds a list of box
 * rows without repeats and hands it to a recycling wrap content. The wrap content holds a fixed
 * pool of item objects and calls OnInitializeItem to fill or hide each one as it scrolls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ASMetaLibrary;
using EF.Sound;

public class BoxListPanel : BasePanel
{
	public UISprite titleBgSprite;
	public UILabel titleLabel;
	public UIScrollView scrollView;
	public EFUIWrapContent wrapContent;
	public GameObject commonItemObj;

	private int categoryType;
	private List<RowDataContainer.ShopBox.DataSegment> boxList = new List<RowDataContainer.ShopBox.DataSegment>();

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
        base.Init(panel, data);

		categoryType = (int)data.relayValue;

		SetTitle();
		SetScrollView();
	}

    public override void OnEscape()
    {
        this.CloseClick();
    }

	void SetTitle()
	{		
		if(categoryType == (int)SHOP_CATEGORY.SHOP_CATEGORY_GOLDBOX || categoryType == (int)SHOP_CATEGORY.SHOP_CATEGORY_COIN)
		{
			// Color components are 0–1 floats, so 229/255 gives about 0.898.
			titleLabel.color = Variable.GetColor(229.0f / 255.0f, 254.0f / 255.0f, 62.0f / 255.0f);
			titleBgSprite.color = Variable.GetColor(94.0f / 255.0f, 98.0f / 255.0f, 29.0f / 255.0f);
			titleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_11", false), "GOLD BOX ");
		}
		else if(categoryType == (int)SHOP_CATEGORY.SHOP_CATEGORY_DIAMONDBOX || categoryType == (int)SHOP_CATEGORY.SHOP_CATEGORY_DIAMONDBOX2)
		{
			titleLabel.color = Variable.GetColor(62.0f / 255.0f, 254.0f / 255.0f, 234.0f / 255.0f);
			titleBgSprite.color = Variable.GetColor(29.0f / 255.0f, 92.0f / 255.0f, 98.0f / 255.0f);
			titleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_11", false), "DIAMOND BOX ");
		}
		else if(categoryType == (int)SHOP_CATEGORY.SHOP_CATEGORY_VIPBOX)
		{
			titleLabel.color = Variable.GetColor(195.0f / 255.0f, 124.0f / 255.0f, 1.0f);
			titleBgSprite.color = Variable.GetColor(82.0f / 255.0f, 36.0f / 255.0f, 135.0f / 255.0f);
			titleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_11", false), "V.I.P BOX ");
		}

	}

	void SetScrollView()
	{		
		// Both the list and the old children are cleared, so a rebuild does not add to an earlier
		// one.
		boxList.Clear();
		
		Util.RemoveAllChild(this.wrapContent.gameObject, false);

		RowDataContainer.ShopBox.DataSegment[] boxData = TableManager.GetShopBoxByCategoryType(categoryType);
		for(int i=0; i<boxData.Length; i++)
		{
			// The first occurrence wins. Rows (3,100), (3,100), (0,5), (3,200) leave (3,100) and
			// (3,200), because a repeated Type/Value pair and any Type 0 are reported as already
			// present.
			if(IsInBoxList(boxList,boxData[i].Type,boxData[i].Value) == false)
			{
				boxList.Add(boxData[i]);
			}
		}

		// Fourteen pooled objects are created whatever the list length, and OnInitializeItem hides
		// the ones not needed.
		for(int i=0; i<14; i++)
		{
			NGUITools.AddChild(this.wrapContent.gameObject,this.commonItemObj);
		}

		scrollView.ResetPosition();
		
		wrapContent.SortBasedOnScrollMovement();
		wrapContent.onInitializeItem = OnInitializeItem;
		wrapContent.SetMinMaxIndex(boxList.Count);
		wrapContent.ResetClipping();
		
		scrollView.SetDragAmount ( 0, 0, false );
	}

	bool IsInBoxList(List<RowDataContainer.ShopBox.DataSegment> boxList, int Type, long itemVal)
	{
		// Type 0 counts as already listed, so such rows are never added.
		if(Type == 0)
		{
			return true;	
		}

		for(int i=0; i<boxList.Count; i++)
        {
            if(boxList[i].Type == Type && boxList[i].Value == itemVal)
            {
                return true;
            }
        }

		return false;
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// An index at or beyond the end of the list gets its object hidden.
		if(boxList.Count > realIndex)
		{
			go.SetActive(true);

			RowDataContainer.ShopBox.DataSegment segment = boxList[Mathf.Abs(realIndex)];

			go.GetComponent<Common_Item>().SetBoxListCurrency(segment.Type, 0, (int)segment.Value);
		}
		else
		{
			go.SetActive(false);
		}
	}
}
