// Stands in for the game server: a player's heroes battle (ST dungeon) record: the entries used
// today and each stage's best stars.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public const int HeroesBattleEntries = 3;
		public int iHeroesBattleUsed;
		public DateTime kHeroesBattleDay;
		public Dictionary<long, int> dicHeroesBattleStars = new Dictionary<long, int>();

		// Entries left today; a new day gives them all back.
		public int HeroesBattleLeft()
		{
			if (kHeroesBattleDay != DateTime.Today)
			{
				kHeroesBattleDay = DateTime.Today;
				iHeroesBattleUsed = 0;
			}
			return Math.Max(0, HeroesBattleEntries - iHeroesBattleUsed);
		}
	}
}
