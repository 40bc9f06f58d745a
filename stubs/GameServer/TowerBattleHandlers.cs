// Stands in for the game server: heroes' tower battles. A start is open on a floor of one of the day's
// towers up to one past the tower's last clear (the first floor before any), while the floor's entries
// (its StageInfo Count, counted again from none after each entry bought) are not used up; it spends
// the floor's energy and sends its monsters. An end is a clear when every monster died: it uses one
// entry, raises the tower's clear, keeps the best stars and gives the floor's StageItem rewards (every
// second clear opens the dark shop). A three-star floor is swept as a stage is, within its entries left.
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
			Dictionary<string, string> dicStage = Entry(kCall, 1);
			if (dicStage != null)
			{
				Battle.Start(kCall, dicStage);
			}
		}

		// count sweeps of a three-star floor, each using one of its entries (see StageHandlers.Sweep).
		public static void EFTowerGameSkip(Call kCall)
		{
			int iCount = Math.Max(1, kCall.Int("count"));
			Dictionary<string, string> dicStage = Entry(kCall, iCount);
			if (dicStage == null)
			{
				return;
			}
			TowerStage kFloor;
			kCall.kPlayer.Tower(long.Parse(dicStage["DungeonID"])).dicStages.TryGetValue(long.Parse(dicStage["StageID"]), out kFloor);
			if (StageHandlers.Sweep(kCall, dicStage, kFloor == null ? 0 : kFloor.iStars, iCount))
			{
				kFloor.iCount += iCount;
				kCall.kAck["count"] = kFloor.iCount;
				kCall.kAck["charge"] = kFloor.iCharge;
			}
		}

		// The request's floor when it is open on one of the day's towers with iCount of its entries left;
		// null (and the call failed) otherwise.
		static Dictionary<string, string> Entry(Call kCall, int iCount)
		{
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicStage = kTables.Find("Table_GameData", "StageInfo", "StageID", kCall.Long("stageIdx").ToString());
			if (dicStage == null || !TowerHandlers.TodayTowers(kTables).Contains(long.Parse(dicStage["DungeonID"])) || !Open(kCall, dicStage))
			{
				kCall.Fail(NotOpen);
				return null;
			}
			TowerStage kFloor;
			if (kCall.kPlayer.Tower(long.Parse(dicStage["DungeonID"])).dicStages.TryGetValue(long.Parse(dicStage["StageID"]), out kFloor) && kFloor.iCount + iCount > int.Parse(dicStage["Count"]))
			{
				kCall.Fail(NoEntries);
				return null;
			}
			return dicStage;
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
			kCall.kAck["darkShop"] = iStars > 0 && ++kPlayer.iFloorsWon % 2 == 0 ? ShopHandlers.Open(kCall, ShopHandlers.DarkShop) : 0;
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
