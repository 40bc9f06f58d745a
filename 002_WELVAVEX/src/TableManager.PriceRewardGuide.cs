/*
 * Static lookups over the game's data sheets. Every method fetches a sheet from
 * GameManager.instance.LDRepository.kRepository by table type and sheet name, and answers null or
 * 0 when the repository or sheet is absent. The price-rate trio works as a unit: GetPriceRate
 * picks the row for a purchase count and falls back on GetMaxPriceRateData and GetMaxPriceRate
 * when that row's rate is zero. The rank-reward filters are layered on GetRankRewardByRewardClass
 * or GetRankRewardByRankTypeValue and narrow their arrays in memory. Guide lookups by grade share
 * a static per-grade cache that LoadGuide fills once, on first use, with each grade's list sorted
 * by Index.
 */
using System.Collections.Generic;
using System;
public partial class TableManager
{
	/// <summary>
	/// DungeonInfo.Type values, as the dungeon modes of the global DUNGEON_TYPE.
	/// </summary>
	public enum DUNGEON_TYPE
	{
		/// <summary>
		/// Each member takes the numeric value of a differently named global member, so casting to
		/// or from global::DUNGEON_TYPE keeps the number; for example, ANCIENT_DUNGEON has the same
		/// value as global WEEKLY_DUNGEON.
		/// </summary>
		NORMAL = global::DUNGEON_TYPE.NORMAL_DUNGEON,
		DAILY_STAGE = global::DUNGEON_TYPE.HEROES_TOWER,
		WORLD_BOSS = global::DUNGEON_TYPE.GUILD_DUNGEON,
		ANCIENT_DUNGEON = global::DUNGEON_TYPE.WEEKLY_DUNGEON,
		HERO_SPARE_RING = global::DUNGEON_TYPE.HEROES_BATTLE,
	}

	/// <summary>
	/// DungeonInfo.Difficulty, as STAGE_DIFFICULTY.
	/// </summary>
	public enum DUNGEON_DIFFICULTY { EASY = STAGE_DIFFICULTY.EAZY, MIDDLE = STAGE_DIFFICULTY.NORMAL, HARD = STAGE_DIFFICULTY.HARD, NIGHTMARE = STAGE_DIFFICULTY.HELL }

	/// <summary>
	/// The values equal the CURRENCY codes, so an (int) cast of a member yields the matching
	/// CURRENCY number.
	/// </summary>
	public enum CURRENCY_INDEX { TRAINING_TICKET = CURRENCY.TRAIN_TICKET, SKIP_TICKET = CURRENCY.SKIP_TICKET }

	public enum NORMAL_DUNGEON_FIX_VALUE { STAGE_FIRST = 1 }

	/// <summary>
	/// Apply codes of IsErrorLengthByApply and IsProhibitByApply.
	/// </summary>
	public struct TABLE_CODE_CHECK_APPLY
	{
		public const int GUILD_NAME = PROHIBIT.PROHIBIT_GUILD_NAME;
	}

	/// <summary>
	/// Returns the rate column selected by priceRateType, read from the PRICE_RATE row whose
	/// Buy_Count equals buyCount. If no row has that count, the row with the largest Buy_Count is
	/// used. If the repository is missing, the result is 0; it is also 0 when the sheet can't be
	/// cast to PRICE_RATE.
	/// </summary>
	public static int GetPriceRate(int priceRateType, int buyCount)
	{
		int rate = 0;
		RowDataContainer.PRICE_RATE.DataSegment ratedata = null;

		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.PRICE_RATE kPTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "PRICE_RATE") as RowDataContainer.PRICE_RATE;

			if (kPTable == null)
				return 0;

			var kDataList = kPTable.GetDataUnitsToArrayByType<RowDataContainer.PRICE_RATE.DataSegment>();
			// The whole array is scanned without breaking, so if several rows share the same
			// Buy_Count, the last one wins.
			for (int i = 0; i < kDataList.Length; i++)
			{
				if (buyCount == kDataList[i].Buy_Count)
				{
					ratedata = kDataList[i];
				}
			}
		
			if (ratedata == null)
			{
				//처음값을 설정함
				ratedata = kDataList[0];

				//최대값을 구함
				for (int i = 0; i < kDataList.Length; i++)
				{
					if (ratedata.Buy_Count < kDataList[i].Buy_Count)
					{
						ratedata = kDataList[i];
					}
				}
			}

			// A priceRateType outside these cases leaves rate at 0. That value then goes through
			// the fallback below.
			switch (priceRateType)
			{
				case (int)Common.ePriceRateType.GoldUp:
					rate = ratedata.Gold_Add_Rate;
					break;
				case (int)Common.ePriceRateType.StaminaAdd:
					rate = ratedata.Energy_Add_Rate;
					break;
				case (int)Common.ePriceRateType.NormalShopUp:
					rate = ratedata.Normal_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.GuildShopUp:
					rate = ratedata.Guild_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.AreanShopUp:
					rate = ratedata.PvP_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.SecretShopUp:
					rate = ratedata.Secret_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.Dark_ShopUp:
					rate = ratedata.Dark_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.PvPRe_EnterUp:
					rate = ratedata.PvP_Re_Enter_Rate;
					break;
				case (int)Common.ePriceRateType.Training_Ticket:
					rate = ratedata.Training_Ticket_Rate;
					break;
				case (int)Common.ePriceRateType.TOHRe_EnterUp:
					rate = ratedata.TOH_Re_Enter_Rate;
					break;
				case (int)Common.ePriceRateType.HeartShopUp:
					rate = ratedata.Heart_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.JewelInvenExpand:
					rate = ratedata.Jewel_Inven_Expand_Rate;
					break;
				case (int)Common.ePriceRateType.SpirSanctuaryExpand:
					rate = ratedata.Spirit_Sanctum_Expand_Rate;
					break;
				case (int)Common.ePriceRateType.SpirInvenExpand:
					rate = ratedata.Spirit_Inven_Expand_Rate;
					break;
				case (int)Common.ePriceRateType.TeamPvPRe_EnterUp:
					rate = ratedata.TeamPvP_Re_Enter_Rate;
					break;
				case (int)Common.ePriceRateType.TeamPvPShopUp:
					rate = ratedata.TeamPvP_Shop_Rate;
					break;
			}
		}

		// A zero rate on a row further along than the row holding the type's highest rate is
		// replaced by that highest rate. For example, take rows Buy_Count 1, 2 and 3 with rates
		// 100, 200 and 0, and buyCount 3. Row 3 gives 0, the max-rate row has Buy_Count 2, and
		// since 3 > 2 the result is 200. For a zero on a row at or before the max-rate row, the 0
		// is kept.
		if (rate == 0 && ratedata != null)
		{
			if (ratedata.Buy_Count > GetMaxPriceRateData(priceRateType).Buy_Count)
				rate = GetMaxPriceRate(priceRateType);
		}

		return rate;
	}

	/// <summary>
	/// Returns the highest value in the rate column chosen by priceRateType across all PRICE_RATE
	/// rows. It finds the best row with the same scan as GetMaxPriceRateData and then reads that
	/// row's column.
	/// </summary>
	public static int GetMaxPriceRate(int priceRateType)
	{
		int rate = 0;
		RowDataContainer.PRICE_RATE.DataSegment ratedata = null;

		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.PRICE_RATE kPTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "PRICE_RATE") as RowDataContainer.PRICE_RATE;

			if (kPTable == null)
				return 0;

			var kDataList = kPTable.GetDataUnitsToArrayByType<RowDataContainer.PRICE_RATE.DataSegment>();

			// The scan starts from the first row and swaps only on a strict less-than. When rows
			// tie on the maximum, the earliest tied row is the one kept.
			ratedata = kDataList[0];

			//최대값을 구함
			for (int i = 0; i < kDataList.Length; i++)
			{
				bool bSwap = false;
				// An unknown priceRateType never sets bSwap, so the first row stays selected, and
				// the switch below then leaves rate at 0.
				switch (priceRateType)
				{
					case (int)Common.ePriceRateType.GoldUp:
					    bSwap = ratedata.Gold_Add_Rate < kDataList[i].Gold_Add_Rate;
						break;
					case (int)Common.ePriceRateType.StaminaAdd:
						bSwap = ratedata.Energy_Add_Rate < kDataList[i].Energy_Add_Rate;
						break;
					case (int)Common.ePriceRateType.NormalShopUp:
						bSwap = ratedata.Normal_Shop_Rate < kDataList[i].Normal_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.GuildShopUp:
						bSwap = ratedata.Guild_Shop_Rate < kDataList[i].Guild_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.AreanShopUp:
						bSwap = ratedata.PvP_Shop_Rate < kDataList[i].PvP_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.SecretShopUp:
						bSwap = ratedata.Secret_Shop_Rate < kDataList[i].Secret_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.Dark_ShopUp:
						bSwap = ratedata.Dark_Shop_Rate < kDataList[i].Dark_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.PvPRe_EnterUp:
						bSwap = ratedata.PvP_Re_Enter_Rate < kDataList[i].PvP_Re_Enter_Rate;
						break;
					case (int)Common.ePriceRateType.Training_Ticket:
						bSwap = ratedata.Training_Ticket_Rate < kDataList[i].Training_Ticket_Rate;
						break;
					case (int)Common.ePriceRateType.TOHRe_EnterUp:
						bSwap = ratedata.TOH_Re_Enter_Rate < kDataList[i].TOH_Re_Enter_Rate;
						break;
					case (int)Common.ePriceRateType.HeartShopUp:
						bSwap = ratedata.Heart_Shop_Rate < kDataList[i].Heart_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.JewelInvenExpand:
						bSwap = ratedata.Jewel_Inven_Expand_Rate < kDataList[i].Jewel_Inven_Expand_Rate;
						break;
					case (int)Common.ePriceRateType.SpirSanctuaryExpand:
						bSwap = ratedata.Spirit_Sanctum_Expand_Rate < kDataList[i].Spirit_Sanctum_Expand_Rate;
						break;
					case (int)Common.ePriceRateType.SpirInvenExpand:
						bSwap = ratedata.Spirit_Inven_Expand_Rate < kDataList[i].Spirit_Inven_Expand_Rate;
						break;
					case (int)Common.ePriceRateType.TeamPvPRe_EnterUp:
						bSwap = ratedata.TeamPvP_Re_Enter_Rate < kDataList[i].TeamPvP_Re_Enter_Rate;
						break;
					case (int)Common.ePriceRateType.TeamPvPShopUp:
						bSwap = ratedata.TeamPvP_Shop_Rate < kDataList[i].TeamPvP_Shop_Rate;
						break;
				}

				if (bSwap)
				{
					ratedata = kDataList[i];
				}
			}
		}

		// ratedata is null here only when the repository was missing, so that path returns 0.
		if (ratedata != null)
		{
			switch (priceRateType)
			{
				case (int)Common.ePriceRateType.GoldUp:
					rate = ratedata.Gold_Add_Rate;
					break;
				case (int)Common.ePriceRateType.StaminaAdd:
					rate = ratedata.Energy_Add_Rate;
					break;
				case (int)Common.ePriceRateType.NormalShopUp:
					rate = ratedata.Normal_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.GuildShopUp:
					rate = ratedata.Guild_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.AreanShopUp:
					rate = ratedata.PvP_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.SecretShopUp:
					rate = ratedata.Secret_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.Dark_ShopUp:
					rate = ratedata.Dark_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.PvPRe_EnterUp:
					rate = ratedata.PvP_Re_Enter_Rate;
					break;
				case (int)Common.ePriceRateType.Training_Ticket:
					rate = ratedata.Training_Ticket_Rate;
					break;
				case (int)Common.ePriceRateType.TOHRe_EnterUp:
					rate = ratedata.TOH_Re_Enter_Rate;
					break;
				case (int)Common.ePriceRateType.HeartShopUp:
					rate = ratedata.Heart_Shop_Rate;
					break;
				case (int)Common.ePriceRateType.JewelInvenExpand:
					rate = ratedata.Jewel_Inven_Expand_Rate;
					break;
				case (int)Common.ePriceRateType.SpirSanctuaryExpand:
					rate = ratedata.Spirit_Sanctum_Expand_Rate;
					break;
				case (int)Common.ePriceRateType.SpirInvenExpand:
					rate = ratedata.Spirit_Inven_Expand_Rate;
					break;
				case (int)Common.ePriceRateType.TeamPvPRe_EnterUp:
					rate = ratedata.TeamPvP_Re_Enter_Rate;
					break;
				case (int)Common.ePriceRateType.TeamPvPShopUp:
					rate = ratedata.TeamPvP_Shop_Rate;
					break;
			}
		}

		return rate;
	}

	/// <summary>
	/// Returns the whole PRICE_RATE row holding the largest value in the column chosen by
	/// priceRateType; ties keep the earliest row. GetPriceRate compares the Buy_Count of this row
	/// to decide its zero-rate fallback. An unknown type returns the first row. A missing
	/// repository, or a sheet that isn't PRICE_RATE, returns null.
	/// </summary>
	public static RowDataContainer.PRICE_RATE.DataSegment GetMaxPriceRateData(int priceRateType)
	{
		RowDataContainer.PRICE_RATE.DataSegment ratedata = null;

		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.PRICE_RATE kPTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "PRICE_RATE") as RowDataContainer.PRICE_RATE;

			if (kPTable == null)
				return null;

			var kDataList = kPTable.GetDataUnitsToArrayByType<RowDataContainer.PRICE_RATE.DataSegment>();

			ratedata = kDataList[0];

			//최대값을 구함
			for (int i = 0; i < kDataList.Length; i++)
			{
				bool bSwap = false;
				switch (priceRateType)
				{
					case (int)Common.ePriceRateType.GoldUp:
						bSwap = ratedata.Gold_Add_Rate < kDataList[i].Gold_Add_Rate;
						break;
					case (int)Common.ePriceRateType.StaminaAdd:
						bSwap = ratedata.Energy_Add_Rate < kDataList[i].Energy_Add_Rate;
						break;
					case (int)Common.ePriceRateType.NormalShopUp:
						bSwap = ratedata.Normal_Shop_Rate < kDataList[i].Normal_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.GuildShopUp:
						bSwap = ratedata.Guild_Shop_Rate < kDataList[i].Guild_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.AreanShopUp:
						bSwap = ratedata.PvP_Shop_Rate < kDataList[i].PvP_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.SecretShopUp:
						bSwap = ratedata.Secret_Shop_Rate < kDataList[i].Secret_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.Dark_ShopUp:
						bSwap = ratedata.Dark_Shop_Rate < kDataList[i].Dark_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.PvPRe_EnterUp:
						bSwap = ratedata.PvP_Re_Enter_Rate < kDataList[i].PvP_Re_Enter_Rate;
						break;
					case (int)Common.ePriceRateType.Training_Ticket:
						bSwap = ratedata.Training_Ticket_Rate < kDataList[i].Training_Ticket_Rate;
						break;
					case (int)Common.ePriceRateType.TOHRe_EnterUp:
						bSwap = ratedata.TOH_Re_Enter_Rate < kDataList[i].TOH_Re_Enter_Rate;
						break;
					case (int)Common.ePriceRateType.HeartShopUp:
						bSwap = ratedata.Heart_Shop_Rate < kDataList[i].Heart_Shop_Rate;
						break;
					case (int)Common.ePriceRateType.JewelInvenExpand:
						bSwap = ratedata.Jewel_Inven_Expand_Rate < kDataList[i].Jewel_Inven_Expand_Rate;
						break;
					case (int)Common.ePriceRateType.SpirSanctuaryExpand:
						bSwap = ratedata.Spirit_Sanctum_Expand_Rate < kDataList[i].Spirit_Sanctum_Expand_Rate;
						break;
					case (int)Common.ePriceRateType.SpirInvenExpand:
						bSwap = ratedata.Spirit_Inven_Expand_Rate < kDataList[i].Spirit_Inven_Expand_Rate;
						break;
					case (int)Common.ePriceRateType.TeamPvPRe_EnterUp:
						bSwap = ratedata.TeamPvP_Re_Enter_Rate < kDataList[i].TeamPvP_Re_Enter_Rate;
						break;
					case (int)Common.ePriceRateType.TeamPvPShopUp:
						bSwap = ratedata.TeamPvP_Shop_Rate < kDataList[i].TeamPvP_Shop_Rate;
						break;
				}

				if (bSwap)
				{
					ratedata = kDataList[i];
				}
			}
		}

		return ratedata;
	}

	/// <summary>
	/// Returns the first Attribute_Control row matching AttributeIndex. It returns null if the
	/// repository or sheet is missing, or if no row matches.
	/// </summary>
	public static RowDataContainer.Attribute_Control.DataSegment GetAttributeControlByAttributeIndex(int AttributeIndex)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Attribute_Control kControlTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Attribute_Control, "Attribute_Control") as RowDataContainer.Attribute_Control;

			if (kControlTable == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kControlTable.GetAttributeControlByAttributeIndex(AttributeIndex);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnit(0) as RowDataContainer.Attribute_Control.DataSegment;
		}

		return null;
	}

	/// <summary>
	/// Reads the ATT_TO_n column of the row for AttributeIndex, where n is TargetAttibuteIndex. For
	/// example, target 3 returns ATT_TO_3. Targets outside 0 to 6 return 0, and so does a missing
	/// row, so a 0 can't tell a real zero apart from a failed lookup.
	/// </summary>
	public static int GetAttributeValue(int AttributeIndex, int TargetAttibuteIndex)
	{
		RowDataContainer.Attribute_Control.DataSegment Data = GetAttributeControlByAttributeIndex(AttributeIndex);
		
		if (Data != null)
		{
			switch (TargetAttibuteIndex)
			{
				case 0:
					return Data.ATT_TO_0;
				case 1:
					return Data.ATT_TO_1;
				case 2:
					return Data.ATT_TO_2;
				case 3:
					return Data.ATT_TO_3;
				case 4:
					return Data.ATT_TO_4;
				case 5:
					return Data.ATT_TO_5;
				case 6:
					return Data.ATT_TO_6;
				default:
					break;
			}
		}

		return 0;
	}
	
	//보상
	public static RowDataContainer.Reward.DataSegment[] GetRewardByRewardIndex(int RewardIndex)
	{
		// Returns every Reward row that GetRewardByRewardID finds for RewardIndex, as an array.
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Reward kReward = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "Reward") as RowDataContainer.Reward;

			if (kReward == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kReward.GetRewardByRewardID(RewardIndex);

			// When no rows match, null is returned rather than an empty array, so callers must
			// test for null.
			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnitsToArrayByType<RowDataContainer.Reward.DataSegment>();
		}

		return null;
	}

	/// <summary>
	/// Returns all Reward_Character rows for itemID. The result is null when the repository or
	/// sheet is missing, or when nothing matches.
	/// </summary>
	public static RowDataContainer.Reward_Character.DataSegment[] GetRewardCharacterByItemID(long itemID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Reward_Character kReward = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "Reward_Character") as RowDataContainer.Reward_Character;

			if (kReward == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kReward.GetRewardCharacterByItemID(itemID);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnitsToArrayByType<RowDataContainer.Reward_Character.DataSegment>();
		}

		return null;
	}

	/// <summary>
	/// Same pattern as the character lookup, over the Reward_Jewel sheet.
	/// </summary>
	public static RowDataContainer.Reward_Jewel.DataSegment[] GetRewardJewelByItemID(long itemID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Reward_Jewel kReward = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "Reward_Jewel") as RowDataContainer.Reward_Jewel;

			if (kReward == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kReward.GetRewardJewelByItemID(itemID);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnitsToArrayByType<RowDataContainer.Reward_Jewel.DataSegment>();
		}

		return null;
	}

	/// <summary>
	/// Same pattern as the character lookup, over the Reward_Spirit sheet.
	/// </summary>
	public static RowDataContainer.Reward_Spirit.DataSegment[] GetRewardSpiritByItemID(long itemID)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Reward_Spirit kReward = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "Reward_Spirit") as RowDataContainer.Reward_Spirit;

			if (kReward == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kReward.GetRewardSpiritByItemID(itemID);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnitsToArrayByType<RowDataContainer.Reward_Spirit.DataSegment>();
		}

		return null;
	}

	/// <summary>
	/// Returns all RankReward rows for a RankTypeValue, or null when none match. The next two
	/// methods filter this result.
	/// </summary>
	public static RowDataContainer.RankReward.DataSegment[] GetRankRewardByRankTypeValue(int RankTypeValue)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.RankReward kReward = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "RankReward") as RowDataContainer.RankReward;

			if (kReward == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kReward.GetRankRewardByRankTypeValue(RankTypeValue);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnitsToArrayByType<RowDataContainer.RankReward.DataSegment>();
		}

		return null;
	}

	/// <summary>
	/// Narrows the RankTypeValue rows to those whose RankType equals Type, keeping table order.
	/// </summary>
	public static List<RowDataContainer.RankReward.DataSegment> GetRankRewardByRankTypeValueNType(int RankTypeValue, int Type)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.RankReward.DataSegment[] kDatas = GetRankRewardByRankTypeValue(RankTypeValue);

			List<RowDataContainer.RankReward.DataSegment> retData = new List<RowDataContainer.RankReward.DataSegment>();
			if (kDatas == null)
				return retData;

			foreach (var item in kDatas)
			{
				if (item.RankType == Type)
				{
					retData.Add(item);
				}
			}

			return retData;
		}

		return null;
	}

	/// <summary>
	/// Returns the first row, within the RankTypeValue and Type filter, whose Min to Max range
	/// contains minValue.
	/// </summary>
	public static RowDataContainer.RankReward.DataSegment GetRankRewardByRankTypeValueNTypeNMinMax(int RankTypeValue, int Type, int minValue)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			List<RowDataContainer.RankReward.DataSegment> kDatas = GetRankRewardByRankTypeValueNType(RankTypeValue, Type);

			// The helper returns null only when the repository is missing, which was checked
			// above, so no null test is made before iterating.
			foreach (var item in kDatas)
			{
				// Both bounds are inclusive, and rows are checked in table order. For example,
				// with Min 1 and Max 10, minValue 10 matches; if ranges overlap, the earlier row
				// is returned.
				if (item.Min <= minValue && item.Max >= minValue)
				{
					return item;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns all RankReward rows of a RewardClass, or null when none match. Every "ByRewardClass"
	/// filter below starts from this array.
	/// </summary>
	public static RowDataContainer.RankReward.DataSegment[] GetRankRewardByRewardClass(int RewardClass)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.RankReward kReward = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "RankReward") as RowDataContainer.RankReward;

			if (kReward == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kReward.GetRankRewardByRewardClass(RewardClass);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnitsToArrayByType<RowDataContainer.RankReward.DataSegment>();
		}

		return null;
	}

	/// <summary>
	/// Returns all RankReward rows of a RankType, or null when none match.
	/// </summary>
	public static RowDataContainer.RankReward.DataSegment[] GetRankRewardByRankType(int RankType)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.RankReward kReward = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Reward, "RankReward") as RowDataContainer.RankReward;

			if (kReward == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kReward.GetRankRewardByRankType(RankType);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnitsToArrayByType<RowDataContainer.RankReward.DataSegment>();
		}

		return null;
	}

	public static RowDataContainer.RankReward.DataSegment GetRankRewardByRankClassNTypeNMinMax(int RankClass, int Type, int minValue)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			List<RowDataContainer.RankReward.DataSegment> kDatas = GetRankRewardByRewardClassNRankType(RankClass, Type);
			if (kDatas == null)
				return null;

			foreach (var item in kDatas)
			{
				if (item.Min <= minValue && item.Max >= minValue)
				{
					return item;
				}
			}
		}

		return null;
	}

	public static List<RowDataContainer.RankReward.DataSegment> GetRankRewardByRewardClassNRankType(int RewardClass, int RankType)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.RankReward.DataSegment[] kDatas = GetRankRewardByRewardClass(RewardClass);
			if (kDatas == null)
				return null;

			List<RowDataContainer.RankReward.DataSegment> retData = new List<RowDataContainer.RankReward.DataSegment>();
			foreach (var item in kDatas)
			{
				if (item.RankType == RankType)
				{
					retData.Add(item);
				}
			}
			return retData;
		}

		return null;
	}

	/// <summary>
	/// Keeps RewardClass rows that match both RankType and RankTypeValue, in table order. It
	/// returns an empty list when the class has no rows.
	/// </summary>
	public static List<RowDataContainer.RankReward.DataSegment> GetRankRewardByRewardClassNRankTypeNRankTypeValue(int RewardClass, int RankType, int RankTypeValue)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.RankReward.DataSegment[] kDatas = GetRankRewardByRewardClass(RewardClass);

			List<RowDataContainer.RankReward.DataSegment> retData = new List<RowDataContainer.RankReward.DataSegment>();
			if (kDatas == null)
				return retData;

			foreach (var item in kDatas)
			{
				if (item.RankType == RankType && item.RankTypeValue == RankTypeValue)
				{
					retData.Add(item);
				}
			}
			return retData;
		}

		return null;
	}

	/// <summary>
	/// Keeps RewardClass rows with the given RankTypeValue, sorted by ascending Max before they are
	/// returned.
	/// </summary>
	public static List<RowDataContainer.RankReward.DataSegment> GetRankRewardByRewardClassNRankTypeValue(int RewardClass, int RankTypeValue)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.RankReward.DataSegment[] kDatas = GetRankRewardByRewardClass(RewardClass);

			List<RowDataContainer.RankReward.DataSegment> retData = new List<RowDataContainer.RankReward.DataSegment>();
			if (kDatas == null)
				return retData;

			foreach (var item in kDatas)
			{
				if (item.RankTypeValue == RankTypeValue)
				{
					retData.Add(item);
				}
			}
			//정렬하여 return
			retData.Sort((x, y) => x.Max.CompareTo(y.Max));
			return retData;
		}

		return null;
	}

	/// <summary>
	/// Finds the reward bracket after the one containing curMaxValue, among the RewardClass rows
	/// with the given RankTypeValue ordered by Max. Take brackets [1,10], [11,20] and [21,30]. A
	/// value of 15 lies in index 1, so [21,30] is returned. A value of 0 lies below every bracket,
	/// so [1,10] is returned. A value of 25 lies in the last bracket, so null is returned, and so
	/// is a value that falls in a gap between brackets.
	/// </summary>
	public static RowDataContainer.RankReward.DataSegment GetRankRewardByFriendBossNextReward(int RewardClass, int RankTypeValue, long curMaxValue)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.RankReward.DataSegment[] kDatas = GetRankRewardByRewardClass(RewardClass);
			if (kDatas == null)
				return null;

			List<RowDataContainer.RankReward.DataSegment> retData = new List<RowDataContainer.RankReward.DataSegment>();
			foreach (var item in kDatas)
			{
				if (item.RankTypeValue == RankTypeValue)
				{
					retData.Add(item);
				}
			}

			// Sorting by Max ascending makes curIndex + 1 the next-higher bracket. List.Sort is
			// not stable, so the order of rows with equal Max is not fixed.
			retData.Sort((x, y) => { return x.Max.CompareTo(y.Max); });

			int curIndex = -1;
			for (int i = 0; i < retData.Count; i++)
			{
				if (retData[i].Min <= curMaxValue && curMaxValue <= retData[i].Max)
				{ curIndex = i; break; }
			}

			// This check runs after the search, and it wins over any match found. A value under
			// the first bracket's Min yields that first bracket.
			if (retData.Count > 0 && retData[0].Min > curMaxValue)
			{ return retData[0]; }

			// Count >= curIndex + 2 checks that a bracket exists after the matched one.
			if (curIndex != -1 && retData.Count >= (curIndex + 2))
			{ return retData[curIndex + 1]; }
		}

		return null;
	}
	
	//가이드

	public static RowDataContainer.Guide.DataSegment GetGuideByIndex(int GuideIndex)
	{
		// Returns the first Guide row with the given index. It returns null if the repository or
		// sheet is missing, or if no row matches.
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Guide kGuideTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guide, "Guide") as RowDataContainer.Guide;

			if (kGuideTable == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kGuideTable.GetGuideByIndex(GuideIndex);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnit(0) as RowDataContainer.Guide.DataSegment;
		}

		return null;
	}

	/// <summary>
	/// Returns the guide with the smallest Index greater than GuideIndex within the same grade. For
	/// example, with grade indices 101, 102 and 105 and GuideIndex 102, the result is 105. It
	/// relies on LoadGuide having sorted each grade's list by Index.
	/// </summary>
	public static RowDataContainer.Guide.DataSegment GetGuideNextData(int GuideIndex, int GuideGrade)
	{
		LoadGuide();

		if (GuideDicByGuideGrade.ContainsKey(GuideGrade))
		{
			for (int i = 0; i < GuideDicByGuideGrade[GuideGrade].Count; i++)
			{
				// The list is sorted ascending, so the first Index above GuideIndex is the next
				// one. Null comes back when GuideIndex is the last in its grade or the grade is
				// not cached.
				if (GuideDicByGuideGrade[GuideGrade][i].Index > GuideIndex)
				{
					return GuideDicByGuideGrade[GuideGrade][i];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the cached guides of one grade in ascending Index order, or null for a grade that
	/// has no guides.
	/// </summary>
	public static RowDataContainer.Guide.DataSegment[] GetGuideDatasByGrade(int GuideGrade)
	{
		LoadGuide();

		if (GuideDicByGuideGrade.ContainsKey(GuideGrade))
		{
			// ToArray hands back a new array, so a caller reordering or replacing its elements
			// does not change the shared cache list.
			return GuideDicByGuideGrade[GuideGrade].ToArray();
		}

		return null;
	}

	/// <summary>
	/// Fills the static per-grade cache from the Guide sheet on first use. It groups rows by
	/// GuideGrade and then sorts each group by Index.
	/// </summary>
	private static void LoadGuide()
	{
		// A non-empty cache counts as loaded. If the Guide sheet yields no rows, the cache stays
		// empty, and every later call reads the sheet again.
		if (GuideDicByGuideGrade.Count > 0)
			return;

		// GetGuideArray returns null when the repository or the Guide sheet is missing, and the
		// cache is then left empty.
		var datas = GetGuideArray();
		if (datas == null)
			return;
		foreach (var data in datas)
		{
			if (!GuideDicByGuideGrade.ContainsKey(data.GuideGrade))
			{
				GuideDicByGuideGrade.Add(data.GuideGrade, new List<RowDataContainer.Guide.DataSegment>());
			}
			GuideDicByGuideGrade[data.GuideGrade].Add(data);
		}

		// Sorting mutates each list's contents but not the dictionary, so iterating Keys while
		// sorting is allowed.
		foreach (var key in GuideDicByGuideGrade.Keys)
		{
			//정렬
			GuideDicByGuideGrade[key].Sort((x, y) => x.Index.CompareTo(y.Index));
		}
	}

	/// <summary>
	/// Returns every Guide row as an array. It returns null when the repository or the Guide sheet
	/// is missing.
	/// </summary>
	public static RowDataContainer.Guide.DataSegment[] GetGuideArray()
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Guide kGuideTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guide, "Guide") as RowDataContainer.Guide;

			if (kGuideTable == null)
				return null;

			return kGuideTable.GetDataUnitsToArrayByType<RowDataContainer.Guide.DataSegment>();
		}

		return null;
	}

	/// <summary>
	/// Returns all GuideStep rows for a guide index, or null when none match.
	/// </summary>
	public static RowDataContainer.GuideStep.DataSegment[] GetGuideStepByIndex(int GuideIndex)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.GuideStep kGuideTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guide, "GuideStep") as RowDataContainer.GuideStep;

			if (kGuideTable == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kGuideTable.GetGuideStepByGuideIndex(GuideIndex);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnitsToArrayByType<RowDataContainer.GuideStep.DataSegment>();
		}

		return null;
	}

	//컨텐츠정보
	public static RowDataContainer.Contents.DataSegment[] GetContents()
	{
		// Returns every Contents row. It returns null when the repository or the Contents sheet is
		// missing.
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Contents kContentsTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guide, "Contents") as RowDataContainer.Contents;

			if (kContentsTable == null)
				return null;

			return kContentsTable.GetDataUnitsToArrayByType<RowDataContainer.Contents.DataSegment>();
		}

		return null;
	}

	/// <summary>
	/// Returns the first Contents row with the given index, or null if there is none.
	/// </summary>
	public static RowDataContainer.Contents.DataSegment GetContentsByIndex(int ContentIndex)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Contents kContentsTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guide, "Contents") as RowDataContainer.Contents;

			if (kContentsTable == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kContentsTable.GetContentsByIndex(ContentIndex);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnit(0) as RowDataContainer.Contents.DataSegment;
		}

		return null;
	}

	/// <summary>
	/// Clamps the level down to the table's highest Guild_Level before the lookup. For example,
	/// with a max of 10, level 12 reads row 10. Levels below the table range are passed through
	/// unchanged, so they can still return null.
	/// </summary>
	public static RowDataContainer.GuildMain.DataSegment GetGuildMain(int guildLevel)
	{
		// GetGuildMaxLevel scans the whole GuildMain sheet, and on the clamp path it runs twice.
		if (guildLevel > GetGuildMaxLevel())
		{
			guildLevel = GetGuildMaxLevel();
		}
		return GetGuildMainByGuildLevel(guildLevel);
	}

	/// <summary>
	/// Returns the highest Guild_Level across all GuildMain rows. It returns 0 when the sheet is
	/// missing or holds no row above level 0.
	/// </summary>
	public static int GetGuildMaxLevel()
	{
		int maxlvl = 0;

		// Unlike the other lookups here, this call reads kRepository without first testing it for
		// null.
		RowDataContainer.GuildMain kGuildTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guild, "GuildMain") as RowDataContainer.GuildMain;

		if (kGuildTable == null)
			return 0;

		// Untyped rows are cast one by one to GuildMain.DataSegment to reach Guild_Level.
		var datas = kGuildTable.GetDataUnitsToArray();
		foreach (var it in datas)
		{
			var data = it as RowDataContainer.GuildMain.DataSegment;
			if (data.Guild_Level > maxlvl)
				maxlvl = data.Guild_Level;
		}

		return maxlvl;
	}

	/// <summary>
	/// Returns the first GuildMain row for the exact guildLevel. It returns null for a level with
	/// no row or a missing sheet.
	/// </summary>
	public static RowDataContainer.GuildMain.DataSegment GetGuildMainByGuildLevel(int guildLevel)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.GuildMain kGuildTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guild, "GuildMain") as RowDataContainer.GuildMain;

			if (kGuildTable == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kGuildTable.GetGuildMainByGuildLevel(guildLevel);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnit(0) as RowDataContainer.GuildMain.DataSegment;
		}

		return null;
	}
	//길드버프----------------------------------------------------
	public static RowDataContainer.Guild_Buff.DataSegment GetGuildBuffByGuildLevel(int guildLevel)
	{
		// Returns the first Guild_Buff row for the exact guildLevel. Unlike GetGuildMain, no
		// clamping is applied, so a level above the table returns null.
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Guild_Buff kGuildTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Guild, "Guild_Buff") as RowDataContainer.Guild_Buff;

			if (kGuildTable == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kGuildTable.GetGuildBuffByGuildLevel(guildLevel);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnit(0) as RowDataContainer.Guild_Buff.DataSegment;
		}

		return null;
	}  

	/// <summary>
	/// Returns the first Intro row with the given index. It returns null when the repository or
	/// sheet is missing, or when no row matches.
	/// </summary>
	public static RowDataContainer.Intro.DataSegment GetIntroByIndex(int index)
	{
		if (GameManager.instance.LDRepository.kRepository != null)
		{
			RowDataContainer.Intro kEvolutionTable = GameManager.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Intro, "Intro") as RowDataContainer.Intro;

			if (kEvolutionTable == null)
				return null;

			RowDataContainer.ResultDataChunk kResult = kEvolutionTable.GetIntroByIndex(index);

			if (kResult != null && kResult.GetDataUnitCount() > 0)
				return kResult.GetDataUnit(0) as RowDataContainer.Intro.DataSegment;
		}

		return null;
	}
}
