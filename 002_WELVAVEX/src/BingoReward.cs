/*
 * Draws one of the bingo event's reward-line slots from a server item and opens a tooltip when its
 * icon is tapped. Set first clears any effect, mark pulse and raised depth left by an earlier
 * bingo display, then draws the cleared state, icon and count. DepthPull shifts the slot's widgets
 * by 100 so its effects show above neighbouring slots.
 */
using UnityEngine;

public class BingoReward : BaseUIObject 
{
	public GameObject bingoGroup;
	public UISprite background;
	public UISprite meterialIconSprite;
	public UISprite icon;
	public UILabel label;
	public UISprite mark;
	public GameObject bingoEff;

	private WELVAVEX.EFBingoInfo.Item item;
	
	public void Set(WELVAVEX.EFBingoInfo.Item item)
	{
		this.item = item;

		DepthPull(false);

		bingoEff.SetActive(false);
		meterialIconSprite.gameObject.SetActive(false);
		Util.RemoveComponentsImmediate(mark.gameObject, typeof(TweenAlpha));
		mark.color = Variable.GetColor(1, 1, 1, 0);
			
		// The cleared group is shown only when the line's enable flag is 1.
		bingoGroup.SetActive(item.enable == 1);
		if (item.type == WELVAVEX.EFBingoInfo.Item.REWARD_TYPE_MATERIAL)
		{
			background.gameObject.SetActive(true);
			// Materials get a background tinted by the color of their item sub type, and
			// meterialIconSprite appears only when the item row's Piece flag is set.
			RowDataContainer.ItemList.DataSegment itemList = TableManager.GetItemListByItemID(item.value);
			RowDataContainer.LDColor.DataSegment ldColor = TableManager.GetLDColorByID(itemList.ItemSubType);
			background.color = Util.GetLDColor(ldColor);
			meterialIconSprite.gameObject.SetActive(itemList.Piece);
		}
		else
		{
			background.gameObject.SetActive(false);
		}
		Singleton<GameManager>.instance.UIManager.SetIcon(icon, Util.GetCurrencyIconSpriteName(item.type, (int)item.value, ICON_SPRITE_SIZE.MEDIUM_SPRITE));
		label.text = "x" + item.count;
		
		// The click handler is reassigned on every Set, so a redraw never stacks handlers.
		UIEventListener.Get(icon.gameObject).onClick = SelectItem;
	}

	public void DepthPull(bool pull)
	{
		// Widgets named Mark are skipped. The thresholds keep repeated calls from stacking: depth
		// 5 becomes 105, a second pull leaves it at 105, and a release returns it to 5.
		if (pull)
		{
			UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>(true);
			for(int i = 0; i < widgets.Length; ++i)
			{
				if (widgets[i].gameObject.name.Equals("Mark"))
				{
					continue;
				}
				if (widgets[i].depth < 100)
				{
					widgets[i].depth += 100;
				}
			}
		}
		else
		{
			UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>(true);
			for(int i = 0; i < widgets.Length; ++i)
			{
				if (widgets[i].gameObject.name.Equals("Mark"))
				{
					continue;
				}
				if (widgets[i].depth >= 100)
				{
					widgets[i].depth -= 100;
				}
			}
		}
	}

	public void SelectItem(GameObject go)
	{
		// Only material and soulstone rewards open a tooltip; taps on other types do nothing.
		if (item.type == WELVAVEX.EFBingoInfo.Item.REWARD_TYPE_MATERIAL)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_TOOLTIP_PANEL, new BaseUIRelayData(UI_PANEL.ITEM_TOOLTIP_PANEL, CURRENCY.ITEM, Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(item.value), (int)item.value));
		}
		else if (item.type == WELVAVEX.EFBingoInfo.Item.REWARD_TYPE_SOULSTONE)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SOULSTONE_TOOLTIP_PANEL, new BaseUIRelayData(UI_PANEL.SOULSTONE_TOOLTIP_PANEL, CURRENCY.SOUL_STONE, 1, (int)item.value));
		}
	}
}
