// Stands in for the game server: the heroes battle (ST dungeon): a few entries a day and the stars
// of the stages cleared.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class HeroesBattleHandlers
	{
		public static void EFSTDungeonInfo(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kStages = new JsonObject();
			foreach (KeyValuePair<long, int> kv in kPlayer.dicHeroesBattleStars)
			{
				kStages[kv.Key.ToString()] = new JsonObject { ["stars"] = kv.Value };
			}
			kCall.kAck["resetDate"] = DateTime.Today.ToString(Wire.TimeFormat);
			kCall.kAck["weekIdx"] = (int)DateTime.Today.DayOfWeek;
			kCall.kAck["stDungeons"] = new JsonObject { ["count"] = kPlayer.HeroesBattleLeft(), ["stages"] = kStages };
		}
	}
}
