// Stands in for the game server: the item shops (server goods lists, paid refresh, extra slots; the
// secret and the dark shop sell while a win opened them, see StageHandlers and TowerBattleHandlers),
// purchases of table goods (energy, tickets, lucky boxes), gold charge and the ticket purchases
// of the dungeons. Prices, allowances and what is given come from the Shop, VIP and Item tables; a
// purchase the player cannot pay is refused.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ShopHandlers
	{
		// The VIP column allowing a paid refresh and the PRICE_RATE column pricing it, by category.
		static readonly Dictionary<int, string[]> dicRenewColumns = new Dictionary<int, string[]>
		{
			{ 12, new[] { "Normal_Shop_Renew", "Normal_Shop_Rate" } },
			{ 13, new[] { "Guild_Shop_Renew", "Guild_Shop_Rate" } },
			{ 14, new[] { "PvP_Shop_Renew", "PvP_Shop_Rate" } },
			{ 15, new[] { "Secret_Shop_Renew", "Secret_Shop_Rate" } },
			{ 25, new[] { "Heart_Shop_Renew", "Heart_Shop_Rate" } },
			{ 29, new[] { "Dark_Shop_Renew", "Dark_Shop_Rate" } },
			{ 58, new[] { "TeamPvP_Shop_Renew", "TeamPvP_Shop_Rate" } },
		};

		// The secret and the dark shop: open only once a stage or tower win opened them (Open).
		public const int SecretShop = 15;
		public const int DarkShop = 29;

		const string NotEnough = "Not_Enough_Capital";
		const string NoneLeft = "Not_Available_Anymore";
		const string LowVip = "Low_VIP_Action";

		// The category's goods list; a new one once the old ended (next midnight), or on a paid
		// refresh (refresh 1, priced by the refreshes made).
		public static void EFShopGetGoods(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			int iCategory = kCall.Int("category");
			Dictionary<string, string> dicCategory = Shop.Category(kTables, iCategory);
			string[] ltColumns;
			if (dicCategory == null || !dicRenewColumns.TryGetValue(iCategory, out ltColumns))
			{
				kCall.Fail(NoneLeft);
				return;
			}
			ShopList kList;
			kPlayer.dicShopLists.TryGetValue(iCategory, out kList);
			if (kList == null || kList.kEndDate <= DateTime.Now)
			{
				if (iCategory == SecretShop || iCategory == DarkShop)
				{
					kCall.Fail(NoneLeft);
					return;
				}
				kList = NewList(kTables, kPlayer, iCategory);
			}
			JsonObject kAsset = null;
			if (kCall.Int("refresh") == 1)
			{
				if (Shop.Int(kPlayer.VipRow(kTables), ltColumns[0]) != 1)
				{
					kCall.Fail(LowVip);
					return;
				}
				int iPrice = Shop.PriceRate(kTables, ltColumns[1], kList.iRefreshCnt + 1);
				if (!kPlayer.Change(Shop.Int(dicCategory, "Renewal_Currency"), -iPrice, out kAsset))
				{
					kCall.Fail(NotEnough);
					return;
				}
				kList.iRefreshCnt++;
				kList.iGeneration++;
				FillList(kTables, kPlayer, kList);
			}
			kCall.kAck["category"] = iCategory;
			kCall.kAck["refreshCnt"] = kList.iRefreshCnt;
			kCall.kAck["slots"] = kList.ltGoods.Count;
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["endDate"] = kList.kEndDate.ToString(Wire.TimeFormat);
			kCall.kAck["goodsList"] = GoodsNodes(kList);
			kCall.kAck["vip"] = kPlayer.VipNode(kCall.kWorld.kTables);
		}

		// Opens the secret or the dark shop, when closed, with a new list until midnight: 1 when it
		// opened, 0 when it was open.
		public static int Open(Call kCall, int iCategory)
		{
			ShopList kList;
			if (kCall.kPlayer.dicShopLists.TryGetValue(iCategory, out kList) && kList.kEndDate > DateTime.Now)
			{
				return 0;
			}
			NewList(kCall.kWorld.kTables, kCall.kPlayer, iCategory);
			return 1;
		}

		// The category's next list, filled and kept as the player's.
		static ShopList NewList(Tables kTables, Player kPlayer, int iCategory)
		{
			ShopList kOld;
			kPlayer.dicShopLists.TryGetValue(iCategory, out kOld);
			ShopList kList = new ShopList { iCategory = iCategory, iGeneration = kOld == null ? 0 : kOld.iGeneration + 1 };
			FillList(kTables, kPlayer, kList);
			kPlayer.dicShopLists[iCategory] = kList;
			return kList;
		}

		// Opens the next slot of the category: the Goods row of category 26 whose Kind is the
		// shop's category and whose ID is the slot's number past Sell_Count.
		public static void EFShopAddSlot(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			int iCategory = kCall.Int("category");
			ShopList kList;
			if (!kPlayer.dicShopLists.TryGetValue(iCategory, out kList))
			{
				kCall.Fail(NoneLeft);
				return;
			}
			int iSlots;
			kPlayer.dicShopSlots.TryGetValue(iCategory, out iSlots);
			Dictionary<string, string> dicSlot = Shop.GoodsOf(kTables, 26).Find(x => Shop.Int(x, "Kind") == iCategory && Shop.Int(x, "ID") == iSlots + 1);
			if (dicSlot == null)
			{
				kCall.Fail(NoneLeft);
				return;
			}
			JsonObject kAsset;
			if (!kPlayer.Change(Shop.Int(dicSlot, "Currency"), -Shop.Int(dicSlot, "Price_Min"), out kAsset, Shop.Long(dicSlot, "BuyID")))
			{
				kCall.Fail(NotEnough);
				return;
			}
			kPlayer.dicShopSlots[iCategory] = iSlots + 1;
			kList.ltGoods.Add(NewGoods(kTables, kList, kList.ltGoods.Count));
			kCall.kAck["category"] = iCategory;
			kCall.kAck["slots"] = kList.ltGoods.Count;
			kCall.kAck["goodsList"] = GoodsNodes(kList);
			kCall.kAck["asset"] = kAsset;
		}

		// Buys goods idx of a server list, or else the table goods of that Index (the VIP lucky
		// box names the goods the server chose for it).
		public static void EFShopBuyGoods(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			int iCategory = kCall.Int("category");
			int iIdx = kCall.Int("idx");
			JsonObject kGains = Shop.NewReward();
			JsonObject kAsset;
			ShopList kList;
			if (kPlayer.dicShopLists.TryGetValue(iCategory, out kList))
			{
				JsonObject kGoods = kList.ltGoods.Find(x => (int)x["idx"] == iIdx);
				if (kGoods == null || (int)kGoods["sold"] != 0)
				{
					kCall.Fail(NoneLeft);
					return;
				}
				if (!kPlayer.Change((int)kGoods["currency"], -(int)kGoods["price"], out kAsset))
				{
					kCall.Fail(NotEnough);
					return;
				}
				kGoods["sold"] = 1;
				Shop.Grant(kPlayer, kGains, (int)kGoods["type"], (long)kGoods["value"], (int)kGoods["count"]);
				kCall.kAck["limit"] = null;
			}
			else
			{
				Dictionary<string, string> dicGoods = Shop.Goods(kTables, iIdx);
				if (dicGoods == null || Shop.Int(dicGoods, "Category") != iCategory)
				{
					kCall.Fail(NoneLeft);
					return;
				}
				if (iCategory == 11 && Shop.Int(kPlayer.VipRow(kTables), "VIP_RandomBox_Buy") != 1)
				{
					kCall.Fail(LowVip);
					return;
				}
				int iLeft;
				if (!BuyTableGoods(kCall, dicGoods, 1, kGains, out kAsset, out iLeft))
				{
					return;
				}
				kCall.kAck["limit"] = iLeft == int.MaxValue ? null : Shop.LimitNode(iLeft);
			}
			BoughtAck(kCall, iCategory, iIdx, kGains, kAsset);
		}

		// The answer to a goods purchase: what it gave and the account's VIP state and assets after it.
		internal static void BoughtAck(Call kCall, int iCategory, int iIdx, JsonObject kGains, JsonObject kAsset)
		{
			kCall.kAck["category"] = iCategory;
			kCall.kAck["idx"] = iIdx;
			kCall.kAck["specialMileage"] = 0;
			kCall.kAck["basic"] = Shop.NewReward();
			kCall.kAck["gains"] = kGains;
			kCall.kAck["vip"] = kCall.kPlayer.VipNode(kCall.kWorld.kTables);
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["boxOpen"] = Wire.Now();
		}

		// Gold for diamonds, count purchases at once: each priced by the gold rate of the day's
		// purchase number and giving the goods' gold times the account level's Gold_Shop_Rate, plus
		// the FixC GOLD_PURCHASE_BONUS percent per purchase made before it today, in hundreds.
		public static void EFShopChargeGold(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicGoods = Shop.Goods(kTables, kCall.Int("idx"));
			int iCount = Math.Max(1, kCall.Int("count"));
			if (dicGoods == null || Shop.Int(dicGoods, "Category") != 5)
			{
				kCall.Fail(NoneLeft);
				return;
			}
			if (Shop.LeftToday(kTables, kPlayer, 5) < iCount)
			{
				kCall.Fail(LowVip);
				return;
			}
			int iBought = kPlayer.BoughtToday(5);
			int iLevelRate = Shop.Int(kTables.Find("Table_SubSystems", "Account_Level", "Level", kPlayer.iLevel.ToString()), "Gold_Shop_Rate");
			double fBonus = Shop.Long(kTables.Find("Table_General", "FixC", "Parameter", "GOLD_PURCHASE_BONUS"), "Value") * 0.01;
			int iPrice = 0;
			int iGold = 0;
			for (int i = 0; i < iCount; ++i)
			{
				iPrice += (int)Math.Floor(Shop.Int(dicGoods, "Price_Min") * (1 + Shop.PriceRate(kTables, "Gold_Add_Rate", iBought + 1 + i) * 0.0001));
				int iOne = (int)Math.Round(Shop.Int(dicGoods, "Count_Max") * iLevelRate / 10000.0, MidpointRounding.ToEven);
				iOne += (int)Math.Round(iOne * (iBought + i) * fBonus, MidpointRounding.ToEven);
				iGold += iOne - iOne % 100;
			}
			JsonObject kAsset;
			if (!kPlayer.Change(Shop.Int(dicGoods, "Currency"), -iPrice, out kAsset))
			{
				kCall.Fail(NotEnough);
				return;
			}
			kPlayer.AddBoughtToday(5, iCount);
			JsonObject kReward = Shop.NewReward();
			Shop.Grant(kPlayer, kReward, Shop.Int(dicGoods, "Kind"), 0, iGold);
			kCall.kAck["idx"] = kCall.Int("idx");
			kCall.kAck["vip"] = kPlayer.VipNode(kCall.kWorld.kTables);
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["reward"] = kReward;
		}

		// Skip tickets: count of the skip ticket goods (category 21) at its price each, for VIP
		// grades with Skip_Ticket_Buy.
		public static void EFSkipTicketBuy(Call kCall)
		{
			if (Shop.Int(kCall.kPlayer.VipRow(kCall.kWorld.kTables), "Skip_Ticket_Buy") != 1)
			{
				kCall.Fail(LowVip);
				return;
			}
			int iCount = Math.Max(1, kCall.Int("count"));
			JsonObject kGains = Shop.NewReward();
			JsonObject kAsset;
			int iLeft;
			if (BuyFirstOfCategory(kCall, 21, iCount, kGains, out kAsset, out iLeft))
			{
				JsonArray ltAssets = kGains["assets"].AsArray();
				ltAssets.Add(kAsset);
				kCall.kAck["assets"] = ltAssets.DeepClone();
			}
		}

		// One more entry to a tower stage: the tower reset goods (category 20), priced up by the
		// TOH_Re_Enter_Rate of the entries bought on that stage today. As the client counts it, the
		// floor's entries used start again from none and its charges grow by one.
		public static void EFTowerEnterBuy(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			List<Dictionary<string, string>> ltGoods = Shop.GoodsOf(kTables, 20);
			if (ltGoods.Count == 0)
			{
				kCall.Fail(NoneLeft);
				return;
			}
			long lStageKey = -kCall.Long("stageIdx");
			int iCharge = kPlayer.BoughtToday(lStageKey);
			if (iCharge >= Shop.DailyAllowance(kTables, kPlayer, 20))
			{
				kCall.Fail(LowVip);
				return;
			}
			int iPriceMin = Shop.Int(ltGoods[0], "Price_Min");
			int iPrice = iPriceMin + iPriceMin * (Shop.PriceRate(kTables, "TOH_Re_Enter_Rate", iCharge + 1) / 10000);
			JsonObject kAsset;
			if (!kPlayer.Change(Shop.Int(ltGoods[0], "Currency"), -iPrice, out kAsset))
			{
				kCall.Fail(NotEnough);
				return;
			}
			kPlayer.AddBoughtToday(lStageKey, 1);
			Dictionary<string, string> dicStage = kTables.Find("Table_GameData", "StageInfo", "StageID", kCall.Long("stageIdx").ToString());
			if (dicStage != null)
			{
				TowerStage kFloor;
				if (kPlayer.Tower(long.Parse(dicStage["DungeonID"])).dicStages.TryGetValue(kCall.Long("stageIdx"), out kFloor))
				{
					kFloor.iCount = 0;
					kFloor.iCharge = iCharge + 1;
				}
			}
			kCall.kAck["charge"] = iCharge + 1;
			kCall.kAck["assets"] = kAsset;
		}

		// One more entry to an ancient (weekly) dungeon: the re-entry goods (category 37).
		public static void EFAncientGameTicketBuy(Call kCall)
		{
			JsonObject kGains = Shop.NewReward();
			JsonObject kAsset;
			int iLeft;
			if (BuyFirstOfCategory(kCall, 37, 1, kGains, out kAsset, out iLeft))
			{
				kCall.kAck["dgIdx"] = kCall.Int("dgIdx");
				kCall.kAck["addCount"] = 1;
				kCall.kAck["vip"] = kCall.kPlayer.VipNode(kCall.kWorld.kTables);
				kCall.kAck["asset"] = kAsset;
			}
		}

		static bool BuyFirstOfCategory(Call kCall, int iCategory, int iCount, JsonObject kGains, out JsonObject kAsset, out int iLeft)
		{
			List<Dictionary<string, string>> ltGoods = Shop.GoodsOf(kCall.kWorld.kTables, iCategory);
			kAsset = null;
			iLeft = 0;
			if (ltGoods.Count == 0)
			{
				kCall.Fail(NoneLeft);
				return false;
			}
			return BuyTableGoods(kCall, ltGoods[0], iCount, kGains, out kAsset, out iLeft);
		}

		// Buys count of table goods: within the day's allowance and the account limit, paid with
		// Currency (BuyID naming the item or ticket) at a running sale's discount (rewardValue
		// percent), and gives what they hold. Store goods (Currency 4) are sold through the store only.
		public static bool BuyTableGoods(Call kCall, Dictionary<string, string> dicGoods, int iCount, JsonObject kGains, out JsonObject kAsset, out int iLeft)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			int iCategory = Shop.Int(dicGoods, "Category");
			kAsset = null;
			iLeft = Math.Min(Shop.LeftToday(kTables, kPlayer, iCategory), Shop.LeftForAccount(kTables, kPlayer, dicGoods));
			if (Shop.Int(dicGoods, "Currency") == 4)
			{
				kCall.Fail("Shop_Unavailable");
				return false;
			}
			if (iLeft < iCount)
			{
				kCall.Fail(Shop.LeftToday(kTables, kPlayer, iCategory) < iCount ? LowVip : NoneLeft);
				return false;
			}
			JsonObject kSaleCond;
			JsonObject kSale = EventHandlers.Sale(kCall, Shop.Int(dicGoods, "Index"), out kSaleCond);
			int iPrice = Shop.Int(dicGoods, "Price_Min");
			if (kSale != null)
			{
				iPrice = (int)Math.Round(iPrice * (1 - (int)kSaleCond["rewardValue"] / 100.0));
			}
			if (!kPlayer.Change(Shop.Int(dicGoods, "Currency"), -iPrice * iCount, out kAsset, Shop.Long(dicGoods, "BuyID")))
			{
				kCall.Fail(NotEnough);
				return false;
			}
			if (kSale != null)
			{
				kCall.kAck["evt"] = EventHandlers.Bought(kCall, kSale, kSaleCond, iCount);
			}
			kPlayer.AddBoughtToday(iCategory, iCount);
			int iLimit = Shop.Int(dicGoods, "Account_Limit");
			if (iLimit != 0)
			{
				int iBought;
				kPlayer.dicAccLimitBought.TryGetValue(iLimit, out iBought);
				kPlayer.dicAccLimitBought[iLimit] = iBought + iCount;
			}
			for (int i = 0; i < iCount; ++i)
			{
				Shop.GrantGoods(kTables, kPlayer, kGains, dicGoods, kCall.kWorld.kRandom);
			}
			kAsset["remain"] = kPlayer.GetCurrency((int)kAsset["currency"], (long)kAsset["value"]);
			kPlayer.AddVipPoints(kTables, Shop.Int(dicGoods, "VIP_Point") * iCount);
			if (iLeft != int.MaxValue)
			{
				iLeft -= iCount;
			}
			return true;
		}

		// The list holds Sell_Count goods plus the slots bought, taken in turn from the category's
		// Goods rows, starting further on with each new list; it ends at the next midnight.
		static void FillList(Tables kTables, Player kPlayer, ShopList kList)
		{
			int iSlots;
			kPlayer.dicShopSlots.TryGetValue(kList.iCategory, out iSlots);
			iSlots += Shop.Int(Shop.Category(kTables, kList.iCategory), "Sell_Count");
			kList.ltGoods.Clear();
			kList.kEndDate = DateTime.Today.AddDays(1);
			for (int i = 0; i < iSlots; ++i)
			{
				kList.ltGoods.Add(NewGoods(kTables, kList, i));
			}
		}

		static JsonObject NewGoods(Tables kTables, ShopList kList, int iSlot)
		{
			List<Dictionary<string, string>> ltPool = Shop.GoodsOf(kTables, kList.iCategory);
			Dictionary<string, string> dicRow = ltPool[(kList.iGeneration + iSlot) % ltPool.Count];
			return new JsonObject
			{
				["idx"] = iSlot + 1,
				["type"] = Shop.Int(dicRow, "Kind"),
				["value"] = Shop.Long(dicRow, "ID"),
				["count"] = Shop.Int(dicRow, "Count_Max"),
				["currency"] = Shop.Int(dicRow, "Currency"),
				["price"] = Shop.Int(dicRow, "Price_Min"),
				["sold"] = 0,
			};
		}

		static JsonArray GoodsNodes(ShopList kList)
		{
			JsonArray ltNodes = new JsonArray();
			foreach (JsonObject kGoods in kList.ltGoods)
			{
				ltNodes.Add(kGoods.DeepClone());
			}
			return ltNodes;
		}
	}
}
