// Stands in for the game server: store purchases (the store order and the reward of a paid
// receipt), the VIP shop, the subscription's daily reward and the investment fund's rewards. A
// receipt comes only from the platform's store, which answers unpaid unless a test says otherwise.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class PurchaseHandlers
	{
		// A store order for a product of the Market table: goods sold for real money (Currency 4)
		// with purchases left; the order waits for the store's receipt.
		public static void EFIAPCheckGoods(Call kCall)
		{
			Tables kTables = kCall.kWorld.kTables;
			string strProduct = kCall.Str("productId");
			Dictionary<string, string> dicMarket = strProduct == null ? null : kTables.Find("Table_Shop", "Market", "ProductID", strProduct);
			Dictionary<string, string> dicGoods = dicMarket == null ? null : Shop.Goods(kTables, Shop.Int(dicMarket, "GoodsID"));
			if (dicGoods == null || Shop.Int(dicGoods, "Currency") != 4 || Shop.LeftForAccount(kTables, kCall.kPlayer, dicGoods) <= 0)
			{
				kCall.Fail("Not_Available_Anymore");
				return;
			}
			kCall.kPlayer.ltPendingProducts.Add(strProduct);
			kCall.kAck["productId"] = strProduct;
		}

		// The store's receipt for the oldest order: its goods are given, VIP points added and the
		// account limit counted. Without a receipt or an order nothing is given.
		public static void EFIAPGainRewards(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			if (string.IsNullOrEmpty(kCall.Str("receipt")) || kPlayer.ltPendingProducts.Count == 0)
			{
				kCall.Fail("Buy_Diamond_Cancel");
				return;
			}
			string strProduct = kPlayer.ltPendingProducts[0];
			kPlayer.ltPendingProducts.RemoveAt(0);
			Dictionary<string, string> dicGoods = Shop.Goods(kTables, Shop.Int(kTables.Find("Table_Shop", "Market", "ProductID", strProduct), "GoodsID"));
			JsonObject kBasic = Shop.NewReward();
			JsonArray ltPeriods = new JsonArray();
			if (Shop.Int(dicGoods, "Kind") == 22)
			{
				ltPeriods.Add(Shop.Int(dicGoods, "Count_Max"));
			}
			if (Shop.Int(dicGoods, "Kind") == 28)
			{
				kPlayer.dicFunds[Shop.Int(dicGoods, "ID")] = 0;
			}
			Shop.GrantGoods(kTables, kPlayer, kBasic, dicGoods, kCall.kWorld.kRandom);
			kBasic["periods"] = ltPeriods;
			int iLimit = Shop.Int(dicGoods, "Account_Limit");
			if (iLimit != 0)
			{
				int iBought;
				kPlayer.dicAccLimitBought.TryGetValue(iLimit, out iBought);
				kPlayer.dicAccLimitBought[iLimit] = iBought + 1;
			}
			kPlayer.AddVipPoints(kTables, Shop.Int(dicGoods, "VIP_Point"));
			int iLeft = Shop.LeftForAccount(kTables, kPlayer, dicGoods);
			kCall.kAck["goodsId"] = Shop.Int(dicGoods, "Index");
			kCall.kAck["recvGift"] = 0;
			kCall.kAck["basic"] = kBasic;
			kCall.kAck["benefit"] = Shop.NewReward();
			kCall.kAck["vip"] = kPlayer.VipNode(kCall.kWorld.kTables);
			kCall.kAck["limit"] = iLeft == int.MaxValue ? null : Shop.LimitNode(iLeft);
		}

		// The VIP shop's box of a grade the player has reached (goods of category 49 sorted by
		// grade): bought once, it gives every row of the box.
		public static void EFVipShopBuy(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			int iGrade = kCall.Int("grade");
			Dictionary<string, string> dicGoods = Shop.GoodsOf(kTables, 49).Find(x => Shop.Int(x, "Sorting") == iGrade);
			if (dicGoods == null)
			{
				kCall.Fail("Not_Available_Anymore");
				return;
			}
			if (iGrade > kPlayer.iVipGrade)
			{
				kCall.Fail("__vip_grade");
				return;
			}
			int iLeft = Shop.LeftForAccount(kTables, kPlayer, dicGoods);
			JsonObject kAsset;
			if (iLeft <= 0)
			{
				kCall.Fail("Not_Available_Anymore");
				return;
			}
			if (!kPlayer.Change(Shop.Int(dicGoods, "Currency"), -Shop.Int(dicGoods, "Price_Min"), out kAsset, Shop.Long(dicGoods, "BuyID")))
			{
				kCall.Fail("Not_Enough_Capital");
				return;
			}
			int iLimit = Shop.Int(dicGoods, "Account_Limit");
			int iBought;
			kPlayer.dicAccLimitBought.TryGetValue(iLimit, out iBought);
			kPlayer.dicAccLimitBought[iLimit] = iBought + 1;
			JsonObject kGains = Shop.NewReward();
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_Item", "Box").FindAll(x => x["ItemID"] == dicGoods["ID"]))
			{
				Shop.Grant(kPlayer, kGains, Shop.Int(dicRow, "Type"), Shop.Long(dicRow, "Value"), Shop.Int(dicRow, "Count"));
			}
			iLeft = Shop.LeftForAccount(kTables, kPlayer, dicGoods);
			kCall.kAck["limit"] = iLeft == int.MaxValue ? null : Shop.LimitNode(iLeft);
			ShopHandlers.BoughtAck(kCall, 49, Shop.Int(dicGoods, "Index"), kGains, kAsset);
		}

		// Today's reward of a running subscription (days of the term goods left): the Reward rows
		// of the VIP grade's Add_Flat_Things; a day is used.
		public static void EFVipPeriodReward(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			if (kPlayer.GetCurrency(22) <= 0 || kPlayer.BoughtToday(2) > 0)
			{
				kCall.Fail("Not_Available_Anymore");
				return;
			}
			JsonObject kRewards = Shop.NewReward();
			GrantReward(kTables, kPlayer, kRewards, Shop.Int(kPlayer.VipRow(kTables), "Add_Flat_Things"));
			JsonObject kDays;
			kPlayer.Change(22, -1, out kDays);
			kPlayer.AddBoughtToday(2, 1);
			kCall.kAck["item"] = kPlayer.VipNode(kCall.kWorld.kTables);
			kCall.kAck["rewards"] = kRewards;
		}

		// The next reward of a bought fund: the smallest Fund Condition_Value (account level) above
		// the one taken, once the account reached it.
		public static void EFInvestFundReward(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			int iFund = kCall.Int("fundId");
			int iTaken;
			if (!kPlayer.dicFunds.TryGetValue(iFund, out iTaken))
			{
				kCall.Fail("Not_Available_Anymore");
				return;
			}
			Dictionary<string, string> dicNext = null;
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_Shop", "Fund"))
			{
				int iValue = Shop.Int(dicRow, "Condition_Value");
				if (Shop.Int(dicRow, "FundID") == iFund && iValue > iTaken && (dicNext == null || iValue < Shop.Int(dicNext, "Condition_Value")))
				{
					dicNext = dicRow;
				}
			}
			if (dicNext == null || Shop.Int(dicNext, "Condition_Value") > kPlayer.iLevel)
			{
				kCall.Fail("Level_Warning");
				return;
			}
			JsonObject kRewards = Shop.NewReward();
			GrantReward(kTables, kPlayer, kRewards, Shop.Int(dicNext, "Reward"));
			kPlayer.dicFunds[iFund] = Shop.Int(dicNext, "Condition_Value");
			kCall.kAck["fundId"] = iFund;
			kCall.kAck["value"] = kPlayer.dicFunds[iFund];
			kCall.kAck["rewards"] = kRewards;
		}

		static void GrantReward(Tables kTables, Player kPlayer, JsonObject kRewards, int iRewardID)
		{
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_Reward", "Reward"))
			{
				if (Shop.Int(dicRow, "RewardID") == iRewardID)
				{
					Shop.Grant(kPlayer, kRewards, Shop.Int(dicRow, "Type"), Shop.Long(dicRow, "Value"), Shop.Int(dicRow, "Count"));
				}
			}
		}
	}
}
