/*
 * Fills a sale popup from an InductionPayment row. The goods row named by GoodsID1 supplies the
 * name, description and price, and the row's End_Type decides whether a begin-to-end date range is
 * shown. SetCurrency shows the game-currency price, or for REAL_MONEY the in-app list entry; that
 * list is requested here and shown again whenever the registered UpdateInAppList handler runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TextInterpretor;

public class ShopSalePopup : ShopBasePopup
{
	public UILabel nameLabel;
	public UILabel descTitleLabel;
	public UILabel descLabel;
	public UILabel warningLabel;
	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;
	public UILabel currencyDescLabel;

	public GameObject DateGroup;
	public UILabel DateLabel;

	private RowDataContainer.Goods.DataSegment goodsData;

	/// <summary>
	/// Registered for the component's whole life and removed in OnDestroy, so a refresh can come
	/// before SetSaleShopItemPopup; the null guard in SetCurrency covers that case.
	/// </summary>
	private void Awake()
	{
		EventListener.RegistEvent(new EventListener.NoParameterFunc(UpdateInAppList));
	}

	private void OnDestroy()
	{
		EventListener.RemoveEvent(new EventListener.NoParameterFunc(UpdateInAppList));
	}

	public void SetSaleShopItemPopup(RowDataContainer.InductionPayment.DataSegment NewsaleData)
	{
		RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByIndex((int)NewsaleData.GoodsID1);
		// Stored before SetCurrency runs, because that method reads only the field.
		this.goodsData = goodsData;
		
		SetShopItemPopup(this.goodsData);

		nameLabel.text = LDStringParser.Format(this.goodsData.PopUpName);
		descTitleLabel.text = TableManager.ParseUICode("Shop_UI_47");
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(this.goodsData);
		warningLabel.text = TableManager.ParseUICode("Shop_UI_22");

		Singleton<GameManager>.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(this.goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));

		Singleton<GameManager>.instance.NetdataManager.InAppListReq(new List<RowDataContainer.Goods.DataSegment>(){this.goodsData});
		SetCurrency();

		buyButtonLabel.text = TableManager.ParseUICode("Shop_UI_10");
		// End_Type 0 is the timed case; DateTime.Parse throws FormatException on date text it
		// cannot read.
		if(NewsaleData.End_Type == 0)	//시간
		{
			DateGroup.SetActive(true);
			DateLabel.text = Util.ParseDateTimeYMDHM(System.DateTime.Parse(NewsaleData.BeginDate)) + " ~ " + Util.ParseDateTimeYMDHM(System.DateTime.Parse(NewsaleData.EndDate));
		}
		else//무한
		{
			// With the date row hidden, the description label switches to resizing its height to
			// fit its text.
			DateGroup.SetActive(false);
			descLabel.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
		}
		
	}

	public void UpdateInAppList()
	{
		SetCurrency();
	}

	private void SetCurrency()
	{
		if(this.goodsData == null) return;

		if(this.goodsData.Currency != (int)Const.CURRENCY.REAL_MONEY)
		{
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, this.goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(this.goodsData), 0, false);
		}
		else
		{
			Debug.Log("SetCurrency : goodsData.Index - " + this.goodsData.Index + " = " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(this.goodsData.Index));
			if(Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(this.goodsData.Index) == true)
			{
				Debug.Log("currency_symbol - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goodsData.Index].currency_symbol + " , price - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goodsData.Index].price);
				// Shows e.g. "USD 4.99" from the entry's currency and price; an empty label means
				// the list does not yet hold this Index.
				currencyCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goodsData.Index].currency + " " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goodsData.Index].price;
			}
			else
			{
				currencyCountLabel.text = string.Empty;
			}
		}
	}
}
