// Stands in for the game server: a player's immortal temple runs, one per temple (attribute): the
// day's run with its state, the floor reached and its time, the retries bought today, and the best
// floor and time ever.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class ImmortalRun
	{
		public const int Playing = 1;
		public const int End = 3;
		public const int Retry = 6;

		public int iAttribute;
		public int iState;
		public int iRetry;
		public int iMaxLvl;
		public int iLapTime;
		public DateTime kJoinDate;
		// The floors cleared in the run under way, the monsters of its open floor, its start and team.
		public int iFloor;
		public HashSet<int> setFloorMonsters = new HashSet<int>();
		public DateTime kStart;
		public List<int> ltTeam = new List<int>();

		// As Account.Immortal.
		public JsonObject Node()
		{
			return new JsonObject
			{
				["attribute"] = iAttribute,
				["state"] = iState,
				["retry"] = iRetry,
				["maxLvl"] = iMaxLvl,
				["lapTime"] = iLapTime,
				["joinDate"] = kJoinDate.ToString(Wire.TimeFormat),
			};
		}
	}

	public partial class Player
	{
		public Dictionary<int, ImmortalRun> dicImmortal = new Dictionary<int, ImmortalRun>();
		// The temple of the run under way.
		public int iImmortalAttribute;

		public ImmortalRun Immortal(int iAttribute)
		{
			ImmortalRun kRun;
			if (!dicImmortal.TryGetValue(iAttribute, out kRun))
			{
				kRun = new ImmortalRun { iAttribute = iAttribute };
				dicImmortal[iAttribute] = kRun;
			}
			if (kRun.kJoinDate < DateTime.Today)
			{
				kRun.iRetry = 0;
			}
			return kRun;
		}

		// The best floor of a temple's runs (of every temple's for 0), the time it took and its temple;
		// temple 0 when none was run.
		public (int, int, int) ImmortalBest(int iAttribute)
		{
			int iBest = 0, iTime = 0, iTemple = 0;
			foreach (ImmortalRun kRun in dicImmortal.Values)
			{
				if ((iAttribute == 0 || kRun.iAttribute == iAttribute) && kRun.kJoinDate != default(DateTime)
					&& (iTemple == 0 || kRun.iMaxLvl > iBest || (kRun.iMaxLvl == iBest && kRun.iLapTime < iTime)))
				{
					iBest = kRun.iMaxLvl;
					iTime = kRun.iLapTime;
					iTemple = kRun.iAttribute;
				}
			}
			return (iBest, iTime, iTemple);
		}
	}
}
