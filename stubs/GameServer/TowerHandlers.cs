// Stands in for the game server: the heroes' tower. The day's towers are the DailyStage rows of
// type 1 for the week day whose dungeon is a tower (DungeonInfo type 1001).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class TowerHandlers
	{
		const string TowerType = "1001";

		// The records of the day's towers the player has played, and the day they were reset: today.
		public static void EFTowerInfo(Call kCall)
		{
			JsonArray ltTowers = new JsonArray();
			foreach (long lDungeon in TodayTowers(kCall.kWorld.kTables))
			{
				if (kCall.kPlayer.dicTowers.ContainsKey(lDungeon))
				{
					ltTowers.Add(kCall.kPlayer.Tower(lDungeon).Text());
				}
			}
			kCall.kAck["resetDate"] = DateTime.Today.ToString(Wire.TimeFormat);
			kCall.kAck["weekIdx"] = (int)DateTime.Today.DayOfWeek;
			kCall.kAck["_towers"] = ltTowers;
		}

		public static List<long> TodayTowers(Tables kTables)
		{
			List<long> ltDungeons = new List<long>();
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_GameData", "DailyStage"))
			{
				Dictionary<string, string> dicDungeon = kTables.Find("Table_GameData", "DungeonInfo", "DungeonID", dicRow["Value"]);
				if (dicRow["Type"] == "1" && dicRow["Available_Day"] == ((int)DateTime.Today.DayOfWeek).ToString() && dicDungeon != null && dicDungeon["Type"] == TowerType
					&& !ltDungeons.Contains(long.Parse(dicRow["Value"])))
				{
					ltDungeons.Add(long.Parse(dicRow["Value"]));
				}
			}
			return ltDungeons;
		}
	}
}
