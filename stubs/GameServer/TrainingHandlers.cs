// Stands in for the game server: training slots. A slot's Training row gives Training_EXP every
// Training_EXP_Period seconds to the character in it, and Training_Ticket_EXP per ticket spent.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class TrainingHandlers
	{
		const int SlotCategory = 16;
		const int TicketCategory = 17;
		// The clan member slot; this server has no clans, so it never opens.
		const int ClanSlot = 99;

		// The player's clan membership, which the training screen reads before the slots.
		public static void EFClanMyInfo(Call kCall)
		{
			kCall.kAck["joinClan"] = kCall.kPlayer.AccountNode()["joinClan"].DeepClone();
		}

		// Opens a slot at level 1 for its Goods category 16 price (the goods ID is the slot).
		public static void EFTrainingSlotAdd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iSlot = kCall.Int("slot");
			Dictionary<string, string> dicGoods = null;
			foreach (Dictionary<string, string> dicRow in kCall.kWorld.kTables.Rows("Table_Shop", "Goods"))
			{
				if (dicRow["Category"] == SlotCategory.ToString() && dicRow["ID"] == iSlot.ToString())
				{
					dicGoods = dicRow;
				}
			}
			if (dicGoods == null || iSlot == ClanSlot || kPlayer.dicTrainingSlots.ContainsKey(iSlot))
			{
				kCall.Fail("__invalid_request");
				return;
			}
			JsonObject kAsset;
			if (!kPlayer.Change(int.Parse(dicGoods["Currency"]), -long.Parse(dicGoods["Price_Min"]), out kAsset))
			{
				kCall.Fail("__lack_currency");
				return;
			}
			TrainingSlot kSlot = new TrainingSlot { iIdx = iSlot, iLevel = 1, kDate = kCall.kPlayer.Now() };
			kPlayer.dicTrainingSlots[iSlot] = kSlot;
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["slot"] = kSlot.Node();
		}

		// Puts a character in an open slot; the one it replaces gets its exp up to now first.
		public static void EFTrainSetSlot(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iCharGrp = kCall.Int("charGrp");
			TrainingSlot kSlot;
			JsonObject kCharacter;
			if (!kPlayer.dicTrainingSlots.TryGetValue(kCall.Int("idx"), out kSlot) || !kPlayer.dicCharacters.TryGetValue(iCharGrp, out kCharacter) || Num(kCharacter["grade"]) == 0
				|| FindSlot(kPlayer, iCharGrp) != null)
			{
				kCall.Fail("__invalid_request");
				return;
			}
			DateTime kNow = kCall.kPlayer.Now();
			Train(kCall, kSlot, kNow);
			kSlot.iCharGrp = iCharGrp;
			kSlot.kDate = kNow;
			kCall.kAck["training"] = kSlot.Node();
			kCall.kAck["character"] = new JsonObject { ["charGrp"] = iCharGrp, ["level"] = kCharacter["level"].DeepClone(), ["exp"] = kCharacter["exp"].DeepClone() };
		}

		// The exp every training character earned since the last call, keyed by slot; slots whose
		// character earned nothing are left out.
		public static void EFTrainGainExp(Call kCall)
		{
			DateTime kNow = kCall.kPlayer.Now();
			JsonObject dicCharacters = new JsonObject();
			foreach (TrainingSlot kSlot in kCall.kPlayer.dicTrainingSlots.Values)
			{
				JsonObject kResult = Train(kCall, kSlot, kNow);
				if (kResult != null && Num(kResult["gainExp"]) > 0)
				{
					dicCharacters[kSlot.iIdx.ToString()] = kResult;
				}
			}
			kCall.kAck["characters"] = dicCharacters;
		}

		// Tickets the client already spent on slots: each gives the slot's Training_Ticket_EXP.
		public static void EFTrainSkipExp(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			List<(TrainingSlot, int)> ltSkips = new List<(TrainingSlot, int)>();
			int iTickets = 0;
			foreach (JsonNode kNode in kCall.kReq["skipInfo"] as JsonArray ?? new JsonArray())
			{
				TrainingSlot kSlot;
				int iCount = (int)kNode["count"];
				if (!kPlayer.dicTrainingSlots.TryGetValue((int)kNode["idx"], out kSlot) || kSlot.iCharGrp == 0 || iCount <= 0)
				{
					kCall.Fail("__invalid_request");
					return;
				}
				ltSkips.Add((kSlot, iCount));
				iTickets += iCount;
			}
			JsonObject kAsset;
			if (!kPlayer.Change(Player.TrainTicketCurrency, -iTickets, out kAsset))
			{
				kCall.Fail("__lack_currency");
				return;
			}
			DateTime kNow = kCall.kPlayer.Now();
			JsonArray ltResults = new JsonArray();
			foreach ((TrainingSlot kSlot, int iCount) in ltSkips)
			{
				Dictionary<string, string> dicLevel = Level(kCall, kSlot.iLevel);
				JsonObject kResult = Train(kCall, kSlot, kNow, iCount * int.Parse(dicLevel["Training_Ticket_EXP"]));
				ltResults.Add(new JsonObject { ["idx"] = kSlot.iIdx, ["character"] = kResult });
			}
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["results"] = ltResults;
		}

		// Raises a slot one Training level for that level's Upgrade_Price, once the account has
		// its Need_A_Level.
		public static void EFTrainingLvlUp(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			TrainingSlot kSlot;
			Dictionary<string, string> dicNext = null;
			if (kPlayer.dicTrainingSlots.TryGetValue(kCall.Int("slot"), out kSlot))
			{
				dicNext = Level(kCall, kSlot.iLevel + 1);
			}
			if (dicNext == null || int.Parse(dicNext["Need_A_Level"]) > kPlayer.iLevel)
			{
				kCall.Fail("__invalid_request");
				return;
			}
			JsonObject kAsset;
			if (!kPlayer.Change(int.Parse(dicNext["Currency_Type"]), -long.Parse(dicNext["Upgrade_Price"]), out kAsset))
			{
				kCall.Fail("__lack_currency");
				return;
			}
			Train(kCall, kSlot, kCall.kPlayer.Now());
			kSlot.iLevel++;
			kCall.kAck["level"] = kSlot.iLevel;
			kCall.kAck["asset"] = kAsset;
		}

		// Tickets for diamonds: the first Goods row of category 17 gives Count_Max tickets for
		// Price_Min plus the PRICE_RATE Training_Ticket_Rate (in 1/10000) of the day's next buy;
		// the VIP grade's Training_Ticket_Count buys a day, whose left count the answer's VIP item carries.
		public static void EFTrainBuyTicket(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicGoods = InventoryHandlers.FirstGoods(kTables, TicketCategory);
			if (dicGoods == null || Shop.LeftToday(kTables, kPlayer, TicketCategory) <= 0)
			{
				kCall.Fail("TrainningTicket_cannot_buy");
				return;
			}
			Dictionary<string, string> dicRate = kTables.Find("Table_VIP", "PRICE_RATE", "Buy_Count", (kPlayer.BoughtToday(TicketCategory) + 1).ToString());
			long lPrice = long.Parse(dicGoods["Price_Min"]);
			lPrice += dicRate == null ? 0 : lPrice * long.Parse(dicRate["Training_Ticket_Rate"]) / 10000;
			JsonObject kAsset;
			if (!kPlayer.Change(int.Parse(dicGoods["Currency"]), -lPrice, out kAsset))
			{
				kCall.Fail("__lack_currency");
				return;
			}
			JsonObject kTickets;
			kPlayer.Change(Player.TrainTicketCurrency, long.Parse(dicGoods["Count_Max"]), out kTickets);
			kPlayer.AddBoughtToday(TicketCategory, 1);
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["vip"] = kPlayer.VipNode(kTables);
			kCall.kAck["rewards"] = NoticeHandlers.Rewards(kTickets);
		}

		// A number of a wire object, whatever type it was stored as.
		public static long Num(JsonNode kNode)
		{
			return kNode == null ? 0 : long.Parse(kNode.ToString());
		}

		static TrainingSlot FindSlot(Player kPlayer, int iCharGrp)
		{
			foreach (TrainingSlot kSlot in kPlayer.dicTrainingSlots.Values)
			{
				if (kSlot.iCharGrp == iCharGrp)
				{
					return kSlot;
				}
			}
			return null;
		}

		static Dictionary<string, string> Level(Call kCall, int iLevel)
		{
			return kCall.kWorld.kTables.Find("Table_Training", "Training", "Level", iLevel.ToString());
		}

		// Grants the slot's character its time exp up to kNow plus iExtra, and returns the
		// gain-exp character form; null for an empty slot.
		static JsonObject Train(Call kCall, TrainingSlot kSlot, DateTime kNow, int iExtra = 0)
		{
			JsonObject kCharacter;
			if (kSlot.iCharGrp == 0 || !kCall.kPlayer.dicCharacters.TryGetValue(kSlot.iCharGrp, out kCharacter))
			{
				return null;
			}
			Dictionary<string, string> dicLevel = Level(kCall, kSlot.iLevel);
			int iPeriod = Math.Max(1, int.Parse(dicLevel["Training_EXP_Period"]));
			int iPeriods = Math.Max(0, (int)((kNow - kSlot.kDate).TotalSeconds / iPeriod));
			kSlot.kDate = kSlot.kDate.AddSeconds((double)iPeriods * iPeriod);
			long lBefore = Num(kCharacter["exp"]);
			GainExp(kCall, kCharacter, iPeriods * int.Parse(dicLevel["Training_EXP"]) + iExtra);
			return new JsonObject
			{
				["charGrp"] = kSlot.iCharGrp,
				["level"] = kCharacter["level"].DeepClone(),
				["exp"] = kCharacter["exp"].DeepClone(),
				["gainExp"] = Num(kCharacter["exp"]) - lBefore,
				["date"] = kSlot.kDate.ToString(Wire.TimeFormat),
				["next"] = kSlot.kDate.AddSeconds(iPeriod).ToString(Wire.TimeFormat),
			};
		}

		// Adds exp along the character's Char_EXP group (AccEXP is the total at which a level is
		// reached); the account level's Character_Level_Limit stops it at the next level's start.
		public static void GainExp(Call kCall, JsonObject kCharacter, long lGain)
		{
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicChar = kTables.Find("Table_Character", "Char_List", "Evolution_Group_Index", kCharacter["charGrp"].ToString());
			Dictionary<string, string> dicAccount = kTables.Find("Table_SubSystems", "Account_Level", "Level", kCall.kPlayer.iLevel.ToString());
			if (dicChar == null || dicAccount == null)
			{
				return;
			}
			int iLimit = int.Parse(dicAccount["Character_Level_Limit"]);
			long lExp = Num(kCharacter["exp"]) + lGain;
			int iLevel = 1;
			long lCap = long.MaxValue;
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_Character", "Char_EXP"))
			{
				if (dicRow["ExpGroup"] != dicChar["EXPGroup"])
				{
					continue;
				}
				int iRowLevel = int.Parse(dicRow["Level"]);
				if (iRowLevel == iLimit + 1)
				{
					lCap = long.Parse(dicRow["AccEXP"]);
				}
				if (iRowLevel <= iLimit && long.Parse(dicRow["AccEXP"]) <= lExp && iRowLevel > iLevel)
				{
					iLevel = iRowLevel;
				}
			}
			kCharacter["exp"] = Math.Min(lExp, lCap);
			kCharacter["level"] = iLevel;
		}
	}
}
