/*
 * Shows one sale-shop entry as a clickable tile. SetSaleShopItem stores the induction payment row,
 * downloads its image and fills in the price from the row's first goods entry. UpdateInAppList is
 * registered with EventListener in Awake and removed in OnDestroy; each time it fires, the price
 * is redrawn. A click opens the shop popup with the stored row.
 */
using UnityEngine;

public class CashShopSaleItem : MonoBehaviour
{
	public UITexture TextureImg;
	public UISprite CurrencyIcon;
	public UILabel CurrecnyLabel;

	RowDataContainer.InductionPayment.DataSegment InductionPaymentData;

    void Awake()
    {
		UIEventListener.Get(this.gameObject).onClick = ButtonClick;

        EventListener.RegistEvent(UpdateInAppList);
    }


    void OnDestroy()
    {
        EventListener.RemoveEvent(UpdateInAppList);
    }


	public void SetSaleShopItem(RowDataContainer.InductionPayment.DataSegment _InductionPaymentData)
	{
		InductionPaymentData = _InductionPaymentData;

		GameManager.instance.UIManager.DownloadTexture(TextureImg.gameObject, SaleShopPanel.GetUrl() + GameManager.instance.inductionPaymentManager.GetImageURL(InductionPaymentData));
		SetCurrency();
	}


	void SetCurrency()
	{
		// GoodsID1 is cast to int for the table lookup. If no goods row matches, the icon and
		// label keep whatever they already showed.
		var goodsData = TableManager.GetGoodsByIndex((int)InductionPaymentData.GoodsID1);

		if (goodsData != null)
		{
			GameManager.instance.UIManager.SetIconMakePixelPerfect(CurrencyIcon, Util.GetCurrencyIconSpriteName(goodsData.Currency), 1);

			// For currency 4, the label is taken from the in-app item list, keyed by goods index,
			// rather than from the table price. While that list lacks the index, the label stays
			// empty until UpdateInAppList runs again.
			if (goodsData.Currency != 4)
            {
                GameManager.instance.UIManager.SetCurrencyCountLabel(CurrecnyLabel, goodsData.Currency, GameManager.instance.NetdataManager.GetGoodsPrice(goodsData));
            }
            else
            {
				//인앱결제 아이템 현지화 적용
                Debug.Log("SetCurrency : goodsData.Index - " + goodsData.Index + " = " + GameManager.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index));
                if (GameManager.instance.NetdataManager.GetInAppItemList() != null && GameManager.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index))
                {
                    Debug.Log("currency_symbol - " + GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency_symbol + " , price - " + GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price);
                    CurrecnyLabel.text = GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency + " " + GameManager.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price;
                }
                else
                {
                    CurrecnyLabel.text = string.Empty;
                }
            }
		}
	}

	/// <summary>
	/// 인앱결제 상품 현지화 가격 아이템에 적용
	/// </summary>
	void UpdateInAppList()
    {
        SetCurrency();
    }

	void ButtonClick(GameObject go)
	{
		// A click before SetSaleShopItem has run does nothing.
		if (InductionPaymentData != null)
		{
			var popup = GameManager.instance.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL);
			popup.GetComponent<ShopPopupPanel>().SetSaleShopData(InductionPaymentData);
			NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[(int)UI_SOUND_TYPE.POPUP_OPEN]);
		}
	}
}
