// Stands in for the game server: the heroes battle (ST dungeon): a few entries a day and the stars
// of the stages cleared.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class HeroesBattleHandlers
	{
		public static void EFSTDungeonInfo(Call kCall)
		{
			kCall.kAck["resetDate"] = DateTime.Today.ToString(Wire.TimeFormat);
			kCall.kAck["weekIdx"] = (int)DateTime.Today.DayOfWeek;
			kCall.kAck["stDungeons"] = kCall.kPlayer.STDungeonNode();
		}
	}
}
