/*
 * Selects InductionPayment table rows to present in the induction payment panel and records which
 * ones have been shown. CheckStart asks GetInductionPaymentList for rows of the given start types.
 * That method keeps only rows whose date window contains the current local time and that pass
 * CheckStartValue, CheckEndType and CheckRepeatType in that order, and CheckStart opens the panel
 * if any rows remain. ShowInductionPayment records a shown row so the repeat rules can hide it:
 * forever per account (NONE), while this manager instance lives (RESTART), for the rest of that
 * day (ONE_DAY), or never (REPEAT). Shown state for NONE and ONE_DAY is stored as JSON in
 * PlayerPrefs under keys prefixed by the account UID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RowDataContainer;
using WELVAVEX;

public class InductionPaymentManager
{
	/// <summary>
	/// InductionPayment categories: the sale shop and the cash shop.
	/// </summary>
	public enum GOODS_TYPE { NORMAL_SHOP = CATEGORY_GROUP.SALE }
	public enum INDUCTION_TYPE { INAPP = CATEGORY_GROUP.DIA }

	/// <summary>
	/// Values must match the table's Start_Type column, which is both the lookup key in
	/// GetInductionPaymentList and the switch value in CheckStartValue.
	/// </summary>
	public enum START_TYPE
	{
		DATE_NONE			= 0,
		DATE_ENERGY			= 1,
		DATE_GOLD			= 2,
		DATE_DIA			= 3,
		DATE_LEVEL			= 4,
		DATE_BUY			= 5,
		DATE_VIP			= 6,
		DATE_SHOP			= 7,
		DATE_MONTLY			= 8,
		DATE_FUND			= 9,
		DATE_STAGE_FAIL		= 10,
		DATE_CASH_SHOP      = 11,
		DATE_SALE_SHOP      = 99,
	}

	public enum REPEAT_TYPE
	{
		NONE	= 0,
		RESTART = 1,
		ONE_DAY = 2,
		REPEAT	= 3,
	}
	/// <summary>
	/// DATE has no case in CheckEndType, so such rows are limited only by their BeginDate/EndDate
	/// window.
	/// </summary>
	public enum END_TYPE
	{
		DATE	 = 0,
		ONCE	 = 1,
		ALL		 = 2,
		COUNT	 = 3,
	}

	/// <summary>
	/// Wrapper type that gives NJson a concrete object for the per-account list of row indices
	/// already shown.
	/// </summary>
	public class IntList
	{
		public List<int>	list = new List<int>();
	}

	/// <summary>
	/// Keys are row indices as strings, and values are the day-of-year on which each row was last
	/// shown.
	/// </summary>
	public class DictionaryIntInt
	{
		public Dictionary<string, int> dic = new Dictionary<string, int>();
	}

	/// <summary>
	/// Indices of RESTART rows already shown; the list is held only in memory, so it starts empty
	/// with every new manager.
	/// </summary>
	private List<int> showList = new List<int>();

	public InductionPaymentManager()
	{
		
	}

	/// <summary>
	/// Returns true only when the panel was opened. A null list (a tutorial or quest panel is open)
	/// returns false without touching showMessage, while an empty list sets
	/// InductionPaymentPanel.showMessage instead.
	/// </summary>
	public bool CheckStart(params InductionPaymentManager.START_TYPE[] args)
	{
		List<InductionPayment.DataSegment> inductionPaymentList = GetInductionPaymentList(args);
		if (inductionPaymentList == null)
		{
			return false;
		}
		if (inductionPaymentList.Count > 0)
		{
			Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.INDUCTION_PAYMENT_PANEL, inductionPaymentList);
			return true;
		}
		else
		{
			InductionPaymentPanel.showMessage = true;
		}
		return false;
	}

	public List<InductionPayment.DataSegment> GetInductionPaymentList(params InductionPaymentManager.START_TYPE[] args)
	{
		// No rows are collected while a tutorial or quest panel is open; null marks this blocked
		// case, which differs from an empty result.
		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null ||
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null)
		{
			return null;
		}

		List<InductionPayment.DataSegment> inductionPaymentList = new List<InductionPayment.DataSegment>();
		// Rows are gathered in argument order, and passing the same start type twice adds its rows
		// twice, since nothing removes duplicates.
		for (int i = 0; i < args.Length; i++)
		{
			START_TYPE startType = args[i];
			InductionPayment.DataSegment[] dataSegmentList = TableManager.GetInductionPaymentByStartType((int)startType);
			if (dataSegmentList == null)
			{
				continue;
			}

			foreach (InductionPayment.DataSegment inductionPayment in dataSegmentList)
			{
				// DateTime.Parse uses the current culture and throws on text it can't read. A row
				// is active only strictly between BeginDate and EndDate, so it disappears at the
				// exact EndDate instant.
				DateTime startTime = System.DateTime.Parse(inductionPayment.BeginDate);
				DateTime endTime = System.DateTime.Parse(inductionPayment.EndDate);
				if (startTime < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() &&
					endTime > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
				{
					// Any failed check skips the row, so CheckEndType and CheckRepeatType only see
					// rows whose start condition already passed.
					if (!CheckStartValue(inductionPayment))
					{
						continue;
					}

					if (!CheckEndType(inductionPayment))
					{
						continue;
					}

					if (!CheckRepeatType(inductionPayment))
					{
						continue;
					}
					inductionPaymentList.Add(inductionPayment);
				}
			}
		}
		return inductionPaymentList;
	}

	/// <summary>
	/// Start types without a case (energy, gold, buy and so on) pass unconditionally. The listed
	/// ones compare a player value with the inclusive range Start_Type_Value to End_Type_Value:
	/// with 10 and 20, a level-15 account passes while levels 9 and 21 fail.
	/// </summary>
	private bool CheckStartValue(InductionPayment.DataSegment inductionPayment)
	{
		bool bResult = true;
		switch ((START_TYPE)inductionPayment.Start_Type)
		{
			case START_TYPE.DATE_LEVEL:
			if (Singleton<GameManager>.instance.NetdataManager.GetAccount().level < inductionPayment.Start_Type_Value ||
				Singleton<GameManager>.instance.NetdataManager.GetAccount().level > inductionPayment.End_Type_Value)
			{
				bResult = false;
			}
			break;
			case START_TYPE.DATE_VIP:
			if (Singleton<GameManager>.instance.NetdataManager.GetVIP().grade < inductionPayment.Start_Type_Value ||
				Singleton<GameManager>.instance.NetdataManager.GetVIP().grade > inductionPayment.End_Type_Value)
			{
				bResult = false;
			}
			break;
			case START_TYPE.DATE_MONTLY:
			// Monthly rows also need IsAbleBuyDiaPeriodInMainPanel to be true, in addition to the
			// level range.
			if (!Singleton<GameManager>.instance.NetdataManager.IsAbleBuyDiaPeriodInMainPanel() ||
				Singleton<GameManager>.instance.NetdataManager.GetAccount().level < inductionPayment.Start_Type_Value ||
				Singleton<GameManager>.instance.NetdataManager.GetAccount().level > inductionPayment.End_Type_Value)
			{
				bResult = false;
			}
			break;
			case START_TYPE.DATE_FUND:
			// Fund rows are withheld as soon as the account holds any fund.
			if (Singleton<GameManager>.instance.NetdataManager.GetAccount().funds.Count > 0 ||
				Singleton<GameManager>.instance.NetdataManager.GetAccount().level < inductionPayment.Start_Type_Value ||
				Singleton<GameManager>.instance.NetdataManager.GetAccount().level > inductionPayment.End_Type_Value)
			{
				bResult = false;
			}
			break;
			case START_TYPE.DATE_STAGE_FAIL:
			// The range applies to the ID of the last selected dungeon stage, not to the account
			// level.
			if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID >= inductionPayment.Start_Type_Value &&
				Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID <= inductionPayment.End_Type_Value)
			{
				bResult = true;
			}
			else
			{
				bResult = false;
			}
			break;
			// Sale-shop rows never pass, so they never appear in GetInductionPaymentList's result.
			case START_TYPE.DATE_SALE_SHOP:
			{
				bResult = false;
			}
			break;
		}
		return bResult;
	}
	private bool CheckRepeatType(InductionPayment.DataSegment inductionPayment)
	{
		bool bResult = true;
		switch ((REPEAT_TYPE)inductionPayment.Repeat_Type)
		{
			case REPEAT_TYPE.NONE:
			{
				var accountUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();

				// When decoding yields null, the row is treated as not yet shown.
				IntList intList = NJson.Decode<IntList>(PlayerPrefs.GetString(accountUID + "ShowInductionPayMentList"));
				if (intList != null &&
					intList.list.Contains(inductionPayment.Index))
				{
					bResult = false;
				}
			}
			break;
			case REPEAT_TYPE.RESTART:
			{
				if (showList.Contains(inductionPayment.Index))
				{
					bResult = false;
				}
			}
			break;
			case REPEAT_TYPE.ONE_DAY:
			{
				DictionaryIntInt dictionaryIntInt = NJson.Decode<DictionaryIntInt>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "ShowInductionPayMentOneDayDic"));
				if (dictionaryIntInt != null && dictionaryIntInt.dic.ContainsKey(inductionPayment.Index.ToString()))
				{
					// Only day-of-year is compared. A row shown on day 45 stays hidden for the
					// rest of that day and shows again on day 46; a year later, day 45 would hide
					// it again if the stored value was never updated.
					if (dictionaryIntInt.dic[inductionPayment.Index.ToString()] == Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear)
					{
						bResult = false;
					}
				}
			}
			break;
			case REPEAT_TYPE.REPEAT:
			{
				bResult = true;
			}
			break;
		}
		return bResult;
	}

	/// <summary>
	/// ONCE requires every non-zero goods ID to have a goods row that can still be bought. ALL
	/// passes at the first buyable ID in the order 1 to 3 (GoodsID1 sold out and GoodsID2 buyable
	/// gives true), but a missing goods row met before that fails it, and all-zero IDs fail. COUNT
	/// checks only GoodsID1. DATE and unknown types pass.
	/// </summary>
	private bool CheckEndType(InductionPayment.DataSegment inductionPayment)
	{
		switch ((END_TYPE)inductionPayment.End_Type)
		{
			case END_TYPE.ONCE:
			{
				if (inductionPayment.GoodsID1 != 0)
				{
					Goods.DataSegment goodsDataSegment = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1);
					if (goodsDataSegment == null)
					{
						return false;
					}
					if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goodsDataSegment) == 0)
					{
						return false;
					}
				}
				if (inductionPayment.GoodsID2 != 0)
				{
					Goods.DataSegment goodsDataSegment = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID2);
					if (goodsDataSegment == null)
					{
						return false;
					}
					if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goodsDataSegment) == 0)
					{
						return false;
					}
				}
				if (inductionPayment.GoodsID3 != 0)
				{
					Goods.DataSegment goodsDataSegment = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID3);
					if (goodsDataSegment == null)
					{
						return false;
					}
					if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goodsDataSegment) == 0)
					{
						return false;
					}
				}
			}
			break;
			case END_TYPE.ALL:
			{
				if (inductionPayment.GoodsID1 != 0)
				{
					Goods.DataSegment goodsDataSegment = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1);
					if (goodsDataSegment == null)
					{
						return false;
					}
					if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goodsDataSegment) > 0)
					{
						return true;
					}
				}
				if (inductionPayment.GoodsID2 != 0)
				{
					Goods.DataSegment goodsDataSegment = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID2);
					if (goodsDataSegment == null)
					{
						return false;
					}
					if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goodsDataSegment) > 0)
					{
						return true;
					}
				}
				if (inductionPayment.GoodsID3 != 0)
				{
					Goods.DataSegment goodsDataSegment = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID3);
					if (goodsDataSegment == null)
					{
						return false;
					}
					if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goodsDataSegment) > 0)
					{
						return true;
					}
				}
				return false;
			}
			case END_TYPE.COUNT:
			{
				// COUNT does not skip a zero GoodsID1, so the lookup runs for index 0 and fails
				// only if no goods row has that index.
				Goods.DataSegment goodsDataSegment = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1);
				if (goodsDataSegment == null)
				{
					return false;
				}
				if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goodsDataSegment) <= 0)
				{
					return false;
				}
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Records a displayed row so that CheckRepeatType filters it later; REPEAT rows record nothing
	/// and so can always reappear.
	/// </summary>
	public void ShowInductionPayment(InductionPayment.DataSegment inductionPayment)
	{
		switch ((REPEAT_TYPE)inductionPayment.Repeat_Type)
		{
			case REPEAT_TYPE.NONE:
			{
				AddNonRepeatList(inductionPayment.Index);
			}
			break;
			case REPEAT_TYPE.RESTART:
			{
				AddShowList(inductionPayment.Index);
			}
			break;
			case REPEAT_TYPE.ONE_DAY:
			{
				AddOneDayDic(inductionPayment.Index);
			}
			break;
			case REPEAT_TYPE.REPEAT:
			{
			}
			break;
		}
	}
	
	private void AddShowList(int index)
	{
		if (!showList.Contains(index))
		{
			showList.Add(index);
		}
	}
	
	/// <summary>
	/// Read-modify-write of the per-account JSON list: the index is added only once, and the whole
	/// list is saved back on every call.
	/// </summary>
	private void AddNonRepeatList(int index)
	{
		var accountUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();

		IntList intList = NJson.Decode<IntList>(PlayerPrefs.GetString(accountUID + "ShowInductionPayMentList"));
		if (intList == null)
		{
			intList = new IntList();
		}
		if (!intList.list.Contains(index))
		{
			intList.list.Add(index);
		}
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "ShowInductionPayMentList", NJson.Encode(intList));
	}

	/// <summary>
	/// Stores today's day-of-year for the row and overwrites any earlier day; a row shown on day 45
	/// and again on day 46 ends up stored as 46.
	/// </summary>
	private void AddOneDayDic(int index)
	{
		var accountUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();

		DictionaryIntInt dictionaryIntInt = NJson.Decode<DictionaryIntInt>(PlayerPrefs.GetString(accountUID + "ShowInductionPayMentOneDayDic"));
		if (dictionaryIntInt == null)
		{
			dictionaryIntInt = new DictionaryIntInt();
		}
		if (dictionaryIntInt.dic.ContainsKey(index.ToString()))
		{
			dictionaryIntInt.dic[index.ToString()] = Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear;
		}
		else
		{
			dictionaryIntInt.dic.Add(index.ToString(), Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear);
		}
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "ShowInductionPayMentOneDayDic", NJson.Encode(dictionaryIntInt));
	}

	public string GetUrl()
	{
		// Parts are joined with no separators added between root, server type and "/Image/", so
		// the NetworkMessenger values must carry their own slashes.
		return "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + NetworkMessenger.CDNServType + "/Image/";
	}

	public string GetImageURL(InductionPayment.DataSegment inductionPayment)
	{
		// Looks up the image file for the current language and returns an empty string, not null,
		// when no entry exists.
		InductionPayment_IMAGE_URL.DataSegment dataSegment = TableManager.GetInductionPayment_IMAGE_URLByImageFile(inductionPayment.ImageFile, Util.GetLanguageString());
		if (dataSegment != null)
		{
			return dataSegment.Image_URL;
		}
		return string.Empty;
	}

	public string GetSmallImageURL(InductionPayment.DataSegment inductionPayment)
	{
		// Same lookup as GetImageURL, keyed by the small image file name instead.
		InductionPayment_IMAGE_URL.DataSegment dataSegment = TableManager.GetInductionPayment_IMAGE_URLByImageFile(inductionPayment.ImageFile_Small, Util.GetLanguageString());
		if (dataSegment != null)
		{
			return dataSegment.Image_URL;
		}
		return string.Empty;
	}
}
