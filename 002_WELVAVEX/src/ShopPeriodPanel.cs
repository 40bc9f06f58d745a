/*
 * Drives a panel for the first goods row of category 2 that works either as a buy screen or as a
 * daily reward screen, depending on NetdataManager. UpdateVipInfo rebuilds the whole view and
 * picks SetBuy or SetReceive. It runs from Init and again through the handler registered in Start.
 * In buy mode SetCurrency shows the price; for real money that price comes from the in-app item
 * list, which SetBuy requests and UpdateInAppList redraws. In receive mode the button sends a
 * reward request, and the reply updates NetdataManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TextInterpretor;

public class ShopPeriodPanel : BasePanel 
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

	public GameObject closeButton;
	public GameObject outlineButton;
	public GameObject buyButton;
	public UILabel buyButtonLabel;

	/// <summary>
	/// Set by UpdateVipInfo; SetCurrency does nothing while it is still null.
	/// </summary>
	private RowDataContainer.Goods.DataSegment goodsData;

	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		UIEventListener.Get(closeButton).onClick = (go) =>
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_PERIOD_PANEL);
		};
	 
	 	// Unlike the close button, the outline button plays the small-button sound before hiding
	 	// the panel.
	 	UIEventListener.Get(outlineButton).onClick = (go) =>
		{
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_PERIOD_PANEL);
		};

		UpdateVipInfo();
	}

	public override void Start()
	{
		base.Start();

		// Destroy removes exactly these two handlers, so any handler added here needs a matching
		// removal there.
		EventListener.RegistEvent(new EventListener.NoParameterFunc(UpdateVipInfo));
		EventListener.RegistEvent(new EventListener.NoParameterFunc(UpdateInAppList));
	}

	public override void Destroy()
	{
		base.Destroy();

		EventListener.RemoveEvent(new EventListener.NoParameterFunc(UpdateVipInfo));
		EventListener.RemoveEvent(new EventListener.NoParameterFunc(UpdateInAppList));
	}

	private void UpdateVipInfo()
	{
		// Takes the first row without checking the count; SetBuy and BuyClick repeat the same
		// lookup, so all three act on one goods row.
		goodsData = TableManager.GetGoodsByCategory(2)[0];
		nameLabel.text = LDStringParser.Format(goodsData.PopUpName);
		Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, goodsData.Icon);
		descTitleLabel.text = TableManager.ParseUICode("Shop_UI_47");
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);
		warningLabel.text = TableManager.ParseUICode("Shop_UI_22");

		// Resets the texts and full alpha because an earlier SetReceive pass may have dimmed the
		// label to 0.7; each branch below fills them again.
		currencyDescLabel.text = string.Empty;
		buyButtonLabel.text = string.Empty;
		buyButtonLabel.alpha = 1.0f;

		if(Singleton<GameManager>.instance.NetdataManager.IsAbleBuyDiaPeriodInMainPanel())
		{
			SetBuy();
		}
		else
		{
			SetReceive();
		}
	}

	private void SetBuy()
	{
		RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByCategory(2)[0];

		Singleton<GameManager>.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));

		int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);
		Util.RegistCurrencyButton(goodsData.Currency, price, 0, buyButton, BuyClick);
		
		// SetCurrency runs at once with whatever store data already exists, and UpdateInAppList
		// runs it again when its event fires after this request.
		Singleton<GameManager>.instance.NetdataManager.InAppListReq(new List<RowDataContainer.Goods.DataSegment>(){goodsData});
		SetCurrency();

		// Shows the count followed by the Date_UI_3 text, e.g. a count of 30 shows "30" plus that
		// suffix.
		currencyDescLabel.text = Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(goodsData).ToString() + TableManager.ParseUICode("Date_UI_3");
		buyButtonLabel.text = TableManager.ParseUICode("Shop_UI_6");
	}
	
	public void UpdateInAppList()
	{
		SetCurrency();
	}
	
	private void SetCurrency()
	{
		if(this.goodsData == null) return;
			
		// Game currencies go through UIManager. REAL_MONEY shows the in-app entry's currency and
		// price joined by a space, e.g. "USD 4.99", and the label stays empty until the list holds
		// this Index.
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
				currencyCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goodsData.Index].currency + " " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goodsData.Index].price;
			}
			else
			{
				currencyCountLabel.text = string.Empty;
			}
		}
	}

	private void SetReceive()
	{
		RowDataContainer.Reward.DataSegment reward = TableManager.GetRewardByRewardIndex(Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Add_Flat_Things)[0];

		Singleton<GameManager>.instance.UIManager.SetIcon(this.currencyIconSprite, Util.GetCurrencyIconSpriteName(reward.Type, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
		// Detaches the label from UIManager's currency display before writing the plain reward
		// count into it.
		Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(this.currencyCountLabel);
		this.currencyCountLabel.text = reward.Count.ToString();

		// Both branches show the remaining days plus one, e.g. 4 left displays "5" with the
		// suffix. Only the button differs: it is enabled with ReceiveClick when today's reward can
		// be taken, and otherwise has its collider off, disabled color, alpha 0.7 and no click
		// handler.
		if(Singleton<GameManager>.instance.NetdataManager.IsAbleReceiveDiaPeriodOfDay())
		{
			this.buyButton.collider.enabled = true;
			this.buyButton.GetComponent<UIButton>().EnableColor(true);
			
			this.currencyDescLabel.text = (Singleton<GameManager>.instance.NetdataManager.GetLeftCountDiaPeriodDays() + 1).ToString() + TableManager.ParseUICode("Date_UI_3");
			this.buyButtonLabel.text = TableManager.ParseUICode("Mail_UI_7");
			this.buyButtonLabel.alpha = 1.0f;

			UIEventListener.Get(buyButton).onClick = ReceiveClick;
			
		}
		else
		{
			this.buyButton.collider.enabled = false;
			this.buyButton.GetComponent<UIButton>().EnableColor(false);

			this.currencyDescLabel.text = (Singleton<GameManager>.instance.NetdataManager.GetLeftCountDiaPeriodDays() + 1).ToString() + TableManager.ParseUICode("Date_UI_3");
			this.buyButtonLabel.text = TableManager.ParseUICode("Daily_Quest_UI_6");
			this.buyButtonLabel.alpha = 0.7f;

			UIEventListener.Get(buyButton).onClick = null;
		}
	}

	private void BuyClick(GameObject go)
	{
		// Reads the goods row again instead of using the field and buys it by Index from the
		// subscription shop group.
		RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByCategory(2)[0];
		Singleton<GameManager>.instance.NetworkManager.ShopBuy((int)Const.SHOP_GROUP_TYPE.SUBSCRIPTION_SHOP, goodsData.Index);
	}
	
	private void ReceiveClick(GameObject go)
	{
		WELVAVEX.EFVipPeriodReward.Req req = new WELVAVEX.EFVipPeriodReward.Req();

		// The reply is handled by ReceiveCallback.
		req.SetCallBack(ReceiveCallback);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	private void ReceiveCallback(string data)
	{
		// Stores the decoded rewards and VIP item only; no label or button is updated in this
		// method.
		WELVAVEX.EFVipPeriodReward.Ack ack = NJson.Decode<WELVAVEX.EFVipPeriodReward.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards);
		Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.item);
	}
	
	public override void OnEscape()
	{
		CloseClick();
	}

}
