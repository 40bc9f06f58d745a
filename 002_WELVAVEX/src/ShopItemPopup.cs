/*
 * Fills a shop popup from a server goods entry rather than a table row: the name, owned count,
 * icon, description, buy count and price come from the entry's type, value, count, currency and
 * price. Energy gets a fixed lobby icon, and any other type asks Util for a medium icon. After all
 * labels are set, an equipment item whose table entry is a JEWEL has its owned count cleared.
 */
using WELVAVEX;
using UnityEngine;
using UnityEngine.UI;
using RowDataContainer;

public class ShopItemPopup : ShopBasePopup
{
	public UILabel nameLabel;
	public UILabel hasCountLabel;
	public UISprite iconSprite;
	public UILabel descTitleLabel;
	public UILabel descLabel;
	public UILabel buyCountLabel;
	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;

	public override void SetShopItemPopup(WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo)
	{
		base.SetShopItemPopup(goodsInfo);

		nameLabel.text = Util.GetCurrencyName(goodsInfo.type, goodsInfo.value);
		// The owned count is the current amount of this type and value, formatted through the
		// Tooltip_UI_01 text.
		hasCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Tooltip_UI_01", false), Singleton<GameManager>.instance.NetdataManager.GetCurrency(goodsInfo.type, goodsInfo.value));

		if (goodsInfo.type == (long)CURRENCY_TYPE.ENERGY)
			Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, "icon_energy_lobby");
		else
			Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, Util.GetCurrencyIconSpriteName(goodsInfo.type, goodsInfo.value, ICON_SPRITE_SIZE.MEDIUM_SPRITE));

		descTitleLabel.text = TableManager.ParseUICode ("Shop_UI_47");
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsInfo);
		buyCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_53", false), goodsInfo.count);
		Singleton<GameManager>.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsInfo.currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsInfo.currency, goodsInfo.price);

		//잼이면 보유 수량 숨김.
		if(goodsInfo.type == (long)CURRENCY_TYPE.EQUIP_ITEM)
		{
			var tableitem = TableManager.GetItemListByItemID(goodsInfo.value);

			if(tableitem !=null)
			{
				if(tableitem.ItemType == ITEM_TYPE.JEWEL)//잼이라면.
				{
					hasCountLabel.text = string.Empty;
				}
			}

		}
	
	}
}
