// Stands in for the game server: the goods the VIP lucky box offers today and the weekly gacha
// (alchemy) box. The box's goods are the Box rows of its open goods, drawn by their rates.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class GachaHandlers
	{
		// Goods categories of the VIP lucky box and of the weekly gacha's prices (Sorting 1 opens a
		// goods, Sorting 2 resets the box); FastSaleShop rows of category 2 are its weeks.
		const int VipLuckyCategory = 11;
		const int SoulBoxCategory = 48;
		const int SoulBoxWeekCategory = 2;

		// Today's VIP lucky box goods: the category's goods in turn, one a day.
		public static void EFShopGetVipBoxGoods(Call kCall)
		{
			List<Dictionary<string, string>> ltGoods = Shop.GoodsOf(kCall.kWorld.kTables, VipLuckyCategory);
			JsonArray ltList = new JsonArray();
			if (ltGoods.Count > 0)
			{
				Dictionary<string, string> dicGoods = ltGoods[DateTime.Today.DayOfYear % ltGoods.Count];
				ltList.Add(new JsonObject
				{
					["idx"] = Shop.Int(dicGoods, "Index"),
					["type"] = Shop.Int(dicGoods, "Kind"),
					["value"] = Shop.Long(dicGoods, "ID"),
					["count"] = Shop.Int(dicGoods, "Count_Max"),
					["currency"] = Shop.Int(dicGoods, "Currency"),
					["price"] = Shop.Int(dicGoods, "Price_Min"),
					["sold"] = 0,
				});
			}
			kCall.kAck["idx"] = DateTime.Today.DayOfYear;
			kCall.kAck["startDate"] = DateTime.Today.ToString(Wire.TimeFormat);
			kCall.kAck["endDate"] = DateTime.Today.AddDays(1).ToString(Wire.TimeFormat);
			kCall.kAck["goodsList"] = ltList;
			kCall.kAck["specialList"] = new JsonArray();
		}

		// The weekly box; a new one once it ended or every goods was drawn, or on a paid reset
		// (refresh 1). retry 2 tells that no week is running.
		public static void EFShopGetSoulBoxGoods(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicWeek = RunningWeek(kTables);
			if (dicWeek == null)
			{
				kCall.kAck["retry"] = 2;
				return;
			}
			JsonObject kAsset = null;
			bool bNew = kPlayer.lSoulBoxIdx == 0 || kPlayer.kSoulBoxEnd <= DateTime.Now || kPlayer.ltSoulBoxGoods.TrueForAll(x => (int)x["sold"] == 1);
			if (kCall.Int("refresh") == 1)
			{
				Dictionary<string, string> dicReset = Price(kTables, 2);
				if (!kPlayer.Change(Shop.Int(dicReset, "Currency"), -Shop.Int(dicReset, "Price_Min"), out kAsset, Shop.Long(dicReset, "BuyID")))
				{
					kCall.Fail("Not_Enough_Capital");
					return;
				}
				bNew = true;
			}
			if (bNew)
			{
				NewBox(kTables, kPlayer, dicWeek);
			}
			kCall.kAck["retry"] = 0;
			kCall.kAck["idx"] = kPlayer.lSoulBoxIdx;
			kCall.kAck["startDate"] = kPlayer.kSoulBoxStart.ToString(Wire.TimeFormat);
			kCall.kAck["endDate"] = kPlayer.kSoulBoxEnd.ToString(Wire.TimeFormat);
			kCall.kAck["pickCount"] = kPlayer.iSoulBoxPicks;
			kCall.kAck["shift"] = 0;
			JsonArray ltGoods = new JsonArray();
			foreach (JsonObject kGoods in kPlayer.ltSoulBoxGoods)
			{
				JsonObject kSent = kGoods.DeepClone().AsObject();
				kSent.Remove("rate");
				ltGoods.Add(kSent);
			}
			kCall.kAck["goodsList"] = ltGoods;
			kCall.kAck["asset"] = kAsset;
		}

		// One draw among the goods not drawn yet, by their rates: paid with the open goods, or free
		// once a day (free 1, the category's Sell_Count) or when the gauge is full (FixC
		// WEEKLY_SOULBOX_POINT draws). retry 1 tells that the box changed.
		public static void EFShopBuySoulBoxGoods(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			List<JsonObject> ltLeft = kPlayer.ltSoulBoxGoods.FindAll(x => (int)x["sold"] == 0);
			if (kCall.Long("idx") != kPlayer.lSoulBoxIdx || kPlayer.kSoulBoxEnd <= DateTime.Now || ltLeft.Count == 0)
			{
				kCall.kAck["retry"] = 1;
				return;
			}
			int iGaugeFull = (int)Shop.Long(kTables.Find("Table_General", "FixC", "Parameter", "WEEKLY_SOULBOX_POINT"), "Value");
			JsonObject kAsset = null;
			if (kCall.Int("free") == 1)
			{
				if (kPlayer.BoughtToday(SoulBoxCategory) >= Shop.Int(Shop.Category(kTables, SoulBoxCategory), "Sell_Count"))
				{
					kCall.Fail("Not_Available_Anymore");
					return;
				}
				kPlayer.AddBoughtToday(SoulBoxCategory, 1);
			}
			else if (kPlayer.iSoulBoxPicks >= iGaugeFull)
			{
				kPlayer.iSoulBoxPicks = 0;
			}
			else
			{
				Dictionary<string, string> dicOpen = Price(kTables, 1);
				if (!kPlayer.Change(Shop.Int(dicOpen, "Currency"), -Shop.Int(dicOpen, "Price_Min"), out kAsset, Shop.Long(dicOpen, "BuyID")))
				{
					kCall.Fail("Not_Enough_Capital");
					return;
				}
				kPlayer.iSoulBoxPicks++;
			}
			List<Dictionary<string, string>> ltRates = new List<Dictionary<string, string>>();
			foreach (JsonObject kGoods in ltLeft)
			{
				ltRates.Add(new Dictionary<string, string> { { "idx", kGoods["idx"].ToString() }, { "Rate", kGoods["rate"].ToString() } });
			}
			int iIdx = int.Parse(Shop.Draw(ltRates, kCall.kWorld.kRandom)["idx"]);
			JsonObject kDrawn = ltLeft.Find(x => (int)x["idx"] == iIdx);
			kDrawn["sold"] = 1;
			JsonObject kGains = Shop.NewReward();
			Shop.Grant(kPlayer, kGains, (int)kDrawn["type"], (long)kDrawn["value"], (int)kDrawn["count"]);
			kCall.kAck["retry"] = 0;
			kCall.kAck["goodsIdx"] = iIdx;
			kCall.kAck["pickCount"] = kPlayer.iSoulBoxPicks;
			kCall.kAck["gains"] = kGains;
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["vip"] = kPlayer.VipNode(kTables);
		}

		static Dictionary<string, string> RunningWeek(Tables kTables)
		{
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_Shop", "FastSaleShop"))
			{
				DateTime kBegin;
				DateTime kEnd;
				if (Shop.Int(dicRow, "Category") == SoulBoxWeekCategory && DateTime.TryParse(dicRow["BeginDate"], out kBegin)
					&& DateTime.TryParse(dicRow["EndDate"], out kEnd) && kBegin <= DateTime.Now && DateTime.Now < kEnd)
				{
					return dicRow;
				}
			}
			return null;
		}

		static Dictionary<string, string> Price(Tables kTables, int iSorting)
		{
			return Shop.GoodsOf(kTables, SoulBoxCategory).Find(x => Shop.Int(x, "Sorting") == iSorting);
		}

		// The box runs this week (to the next Monday, within the FastSaleShop row) and holds the
		// Box rows of the open goods' ID, the character first.
		static void NewBox(Tables kTables, Player kPlayer, Dictionary<string, string> dicWeek)
		{
			Dictionary<string, string> dicOpen = Price(kTables, 1);
			kPlayer.lSoulBoxIdx++;
			kPlayer.kSoulBoxStart = DateTime.Today;
			kPlayer.kSoulBoxEnd = DateTime.Today.AddDays(7 - ((int)DateTime.Today.DayOfWeek + 6) % 7);
			DateTime kEnd = DateTime.Parse(dicWeek["EndDate"]);
			if (kEnd < kPlayer.kSoulBoxEnd)
			{
				kPlayer.kSoulBoxEnd = kEnd;
			}
			kPlayer.ltSoulBoxGoods.Clear();
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_Item", "Box").FindAll(x => dicOpen != null && x["ItemID"] == dicOpen["ID"]))
			{
				kPlayer.ltSoulBoxGoods.Add(new JsonObject
				{
					["idx"] = kPlayer.ltSoulBoxGoods.Count + 1,
					["type"] = Shop.Int(dicRow, "Type"),
					["value"] = Shop.Long(dicRow, "Value"),
					["count"] = Shop.Int(dicRow, "Count"),
					["currency"] = Shop.Int(dicOpen, "Currency"),
					["price"] = Shop.Int(dicOpen, "Price_Min"),
					["sold"] = 0,
					["rate"] = dicRow["Rate"],
				});
			}
		}
	}
}
