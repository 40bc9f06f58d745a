// Stands in for the game server: a player's heroes battle (ST dungeon) record: the entries used
// today and each stage's best stars.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		public const int HeroesBattleEntries = 3;
		public int iHeroesBattleUsed;
		public DateTime kHeroesBattleDay;
		public Dictionary<long, int> dicHeroesBattleStars = new Dictionary<long, int>();

		// Entries left today; a new day gives them all back.
		public int HeroesBattleLeft()
		{
			if (kHeroesBattleDay != DateTime.Today)
			{
				kHeroesBattleDay = DateTime.Today;
				iHeroesBattleUsed = 0;
			}
			return Math.Max(0, HeroesBattleEntries - iHeroesBattleUsed);
		}

		// The entries left and each stage's stars, as Account.STDungeon.
		public JsonObject STDungeonNode()
		{
			JsonObject kStages = new JsonObject();
			foreach (KeyValuePair<long, int> kv in dicHeroesBattleStars)
			{
				kStages[kv.Key.ToString()] = new JsonObject { ["stars"] = kv.Value };
			}
			return new JsonObject { ["count"] = HeroesBattleLeft(), ["stages"] = kStages };
		}
	}
}
