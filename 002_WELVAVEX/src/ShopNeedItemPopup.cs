/*
 * Fills a shop popup for an item sold as a server goods entry, and lists in a wrapping scroll view
 * the character groups that need that item. SetShopItemPopup fills the same labels as
 * ShopItemPopup, stores goodsInfo.value as ItemID, then calls UpdateCharList with reposition on.
 * UpdateCharList reloads the group list for ItemID, and the wrap content calls OnInitializeItem
 * for each child it places, which binds a group to that child or hides it.
 */
using System;
using WELVAVEX;
using UnityEngine;
using System.Collections.Generic;

public class ShopNeedItemPopup : ShopBasePopup
{
    public UILabel nameLabel;
    public UILabel hasCountLabel;
    public UISprite iconSprite;
    public UILabel descTitleLabel;
    public UILabel descLabel;
    public UILabel buyCountLabel;
    public UISprite currencyIconSprite;
    public UILabel currencyCountLabel;

    public EFUIWrapContent charWarpcontent;
    public GameObject commonCharPref;

    /// <summary>
    /// Group ids for the current ItemID, replaced on each UpdateCharList call and read by
    /// OnInitializeItem, so it must be loaded before the wrap content initialises children.
    /// </summary>
    private List<int> charGrpList;
    long ItemID;

    public override void SetShopItemPopup(WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo)
    {
        base.SetShopItemPopup(goodsInfo);

        nameLabel.text = Util.GetCurrencyName(goodsInfo.type, goodsInfo.value);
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


        // Must be set before UpdateCharList, which looks up groups by this id.
        ItemID = goodsInfo.value;

        UpdateCharList(true);
    }

    void UpdateCharList(bool isReposition = false)
    {
        charGrpList = TableManager.GetCharGrpListByNeedEquipItemID(ItemID);


        // Children are only created while the container is empty: eight prefab copies at 0.8 scale
        // are recycled for any list length, and later calls reuse them; the callback is assigned
        // first so the initial sort can bind them.
        if (charWarpcontent.transform.childCount <= 0)
        {
            charWarpcontent.onInitializeItem = OnInitializeItem;
            for (int i = 0; i < 8; i++)
            {
                GameObject go = NGUITools.AddChild(charWarpcontent.gameObject, commonCharPref);
                go.transform.localScale = Vector3.one * 0.8f;
            }
            charWarpcontent.SetMinMaxIndex(charGrpList.Count);
            charWarpcontent.SortBasedOnScrollMovement();
        }

        // Set again on every call because each item can need a different number of groups;
        // UpdateChildren then reruns OnInitializeItem with the new list.
        charWarpcontent.SetMinMaxIndex(charGrpList.Count);
        charWarpcontent.UpdateChildren();

        // Only when requested; SetShopItemPopup always passes true, which re-sorts the children
        // and resets clipping.
        if (isReposition)
        {
            charWarpcontent.SortBasedOnScrollMovement();
            charWarpcontent.ResetClipping();
        }
       
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // A child whose realIndex is at or past Count is hidden; with 3 groups, realIndex 0 to 2
        // are bound and any child at 3 or above is turned off.
        if (charGrpList.Count > realIndex)
        {
            go.SetActive(true);
            Common_Item charitem = go.GetComponent<Common_Item>();
            charitem.SetCurrency((int)CURRENCY_TYPE.CHAR_GRP, 0, charGrpList[Mathf.Abs(realIndex)], ICON_SPRITE_SIZE.SMALL_SPRITE, false, false, false);
            // The name group is hidden so only the group icon shows.
            charitem.itemNameGroup.SetActive(false);
        }
        else
        {
            go.SetActive(false);
        }
    }

}
