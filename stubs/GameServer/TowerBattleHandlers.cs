// Stands in for the game server: heroes' tower battles. A start is open on a floor of one of the day's
// towers up to one past the tower's last clear (the first floor before any), while the floor's entries
// (its StageInfo Count, counted again from none after each entry bought) are not used up; it spends
// the floor's energy and sends its monsters. An end is a clear when every monster died: it uses one
// entry, raises the tower's clear, keeps the best stars and gives the floor's StageItem rewards.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class TowerBattleHandlers
	{
		const string NotOpen = "Not_Available_Anymore";
		const string NoEntries = "Not_Enough_Count";

		public static void EFTowerGameStart(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicStage = kTables.Find("Table_GameData", "StageInfo", "StageID", kCall.Long("stageIdx").ToString());
			if (dicStage == null || !TowerHandlers.TodayTowers(kTables).Contains(long.Parse(dicStage["DungeonID"])) || !Open(kCall, dicStage))
			{
				kCall.Fail(NotOpen);
				return;
			}
			long lStage = long.Parse(dicStage["StageID"]);
			TowerRecord kTower = kPlayer.Tower(long.Parse(dicStage["DungeonID"]));
			TowerStage kFloor;
			if (kTower.dicStages.TryGetValue(lStage, out kFloor) && kFloor.iCount >= int.Parse(dicStage["Count"]))
			{
				kCall.Fail(NoEntries);
				return;
			}
			Battle.Start(kCall, dicStage);
		}

		public static void EFTowerGameEnd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iStars;
			Dictionary<string, string> dicStage;
			if (!Battle.Ended(kCall, out iStars, out dicStage))
			{
				return;
			}
			long lStage = kPlayer.lGameStage;
			TowerRecord kTower = kPlayer.Tower(long.Parse(dicStage["DungeonID"]));
			TowerStage kFloor;
			if (!kTower.dicStages.TryGetValue(lStage, out kFloor))
			{
				kFloor = new TowerStage();
				kTower.dicStages[lStage] = kFloor;
			}
			if (iStars > 0)
			{
				kFloor.iCount += 1;
				kFloor.iStars = Math.Max(kFloor.iStars, iStars);
				kTower.lClearIdx = Math.Max(kTower.lClearIdx, lStage);
			}
			Battle.End(kCall, dicStage, iStars);
			kFloor.iCharge = kPlayer.BoughtToday(-lStage);
			kCall.kAck["count"] = kFloor.iCount;
			kCall.kAck["charge"] = kFloor.iCharge;
			kCall.kAck["clearIdx"] = kTower.lClearIdx;
		}

		// Up to one floor past the tower's clear; before any clear, the tower's first floor.
		static bool Open(Call kCall, Dictionary<string, string> dicStage)
		{
			long lDungeon = long.Parse(dicStage["DungeonID"]);
			TowerRecord kTower;
			if (kCall.kPlayer.dicTowers.TryGetValue(lDungeon, out kTower) && kTower.lClearIdx > 0)
			{
				return kTower.lClearIdx + 1 >= long.Parse(dicStage["StageID"]);
			}
			return dicStage["StageOrder"] == "1";
		}
	}
}
