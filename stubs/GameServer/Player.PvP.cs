// Stands in for the game server: a player's PvP arena state: rating points, the defence team the
// others fight, and the rivals last listed with the time a free new list is due.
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
		// Battle records, newest first, as the record list reads them.
		public List<JsonObject> ltPvPAttacks = new List<JsonObject>();
		public List<JsonObject> ltPvPDefences = new List<JsonObject>();
	}
}
