/*
 * Drives one bingo board cell. Set stores the cell data and resets its visuals: depth, effect,
 * mark fade and transparency. It shows the bingo group for enabled cells, tints item rewards by
 * subtype and fills the icon and count. It then wires the icon click to SelectItem, which opens an
 * item or soulstone tooltip from the stored data. DepthPull raises or lowers the non-Mark widgets'
 * depths by 100.
 */
using System;
using UnityEngine;
using WELVAVEX;

public class BingoItem : BaseUIObject
{
	public GameObject bingoGroup; // 빙고체크시 활성화
	public UISprite background;
	public UISprite meterialIconSprite;
	public UISprite icon;
	public UILabel label;
	public UISprite mark;
	public GameObject bingoEff;

	/// <summary>
	/// This is written by Set and read by SelectItem, so Set must run before the icon can be
	/// clicked.
	/// </summary>
	EFBingoInfo.Item item;

	public void Set(EFBingoInfo.Item item)
	{
		this.item = item;
		// Resets the depths so a reused cell does not keep a raised depth from an earlier
		// DepthPull(true).
		DepthPull(false);
		bingoEff.SetActive(false);
		meterialIconSprite.gameObject.SetActive(false);
		// Leftover TweenAlpha components are removed before the mark is made fully transparent, so
		// an old fade cannot bring it back.
		Util.RemoveComponentsImmediate(mark.gameObject, typeof(TweenAlpha));
		mark.color = Variable.GetColor(1f, 1f, 1f, 0f);
		bingoGroup.SetActive(item.enable == 1);
		if(item.type == (int)REWARD_TYPE.ITEM)
		{
			background.gameObject.SetActive(true);
			RowDataContainer.ItemList.DataSegment itemList = TableManager.GetItemListByItemID(item.value);
			RowDataContainer.LDColor.DataSegment ldColor = TableManager.GetLDColorByID(itemList.ItemSubType);
			background.color = Util.GetLDColor(ldColor);
			// The material icon shows only for item entries flagged as a piece.
			meterialIconSprite.gameObject.SetActive(itemList.Piece == true);
		}
		else
		{
			background.gameObject.SetActive(false);
		}
		GameManager.instance.UIManager.SetIcon(icon, Util.GetCurrencyIconSpriteName(item.type, (int)item.value, ICON_SPRITE_SIZE.MEDIUM_SPRITE));
		label.text = "x" + item.count;

		UIEventListener.Get(icon.gameObject).onClick = SelectItem;
	}

	public void DepthPull(bool pull)
	{
		// The 100 threshold makes repeated calls harmless: depth 5 becomes 105, stays 105 on a
		// second pull and returns to 5 when unpulled; widgets named "Mark" keep their depth.
		if(pull)
		{
			foreach(UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				if(w.gameObject.name.Equals("Mark"))
					continue;
				if(w.depth < 100)
					w.depth += 100;
			}
		}
		else
		{
			foreach(UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				if(w.gameObject.name.Equals("Mark"))
					continue;
				if(w.depth >= 100)
					w.depth -= 100;
			}
		}
	}

	public void SelectItem(GameObject go)
	{
		if(item.type == (int)REWARD_TYPE.ITEM)
		{
			// The tooltip receives the reward type, the account's owned count of this item and the
			// item ID.
			GameManager.instance.UIManager.ShowPanel(UI_PANEL.ITEM_TOOLTIP_PANEL,
			                                         new BaseUIRelayData(UI_PANEL.ITEM_TOOLTIP_PANEL, new object[3]{
				(int)item.type, GameManager.instance.NetdataManager.GetAccItemCountByItemID(item.value), (int)item.value
			}));
		}
		else if(item.type == (int)REWARD_TYPE.SOULSTONE)
		{
			// The soulstone tooltip gets a fixed count of 1 in place of an owned count.
			GameManager.instance.UIManager.ShowPanel(UI_PANEL.SOULSTONE_TOOLTIP_PANEL,
			                                         new BaseUIRelayData(UI_PANEL.SOULSTONE_TOOLTIP_PANEL, new object[3]
			{
				(int)item.type, 1, (int)item.value
			}));
		}
	}
}
