using System;
using System.Collections.Generic;
using UnityEngine;
using WELVAVEX;
using Welmeza.Billing;

/// <summary>
/// Shops: goods prices and purchase limits, the server's goods lists, store prices, VIP daily
/// allowances, subscriptions, funds, lucky boxes and the weekly gacha.
/// </summary>
public partial class NetDataManager
{
	/// <summary>
	/// A store product's details as the platform lists them (one JSON text per product).
	/// </summary>
	public class InAppItem
	{
		public string productId;
		public string price;
		public string currency;
		public string currency_symbol;
	}

	#region Goods and purchase limits

	/// <summary>
	/// The goods' price, less the discount of a running sale event; gold is dearer by the PRICE_RATE
	/// Gold_Add_Rate (in 1/10000) of the day's next purchase.
	/// </summary>
	public int GetGoodsPrice(RowDataContainer.Goods.DataSegment kGoods)
	{
		float fDiscount = Singleton<GameManager>.instance.EventManager.GetDiscountRate(kGoods);
		int iPrice = (int)Math.Round(kGoods.Price_Min * (1f - fDiscount));
		if (kGoods.Category == CATEGORY_TYPE.GOLD)
		{
			iPrice = (int)Math.Floor(iPrice * (1 + TableManager.GetPriceRate(PRICE_RATE_TYPE.GOLD, GetVipInfoValue(kGoods.Category) + 1) * 0.0001));
		}
		return iPrice;
	}

	/// <summary>
	/// How much one purchase of the goods gives.
	/// </summary>
	public int GetGoodsCount(RowDataContainer.Goods.DataSegment kGoods)
	{
		return kGoods.Count_Max;
	}

	/// <summary>
	/// Stores what is left of an account purchase limit (Account_Limit index) after a purchase;
	/// bNotify tells the screens.
	/// </summary>
	public void BuyGoodsAccLimit(int iAccountLimit, Account.Limit.Count kLimit, bool bNotify = false)
	{
		if (iAccountLimit != 0 && kLimit != null)
		{
			netData.dicAccLimit[iAccountLimit] = kLimit;
		}
		if (bNotify)
		{
			EventListener.TriggerEvent("BuyGoodsAccLimit");
		}
	}

	/// <summary>
	/// A purchase of goods iIndex in shop category iCategory: the limit counts for the category's
	/// daily allowance and for the goods' account limit.
	/// </summary>
	public void BuyGoodsAccLimit(int iCategory, int iIndex, Account.Limit.Count kLimit, bool bNotify)
	{
		if (kLimit != null)
		{
			netData.dicCategoryLimit[iCategory] = kLimit;
		}
		RowDataContainer.Goods.DataSegment kGoods = TableManager.GetGoodsByIndex(iIndex);
		BuyGoodsAccLimit(kGoods == null ? 0 : kGoods.Account_Limit, kLimit, bNotify);
	}

	/// <summary>
	/// Whether goods under an account limit can still be bought: no limit, none used yet, or
	/// purchases left.
	/// </summary>
	public bool IsAbleBuyGoods(int iAccountLimit)
	{
		Account.Limit.Count kLimit;
		if (iAccountLimit == 0 || TableManager.GetAccount_LimitByAccount_Limit(iAccountLimit) == null
			|| !netData.dicAccLimit.TryGetValue(iAccountLimit, out kLimit))
		{
			return true;
		}
		return kLimit.count > 0;
	}

	/// <summary>
	/// Purchases of the goods left: unlimited goods int.MaxValue, limited goods what the server
	/// last left, or the category's sell count while none were bought.
	/// </summary>
	public int GetAbleBuyGoodsCount(RowDataContainer.Goods.DataSegment kGoods)
	{
		if (kGoods == null)
		{
			return 0;
		}
		if (kGoods.Account_Limit == 0 || TableManager.GetAccount_LimitByAccount_Limit(kGoods.Account_Limit) == null)
		{
			return int.MaxValue;
		}
		Account.Limit.Count kLimit;
		if (netData.dicAccLimit.TryGetValue(kGoods.Account_Limit, out kLimit))
		{
			return Math.Max(0, kLimit.count);
		}
		return GetCategorySellCount(kGoods.Category);
	}

	int GetCategorySellCount(int iCategory)
	{
		RowDataContainer.ShopCategory.DataSegment[] arrCategory = TableManager.GetShopCategoryByCategoryType(iCategory);
		return arrCategory == null || arrCategory.Length == 0 ? 0 : arrCategory[0].Sell_Count;
	}

	/// <summary>
	/// The goods of a category that give iCount and can be bought now: limited offers (first
	/// purchases, events) come before the plain goods.
	/// </summary>
	public RowDataContainer.Goods.DataSegment GetGoodsByBuyAble_AccLimit(int iCategory, int iCount)
	{
		RowDataContainer.Goods.DataSegment[] arrGoods = TableManager.GetGoodsByCategory(iCategory);
		if (arrGoods == null)
		{
			return null;
		}
		RowDataContainer.Goods.DataSegment kPlain = null;
		foreach (RowDataContainer.Goods.DataSegment kGoods in arrGoods)
		{
			if (GetGoodsCount(kGoods) != iCount || !IsAbleBuyGoods(kGoods.Account_Limit))
			{
				continue;
			}
			if (kGoods.Account_Limit != 0)
			{
				return kGoods;
			}
			if (kPlain == null)
			{
				kPlain = kGoods;
			}
		}
		return kPlain;
	}

	/// <summary>
	/// Whether the diamond lucky box offers its first-purchase goods for iCount draws.
	/// </summary>
	public bool IsLuckDiaNormalFirstBuy(int iCount)
	{
		RowDataContainer.Goods.DataSegment kGoods = GetGoodsByBuyAble_AccLimit((int)ExcelHeader.ShopHeader.Category.DIA_LUCKY, iCount);
		return kGoods != null && kGoods.Account_Limit != 0;
	}

	/// <summary>
	/// Whether a sale event runs on a diamond lucky box goods.
	/// </summary>
	public bool IsLuckyboxEvent()
	{
		RowDataContainer.Goods.DataSegment[] arrGoods = TableManager.GetGoodsByCategory((int)ExcelHeader.ShopHeader.Category.DIA_LUCKY);
		return arrGoods != null && Array.Exists(arrGoods, x => Singleton<GameManager>.instance.EventManager.GetDiscountRate(x) > 0f);
	}

	public void SetLuckyBoxMileage(int iCategory, int iMileage)
	{
		netData.dicLuckyBoxMileage[iCategory] = iMileage;
	}

	#endregion

	#region VIP daily allowances (by shop category)

	// What the player's VIP grade allows a day in a category; other categories sell their sell
	// count.
	int GetVipAllowance(int iCategory)
	{
		RowDataContainer.VIP.DataSegment kVip = GetMyVipData();
		if (kVip != null)
		{
			switch (iCategory)
			{
				case CATEGORY_TYPE.GOLD:
					return kVip.Daily_Gold_Count;
				case CATEGORY_TYPE.ENERGY:
					return kVip.Daily_Energy_Count;
				case CATEGORY_TYPE.TRAINING_TICKET:
					return kVip.Training_Ticket_Count;
				case CATEGORY_TYPE.HEROES_TOWER_RESET:
					return kVip.TOH_Re_Enter;
				case CATEGORY_TYPE.IMMORTAL_RE_ENTER:
					return kVip.Immortal_ReEnter;
				case CATEGORY_TYPE.WEEKLY_RE_ENTER:
					return kVip.Ancient_ReEnter;
				case CATEGORY_TYPE.SANCTUM_TICKET:
					return kVip.Spirit_Sanctum;
			}
		}
		return GetCategorySellCount(iCategory);
	}

	// The category's limit as the server left it today; null when nothing was bought since the
	// last daily reset.
	Account.Limit.Count GetTodayCategoryLimit(int iCategory)
	{
		Account.Limit.Count kLimit;
		if (netData.dicCategoryLimit.TryGetValue(iCategory, out kLimit) && kLimit.date >= netData.kResetDate)
		{
			return kLimit;
		}
		return null;
	}

	/// <summary>
	/// Purchases left today in a category.
	/// </summary>
	public int GetVipInfoLeftValue(int iCategory)
	{
		Account.Limit.Count kLimit = GetTodayCategoryLimit(iCategory);
		return kLimit == null ? GetVipAllowance(iCategory) : Math.Max(0, kLimit.count);
	}

	/// <summary>
	/// Purchases made today in a category.
	/// </summary>
	public int GetVipInfoValue(int iCategory)
	{
		return Math.Max(0, GetVipAllowance(iCategory) - GetVipInfoLeftValue(iCategory));
	}

	/// <summary>
	/// Seconds until the category's allowance renews; 0 while nothing was used today.
	/// </summary>
	public float GetVipInfoLeftTime(int iCategory)
	{
		if (GetTodayCategoryLimit(iCategory) == null)
		{
			return 0f;
		}
		return Math.Max(0f, (float)(netData.kResetDate.AddDays(1) - GetServerTime()).TotalSeconds);
	}

	/// <summary>
	/// When the free gold box opens again.
	/// </summary>
	public void SetAccLimitGoldBoxOpenTime(DateTime kOpenTime)
	{
		netData.kGoldBoxOpenTime = kOpenTime;
	}

	public float GetFreeGoldOpenLeftTime()
	{
		return Math.Max(0f, (float)(netData.kGoldBoxOpenTime - GetServerTime()).TotalSeconds);
	}

	#endregion

	#region Subscription (daily diamonds) and funds

	/// <summary>
	/// Days of the diamond subscription left (the term goods currency).
	/// </summary>
	public int GetLeftCountDiaPeriodDays()
	{
		return GetCurrency(CURRENCY.TERM_GOODS);
	}

	/// <summary>
	/// A subscription can be bought while none runs.
	/// </summary>
	public bool IsAbleBuyDiaPeriodInMainPanel()
	{
		return GetLeftCountDiaPeriodDays() <= 0;
	}

	public bool IsAbleBuyDiaPeriodInShopPanel(int iDays, bool bInduction = false)
	{
		return IsAbleBuyDiaPeriodInMainPanel();
	}

	/// <summary>
	/// Today's diamonds of a running subscription are still to be taken.
	/// </summary>
	public bool IsAbleReceiveDiaPeriodOfDay()
	{
		return GetLeftCountDiaPeriodDays() > 0 && GetVipInfoLeftValue(CATEGORY_TYPE.DIA_MONTLY) > 0;
	}

	/// <summary>
	/// The fund goods on sale.
	/// </summary>
	public RowDataContainer.Goods.DataSegment GetCurFundGoods()
	{
		RowDataContainer.Goods.DataSegment[] arrGoods = TableManager.GetGoodsByCategory(CATEGORY_TYPE.FUND);
		return arrGoods == null || arrGoods.Length == 0 ? null : arrGoods[0];
	}

	/// <summary>
	/// The highest level whose fund reward was taken; -1 while the fund is not bought.
	/// </summary>
	public int GetFundValue(int iFundID)
	{
		int iValue;
		return netData.kAccount.funds.TryGetValue(iFundID.ToString(), out iValue) ? iValue : -1;
	}

	public void SetFundValue(int iFundID, int iValue)
	{
		netData.kAccount.funds[iFundID.ToString()] = iValue;
	}

	/// <summary>
	/// The next level of the fund with a reward; 0 when all are taken.
	/// </summary>
	public int GetNextFundValue(int iFundID)
	{
		int iValue = GetFundValue(iFundID);
		int iNext = 0;
		RowDataContainer.Fund.DataSegment[] arrFund = TableManager.GetFundByFundID(iFundID);
		if (arrFund != null)
		{
			foreach (RowDataContainer.Fund.DataSegment kFund in arrFund)
			{
				if (kFund.Condition_Value > iValue && (iNext == 0 || kFund.Condition_Value < iNext))
				{
					iNext = kFund.Condition_Value;
				}
			}
		}
		return iNext;
	}

	/// <summary>
	/// 0 not bought, 1 bought with no reward due, 2 a reward due at the account's level, 3 all
	/// rewards taken.
	/// </summary>
	public int GetFundState(RowDataContainer.Goods.DataSegment kGoods)
	{
		if (kGoods == null || GetFundValue((int)kGoods.ID) < 0)
		{
			return 0;
		}
		int iNext = GetNextFundValue((int)kGoods.ID);
		if (iNext == 0)
		{
			return 3;
		}
		return iNext <= GetAccLevel() ? 2 : 1;
	}

	#endregion

	#region Server goods lists

	/// <summary>
	/// Seconds until a category's goods list renews.
	/// </summary>
	public float GetShopGetGoodsInfoLeftTime(int iCategory)
	{
		EFShopGetGoods.Ack kList;
		if (!netData.shopGetGoodsDic.TryGetValue(iCategory, out kList))
		{
			return 0f;
		}
		return Math.Max(0f, (float)(kList.endDate - GetServerTime()).TotalSeconds);
	}

	public List<EFShopGetGoods.Ack.Goods> GetShopGetGoodsInfoListByCategoryType(int iCategory)
	{
		EFShopGetGoods.Ack kList;
		return netData.shopGetGoodsDic.TryGetValue(iCategory, out kList) ? kList.goodsList : null;
	}

	/// <summary>
	/// The goods lists of a shop tab's categories together; null while none was fetched.
	/// </summary>
	public List<EFShopGetGoods.Ack.Goods> GetShopGetGoodsInfoListByCategoryGroup(int iGroup)
	{
		List<EFShopGetGoods.Ack.Goods> ltGoods = null;
		RowDataContainer.ShopCategory.DataSegment[] arrCategory = TableManager.GetShopCategoryByCategoryGroup(iGroup);
		if (arrCategory == null)
		{
			return null;
		}
		foreach (RowDataContainer.ShopCategory.DataSegment kCategory in arrCategory)
		{
			List<EFShopGetGoods.Ack.Goods> ltCategory = GetShopGetGoodsInfoListByCategoryType(kCategory.Category_Type);
			if (ltCategory != null)
			{
				ltGoods = ltGoods ?? new List<EFShopGetGoods.Ack.Goods>();
				ltGoods.AddRange(ltCategory);
			}
		}
		return ltGoods;
	}

	public EFShopGetGoods.Ack.Goods GetGoodsInfo(int iCategory, int iIndex)
	{
		List<EFShopGetGoods.Ack.Goods> ltGoods = GetShopGetGoodsInfoListByCategoryType(iCategory);
		return ltGoods == null ? null : ltGoods.Find(x => x.idx == iIndex);
	}

	/// <summary>
	/// Marks goods of a server list sold and tells the shop cells.
	/// </summary>
	public void SellGoodsInfo(int iCategory, int iIndex)
	{
		EFShopGetGoods.Ack.Goods kGoods = GetGoodsInfo(iCategory, iIndex);
		if (kGoods != null)
		{
			kGoods.sold = 1;
			EventListener.TriggerEvent("UpdateGoodsInfo", kGoods);
		}
	}

	/// <summary>
	/// What the next renewal of a shop's list costs, by the renewals made.
	/// </summary>
	public int GetShopRenewalPrice(RowDataContainer.ShopCategory.DataSegment kCategory)
	{
		int iRateType;
		switch (kCategory.Category_Type)
		{
			case CATEGORY_TYPE.NORMAL: iRateType = (int)Common.ePriceRateType.NormalShopUp; break;
			case CATEGORY_TYPE.CLAN: iRateType = (int)Common.ePriceRateType.GuildShopUp; break;
			case CATEGORY_TYPE.PVP: iRateType = (int)Common.ePriceRateType.AreanShopUp; break;
			case CATEGORY_TYPE.HIDDEN: iRateType = (int)Common.ePriceRateType.SecretShopUp; break;
			case CATEGORY_TYPE.CP_SHOP: iRateType = (int)Common.ePriceRateType.HeartShopUp; break;
			case CATEGORY_TYPE.DARK_SHOP: iRateType = (int)Common.ePriceRateType.Dark_ShopUp; break;
			default: iRateType = (int)Common.ePriceRateType.TeamPvPShopUp; break;
		}
		EFShopGetGoods.Ack kList;
		int iRenewed = netData.shopGetGoodsDic.TryGetValue(kCategory.Category_Type, out kList) ? kList.refreshCnt : 0;
		return TableManager.GetPriceRate(iRateType, iRenewed + 1);
	}

	/// <summary>
	/// The hidden shop is open once announced, or while its goods list runs.
	/// </summary>
	public bool IsAbleHiddenShop()
	{
		GameDataManager kGameData = Singleton<GameManager>.instance.GamedataManager;
		return kGameData.GetHiddenShopOpenStatus() || kGameData.isAbleGetHiddenGoodsList || GetShopGetGoodsInfoLeftTime(CATEGORY_TYPE.HIDDEN) > 0f;
	}

	public bool IsAbleDarkShop()
	{
		GameDataManager kGameData = Singleton<GameManager>.instance.GamedataManager;
		return kGameData.GetDarkShopOpenStatus() || kGameData.isAbleGetDarkGoodsList || GetShopGetGoodsInfoLeftTime(CATEGORY_TYPE.DARK_SHOP) > 0f;
	}

	/// <summary>
	/// The goods the server chose for the VIP lucky box while its list runs, -1 otherwise.
	/// </summary>
	public int GetVipLuckyBoxGoodsIdx()
	{
		EFShopGetVipBoxGoods.Ack kBox = netData.vipBoxGoodsAck;
		if (kBox == null || kBox.goodsList.Count == 0 || GetVipLuckyBoxLeftTime() <= 0f)
		{
			return -1;
		}
		return kBox.goodsList[0].idx;
	}

	public float GetVipLuckyBoxLeftTime()
	{
		EFShopGetVipBoxGoods.Ack kBox = netData.vipBoxGoodsAck;
		return kBox == null ? 0f : Math.Max(0f, (float)(kBox.endDate - GetServerTime()).TotalSeconds);
	}

	#endregion

	#region Store prices

	/// <summary>
	/// Asks the store for the prices of goods sold for real money; the answer fills the in-app
	/// list and tells the shop screens.
	/// </summary>
	public void InAppListReq(List<RowDataContainer.Goods.DataSegment> ltGoods)
	{
		List<string> ltSku = new List<string>();
		foreach (RowDataContainer.Goods.DataSegment kGoods in ltGoods)
		{
			RowDataContainer.Market.DataSegment kMarket = kGoods == null ? null : TableManager.GetMarketByGoodsIDAndMarketType(kGoods.Index);
			if (kMarket != null)
			{
				ltSku.Add(kMarket.ProductID);
			}
		}
		if (ltSku.Count == 0)
		{
			return;
		}
		DradevoInAppManager.QueryInventory(ltSku, new LDSystem.LDAction<List<string>, DradevoException>(InAppListCallback));
	}

	void InAppListCallback(List<string> ltProduct, DradevoException kException)
	{
		if (ltProduct == null || kException != null || netData == null)
		{
			return;
		}
		foreach (string strProduct in ltProduct)
		{
			InAppItem kItem = NJson.Decode<InAppItem>(strProduct);
			RowDataContainer.Market.DataSegment kMarket = kItem == null ? null : TableManager.GetMarketByProductID(kItem.productId);
			if (kMarket != null)
			{
				netData.dicInAppItem[kMarket.GoodsID] = kItem;
			}
		}
		EventListener.TriggerEvent("UpdateInAppList");
	}

	public Dictionary<int, InAppItem> GetInAppItemList()
	{
		return netData.dicInAppItem;
	}

	#endregion

	#region Weekly gacha

	public long GetWeeklyGachaBoxIndex()
	{
		return netData.WeeklyGachaBoxIndex;
	}

	public DateTime GetWeeklyGachaBoxStartDate()
	{
		return netData.WeeklyGachaStartDate;
	}

	public DateTime GetWeeklyGachaBoxEndDate()
	{
		return netData.WeeklyGachaEndDate;
	}

	public List<EFShopGetGoods.Ack.Goods> GetWeeklyGachaBoxList()
	{
		return netData.WeeklyGachaList;
	}

	public int GetWeeklyGachaBoxPickCount()
	{
		return netData.WeeklyGachaGauge;
	}

	public int GetWeeklyGachaBoxShiftCount()
	{
		return netData.WeeklyGachaShiftCount;
	}

	/// <summary>
	/// The character on offer in the running weekly gacha, null outside it.
	/// </summary>
	public EFShopGetGoods.Ack.Goods GetWeeklyGachaMainItem()
	{
		if (netData.WeeklyGachaBoxIndex == 0 || netData.WeeklyGachaEndDate < GetServerTime())
		{
			return null;
		}
		return netData.WeeklyGachaList.Find(x => x.type == CURRENCY.GAIN_CHR);
	}

	/// <summary>
	/// A weekly gacha draw: the goods drawn is sold and the gauge moves on.
	/// </summary>
	public void WeeklyGachaReceiveInfo(int iGoodsIdx, int iPickCount)
	{
		EFShopGetGoods.Ack.Goods kGoods = netData.WeeklyGachaList.Find(x => x.idx == iGoodsIdx);
		if (kGoods != null)
		{
			kGoods.sold = 1;
		}
		netData.WeeklyGachaGauge = iPickCount;
		EventListener.TriggerEvent("WeeklyGachaInfoUpdate");
	}

	#endregion
}
