/*
 * Shows a purchase panel for one energy goods item: how many are held, the remaining count and
 * time from VIP info, and a currency button that sends a buy request. Init caches the first goods
 * row of category 6 and fills the three displays. The same three refreshes run again whenever the
 * "UpdateVipInfo" event fires, including from the countdown that SetLeftLabel starts. A successful
 * purchase writes the server reply into the shared net data and plays a gain effect.
 */
using UnityEngine;

using RowDataContainer;
public class EnergyShopPanel : BasePanel
{
    public UILabel energyCountLabel;
    public UILabel leftTimeLabel;
    public UILabel leftCountLabel;
    
    public GameObject buyButton;
    public UILabel currencyCountLabel;

    public GameObject notbuyButton;

    /// <summary>
    /// First goods row of category 6, cached in Init. Every display, the price and the buy request
    /// read from it, so Init must run before any other method here.
    /// </summary>
    private Goods.DataSegment energyGoodsData;
    
    /// <summary>
    /// Purchase feedback group. Init hides it, ShopBuyCallback shows it, and HideBuyEffGroup hides
    /// it again.
    /// </summary>
    public GameObject buyEffGroup;
    public UILabel buyEffCountLabel;
    public UISprite buyEffIconSprite;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        energyGoodsData = TableManager.GetGoodsByCategory(6)[0];

        // Paired with RemoveEvent in Destroy. The registered method has the same name as the event
        // string that the countdown timer triggers.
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

    public override void Destroy()
    {
        base.Destroy();

        EventListener.RemoveEvent(UpdateVipInfo);
    }

    void UpdateVipInfo()
    {   
        SetBuyEnergyCount();
        SetLeftLabel();
        SetBotButton();
    }

    void SetBuyEnergyCount()
    {
        energyCountLabel.text = "x " + Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(energyGoodsData);
    }

    void SetLeftLabel()
    {
        // When this is zero or below, no countdown is started and only the count label below is
        // updated.
        float leftTime = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(6);
        if (leftTime > 0) // 24시간 다 지났는지 체크 
        {
            // Removing any timer under the same key first stops repeated refreshes (Init, then
            // each event) from stacking countdowns on the one label.
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "EnergyShopLeftTime");
            TimerLayer updateTimer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
                (obj) =>
                {
                    // 업데이트 
                    EventListener.TriggerEvent("UpdateVipInfo"); // vipInfo다시 받아오는 것까지 포함해서 원래 타이머 겹쳤던 문제를 해결했음 
                }
            , "EnergyShopLeftTime", leftTime);

            (updateTimer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, string.Empty);
        }

        // The remaining count is followed by a localized suffix from UI code Common_UI_1.
        leftCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(6) + TableManager.ParseUICode("Common_UI_1");
    }

    void SetBotButton()
    {
        buyButton.SetActive(true);

        // The price comes from net data for the cached goods. RegistCurrencyButton wires BuyClick
        // as the purchase handler and BuyNotAbleClick as the other handler, which only closes the
        // panel.
        int Price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(energyGoodsData);
        Util.RegistCurrencyButton((int)CurrencyType.IMPERIAL_CRYSTAL, Price, 0, buyButton, BuyClick, BuyNotAbleClick, 2);

        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, energyGoodsData.Currency, Price, 0, false);
    }

    void BuyClick(GameObject go)
    {
        // The request carries the category and index of the cached row, and ShopBuyCallback
        // handles the reply.
        WELVAVEX.EFShopBuyGoods.Req reqBuy = new WELVAVEX.EFShopBuyGoods.Req();
        reqBuy.category = energyGoodsData.Category;
        reqBuy.idx = energyGoodsData.Index;
        reqBuy.SetCallBack(ShopBuyCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(
           NetworkManager.HTTPServerType.ServerType_Game,
           reqBuy,
           false);
    }

    void ShopBuyCallback(string data)
    {
        // Reply state is stored first (gains, assets, VIP item, event info), so later refreshes
        // read updated values. The visual feedback follows.
        WELVAVEX.EFShopBuyGoods.Ack ack = NJson.Decode<WELVAVEX.EFShopBuyGoods.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.gains, 0, 0, 0, 0);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);
        Singleton<GameManager>.instance.EventManager.SetEventInfo(ack.evt);
        
        if (this.gameObject != null)
        {
            UIDirectionManager.ShowGetGoldEnergyEff(Singleton<GameManager>.instance.UIManager.UIRoot, 0,
                                                    100,
                                                    this.transform.localPosition.z - 200);
        }

        buyEffGroup.SetActive(true);

        // The "###,###" format groups thousands, so a gain of 12000 shows "+12,000". A gain of 0
        // formats to an empty string and shows just "+".
        buyEffCountLabel.text = "+" + ack.gains.energy.gain.ToString("###,###");

        // Each tween is rewound before it plays, so a repeated purchase replays the animation from
        // the start.
        TweenAlpha tweenAlpha = buyEffCountLabel.GetComponent<TweenAlpha>();
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        TweenPosition tweenPosition = buyEffCountLabel.GetComponent<TweenPosition>();
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();

        TweenScale tweenScale = buyEffIconSprite.GetComponent<TweenScale>();
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
    }

    public void HideBuyEffGroup()
    {
        buyEffGroup.SetActive(false);
    }

    void BuyNotAbleClick(GameObject go)
    {
        CloseClick();
    }
}
