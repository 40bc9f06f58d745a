// Stands in for the game server: the heroes battle (ST dungeon): a few entries a day and the stars
// of the stages cleared. A start is open on any stage of the day's DailyStage dungeon of type 4
// while entries are left today; it spends the stage's energy and sends its monsters. An end is a
// clear when every monster died: it uses an entry, keeps the best stars and gives the stage's
// StageItem rewards. A three-star stage is swept as an adventure stage is, an entry a sweep.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class HeroesBattleHandlers
	{
		const string NotOpen = "Not_Available_Anymore";
		const string NoEntries = "Not_Enough_Count";
		const string HeroesBattleType = "4";

		public static void EFSTDungeonInfo(Call kCall)
		{
			kCall.kAck["resetDate"] = DateTime.Today.ToString(Wire.TimeFormat);
			kCall.kAck["weekIdx"] = (int)DateTime.Today.DayOfWeek;
			kCall.kAck["stDungeons"] = kCall.kPlayer.STDungeonNode();
		}

		public static void EFSTDungeonGameStart(Call kCall)
		{
			Dictionary<string, string> dicStage = Entry(kCall, 1);
			if (dicStage != null)
			{
				Battle.Start(kCall, dicStage);
			}
		}

		// count sweeps of a three-star stage, each using an entry (see StageHandlers.Sweep).
		public static void EFSTDungeonGameSkip(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iCount;
			if (StageHandlers.Sweep(kCall, Entry, kPlayer.dicHeroesBattleStars, out iCount) != null)
			{
				kPlayer.iHeroesBattleUsed += iCount;
				kCall.kAck["count"] = kPlayer.HeroesBattleLeft();
			}
		}

		// The request's stage when it is of today's dungeon with iCount entries left; null (and the call
		// failed) otherwise.
		static Dictionary<string, string> Entry(Call kCall, int iCount)
		{
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicStage = kTables.Find("Table_GameData", "StageInfo", "StageID", kCall.Long("stageIdx").ToString());
			if (dicStage == null || !TodaysDungeon(kTables, dicStage["DungeonID"]))
			{
				kCall.Fail(NotOpen);
				return null;
			}
			if (kCall.kPlayer.HeroesBattleLeft() < iCount)
			{
				kCall.Fail(NoEntries);
				return null;
			}
			return dicStage;
		}

		public static void EFSTDungeonGameEnd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iStars;
			Dictionary<string, string> dicStage;
			if (!Battle.Ended(kCall, out iStars, out dicStage))
			{
				return;
			}
			if (iStars > 0)
			{
				kPlayer.HeroesBattleLeft();
				kPlayer.iHeroesBattleUsed += 1;
				int iBest;
				kPlayer.dicHeroesBattleStars.TryGetValue(kPlayer.lGameStage, out iBest);
				kPlayer.dicHeroesBattleStars[kPlayer.lGameStage] = Math.Max(iBest, iStars);
			}
			Battle.End(kCall, dicStage, iStars);
			kCall.kAck["count"] = kPlayer.HeroesBattleLeft();
		}

		// The dungeon is a heroes battle dungeon of today's week day.
		static bool TodaysDungeon(Tables kTables, string strDungeon)
		{
			string strToday = ((int)DateTime.Today.DayOfWeek).ToString();
			return kTables.Rows("Table_GameData", "DailyStage").Exists(r => r["Type"] == HeroesBattleType && r["Value"] == strDungeon && r["Available_Day"] == strToday);
		}
	}
}
