/*
 * Fills a shop popup for a jewel sold as a server goods entry, using goodsInfo.value as the jewel
 * index. SetData looks up both the item list row, kept in ItemJewelData, and the jewel status row
 * by that index, and draws the icon and stat texts from the status row. The remaining labels show
 * the name, buy count and price.
 */
using UnityEngine;
using WELVAVEX;
using RowDataContainer;

public class ShopJewelPopup : ShopBasePopup
{
    public UILabel nameLabel;
    public UILabel buyCountLabel;

    public UISprite currencyIconSprite;
    public UILabel currencyCountLabel;

    public UISprite JewelIconSprite;
    public UILabel JewelLevelLabel;
    public UILabel MainStateLabel;
    public UILabel SubStateLabel;

    
    /// <summary>
    /// Hidden from the Inspector even though it is public; SetData overwrites it on every call.
    /// </summary>
    [HideInInspector]
    public RowDataContainer.ItemList.DataSegment ItemJewelData;

    public override void SetShopItemPopup(EFShopGetGoods.Ack.Goods goodsInfo)
    {
        base.SetShopItemPopup(goodsInfo);
        nameLabel.text = Util.GetCurrencyName(goodsInfo.type, goodsInfo.value);
        SetData(goodsInfo.value);
        buyCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_53", false), goodsInfo.count);
       
        Singleton<GameManager>.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsInfo.currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsInfo.currency, goodsInfo.price);
        
    }

   
    void SetData(long jewelIdx)
    {
		ItemJewelData = TableManager.GetItemListByItemID(jewelIdx);

		// Called on the jewel icon, so an effect left there by an earlier use of this popup is
		// removed.
		Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIconSprite);

        // The same index is used for both the item list lookup and the jewel status lookup.
        JewelStatus.DataSegment ji = TableManager.GetJewelStatusByIndex(jewelIdx);
        Singleton<GameManager>.instance.UIManager.SetIcon(JewelIconSprite, Util.GetJewelIconName(ji.JewelType, ji.IsShine));
        MainStateLabel.text = Util.GetJeweDataMainString(ji.Main_Status, jewelIdx, 1);
        SubStateLabel.text = Util.GetJewelDataSubString(ji.Ability, jewelIdx);
        // The level text is fixed at Lv.0 rather than read from the table.
        JewelLevelLabel.text ="Lv.0";
    }


}
