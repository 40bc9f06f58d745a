/*
 * Fills the shop popup for a table goods row that adds a slot: name, description with its title,
 * price in the row's currency, and the popup title. The base call first binds the close buttons
 * and sets the buy label.
 */
using UnityEngine;
using System;
using LitJson;
using WELVAVEX;

using Random = UnityEngine.Random;

public class ShopAddSlotPopup : ShopBasePopup
{
	public UILabel nameLabel;
	public UISprite iconSprite;
	public UISprite iconBgSprite;
	public UILabel descTitleLabel;
	public UILabel descLabel;
	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;
	public UILabel TitleLabel;
	
	public override void SetShopItemPopup (RowDataContainer.Goods.DataSegment goodsData)
	{
		base.SetShopItemPopup(goodsData);
		
		nameLabel.text = TextInterpretor.LDStringParser.Format(goodsData.Name);
		
		descTitleLabel.text = TableManager.ParseUICode("Shop_UI_47", true);
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
		// The price label also receives the row's BuyID.
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID);
		
		TitleLabel.text = TableManager.ParseUICode("Shop_UI_59", true);
	}
}
