// Stands in for the game server: ancient (weekly) dungeon battles. A start is open on a dungeon of
// the day's DailyStage rows of type 3, on its first stage or one after a starred stage, while entries
// are left today: the first stage's Count, and the re-entries bought today (goods category 37) once
// those are used; it spends the stage's energy and sends its monsters. An end is a clear when every
// monster died: it uses an entry, keeps the best stars and gives the stage's StageItem rewards. A
// three-star stage is swept as an adventure stage is, an entry a sweep. The login's account carries
// each weekly dungeon's entries, re-entries bought today and stars.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class WeeklyBattleHandlers
	{
		const string NotOpen = "Not_Available_Anymore";
		const string NoEntries = "Not_Enough_Count";
		const int ReEntryCategory = 37;
		const string WeeklyDungeon = "3001";

		public static void EFAncientGameStart(Call kCall)
		{
			Dictionary<string, string> dicStage = Entry(kCall, 1);
			if (dicStage != null && Battle.Start(kCall, dicStage))
			{
				kCall.kAck["resetDate"] = DateTime.Today.ToString(Wire.TimeFormat);
			}
		}

		// count sweeps of a three-star stage, each using an entry (see StageHandlers.Sweep).
		public static void EFAncientGameSkip(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iCount;
			Dictionary<string, string> dicStage = StageHandlers.Sweep(kCall, Entry, kPlayer.dicWeeklyStars, out iCount);
			if (dicStage == null)
			{
				return;
			}
			long lDungeon = long.Parse(dicStage["DungeonID"]);
			for (int i = 0; i < iCount; ++i)
			{
				kPlayer.AddWeeklyJoin(lDungeon);
			}
			kCall.kAck["joinCount"] = kPlayer.WeeklyJoins(lDungeon);
			kCall.kAck["addCount"] = AddCount(kCall, lDungeon);
		}

		// The request's stage when it is open today with iCount entries left; null (and the call failed)
		// otherwise.
		static Dictionary<string, string> Entry(Call kCall, int iCount)
		{
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicStage = kTables.Find("Table_GameData", "StageInfo", "StageID", kCall.Long("stageIdx").ToString());
			if (dicStage == null || !Today(kTables, dicStage["DungeonID"]) || !Open(kCall, dicStage))
			{
				kCall.Fail(NotOpen);
				return null;
			}
			long lDungeon = long.Parse(dicStage["DungeonID"]);
			if (AddCount(kCall, lDungeon) + Math.Max(0, Entries(kTables, lDungeon) - kCall.kPlayer.WeeklyJoins(lDungeon)) < iCount)
			{
				kCall.Fail(NoEntries);
				return null;
			}
			return dicStage;
		}

		public static void EFAncientGameEnd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iStars;
			Dictionary<string, string> dicStage;
			if (!Battle.Ended(kCall, out iStars, out dicStage))
			{
				return;
			}
			long lDungeon = long.Parse(dicStage["DungeonID"]);
			if (iStars > 0)
			{
				kPlayer.AddWeeklyJoin(lDungeon);
				int iBest;
				kPlayer.dicWeeklyStars.TryGetValue(kPlayer.lGameStage, out iBest);
				kPlayer.dicWeeklyStars[kPlayer.lGameStage] = Math.Max(iBest, iStars);
			}
			Battle.End(kCall, dicStage, iStars);
			kCall.kAck["joinCount"] = kPlayer.WeeklyJoins(lDungeon);
			kCall.kAck["addCount"] = AddCount(kCall, lDungeon);
		}

		// The Account weeklyDungeons: each weekly dungeon's entries used today, re-entries left, re-entries
		// bought today and its stages' best stars by stage id.
		public static JsonArray Node(Call kCall)
		{
			Tables kTables = kCall.kWorld.kTables;
			JsonArray ltDungeons = new JsonArray();
			foreach (Dictionary<string, string> dicDungeon in kTables.Rows("Table_GameData", "DungeonInfo"))
			{
				if (dicDungeon["Type"] != WeeklyDungeon)
				{
					continue;
				}
				long lDungeon = long.Parse(dicDungeon["DungeonID"]);
				JsonObject kStages = new JsonObject();
				foreach (Dictionary<string, string> dicStage in kTables.Rows("Table_GameData", "StageInfo"))
				{
					int iStars;
					if (dicStage["DungeonID"] == dicDungeon["DungeonID"] && kCall.kPlayer.dicWeeklyStars.TryGetValue(long.Parse(dicStage["StageID"]), out iStars))
					{
						kStages[dicStage["StageID"]] = new JsonObject { ["stars"] = iStars };
					}
				}
				ltDungeons.Add(new JsonObject { ["dgIdx"] = lDungeon, ["joinCount"] = kCall.kPlayer.WeeklyJoins(lDungeon), ["addCount"] = AddCount(kCall, lDungeon), ["boughtCount"] = kCall.kPlayer.BoughtToday(ReEntryCategory), ["stages"] = kStages });
			}
			return ltDungeons;
		}

		// The entries a day gives: the dungeon's first stage's Count.
		static int Entries(Tables kTables, long lDungeon)
		{
			Dictionary<string, string> dicFirst = kTables.Find("Table_GameData", "StageInfo", "DungeonID", lDungeon.ToString());
			return dicFirst == null ? 0 : int.Parse(dicFirst["Count"]);
		}

		// Re-entries bought today and not yet used.
		static int AddCount(Call kCall, long lDungeon)
		{
			int iOver = Math.Max(0, kCall.kPlayer.WeeklyJoins(lDungeon) - Entries(kCall.kWorld.kTables, lDungeon));
			return Math.Max(0, kCall.kPlayer.BoughtToday(ReEntryCategory) - iOver);
		}

		static bool Today(Tables kTables, string strDungeon)
		{
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_GameData", "DailyStage"))
			{
				if (dicRow["Type"] == "3" && dicRow["Value"] == strDungeon && dicRow["Available_Day"] == ((int)DateTime.Today.DayOfWeek).ToString())
				{
					return true;
				}
			}
			return false;
		}

		// The first stage, or one whose previous stage of the dungeon has stars.
		static bool Open(Call kCall, Dictionary<string, string> dicStage)
		{
			int iOrder = int.Parse(dicStage["StageOrder"]);
			foreach (Dictionary<string, string> dicRow in kCall.kWorld.kTables.Rows("Table_GameData", "StageInfo"))
			{
				int iStars;
				if (dicRow["DungeonID"] == dicStage["DungeonID"] && int.Parse(dicRow["StageOrder"]) == iOrder - 1)
				{
					return kCall.kPlayer.dicWeeklyStars.TryGetValue(long.Parse(dicRow["StageID"]), out iStars) && iStars > 0;
				}
			}
			return iOrder == 1;
		}
	}
}
