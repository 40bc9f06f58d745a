// Stands in for the game server: a player's training slots (Training table levels) and the
// training tickets bought today.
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
		public int iTicketsBought;
		public DateTime kTicketsBoughtDay;
	}
}
