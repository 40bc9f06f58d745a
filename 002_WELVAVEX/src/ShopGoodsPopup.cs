/*
 * Fills a shop popup from a goods table row with its Name, icon, description, warning text,
 * currency icon and a price from GetGoodsPrice. Unlike ShopDiaPopup, it keeps no reference to the
 * row, sends no in-app request and registers no event, so the price is set once per call.
 */
using WELVAVEX;
using UnityEngine;
using RowDataContainer;

public class ShopGoodsPopup : ShopBasePopup
{
    public UILabel nameLabel;
    public UISprite iconSprite;
    public UISprite iconBgSprite;

    public UILabel descTitleLabel;
    public UILabel descLabel;
    public UILabel warningLabel;

    public UISprite currencyIconSprite;
    public UILabel currencyCountLabel;
    
    public override void SetShopItemPopup(RowDataContainer.Goods.DataSegment goodsData)
    {
      

        base.SetShopItemPopup(goodsData);

        nameLabel.text = TextInterpretor.LDStringParser.Format(goodsData.Name);
      

        Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite,goodsData.Icon);
      
        descTitleLabel.text = TableManager.ParseUICode ("Shop_UI_47");
        descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);
   

        warningLabel.text = TableManager.ParseUICode ("Shop_UI_22");

        Singleton<GameManager>.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
      
        // The price is looked up through NetdataManager for the row rather than read from the row
        // itself.
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData));
        }
}
