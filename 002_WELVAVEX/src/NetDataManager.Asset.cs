using System;
using System.Collections.Generic;
using System.Linq;
using WELVAVEX;

/// <summary>
/// Currencies, the currencies that refill over time, inventory items and what rewards give.
/// </summary>
public partial class NetDataManager
{
	#region Currencies

	// Currencies held per item, character or shop category; the others ignore the value (a goods'
	// BuyID names none for them).
	static bool IsValuedCurrency(long lCurrency)
	{
		return lCurrency == CURRENCY.ITEM || lCurrency == CURRENCY.SOUL_STONE || lCurrency == CURRENCY.GOODS_FREE_TICKET
			|| lCurrency == CURRENCY.GAIN_CHR || lCurrency == CURRENCY.GAIN_CHR_EX;
	}

	static string CurrencyKey(long lCurrency, long lValue)
	{
		return lCurrency + ":" + (IsValuedCurrency(lCurrency) ? lValue : 0);
	}

	/// <summary>
	/// How much the player holds of a currency; lValue names the item, character or shop category
	/// for the currencies that need one.
	/// </summary>
	public int GetCurrency(long lCurrency, long lValue = 0)
	{
		if (lCurrency == CURRENCY.ITEM)
		{
			return GetAccItemCountByItemID(lValue);
		}
		if (lCurrency == CURRENCY.SOUL_STONE && lValue != 0)
		{
			Character kCharacter = GetCharacter((int)lValue);
			if (kCharacter != null)
			{
				return kCharacter.soulStone;
			}
		}
		if (!IsValuedCurrency(lCurrency) && netData.dicTimeGenAsset.ContainsKey((int)lCurrency))
		{
			return GetTimeGetAssetCount(lCurrency);
		}
		long lCount;
		netData.dicCurrency.TryGetValue(CurrencyKey(lCurrency, lValue), out lCount);
		return (int)lCount;
	}

	public int GetCurrency(CURRENCY_TYPE eCurrency, long lValue = 0)
	{
		return GetCurrency((long)eCurrency, lValue);
	}

	/// <summary>
	/// Whether the player holds at least iPrice of the currency.
	/// </summary>
	public bool CheckCurrency(long lCurrency, int iPrice, long lValue = 0)
	{
		return GetCurrency(lCurrency, lValue) >= iPrice;
	}

	public bool CheckCurrency(CURRENCY_TYPE eCurrency, int iPrice, long lValue = 0)
	{
		return CheckCurrency((long)eCurrency, iPrice, lValue);
	}

	public int GetAccGold()
	{
		return GetCurrency(CURRENCY.GOLD);
	}

	public int GetAccDiamond()
	{
		return GetCurrency(CURRENCY.DIAMOND);
	}

	public int GetAccCp()
	{
		return GetCurrency(CURRENCY.CP);
	}

	public int GetGoodsFreeTicket(string strCategory)
	{
		return GetCurrency(CURRENCY.GOODS_FREE_TICKET, int.Parse(strCategory));
	}

	/// <summary>
	/// Stores what is left of a currency.
	/// </summary>
	public void SetCurrency(int iCurrency, int iRemain, long lValue)
	{
		netData.dicCurrency[CurrencyKey(iCurrency, lValue)] = iRemain;
		if (iCurrency == CURRENCY.ITEM)
		{
			SetAccItem(lValue, iRemain);
		}
		else if (iCurrency == CURRENCY.SOUL_STONE || iCurrency == CURRENCY.GAIN_CHR_EX)
		{
			Character kCharacter = GetCharacter((int)lValue);
			if (kCharacter != null)
			{
				kCharacter.soulStone = iRemain;
			}
		}
		else if (iCurrency == CURRENCY.GOODS_FREE_TICKET)
		{
			EventListener.TriggerEvent("UpdateGoodsFreeTicket");
		}
		Account.TimeGenAsset kTimeGen;
		RowDataContainer.Currency_Charge.DataSegment kCharge;
		int iRefills = GetTimeGenRefills(iCurrency, out kTimeGen, out kCharge);
		if (kTimeGen != null)
		{
			// The server's count holds the refills since the last one, and the timer runs on; at
			// the cap it was stopped and starts now.
			kTimeGen.date = kCharge != null && kTimeGen.count >= kCharge.Stack_Max ? GetServerTime() : kTimeGen.date.AddSeconds((double)iRefills * (kCharge == null ? 0 : kCharge.Charge_Time));
			kTimeGen.count = iRemain;
		}
	}

	/// <summary>
	/// A currency change from the server: what is left of it is stored, and the account's labels
	/// show it.
	/// </summary>
	public void SetAssetInfo(Asset kAsset, bool bShow = false)
	{
		if (kAsset != null && kAsset.currency != 0)
		{
			SetCurrency(kAsset.currency, kAsset.remain, kAsset.value);
			EventListener.TriggerEvent("UpdateAccInfo");
		}
	}

	public void SetAssetInfo(List<Asset> ltAsset)
	{
		SetAssetInfoList(ltAsset);
	}

	public void SetAssetInfoList(List<Asset> ltAsset, long lActingType = 0, long lPlaceType = 0, long lPlaceValue = 0)
	{
		if (ltAsset == null)
		{
			return;
		}
		foreach (Asset kAsset in ltAsset)
		{
			SetAssetInfo(kAsset);
		}
	}

	/// <summary>
	/// A daily reward that would take a capped currency over its cap asks first; the reward is
	/// then claimed through process. False tells the caller the popup took over.
	/// </summary>
	public bool CheckMaxCurrencyPopup(long lCurrency, long lCount, Action process)
	{
		if (lCurrency == CURRENCY.CP)
		{
			if (GetCurrency(CURRENCY.CP) + lCount > TableManager.GetFixCByParameter("MAX_ACCOUNT_CP").Value)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__friend_max_cp", null, process, null, true);
				return false;
			}
		}
		else if (lCurrency == CURRENCY.SANCTUM_RESET_TICKET)
		{
			long lMax = TableManager.GetFixCByParameter("SPIRIT_SANCTUM_MAX_HAVE_COUNT").Value;
			if (GetTimeGetAssetCount(CURRENCY.SANCTUM_RESET_TICKET) + lCount > lMax)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Sanctum_Reset_Ticket_Limit", new object[] { lMax.ToString() }, process, null, true);
				return false;
			}
		}
		return true;
	}

	#endregion

	#region Currencies that refill over time

	/// <summary>
	/// A refilling currency (energy, tickets, skill points): the count and when it last refilled.
	/// </summary>
	public void SetTimeGenAsset(int iCurrency, Account.TimeGenAsset kTimeGen)
	{
		if (kTimeGen == null)
		{
			return;
		}
		netData.dicTimeGenAsset[iCurrency] = kTimeGen;
		netData.dicCurrency[CurrencyKey(iCurrency, 0)] = kTimeGen.count;
		if (iCurrency == CURRENCY.SANCTUM_RESET_TICKET)
		{
			EventListener.TriggerEvent("UpdateSanctumTicketInfo");
		}
	}

	// Whole refills since the last one; none while at or over the cap.
	int GetTimeGenRefills(long lCurrency, out Account.TimeGenAsset kTimeGen, out RowDataContainer.Currency_Charge.DataSegment kCharge)
	{
		kCharge = TableManager.GetCurrencyChargeByCurrencyID((int)lCurrency);
		if (!netData.dicTimeGenAsset.TryGetValue((int)lCurrency, out kTimeGen) || kCharge == null || kCharge.Charge_Time <= 0 || kTimeGen.count >= kCharge.Stack_Max)
		{
			return 0;
		}
		double dSeconds = (GetServerTime() - kTimeGen.date).TotalSeconds;
		return dSeconds <= 0 ? 0 : (int)(dSeconds / kCharge.Charge_Time);
	}

	/// <summary>
	/// The count now: the stored count plus what refilled since, up to the cap.
	/// </summary>
	public int GetTimeGetAssetCount(long lCurrency)
	{
		Account.TimeGenAsset kTimeGen;
		RowDataContainer.Currency_Charge.DataSegment kCharge;
		int iRefills = GetTimeGenRefills(lCurrency, out kTimeGen, out kCharge);
		if (kTimeGen == null)
		{
			long lCount;
			netData.dicCurrency.TryGetValue(CurrencyKey(lCurrency, 0), out lCount);
			return (int)lCount;
		}
		return iRefills == 0 ? kTimeGen.count : Math.Min(kCharge.Stack_Max, kTimeGen.count + iRefills);
	}

	/// <summary>
	/// The cap up to which the currency refills.
	/// </summary>
	public int GetCurrencyChargeMax(long lCurrency)
	{
		RowDataContainer.Currency_Charge.DataSegment kCharge = TableManager.GetCurrencyChargeByCurrencyID((int)lCurrency);
		return kCharge == null ? 0 : kCharge.Stack_Max;
	}

	/// <summary>
	/// Seconds to the next refill; 0 when full.
	/// </summary>
	public int GetCurrencyChargeByChargeTime(long lCurrency)
	{
		Account.TimeGenAsset kTimeGen;
		RowDataContainer.Currency_Charge.DataSegment kCharge;
		GetTimeGenRefills(lCurrency, out kTimeGen, out kCharge);
		if (kTimeGen == null || kCharge == null || kCharge.Charge_Time <= 0 || GetTimeGetAssetCount(lCurrency) >= kCharge.Stack_Max)
		{
			return 0;
		}
		long lSeconds = (long)Math.Max(0d, (GetServerTime() - kTimeGen.date).TotalSeconds);
		return kCharge.Charge_Time - (int)(lSeconds % kCharge.Charge_Time);
	}

	/// <summary>
	/// Seconds until the currency is full; 0 when full.
	/// </summary>
	public int GetCurrencyChargeByChargeMax(long lCurrency)
	{
		int iNext = GetCurrencyChargeByChargeTime(lCurrency);
		if (iNext == 0)
		{
			return 0;
		}
		RowDataContainer.Currency_Charge.DataSegment kCharge = TableManager.GetCurrencyChargeByCurrencyID((int)lCurrency);
		return iNext + (kCharge.Stack_Max - GetTimeGetAssetCount(lCurrency) - 1) * kCharge.Charge_Time;
	}

	#endregion

	#region Items

	public Item GetAccItemByItemID(long lItemID)
	{
		Item kItem;
		return netData.dicItem.TryGetValue(lItemID, out kItem) ? kItem : null;
	}

	public int GetAccItemCountByItemID(long lItemID)
	{
		Item kItem = GetAccItemByItemID(lItemID);
		return kItem == null ? 0 : kItem.count;
	}

	public List<Item> GetAccItemList()
	{
		return new List<Item>(netData.dicItem.Values);
	}

	/// <summary>
	/// How many of an item the player holds now; none left removes it.
	/// </summary>
	public void SetAccItem(long lItemID, int iCount)
	{
		if (iCount <= 0)
		{
			netData.dicItem.Remove(lItemID);
		}
		else
		{
			Item kItem = GetAccItemByItemID(lItemID);
			if (kItem == null)
			{
				kItem = new Item();
				kItem.idx = lItemID;
				netData.dicItem[lItemID] = kItem;
			}
			kItem.count = iCount;
		}
		netData.dicCurrency[CurrencyKey(CURRENCY.ITEM, lItemID)] = Math.Max(0, iCount);
		EventListener.TriggerEvent("UpdateAccItem");
	}

	/// <summary>
	/// An item gained (a cost comes as a negative gain).
	/// </summary>
	public void SetCItemInfo(GameReward.CItem kItem)
	{
		if (kItem != null && kItem.idx != 0)
		{
			SetAccItem(kItem.idx, GetAccItemCountByItemID(kItem.idx) + kItem.gain);
		}
	}

	public void SetCItemInfoList(List<GameReward.CItem> ltItem)
	{
		if (ltItem == null)
		{
			return;
		}
		foreach (GameReward.CItem kItem in ltItem)
		{
			SetCItemInfo(kItem);
		}
	}

	/// <summary>
	/// The whole item stash, one "idx,count" line per item.
	/// </summary>
	public void SetStashBox(List<string> ltStash)
	{
		netData.dicItem.Clear();
		foreach (string strLine in ltStash)
		{
			string[] arrData = strLine.Split(',');
			SetAccItem(Convert.ToInt64(arrData[0]), Convert.ToInt32(arrData[1]));
		}
	}

	/// <summary>
	/// The item the server found short, kept for the stash refresh.
	/// </summary>
	public void SetRecieveLackItem(Item kItem)
	{
		netData.kRecieveLackItem = kItem;
	}

	public Item GetRecieveLackItem()
	{
		return netData.kRecieveLackItem;
	}

	#endregion

	#region Rewards

	/// <summary>
	/// Stores what a reward gave; gained characters and spirits are announced in the chat with
	/// where they came from (placeType, placeValue).
	/// </summary>
	public void SetGameRewardInfo(GameReward rewards, int actingType = 0, long actingValue = 0, long placeType = 0, long placeValue = 0)
	{
		if (rewards == null)
		{
			return;
		}
		List<int> ltCharacter = new List<int>();
		foreach (Asset kAsset in rewards.assets)
		{
			SetAssetInfo(kAsset);
			if (kAsset.currency == CURRENCY.GAIN_CHR)
			{
				ltCharacter.Add(kAsset.value);
			}
		}
		SetCItemInfoList(rewards.items);
		foreach (Jewel kJewel in rewards.jewels)
		{
			SetAccJewel(kJewel);
		}
		foreach (Spirit kSpirit in rewards.spirit)
		{
			SetSpiritInfo(kSpirit);
			Singleton<GameManager>.instance.ChatManager.GainSpiritNotice(kSpirit.gid, (int)placeType, (int)placeValue);
		}
		SetTimeGenCount(CURRENCY.ENERGY, rewards.energy);
		SetTimeGenCount(CURRENCY.SKIL_POINT, rewards.skillPoint);
		if (rewards.sanctumTicket != null && rewards.sanctumTicket.gain != 0)
		{
			SetCurrency(CURRENCY.SANCTUM_RESET_TICKET, rewards.sanctumTicket.count, 0);
			EventListener.TriggerEvent("UpdateSanctumTicketInfo");
		}
		if (ltCharacter.Count > 0)
		{
			Singleton<GameManager>.instance.ChatManager.GainCharacterNotice(ltCharacter, (int)placeType, (int)placeValue);
			// The characters again, with the heroes that joined.
			Singleton<GameManager>.instance.NetworkManager.CharacterListByGrpIDReq(GetCharacterList().ConvertAll(x => x.charGrp).Union(ltCharacter).ToList());
		}
	}

	// A reward's new count of a refilling currency.
	void SetTimeGenCount(int iCurrency, GameReward.Energy kEnergy)
	{
		if (kEnergy != null && kEnergy.gain != 0)
		{
			SetCurrency(iCurrency, kEnergy.count, 0);
		}
	}

	#endregion
}
