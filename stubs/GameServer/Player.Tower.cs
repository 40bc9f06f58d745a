// Stands in for the game server: a player's tower records, one per tower dungeon: the last stage
// cleared and each stage's stars and today's entries.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class TowerStage
	{
		public int iStars;
		public int iCount;
		public int iCharge;
	}

	public class TowerRecord
	{
		public long lDungeon;
		public long lClearIdx;
		public Dictionary<long, TowerStage> dicStages = new Dictionary<long, TowerStage>();

		// The wire form: the client reads each tower as a JSON text.
		public string Text()
		{
			JsonObject kStages = new JsonObject();
			foreach (KeyValuePair<long, TowerStage> kv in dicStages)
			{
				kStages[kv.Key.ToString()] = new JsonObject { ["stars"] = kv.Value.iStars, ["count"] = kv.Value.iCount, ["charge"] = kv.Value.iCharge };
			}
			return new JsonObject { ["dgIdx"] = lDungeon, ["clearIdx"] = lClearIdx, ["stages"] = kStages }.ToJsonString();
		}
	}

	public partial class Player
	{
		public Dictionary<long, TowerRecord> dicTowers = new Dictionary<long, TowerRecord>();
		// The day the tower entries were last counted; a new day clears them.
		public DateTime kTowerDay;

		public TowerRecord Tower(long lDungeon)
		{
			if (kTowerDay != DateTime.Today)
			{
				kTowerDay = DateTime.Today;
				foreach (TowerRecord kRecord in dicTowers.Values)
				{
					foreach (TowerStage kStage in kRecord.dicStages.Values)
					{
						kStage.iCount = 0;
						kStage.iCharge = 0;
					}
				}
			}
			TowerRecord kTower;
			if (!dicTowers.TryGetValue(lDungeon, out kTower))
			{
				kTower = new TowerRecord { lDungeon = lDungeon };
				dicTowers[lDungeon] = kTower;
			}
			return kTower;
		}

		// Every tower's record as the client reads it.
		public JsonArray TowersNode()
		{
			JsonArray ltTowers = new JsonArray();
			foreach (long lDungeon in new List<long>(dicTowers.Keys))
			{
				ltTowers.Add(Tower(lDungeon).Text());
			}
			return ltTowers;
		}
	}
}
