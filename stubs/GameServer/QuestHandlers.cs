// Stands in for the game server: story quests (steps and the reward of a finished quest) and the
// daily quests (progress counted from the player's actions of the day, rewards).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class QuestHandlers
	{
		// DailyQuest Type -> the counted action it asks for; 9999 rows count the other quests done.
		static readonly Dictionary<int, string> dicDailyTypes = new Dictionary<int, string>
		{
			{ 1, Player.ProgressAttendance },
			{ 2, Player.ProgressMailSent },
			{ 3, Player.ProgressGiftTaken },
			{ 4, Player.ProgressBingoRun },
		};
		const int CompleteType = 9999;

		// Steps the current quest; another quest's index leaves it as it is.
		public static void EFQuestUpdate(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			if (kCall.Int("idx") == kPlayer.iQuestIdx)
			{
				kPlayer.iQuestValue1 = kCall.Int("value");
			}
			kCall.kAck["value"] = kPlayer.iQuestValue1;
		}

		// Closes the current quest with its reward (Quest RewardID) and opens the next index.
		public static void EFQuestReward(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Dictionary<string, string> dicQuest = kCall.kWorld.kTables.Find("Table_SubSystems", "Quest", "Index", kCall.Str("idx"));
			if (kCall.Int("idx") != kPlayer.iQuestIdx || dicQuest == null)
			{
				kCall.Fail("Not_Available_Anymore");
				return;
			}
			JsonObject kReward = Shop.NewReward();
			kPlayer.GiveRewardRows(kCall.kWorld, int.Parse(dicQuest["RewardID"]), kReward);
			kPlayer.iLastQuestIdx = kPlayer.iQuestIdx;
			kPlayer.iQuestIdx = kPlayer.iLastQuestIdx + 1;
			kPlayer.iQuestValue1 = 0;
			kCall.kAck["lastQuestIdx"] = kPlayer.iLastQuestIdx;
			kCall.kAck["reward"] = kReward;
			kCall.kAck["quest"] = new JsonObject { ["idx"] = kPlayer.iQuestIdx, ["value"] = 0, ["value1"] = kPlayer.iQuestValue1 };
		}

		// Lines "idx,value,state" (0 under way, 1 done, 2 reward taken); the day starts at midnight.
		public static void EFDailyQuestList(Call kCall)
		{
			JsonArray ltLines = new JsonArray();
			foreach (KeyValuePair<int, int[]> kv in DailyQuests(kCall))
			{
				ltLines.Add(kv.Key + "," + kv.Value[0] + "," + kv.Value[1]);
			}
			kCall.kAck["_dailyQuests"] = ltLines;
			kCall.kAck["resetDate"] = DateTime.Today.ToString(Wire.TimeFormat);
			kCall.kAck["maxCount"] = MaxCount(kCall.kWorld.kTables);
		}

		// Takes the rewards of the listed quests that are done; others are left out of idxList.
		public static void EFDailyQuestReward(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Dictionary<int, int[]> dicQuests = DailyQuests(kCall);
			JsonObject kReward = Shop.NewReward();
			JsonArray ltTaken = new JsonArray();
			foreach (JsonNode kIdx in kCall.kReq["idxList"] as JsonArray ?? new JsonArray())
			{
				int iIdx = (int)kIdx;
				int[] arrState;
				if (!dicQuests.TryGetValue(iIdx, out arrState) || arrState[1] != 1)
				{
					continue;
				}
				Dictionary<string, string> dicQuest = kCall.kWorld.kTables.Find("Table_SubSystems", "DailyQuest", "Index", iIdx.ToString());
				Dictionary<string, string> dicDailyReward = kCall.kWorld.kTables.Find("Table_SubSystems", "DailyQuestReward", "DailyReward", dicQuest["DailyReward"]);
				if (dicDailyReward != null)
				{
					kPlayer.GiveRewardRows(kCall.kWorld, int.Parse(dicDailyReward["RewardID"]), kReward);
				}
				kPlayer.ltDailyQuestsTaken.Add(iIdx);
				ltTaken.Add(iIdx);
			}
			kCall.kAck["idxList"] = ltTaken;
			kCall.kAck["reward"] = kReward;
			kCall.kAck["vip"] = kPlayer.VipNode();
		}

		// Index -> { value, state } of every DailyQuest row for today.
		static Dictionary<int, int[]> DailyQuests(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Dictionary<string, int> dicToday = kPlayer.DailyProgress();
			Dictionary<int, int[]> dicQuests = new Dictionary<int, int[]>();
			List<Dictionary<string, string>> ltRows = kCall.kWorld.kTables.Rows("Table_SubSystems", "DailyQuest");
			int iDone = 0;
			foreach (Dictionary<string, string> dicRow in ltRows)
			{
				string strKey;
				if (int.Parse(dicRow["Type"]) == CompleteType || !dicDailyTypes.TryGetValue(int.Parse(dicRow["Type"]), out strKey))
				{
					continue;
				}
				int iValue;
				dicToday.TryGetValue(strKey, out iValue);
				int[] arrState = State(kPlayer, int.Parse(dicRow["Index"]), Math.Min(iValue, int.Parse(dicRow["Count"])), int.Parse(dicRow["Count"]));
				iDone += arrState[1] == 0 ? 0 : 1;
				dicQuests[int.Parse(dicRow["Index"])] = arrState;
			}
			// A completion row's Count is its share of maxCount in ten-thousandths.
			foreach (Dictionary<string, string> dicRow in ltRows)
			{
				if (int.Parse(dicRow["Type"]) == CompleteType)
				{
					int iTarget = (int)(MaxCount(kCall.kWorld.kTables) * (long.Parse(dicRow["Count"]) / 10000.0));
					dicQuests[int.Parse(dicRow["Index"])] = State(kPlayer, int.Parse(dicRow["Index"]), Math.Min(iDone, iTarget), iTarget);
				}
			}
			return dicQuests;
		}

		static int[] State(Player kPlayer, int iIdx, int iValue, int iTarget)
		{
			if (kPlayer.ltDailyQuestsTaken.Contains(iIdx))
			{
				return new[] { iValue, 2 };
			}
			return new[] { iValue, iValue >= iTarget ? 1 : 0 };
		}

		static int MaxCount(Tables kTables)
		{
			return kTables.Rows("Table_SubSystems", "DailyQuest").FindAll(dicRow => int.Parse(dicRow["Type"]) != CompleteType).Count;
		}
	}
}
