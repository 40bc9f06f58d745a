// Stands in for the game server: each clan's guild raid, its opened stages with their boss's health
// and the members' tries and scores, and the first clan to beat each stage.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class RaidStage
	{
		// 1 while the boss stands, 2 once beaten.
		public int iState;
		public long lHealth;
		public DateTime kOpenDate;
		// By member uid: tries, the last score and the best.
		public Dictionary<long, int> dicJoins = new Dictionary<long, int>();
		public Dictionary<long, long> dicLast = new Dictionary<long, long>();
		public Dictionary<long, long> dicBest = new Dictionary<long, long>();
	}

	public class ClanRaid
	{
		public long lClearIdx;
		public Dictionary<long, RaidStage> dicStages = new Dictionary<long, RaidStage>();
	}

	public partial class World
	{
		public Dictionary<long, ClanRaid> dicClanRaids = new Dictionary<long, ClanRaid>();
		// The first clan to beat each stage, by stage.
		public Dictionary<long, long> dicRaidFirsts = new Dictionary<long, long>();

		public ClanRaid ClanRaid(long lGid)
		{
			ClanRaid kRaid;
			if (!dicClanRaids.TryGetValue(lGid, out kRaid))
			{
				kRaid = new ClanRaid();
				dicClanRaids[lGid] = kRaid;
			}
			return kRaid;
		}
	}
}
