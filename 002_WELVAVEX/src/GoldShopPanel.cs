/*
 * Shows the gold shop: how much gold one purchase gives, how many purchases remain with a
 * countdown, and buy buttons that send purchase requests for the first goods row of the gold shop
 * category. Init caches that row and draws everything through SetBuyGoldCount, SetLeftLabel and
 * SetBotButton. UpdateVipInfo reruns the same three when the registered event fires. IsShowTenBuy
 * chooses between a single buy button and a pair of buttons (one purchase or a batch), and the
 * labels and buttons must agree on that choice. Both buy paths share ShopBuyCallback, which stores
 * the server's reward, assets and VIP data and plays the gain effect.
 */
using UnityEngine;
using System;
using LitJson;
using WELVAVEX;

public class GoldShopPanel : BasePanel 
{	
	public GameObject goldCountGroup;
	public UILabel goldCountLabel;
	public GameObject oneGoldCountGroup;
	public UILabel oneGoldLabel;
	public UILabel oneGoldCountLabel;
	public GameObject tenGoldCountGroup;
	public UILabel tenGoldLabel;
	public UILabel tenGoldCountLabel;
	public UILabel leftTimeLabel;
	public UILabel leftCountLabel;
	public GameObject buyButton;
	public UILabel currencyCountLabel;
	public GameObject notbuyButton;
	
	public GameObject leftBuyButton;
	public UILabel leftButtonLabel;
	public UILabel leftCurrencyCountLabel;
	public GameObject leftNotbuyButton;
	
	public GameObject rightBuyButton;
	public UILabel rightButtonLabel;
	public UILabel rightCurrencyCountLabel;
	public GameObject rightNotbuyButton;
	
	/// <summary>
	/// First goods row of the gold shop category, set in Init; every price, amount and request on
	/// the panel is based on it.
	/// </summary>
	private RowDataContainer.Goods.DataSegment goldGoodsData = null;
	
	public GameObject buyEffGroup;
	public UILabel buyEffCountLabel;
	public UISprite buyEffIconSprite;
	
	public override void Init (UI_PANEL panel, BaseUIRelayData data) 
	{ 
		base.Init(panel, data);
		
		// Takes row 0 of the category, so the table must hold at least one gold shop goods row
		// before the panel opens.
		goldGoodsData = TableManager.GetGoodsByCategory((int)Shop.Category.C_GOLD_SHOP)[0];
		
		// Registered here so VIP info refreshes redraw the panel; Destroy removes it again.
		EventListener.RegistEvent(UpdateVipInfo);	
		
		InitGoldShop();
		
		SetBuyGoldCount();
		SetLeftLabel();
		SetBotButton();
	}	
	
	public override void OnEscape()
	{
		CloseClick();
	}
			
	private void InitGoldShop ()
	{
		buyEffGroup.SetActive(false);
	}
	
	public override void Destroy ()
	{
		base.Destroy();
		
		EventListener.RemoveEvent(UpdateVipInfo);	
	}
	
	private void UpdateVipInfo ()
	{
		SetBuyGoldCount();
		SetLeftLabel();
		SetBotButton();
	}
		
	private void SetBuyGoldCount ()
	{
		// The single-amount group and the one/batch groups are shown exclusively, following the
		// same IsShowTenBuy result that SetBotButton uses for the buttons.
		goldCountGroup.gameObject.SetActive(!IsShowTenBuy());	
		oneGoldCountGroup.gameObject.SetActive(IsShowTenBuy());	
		tenGoldCountGroup.gameObject.SetActive(IsShowTenBuy());	
		
		if (IsShowTenBuy()) {
			// Gold per purchase is the table count times Gold_Shop_Rate/10000, plus a VIP bonus of
			// amount × VIP value × GOLD_PURCHASE_BONUS percent, then cut down to a multiple of
			// 100. Example: a count of 1234 at rate 10000 gives 1234; VIP value 1 and bonus 5 add
			// round(61.7) = 62 for 1296, and removing 96 leaves 1200.
			float rate = (float)TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Gold_Shop_Rate / 10000.0f;
			int goldCount = Mathf.RoundToInt(Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(goldGoodsData) * rate);
			int vipPoint = Singleton<GameManager>.instance.NetdataManager.GetVipInfoValue((int)Vip_Info_Type.VT_GOLD_SHOP);
			float bonusRate = TableManager.GetFixCByParameter("GOLD_PURCHASE_BONUS").Value * 0.01f;
			goldCount += Mathf.RoundToInt((goldCount * vipPoint * bonusRate));
			goldCount -= goldCount % 100;
			
			oneGoldLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Multiple_Gold_UI_01", false), 1);
			oneGoldCountLabel.text = "x " + goldCount.ToString("###,##0");
			
			// The batch label and total use GetLeftMultipleBuyCount, so they show at most 10
			// purchases.
			tenGoldLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Multiple_Gold_UI_01", false), GetLeftMultipleBuyCount());
			tenGoldCountLabel.text = "x " + GetMultipleTotalGoldCount().ToString("###,##0");
		} else {
			// Same per-purchase formula as the batch branch, shown in the single gold label.
			float rate = (float)TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Gold_Shop_Rate / 10000.0f;
			int goldCount = Mathf.RoundToInt(Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(goldGoodsData) * rate);
			int vipPoint = Singleton<GameManager>.instance.NetdataManager.GetVipInfoValue((int)Vip_Info_Type.VT_GOLD_SHOP);
			float bonusRate = TableManager.GetFixCByParameter("GOLD_PURCHASE_BONUS").Value * 0.01f;
			goldCount += Mathf.RoundToInt((goldCount * vipPoint * bonusRate));
			goldCount -= goldCount % 100;
			
			goldCountLabel.text = "x " + goldCount.ToString("###,##0");
		}
	}
	
	private void SetLeftLabel ()
	{
		// A countdown is started only when time is left. Removing the named layer first keeps a
		// single GoldShopLeftTime timer each time the panel redraws.
		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime((int)Vip_Info_Type.VT_GOLD_SHOP);	
		if (leftTime > 0) {
			Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "GoldShopLeftTime");
			// When the countdown ends it triggers the "UpdateVipInfo" event through EventListener.
			var timer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((n) => { EventListener.TriggerEvent("UpdateVipInfo"); }, "GoldShopLeftTime", leftTime, false, false);
			((LDLabelTimeLayer)timer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, string.Empty, string.Empty);
		}
		
		// Remaining purchase count followed by a UI text suffix.
		leftCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue((int)Vip_Info_Type.VT_GOLD_SHOP).ToString() + TableManager.ParseUICode("Common_UI_1", true);
	}
	
	private void SetBotButton ()
	{
		// Shows either the single buy button or the left/right pair for one purchase and a batch,
		// chosen by IsShowTenBuy.
		buyButton.SetActive(!IsShowTenBuy());
		leftBuyButton.SetActive(IsShowTenBuy());
		rightBuyButton.SetActive(IsShowTenBuy());
		
		if (IsShowTenBuy()) {
			int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goldGoodsData);	
			// The left button buys one unit at the current goods price, with BuyClick and
			// BuyNotAbleClick passed as its handlers.
			Util.RegistCurrencyButton((int)Currency.C_GEM, price, 0, leftBuyButton, BuyClick, BuyNotAbleClick, 1, 0);
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(leftCurrencyCountLabel, goldGoodsData.Currency, price);
			
			leftButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Multiple_Gold_UI_01", false), 1);			
			// The right button charges the summed batch price from GetMultipleTotalPrice and calls
			// MultipleBuyClick.
			int totalPrice = GetMultipleTotalPrice();
			Util.RegistCurrencyButton((int)Currency.C_GEM, totalPrice, 0, rightBuyButton, MultipleBuyClick, BuyNotAbleClick, 1, 0);
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(rightCurrencyCountLabel, goldGoodsData.Currency, totalPrice);
			rightButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Multiple_Gold_UI_01", false), GetLeftMultipleBuyCount());
		} else {
			int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goldGoodsData);	
			Util.RegistCurrencyButton((int)Currency.C_GEM, price, 0, buyButton, BuyClick, BuyNotAbleClick, 1, 0);
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goldGoodsData.Currency, price);
		}
	}
	
	private void BuyClick (GameObject go)
	{
		// Requests one gold purchase for the cached goods row; the result arrives in
		// ShopBuyCallback.
		var req = new WELVAVEX.EFShopChargeGold.Req();
		req.idx = goldGoodsData.Index;
		req.count = 1;
		
		req.SetCallBack(ShopBuyCallback);
		
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);		
	}
	
	private void MultipleBuyClick (GameObject go)
	{
		var req = new WELVAVEX.EFShopChargeGold.Req();
		req.idx = goldGoodsData.Index;
		// The batch size matches the count shown on the right button, capped at 10.
		req.count = GetLeftMultipleBuyCount();
		
		req.SetCallBack(ShopBuyCallback);
		
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);		
	}
	
	private void ShopBuyCallback (string data)
	{
		// Reward, assets and VIP data are stored first, so later reads of purchase counts and
		// prices see the new state.
		WELVAVEX.EFShopChargeGold.Ack ack = NJson.Decode<WELVAVEX.EFShopChargeGold.Ack> ( data );
		
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.reward);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
		Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);
		
		if (gameObject != null) {
			// The gain effect is placed on the UI root at this panel's z position minus 200.
			UIDirectionManager.ShowGetGoldEnergyEff(Singleton<GameManager>.instance.UIManager.UIRoot, 0.0f, 100.0f, transform.localPosition.z - 200);
		}
		
		buyEffGroup.SetActive(true);
		
		// Shows the count of the first asset in the reward, so the reward must carry at least one
		// asset.
		buyEffCountLabel.text = "+"+ack.reward.assets[0].count.ToString("###,###");
		
		TweenAlpha tweenAlpha = buyEffCountLabel.GetComponent<TweenAlpha>();
		// Each tween is reset before playing, so a second purchase replays the effect from its
		// start.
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
	
	public override void Hide()
	{
		base.Hide ();
		
		// After hiding, other listeners are told to refresh the daily quest list.
		EventListener.TriggerEvent("RefreshDailyQuestList");
	}
	
	private void BuyNotAbleClick (GameObject go)
	{
		// Closes the panel instead of buying.
		CloseClick();
	}
	
	private bool IsShowTenBuy ()
	{
		// The batch layout is off when no purchases remain; otherwise it depends only on the VIP
		// data flag Multiple_Gold_Buy being 1.
		if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue((int)Vip_Info_Type.VT_GOLD_SHOP) == 0) {
			return false;
		}
		
		if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Multiple_Gold_Buy == 1) {
			return true;
		} else {
			return false;
		}
	}
	
	private int GetLeftMultipleBuyCount ()
	{
		int leftBuyCount = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue((int)Vip_Info_Type.VT_GOLD_SHOP);	
		// Caps the batch at 10: 3 left gives 3, and 15 left gives 10.
		return leftBuyCount <= 10 ? leftBuyCount : 10;
	}
	
	private int GetMultipleTotalGoldCount ()
	{
		int totalGoldCount = 0;
		
		for (int i = 0 ; i < GetLeftMultipleBuyCount() ; i++) {
			float rate = (float)TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Gold_Shop_Rate / 10000.0f;
			int goldCount = Mathf.RoundToInt(Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(goldGoodsData) * rate);
			// Each step i adds i to the VIP value, so later purchases in the batch get a larger
			// bonus. Each amount is rounded down to 100 on its own before summing. Example at rate
			// 10000: base 1000, VIP value 2 and bonus 10 give 1200 for i=0 and 1300 for i=1.
			int vipPoint = Singleton<GameManager>.instance.NetdataManager.GetVipInfoValue((int)Vip_Info_Type.VT_GOLD_SHOP) + i;
			float bonusRate = TableManager.GetFixCByParameter("GOLD_PURCHASE_BONUS").Value * 0.01f;
			goldCount += Mathf.RoundToInt((goldCount * vipPoint * bonusRate));
			goldCount -= goldCount % 100;
			
			totalGoldCount += goldCount;
		}
		
		return totalGoldCount;
	}
	
	private int GetMultipleTotalPrice ()
	{
		int totalPrice = 0;
		
		for (int i = 0 ; i < GetLeftMultipleBuyCount() ; i++) {
			// The purchase number passed to GetPriceRate is the VIP value stored under the goods
			// category plus 1 + i, so each batch step is priced as the next purchase in sequence.
			int buyCount = Singleton<GameManager>.instance.NetdataManager.GetVipInfoValue(goldGoodsData.Category);
			int rate = 0;
			rate = TableManager.GetPriceRate((int)PriceBuyType.PBT_GOODS, buyCount + 1 + i);
			// Each step costs Price_Min scaled by the rate in hundredths of a percent, then
			// floored; Price_Min 100 with rate 2500 costs 125.
			totalPrice += Mathf.FloorToInt(goldGoodsData.Price_Min * (1 + rate * 0.0001f));
		}
		
		return totalPrice;
	}
}
