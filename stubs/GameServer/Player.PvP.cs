// Stands in for the game server: a player's PvP arena state: rating points, the defence team the
// others fight, and the rivals last listed with the time a free new list is due; the same for the
// three-team arena (multi PvP); the tickets of both; the battle under way's draws and attack team,
// which its replay keeps, and the three-team battle's rounds so far. An arena season runs a week,
// Monday to Monday.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		public const int PvPStartPoints = 1000;
		public int iPvPPoints = PvPStartPoints;
		public JsonObject kPvPTeam;
		public List<long> ltPvPRivals;
		public DateTime kPvPNext;
		// The rival of the arena battle under way and the rating and honor its win is worth.
		public long lPvPOpponent;
		public int iPvPWinPoints;
		public int iPvPWinHonor;
		// Battle records, newest first, as the record list reads them.
		public List<JsonObject> ltPvPAttacks = new List<JsonObject>();
		public List<JsonObject> ltPvPDefences = new List<JsonObject>();
		public int iMultiPvPPoints = PvPStartPoints;
		// The three defence teams keyed "1" to "3".
		public JsonObject kMultiPvPTeams;
		public List<long> ltMultiPvPRivals;
		public DateTime kMultiPvPNext;
		public List<JsonObject> ltMultiPvPAttacks = new List<JsonObject>();
		public List<JsonObject> ltMultiPvPDefences = new List<JsonObject>();
		public JsonObject kPvPRandom;
		public JsonObject kPvPAttack;
		// The three-team battle: the rival, the player's three teams keyed "1" to "3", and each
		// round played: its result (1 won, 0 lost) and its replay.
		public long lMultiPvPOpponent;
		public JsonObject kMultiPvPAttacks;
		public List<int> ltMultiPvPResults = new List<int>();
		public List<JsonObject> ltMultiPvPRounds = new List<JsonObject>();
		public List<JsonObject> ltMultiPvPStats = new List<JsonObject>();

		// The arena (18) and three-team arena (31) tickets refill by their Currency_Charge rows: a new
		// player holds Stack_Max of each, and below it one comes back each Charge_Time since the
		// last refill, the clock starting when one is spent from full. The sanctum ticket (33) refills so
		// too, a new player holding none and its clock starting at the first log-in.
		public static readonly int[] ltTickets = { 18, 31 };
		public const int SanctumTicket = 33;
		public Dictionary<int, DateTime> dicRefilled = new Dictionary<int, DateTime>();

		public void StartTickets(Tables kTables)
		{
			foreach (int iTicket in ltTickets)
			{
				dicCurrencies[iTicket + ":0"] = Shop.Int(Charge(kTables, iTicket), "Stack_Max");
			}
		}

		// The ticket's count brought up to now on the player's clock (as training's), in the TimeGenAsset
		// wire form (its date the last refill).
		public JsonObject Refill(Tables kTables, int iTicket)
		{
			Dictionary<string, string> dicCharge = Charge(kTables, iTicket);
			int iMax = Shop.Int(dicCharge, "Stack_Max");
			int iTime = Shop.Int(dicCharge, "Charge_Time");
			DateTime kLast;
			if (!dicRefilled.TryGetValue(iTicket, out kLast) || GetCurrency(iTicket) >= iMax || iTime <= 0)
			{
				kLast = Now();
			}
			else
			{
				int iRefills = (int)((Now() - kLast).TotalSeconds / iTime);
				dicCurrencies[iTicket + ":0"] = Math.Min(iMax, GetCurrency(iTicket) + iRefills);
				kLast = kLast.AddSeconds((double)iRefills * iTime);
			}
			dicRefilled[iTicket] = kLast;
			return new JsonObject { ["count"] = GetCurrency(iTicket), ["date"] = kLast.ToString(Wire.TimeFormat) };
		}

		static Dictionary<string, string> Charge(Tables kTables, int iCurrency)
		{
			return kTables.Find("Table_General", "Currency_Charge", "CurrencyID", iCurrency.ToString());
		}

		// The arena standing as the account's pvp reads it.
		public JsonObject PvPNode()
		{
			return new JsonObject { ["points"] = iPvPPoints, ["endDate"] = PvPSeasonEnd().ToString(Wire.TimeFormat) };
		}

		// The three-team arena's standing, its season the arena's.
		public JsonObject MultiPvPNode()
		{
			return new JsonObject { ["points"] = iMultiPvPPoints, ["endDate"] = PvPSeasonEnd().ToString(Wire.TimeFormat) };
		}

		// The start of next Monday.
		public static DateTime PvPSeasonEnd()
		{
			return DateTime.Today.AddDays(7 - ((int)DateTime.Today.DayOfWeek + 6) % 7);
		}
	}
}
