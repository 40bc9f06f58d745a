/*
 * Fills a shop popup for a goods table row; for rows paid in CRASH_CASH, the price comes from an
 * in-app item list that the popup requests when it opens. SetShopItemPopup stores the row, fills
 * the name, icon, description and warning text, sends InAppListReq for that one row, then calls
 * SetCurrency straight away. Awake registers UpdateInAppList with EventListener and OnDestroy
 * removes it, so each later event reruns SetCurrency against the stored row.
 */
using System;
using WELVAVEX;
using UnityEngine;
using RowDataContainer;
using System.Collections.Generic;

public class ShopDiaPopup : ShopBasePopup
{
    public UILabel nameLabel;
    public UISprite iconSprite;
    public UISprite iconBgSprite;

    public UILabel descTitleLabel;
    public UILabel descLabel;
    public UILabel warningLabel;

    public UISprite currencyIconSprite;
    public UILabel currencyCountLabel;
    public UILabel currencyDescLabel;
    public UILabel titleLabel;

    /// <summary>
    /// Kept so SetCurrency can be rerun from the event callback after setup has returned; it is
    /// null until SetShopItemPopup runs, and SetCurrency returns early in that case.
    /// </summary>
    RowDataContainer.Goods.DataSegment goodsData;

    private void Awake()
    {
        //외부이벤트리스트 등록
        EventListener.RegistEvent(UpdateInAppList);
    }
    private void OnDestroy()
    {
        //외부이벤트리스트 해제
        EventListener.RemoveEvent(UpdateInAppList);
    }


    public override void SetShopItemPopup(RowDataContainer.Goods.DataSegment NewgoodsData)
    {
        goodsData = NewgoodsData;

        base.SetShopItemPopup(goodsData);

       

        // The title comes from the row's PopUpName field, whereas ShopGoodsPopup shows Name.
        nameLabel.text = TextInterpretor.LDStringParser.Format(goodsData.PopUpName);

		Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite,goodsData.Icon);

		descTitleLabel.text = TableManager.ParseUICode ("Shop_UI_47");
        descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);
   

        warningLabel.text = TableManager.ParseUICode ("Shop_UI_22");

        Singleton<GameManager>.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
      
        NetDataManager m = Singleton<GameManager>.instance.NetdataManager;
        // The request takes a list, so the single row is wrapped in a one-element list.
        List<RowDataContainer.Goods.DataSegment> r=new List<RowDataContainer.Goods.DataSegment>();
        r.Add(goodsData);
        m.InAppListReq(r);

        // Runs without waiting for the request; for a CRASH_CASH row whose Index is not yet in the
        // in-app list, the label is set empty here and is filled again when UpdateInAppList runs.
        SetCurrency();

        buyButtonLabel.text = TableManager.ParseUICode("Shop_UI_10");

        SetLabelInCountry();
    }

    /// <summary>
    /// Event callback registered in Awake; it only refreshes the price label.
    /// </summary>
    public void UpdateInAppList()
    {
        SetCurrency();
    }

    /// <summary>
    /// Only JPN, TW and CHN change letter spacing, and other languages keep the spacing the labels
    /// already have; JPN gives name 2 and title 6, while TW and CHN give name 4 and title 6.
    /// </summary>
    private void SetLabelInCountry()
    {
        if (Singleton<GameManager>.instance.CurLanguageType == LANGUAGE_TYPE.JPN)
        {
            nameLabel.GetComponent<UILabel>().spacingX = 2;
            titleLabel.GetComponent<UILabel>().spacingX = 6;
        }
        else if (Singleton<GameManager>.instance.CurLanguageType == LANGUAGE_TYPE.TW || Singleton<GameManager>.instance.CurLanguageType == LANGUAGE_TYPE.CHN)
        {
            nameLabel.GetComponent<UILabel>().spacingX = 4;
            titleLabel.GetComponent<UILabel>().spacingX = 6;
        }
    }

    /// <summary>
    /// Rows in any currency other than CRASH_CASH get their price from GetGoodsPrice through
    /// SetCurrencyCountLabel; CRASH_CASH rows read currency and price from the in-app entry keyed
    /// by the row's Index.
    /// </summary>
    void SetCurrency()
    {
        
        if (goodsData == null)
            return;
        if (goodsData.Currency != (int)CURRENCY_TYPE.CRASH_CASH)
        {
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData));
        }
        else
        {
            Debug.Log("SetCurrency : goodsData.Index - " + goodsData.Index + " = " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index));
            if (Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index))
            {
                Debug.Log("currency_symbol - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency_symbol + " , price - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price);
                // Shows the entry's currency field, a space, then its price; currency_symbol is
                // only logged, not displayed.
                currencyCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency
                     + " " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price;
            }
            else
            {
                // Cleared when there is no entry, so no price from an earlier row stays visible.
                currencyCountLabel.text = string.Empty;
            }
        }
    }
}
