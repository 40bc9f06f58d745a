/*
 * Shows a queue of payment-offer entries passed in as relayValue, one at a time, with list[0]
 * always the current entry. Each entry's Category picks a layout: three priced goods buttons, one
 * buy button, or a quick-move option. Prices for the three-goods layout are filled in by
 * SetCurrency, both right after Show and whenever UpdateInAppList is called through the registered
 * EventListener. Closing moves on to the next entry, or on the last one sends the player toward a
 * currency shop based on Start_Type and hides the panel. Destroy removes the event and resets the
 * static showMessage flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class InductionPaymentPanel : BasePanel 
{
	/// <summary>
	/// Matches the entry's Category. SALE_SHOP has no case in Show, so that value leaves the layout
	/// roots as they were.
	/// </summary>
	public enum POPUP_TYPE
	{
		TYPE_0 = 0,
		TYPE_1,
		TYPE_2,
		SALE_SHOP,
	};

    public GameObject urlTexture;
    public UILabel limitCountLabel;

	public GameObject type0;
	public UIButton type0Button0;
	public GameObject type0Icon0;
	public UILabel type0Label0;
	public UILabel type0ComLabel0;

	public UIButton type0Button1;
	public GameObject type0Icon1;
	public UILabel type0Label1;
	public UILabel type0ComLabel1;

	public UIButton type0Button2;
	public GameObject type0Icon2;
	public UILabel type0Label2;
	public UILabel type0ComLabel2;

	public GameObject type1;
	public GameObject type1Button;

	public GameObject type2;

	/// <summary>
	/// Set by SelectBuy and read by GoodsDataBuyClick.
	/// </summary>
	private RowDataContainer.Goods.DataSegment goodsData;
	private RowDataContainer.Goods.DataSegment goods0;
	private RowDataContainer.Goods.DataSegment goods1;
	private RowDataContainer.Goods.DataSegment goods2;

	/// <summary>
	/// Queue of entries still to show. Close removes the front entry, and SelectClose and
	/// SelectType2_QuickMove read list[0].
	/// </summary>
	private List<RowDataContainer.InductionPayment.DataSegment> list = new List<RowDataContainer.InductionPayment.DataSegment>();

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

		// relayValue must be a List of entries with at least one element, because list[0] is read
		// right away.
		list = (List<RowDataContainer.InductionPayment.DataSegment>)data.relayValue;

		// Registered before Show so prices can be refreshed later; it is removed again in Destroy.
		EventListener.RegistEvent(UpdateInAppList);

		Show(list[0]);
    }

	/// <summary>
	/// Static, so it is shared by every instance. When false, Close opens the energy or gold shop
	/// without the message first. Destroy sets it back to true.
	/// </summary>
	public static bool showMessage = true;

    void Show(RowDataContainer.InductionPayment.DataSegment inductionPayment)
    {
        Singleton<GameManager>.instance.inductionPaymentManager.ShowInductionPayment(inductionPayment);

        // The image address is the manager's base URL followed by this entry's image path.
        Singleton<GameManager>.instance.UIManager.DownloadTexture(this.urlTexture, Singleton<GameManager>.instance.inductionPaymentManager.GetUrl() + Singleton<GameManager>.instance.inductionPaymentManager.GetImageURL(inductionPayment));
        // The remaining-purchase label appears only when End_Type is 3 and the first goods can
        // still be bought. The count is inserted into the UI format string; otherwise the label is
        // cleared.
        if (inductionPayment.End_Type == 3
            && Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1)) > 0)
		{
            this.limitCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Induction_Payment_UI_2", false), new object[] { Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1)).ToString() });
		}
		else
		{
            this.limitCountLabel.text = string.Empty;
		}

		// TYPE_0 shows three goods, TYPE_1 one buy button, and TYPE_2 neither (it is used with
		// SelectType2_QuickMove).
		POPUP_TYPE type = (POPUP_TYPE)inductionPayment.Category;

        switch (type)
        {
		case POPUP_TYPE.TYPE_0:
			this.type0.SetActive(true);
			this.type1.SetActive(false);
			this.type2.SetActive(false);
			goods0 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1);
			goods1 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID2);
			goods2 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID3);
			// Asks for store info on all three goods. SetCurrency below fills in whatever prices
			// are already available.
			Singleton<GameManager>.instance.NetdataManager.InAppListReq(new List<RowDataContainer.Goods.DataSegment>() { goods0, goods1, goods2 });
			// Each button's name holds its goods id, which SelectBuy parses back with int.Parse.
			this.type0Button0.gameObject.name = inductionPayment.GoodsID1.ToString();
			this.type0Button1.gameObject.name = inductionPayment.GoodsID2.ToString();
			this.type0Button2.gameObject.name = inductionPayment.GoodsID3.ToString();
			SetCurrency();
			break;
		case POPUP_TYPE.TYPE_1:
			this.type0.SetActive(false);
			this.type1.SetActive(true);
			this.type2.SetActive(false);
			this.type1Button.gameObject.name = inductionPayment.GoodsID1.ToString();
			break;
		case POPUP_TYPE.TYPE_2:
			this.type0.SetActive(false);
			this.type1.SetActive(false);
			this.type2.SetActive(true);
			break;
        }
    }

	public void UpdateInAppList()
	{
		SetCurrency();
	}

	/// <summary>
	/// Does nothing unless the three-goods layout is active and all three goods were found in the
	/// table. For each slot, a buyable count of 0 disables the button and shows the alternate label
	/// instead of the price. Otherwise the price shows as "currency price" if the in-app list has
	/// that goods index, and is empty if not.
	/// </summary>
	private void SetCurrency()
	{
		if (!type0.activeSelf)
			return;

		if (goods0 == null || goods1 == null || goods2 == null)
			return;

		if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goods0) == 0)
		{
			type0Button0.isEnabled = false;
			type0Icon0.SetActive(false);
			type0Label0.gameObject.SetActive(false);
			type0ComLabel0.gameObject.SetActive(true);
		}
		else
		{
			type0Button0.isEnabled = true;
			type0Icon0.SetActive(true);
			type0Label0.gameObject.SetActive(true);
			type0ComLabel0.gameObject.SetActive(false);

			Debug.Log("SetCurrency : goodsData.Index - " + goods0.Index + " = " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goods0.Index));
			if ( null != Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() 
				&& Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goods0.Index))
			{
				Debug.Log("currency_symbol - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods0.Index].currency_symbol
				          + " , price - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods0.Index].price);
				type0Label0.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods0.Index].currency + " " +
					Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods0.Index].price;
			}
			else
				type0Label0.text = string.Empty;
		}

		// Same rules for the second slot.
		if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goods1) == 0)
		{
			type0Button1.isEnabled = false;
			type0Icon1.SetActive(false);
			type0Label1.gameObject.SetActive(false);
			type0ComLabel1.gameObject.SetActive(true);
		}
		else
		{
			type0Button1.isEnabled = true;
			type0Icon1.SetActive(true);
			type0Label1.gameObject.SetActive(true);
			type0ComLabel1.gameObject.SetActive(false);

			Debug.Log("SetCurrency : goodsData.Index - " + goods1.Index + " = " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goods1.Index));
			if (null != Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()
				&& Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goods1.Index))
			{
				Debug.Log("currency_symbol - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods1.Index].currency_symbol
				          + " , price - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods1.Index].price);
				type0Label1.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods1.Index].currency + " " +
					Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods1.Index].price;
			}
			else
				type0Label1.text = string.Empty;
		}

		// Same rules for the third slot.
		if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goods2) == 0)
		{
			type0Button2.isEnabled = false;
			type0Icon2.SetActive(false);
			type0Label2.gameObject.SetActive(false);
			type0ComLabel2.gameObject.SetActive(true);
		}
		else
		{
			type0Button2.isEnabled = true;
			type0Icon2.SetActive(true);
			type0Label2.gameObject.SetActive(true);
			type0ComLabel2.gameObject.SetActive(false);

			Debug.Log("SetCurrency : goodsData.Index - " + goods2.Index + " = " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goods2.Index));
			if (null != Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()
				&& Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goods2.Index))
			{
				Debug.Log("currency_symbol - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods2.Index].currency_symbol
				          + " , price - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods2.Index].price);
				type0Label2.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods2.Index].currency + " " +
					Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goods2.Index].price;
			}
			else
				type0Label2.text = string.Empty;
		}
	}

    void ShowType0(RowDataContainer.InductionPayment.DataSegment inductionPayment)
    {
    }

    void ShowType1(RowDataContainer.InductionPayment.DataSegment inductionPayment)
    {
		
    }

    void ShowType2(RowDataContainer.InductionPayment.DataSegment inductionPayment)
    {
		
    }

	/// <summary>
	/// The clicked button's name is the goods id set in Show. The panel hides right after the buy
	/// request is sent, not after a reply.
	/// </summary>
	public void SelectBuy(GameObject go)
	{
		goodsData = TableManager.GetGoodsByIndex(int.Parse(go.name));
		Singleton<GameManager>.instance.NetworkManager.ShopBuy(38, goodsData.Index, -1);
		
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDUCTION_PAYMENT_PANEL);
	}

	/// <summary>
	/// Uses the current entry's direction type and value, then hides the panel.
	/// </summary>
	public void SelectType2_QuickMove()
	{
		Singleton<GameManager>.instance.UIManager.QuickMove((QUICK_DIRECTION_TYPE)list[0].DirectionType, list[0].DirectionValue, null);
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDUCTION_PAYMENT_PANEL);
	}

	private void BuyNotAbleClick(GameObject go)
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDUCTION_PAYMENT_PANEL);
	}

	/// <summary>
	/// Relies on goodsData from an earlier SelectBuy. Category 2 goods must first pass the period
	/// check on Count_Max, or nothing is bought.
	/// </summary>
	private void GoodsDataBuyClick(GameObject go)
	{
		if (goodsData.Category == 2)
		{
			if (Singleton<GameManager>.instance.NetdataManager.IsAbleBuyDiaPeriodInShopPanel(goodsData.Count_Max, true) == false)
				return;
		}

		Singleton<GameManager>.instance.NetworkManager.ShopBuy(38, goodsData.Index, -1);

		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDUCTION_PAYMENT_PANEL);
	}

    /// <summary>
    /// Close_Type 1 asks for confirmation first, and Close runs only from the message callback.
    /// </summary>
    public void SelectClose()
    {
        if (list[0].Close_Type == 1)
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Induction_Payment_Close", delegate
            {
                Close();
            }, false);
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// With more than one entry left, the front entry is dropped and the next one shown. For
    /// example, a queue of 3 shows entries 2 and 3 on the first two closes. On the last entry,
    /// Start_Type picks a currency shop: energy uses 8, gold 1 and dia 2. Energy and gold follow
    /// showMessage, while dia always asks first. Other start types open no shop. The panel is
    /// hidden either way.
    /// </summary>
    void Close()
    {
		if (list.Count <= 1)
		{
			switch ((InductionPaymentManager.START_TYPE)list[0].Start_Type)
			{
			case InductionPaymentManager.START_TYPE.DATE_ENERGY:
				if(InductionPaymentPanel.showMessage)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]{  Util.GetCurrencyName(8, 0L), Util.GetCurrencyName(8, 0L) }, delegate
					                   {
						Util.ShowCurrencyShop(8);
					}, null, true);
				}
				else
				{
					Util.ShowCurrencyShop(8);
				}
				break;
			case InductionPaymentManager.START_TYPE.DATE_GOLD:
				if(InductionPaymentPanel.showMessage)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]{  Util.GetCurrencyName(1, 0L), Util.GetCurrencyName(1, 0L) }, delegate
					                   {
						Util.ShowCurrencyShop(1);
					}, null, true);
				}
				else
				{
					Util.ShowCurrencyShop(1);
				}
				break;
			case InductionPaymentManager.START_TYPE.DATE_DIA:
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]{  Util.GetCurrencyName(2, 0L), Util.GetCurrencyName(2, 0L) }, delegate
				                   {
					Util.ShowCurrencyShop(2);
				}, null, true);
				break;
			}
	        

	        // The panel is hidden right away, even while the shop message is still open.
	        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDUCTION_PAYMENT_PANEL);
		}
		else
		{
			// Removing before Show keeps list[0] as the entry on screen for the handlers that read
			// it.
			list.RemoveAt(0);

			Show(list[0]);
		}
    }

	/// <summary>
	/// The back key behaves like the close button, including the confirmation.
	/// </summary>
	public override void OnEscape()
	{
		SelectClose();
	}

	public override void Destroy()
	{
		base.Destroy();
		EventListener.RemoveEvent(UpdateInAppList);

		// Put back to true so the next panel starts with the message enabled.
		showMessage = true;
	}
}
