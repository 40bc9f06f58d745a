// Stands in for the game server: the friend boss ruins a player has found; each stays open until
// its time runs out, for the finder and the finder's friends.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class FriendBoss
	{
		public long lIdx;
		public DateTime kTtl;
		public long lMax;
		public long lHealth;
		// The players who fought it, keyed by uid: the damage dealt and the times they fought.
		public Dictionary<long, (long, int)> dicJoins = new Dictionary<long, (long, int)>();
	}

	public partial class Player
	{
		public List<FriendBoss> ltFriendBosses = new List<FriendBoss>();
		// The ruins fought in the battle under way.
		public FriendBoss kFriendBossGame;
	}
}
