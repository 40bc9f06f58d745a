// Stands in for the game server: a player's training slots (Training table levels), the
// training tickets bought today and the player's clock that slots and jewel trees grow on.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class TrainingSlot
	{
		public int iIdx;
		public int iLevel;
		public int iCharGrp;
		// Exp has been granted up to this time.
		public DateTime kDate;

		public JsonObject Node()
		{
			return new JsonObject { ["idx"] = iIdx, ["charGrp"] = iCharGrp, ["level"] = iLevel, ["date"] = kDate.ToString(Wire.TimeFormat) };
		}
	}

	public partial class Player
	{
		public const int TrainTicketCurrency = 12;
		public Dictionary<int, TrainingSlot> dicTrainingSlots = new Dictionary<int, TrainingSlot>();
		// Seconds the developer console moved this player's clock on (add_seconds).
		public double dClockShift;

		// Now on this player's clock, which training and the jewel forest count on.
		public DateTime Now()
		{
			return DateTime.Now.AddSeconds(dClockShift);
		}
	}
}
