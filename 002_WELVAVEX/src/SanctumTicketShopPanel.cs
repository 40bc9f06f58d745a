/*
 * Sells sanctum tickets from the first goods row of its category. Init hides the purchase effect
 * and draws the amount, the remaining count with its countdown, and the buy button; UpdateVipInfo
 * redraws these when its event fires. BuyClick refuses the purchase once the player holds the
 * configured maximum of tickets. Otherwise it sends a goods purchase, and the reply updates player
 * and event data and plays the gain effect.
 */
using UnityEngine;
using System;
using LitJson;
using WELVAVEX;

public class SanctumTicketShopPanel : BasePanel 
{	
	public UILabel energyCountLabel;
	public UILabel leftTimeLabel;
	public UILabel leftCountLabel;
	public GameObject buyButton;
	public UILabel currencyCountLabel;
	public GameObject notbuyButton;
	
	private RowDataContainer.Goods.DataSegment goodsData = null;
	
	public GameObject buyEffGroup;
	public UILabel buyEffCountLabel;
	public UISprite buyEffIconSprite;
	
	public override void Init (UI_PANEL panel, BaseUIRelayData data) 
	{ 
		base.Init(panel, data);
		
		// Requires at least one goods row in the sanctum ticket category.
		goodsData = TableManager.GetGoodsByCategory((int)Shop.Category.C_SANCTUM_TICKET_SHOP)[0];
		
		EventListener.RegistEvent(UpdateVipInfo);	
		
		buyEffGroup.SetActive(false);
		
		SetBuyEnergyCount();
		SetLeftLabel();
		SetBotButton();
	}	
	
	public override void OnEscape()
	{
		CloseClick();
	}
		
	public override void Destroy ()
	{
		base.Destroy();
		
		EventListener.RemoveEvent(UpdateVipInfo);	
	}
	
	private void UpdateVipInfo ()
	{
		SetBuyEnergyCount();
		SetLeftLabel();
		SetBotButton();
	}
		
	private void SetBuyEnergyCount ()
	{
		energyCountLabel.text = "x "+Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(goodsData).ToString();
	}
	
	private void SetLeftLabel ()
	{
		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime((int)Vip_Info_Type.VT_SANCTUM_TICKET_SHOP);	
		if (leftTime > 0) {
			// The old named timer is removed before a new one is made, so redraws never leave two
			// SanctumTicketShopLeftTime countdowns. The new timer triggers the "UpdateVipInfo"
			// event when it ends.
			Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SanctumTicketShopLeftTime");
			var timer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((n) => { EventListener.TriggerEvent("UpdateVipInfo"); }, "SanctumTicketShopLeftTime", leftTime, false, false);
			((LDLabelTimeLayer)timer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, string.Empty, string.Empty);
		}
		
		leftCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue((int)Vip_Info_Type.VT_SANCTUM_TICKET_SHOP).ToString() + TableManager.ParseUICode("Common_UI_1", true);
	}
	
	private void SetBotButton ()
	{
		buyButton.SetActive(true);
			
		int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);
		// The price is charged in whatever currency the goods row names, not a fixed currency.
		Util.RegistCurrencyButton(goodsData.Currency, price, 0, buyButton, BuyClick, BuyNotAbleClick, 19, 0);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsData.Currency, price);
	}
	
	private void BuyClick (GameObject go)
	{		
		// The limit is checked before any request: with a maximum of 5 and 5 tickets held, a
		// message showing 5 appears and nothing is sent.
		int SANCTUM_SPIRIT_MAX_HAVE_COUNT = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_MAX_HAVE_COUNT").Value;
		int haveCount = Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount((int)AssetType.AT_SANCTUM_TICKET);
		if (haveCount >= SANCTUM_SPIRIT_MAX_HAVE_COUNT) {
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Sanctum_Reset_Ticket_Limit", new object[] { SANCTUM_SPIRIT_MAX_HAVE_COUNT.ToString() });
			return;
		}
		
		// The request carries both the category and the index of the cached row.
		var req = new WELVAVEX.EFShopBuyGoods.Req();
		req.category = goodsData.Category;
		req.idx = goodsData.Index;
		
		req.SetCallBack(ShopBuyCallback);
		
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);		
	}
	
	private void ShopBuyCallback (string data)
	{
		WELVAVEX.EFShopBuyGoods.Ack ack = NJson.Decode<WELVAVEX.EFShopBuyGoods.Ack> ( data );
		
		// Player data, including event info, is updated before the effect is shown.
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.gains);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
		Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);
		Singleton<GameManager>.instance.EventManager.SetEventInfo(ack.evt);
		
		if (gameObject != null) {
			UIDirectionManager.ShowGetGoldEnergyEff(Singleton<GameManager>.instance.UIManager.UIRoot, 0.0f, 100.0f, transform.localPosition.z - 200);
		}
		
		buyEffGroup.SetActive(true);
		
		// The displayed gain is the sanctum ticket amount reported in the reply, not the table
		// count.
		buyEffCountLabel.text = "+"+ack.gains.sanctumTicket.gain.ToString("###,###");
		
		TweenAlpha tweenAlpha = buyEffCountLabel.GetComponent<TweenAlpha>();
		// Tweens restart from the beginning for every purchase.
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		
		TweenPosition tweenPos = buyEffCountLabel.GetComponent<TweenPosition>();
		tweenPos.ResetToBeginning();
		tweenPos.PlayForward();
		
		TweenScale tweenScale = buyEffIconSprite.GetComponent<TweenScale>();
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}
	
	public void HideBuyEffGroup ()
	{
		buyEffGroup.SetActive(false);
	}
	
	private void BuyNotAbleClick (GameObject go)
	{
		// Closes the panel instead of buying.
		CloseClick();
	}
}
