// Stands in for the game server: a player's ancient (weekly) dungeons: each stage's best stars, and
// the clears of each dungeon today, which a new day clears.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public Dictionary<long, int> dicWeeklyStars = new Dictionary<long, int>();
		Dictionary<long, int> dicWeeklyJoins = new Dictionary<long, int>();
		DateTime kWeeklyDay;

		public int WeeklyJoins(long lDungeon)
		{
			if (kWeeklyDay != DateTime.Today)
			{
				kWeeklyDay = DateTime.Today;
				dicWeeklyJoins.Clear();
			}
			int iJoins;
			return dicWeeklyJoins.TryGetValue(lDungeon, out iJoins) ? iJoins : 0;
		}

		public void AddWeeklyJoin(long lDungeon)
		{
			dicWeeklyJoins[lDungeon] = WeeklyJoins(lDungeon) + 1;
		}
	}
}
