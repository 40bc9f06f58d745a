// Stands in for the game server: the events of the event file. The player's progress in each
// running event (attendance days, conditions reached and taken, goods bought), event rewards,
// first-served goods and coupons.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class EventHandlers
	{
		// Condition categories (EVENT_CATEGORY) whose progress the server counts.
		const int Attendance = 1;
		const int CouponUse = 2;
		const int AccountLevel = 6;
		const int ShopSale = 16;
		const int FirstServed = 34;
		const int DailyLogin = 36;
		const int AttendanceUI = 5;
		const int CouponUI = 4;
		const int LaunchingJoin = 2;
		// Rewards the player claims (rewardType); others are shop conditions or notices.
		const int ClaimReward = 2;
		const int SaleReward = 11;
		// Coupon codes (without dashes) and the Reward rows they give.
		static readonly Dictionary<string, int> dicCoupons = new Dictionary<string, int>
		{
			{ "LOCALSERVER2026GIFT", 1703 },
		};

		// The player's progress in every running event. Asking is what checks in to a running
		// attendance event: once a day its next day's reward goes to the gift box.
		public static void EFEventList(Call kCall)
		{
			JsonArray ltItems = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> kv in kCall.kWorld.Events())
			{
				JsonObject kEvent = kv.Value.AsObject();
				if (!Running(kCall.kPlayer, kEvent))
				{
					continue;
				}
				if ((int)kEvent["uiType"] == AttendanceUI)
				{
					CheckIn(kCall, kEvent);
				}
				ltItems.Add(Item(kCall, kEvent));
			}
			kCall.kAck["iList"] = ltItems;
		}

		// A condition's reward once it is reached; seqNo -1 the launching event's last reward once
		// every condition's reward is taken.
		public static void EFEventReward(Call kCall)
		{
			JsonObject kEvent = RunningEvent(kCall);
			if (kEvent == null)
			{
				return;
			}
			EventProgress kProgress = kCall.kPlayer.EventOf(kCall.Long("idx"));
			JsonObject kReward = Shop.NewReward();
			JsonArray ltRewards;
			if (kCall.Int("seqNo") == -1)
			{
				if ((int)Item(kCall, kEvent)["state"] != 2)
				{
					kCall.Fail("Not_Available_Anymore");
					return;
				}
				ltRewards = kEvent["lastRewards"].AsArray();
				kProgress.bLastRewardTaken = true;
			}
			else
			{
				JsonObject kCond = Condition(kEvent, kCall.Int("seqNo"), kCall.Int("num"));
				if (kCond == null || DetailState(kCall, kEvent, kCond) != 2)
				{
					kCall.Fail("Not_Available_Anymore");
					return;
				}
				ltRewards = kCond["rewards"].AsArray();
				kProgress.setTaken.Add(kCall.Int("seqNo") + ":" + kCall.Int("num"));
			}
			foreach (JsonNode kItem in VipRewards(kCall.kPlayer, ltRewards))
			{
				kCall.kPlayer.GiveReward(kCall.kWorld, (int)kItem["type"], (long)kItem["value"], (int)kItem["count"], kReward);
			}
			kCall.kAck["item"] = Item(kCall, kEvent);
			kCall.kAck["rewards"] = kReward;
		}

		// First-served goods sold so far on the server, by condition num.
		public static void EFEventLimit(Call kCall)
		{
			JsonObject dicCounts = new JsonObject();
			JsonObject kEvent = RunningEvent(kCall);
			if (kEvent == null)
			{
				return;
			}
			foreach (JsonObject kCond in Conditions(kEvent))
			{
				dicCounts[((int)kCond["num"]).ToString()] = Sold(kCall.kWorld, kCond);
			}
			kCall.kAck["counts"] = dicCounts;
		}

		// Buys first-served goods (Goods Index type1) at the event's discount (rewardValue percent)
		// while fewer than thresholdValue are sold, for players of VIP grade type3 and up; bFlag 0
		// when sold out.
		public static void EFEventShopBuy(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kEvent = RunningEvent(kCall);
			if (kEvent == null)
			{
				return;
			}
			JsonObject kCond = Conditions(kEvent).Find(kFound => (int)kFound["num"] == kCall.Int("num") && (int)kFound["category"] == FirstServed);
			Dictionary<string, string> dicGoods = kCond == null ? null : kCall.kWorld.kTables.Find("Table_Shop", "Goods", "Index", kCond["type1"].ToString());
			if (dicGoods == null)
			{
				kCall.Fail("Not_Available_Anymore");
				return;
			}
			if (kPlayer.iVipGrade < (int)kCond["type3"])
			{
				kCall.Fail("__vip_grade");
				return;
			}
			string strKey = kCall.Long("idx") + ":" + kCond["num"];
			int iSold = Sold(kCall.kWorld, kCond);
			kCall.kAck["count"] = iSold;
			if (iSold >= (int)kCond["thresholdValue"])
			{
				kCall.kAck["bFlag"] = 0;
				return;
			}
			int iPrice = (int)Math.Round(int.Parse(dicGoods["Price_Min"]) * (1 - (int)kCond["rewardValue"] / 100.0));
			JsonObject kPrice;
			if (!kPlayer.Change(int.Parse(dicGoods["Currency"]), -iPrice, out kPrice))
			{
				kCall.Fail("Not_Enough_Capital");
				return;
			}
			JsonObject kGains = Shop.NewReward();
			kPlayer.GiveReward(kCall.kWorld, int.Parse(dicGoods["Kind"]), long.Parse(dicGoods["ID"]), int.Parse(dicGoods["Count_Max"]), kGains);
			kCall.kWorld.dicFirstServedSold[strKey] = iSold + 1;
			kCall.kAck["bFlag"] = 1;
			kCall.kAck["count"] = iSold + 1;
			kCall.kAck["buyAck"] = new JsonObject
			{
				["result"] = "success",
				["category"] = int.Parse(dicGoods["Category"]),
				["idx"] = int.Parse(dicGoods["Index"]),
				["evt"] = Bought(kCall, kEvent, kCond, 1),
				["basic"] = Shop.NewReward(),
				["gains"] = kGains,
				["vip"] = kPlayer.VipNode(),
				["asset"] = kPrice,
			};
		}

		// The running sale of table goods (a category 16 condition of reward type 11 naming them in
		// type2) while fewer than its thresholdValue were bought: its event, else null.
		internal static JsonObject Sale(Call kCall, int iGoodsIdx, out JsonObject kCond)
		{
			foreach (KeyValuePair<string, JsonNode> kv in kCall.kWorld.Events())
			{
				JsonObject kEvent = kv.Value.AsObject();
				kCond = Running(kCall.kPlayer, kEvent) ? Conditions(kEvent).Find(x => (int)x["category"] == ShopSale && (int)x["rewardType"] == SaleReward
					&& (int)x["type2"] == iGoodsIdx && (int)x["rewardValue"] > 0) : null;
				if (kCond != null && Value(kCall, kEvent, kCond) < (int)kCond["thresholdValue"])
				{
					return kEvent;
				}
			}
			kCond = null;
			return null;
		}

		// Counts goods bought under an event's condition; the event's item after it.
		internal static JsonObject Bought(Call kCall, JsonObject kEvent, JsonObject kCond, int iCount)
		{
			EventProgress kProgress = kCall.kPlayer.EventOf((long)kEvent["idx"]);
			string strBought = kCond["seqNo"] + ":" + kCond["num"];
			int iBought;
			kProgress.dicBought.TryGetValue(strBought, out iBought);
			kProgress.dicBought[strBought] = iBought + iCount;
			return Item(kCall, kEvent);
		}

		// Each code once a player; dashes are left out by the client.
		public static void EFUseCoupon(Call kCall)
		{
			string strCode = (kCall.Str("code") ?? string.Empty).ToUpperInvariant();
			int iRewardID;
			if (!dicCoupons.TryGetValue(strCode, out iRewardID))
			{
				kCall.Fail("UNKNOWN_COUPON");
				return;
			}
			if (!kCall.kPlayer.setCouponsUsed.Add(strCode))
			{
				kCall.Fail("USED_COUPON");
				return;
			}
			JsonObject kReward = Shop.NewReward();
			kCall.kPlayer.GiveRewardRows(kCall.kWorld, iRewardID, kReward);
			long lIdx = 0;
			foreach (KeyValuePair<string, JsonNode> kv in kCall.kWorld.Events())
			{
				if ((int)kv.Value["uiType"] == CouponUI)
				{
					lIdx = (long)kv.Value["idx"];
				}
			}
			kCall.kAck["idx"] = lIdx;
			kCall.kAck["rewards"] = kReward;
		}

		static JsonObject RunningEvent(Call kCall)
		{
			JsonNode kEvent;
			if (!kCall.kWorld.Events().TryGetPropertyValue(kCall.Long("idx").ToString(), out kEvent) || !Running(kCall.kPlayer, kEvent.AsObject()))
			{
				kCall.Fail("Not_Available_Anymore");
				return null;
			}
			return kEvent.AsObject();
		}

		// Between start and end; an event with a ttl ends ttl + 1 days after the player first saw it.
		static bool Running(Player kPlayer, JsonObject kEvent)
		{
			DateTime kEnd = DateTime.Parse((string)kEvent["date"]["end"]);
			if ((int)kEvent["ttl"] > 0)
			{
				kEnd = kPlayer.EventOf((long)kEvent["idx"]).kFirstDate.AddDays((int)kEvent["ttl"] + 1);
			}
			return DateTime.Parse((string)kEvent["date"]["start"]) <= DateTime.Now && DateTime.Now < kEnd;
		}

		static void CheckIn(Call kCall, JsonObject kEvent)
		{
			EventProgress kProgress = kCall.kPlayer.EventOf((long)kEvent["idx"]);
			JsonObject kCond = Condition(kEvent, kProgress.iDays + 1, 1);
			if (kProgress.kLastCheckIn.Date == DateTime.Today || kCond == null)
			{
				return;
			}
			++kProgress.iDays;
			kProgress.kLastCheckIn = DateTime.Now;
			kProgress.setTaken.Add(kProgress.iDays + ":1");
			kCall.kPlayer.SendGift(kCall.kWorld, Player.EventGift, (string)kEvent["title"], VipRewards(kCall.kPlayer, kCond["rewards"].AsArray()));
			kCall.kPlayer.CountProgress(Player.ProgressAttendance);
		}

		// The rewards for the player's VIP grade, in the gift item form.
		static JsonArray VipRewards(Player kPlayer, JsonArray ltRewards)
		{
			int iGrade = kPlayer.iVipGrade;
			JsonArray ltItems = new JsonArray();
			foreach (JsonNode kReward in ltRewards)
			{
				if ((int)kReward["vip"]["from"] <= iGrade && iGrade <= (int)kReward["vip"]["to"])
				{
					ltItems.Add(new JsonObject { ["type"] = kReward["type"].DeepClone(), ["value"] = kReward["value"].DeepClone(), ["count"] = kReward["count"].DeepClone() });
				}
			}
			return ltItems;
		}

		// EFEventList.Item: seqNo is the attendance day, the launching event's day, 1 otherwise;
		// state 2 when the launching event's last reward can be taken, 3 once it is.
		static JsonObject Item(Call kCall, JsonObject kEvent)
		{
			long lIdx = (long)kEvent["idx"];
			EventProgress kProgress = kCall.kPlayer.EventOf(lIdx);
			JsonObject dicDetails = new JsonObject();
			bool bAllTaken = true;
			foreach (JsonObject kCond in Conditions(kEvent))
			{
				string strSeq = kCond["seqNo"].ToString();
				if (!dicDetails.ContainsKey(strSeq))
				{
					dicDetails[strSeq] = new JsonObject();
				}
				int iState = DetailState(kCall, kEvent, kCond);
				bAllTaken &= (int)kCond["rewardType"] != ClaimReward || iState == 3;
				dicDetails[strSeq][kCond["num"].ToString()] = new JsonObject { ["value"] = Value(kCall, kEvent, kCond), ["state"] = iState };
			}
			int iState2 = 1;
			if ((int)kEvent["joinType"] == LaunchingJoin && bAllTaken)
			{
				iState2 = kProgress.bLastRewardTaken ? 3 : 2;
			}
			return new JsonObject
			{
				["idx"] = lIdx,
				["seqNo"] = SeqNo(kCall, kEvent),
				["state"] = iState2,
				["firstDate"] = kProgress.kFirstDate.ToString(Wire.TimeFormat),
				["details"] = dicDetails,
			};
		}

		static int SeqNo(Call kCall, JsonObject kEvent)
		{
			EventProgress kProgress = kCall.kPlayer.EventOf((long)kEvent["idx"]);
			if ((int)kEvent["uiType"] == AttendanceUI)
			{
				return kProgress.iDays;
			}
			if ((int)kEvent["joinType"] == LaunchingJoin)
			{
				return Math.Min((DateTime.Today - kProgress.kFirstDate).Days + 1, kEvent["conditions"].AsObject().Count);
			}
			return (int)kEvent["joinType"] == 0 ? 0 : 1;
		}

		// 1 under way, 2 reached (its reward can be taken), 3 taken.
		static int DetailState(Call kCall, JsonObject kEvent, JsonObject kCond)
		{
			EventProgress kProgress = kCall.kPlayer.EventOf((long)kEvent["idx"]);
			if (kProgress.setTaken.Contains(kCond["seqNo"] + ":" + kCond["num"]))
			{
				return 3;
			}
			if ((int)kCond["rewardType"] != ClaimReward || (int)kCond["category"] == Attendance || (int)kCond["seqNo"] > SeqNo(kCall, kEvent))
			{
				return 1;
			}
			return Value(kCall, kEvent, kCond) >= (int)kCond["thresholdValue"] ? 2 : 1;
		}

		static int Value(Call kCall, JsonObject kEvent, JsonObject kCond)
		{
			EventProgress kProgress = kCall.kPlayer.EventOf((long)kEvent["idx"]);
			switch ((int)kCond["category"])
			{
				case Attendance:
					return kProgress.iDays;
				case CouponUse:
					return kCall.kPlayer.setCouponsUsed.Count;
				case AccountLevel:
					return kCall.kPlayer.iLevel;
				case DailyLogin:
					return SeqNo(kCall, kEvent);
				case ShopSale:
				case FirstServed:
					int iBought;
					kProgress.dicBought.TryGetValue(kCond["seqNo"] + ":" + kCond["num"], out iBought);
					return iBought;
			}
			return 0;
		}

		static List<JsonObject> Conditions(JsonObject kEvent)
		{
			List<JsonObject> ltConds = new List<JsonObject>();
			foreach (KeyValuePair<string, JsonNode> kSeq in kEvent["conditions"].AsObject())
			{
				foreach (KeyValuePair<string, JsonNode> kCond in kSeq.Value.AsObject())
				{
					ltConds.Add(kCond.Value.AsObject());
				}
			}
			return ltConds;
		}

		static JsonObject Condition(JsonObject kEvent, int iSeqNo, int iNum)
		{
			return Conditions(kEvent).Find(kCond => (int)kCond["seqNo"] == iSeqNo && (int)kCond["num"] == iNum);
		}

		static int Sold(World kWorld, JsonObject kCond)
		{
			int iSold;
			kWorld.dicFirstServedSold.TryGetValue(kCond["idx"] + ":" + kCond["num"], out iSold);
			return iSold;
		}
	}
}
