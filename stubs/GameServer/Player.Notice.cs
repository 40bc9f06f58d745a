// Stands in for the game server: the values the client keeps on the server (EFClientDataSet) and
// the one-time rewards it has claimed (store review, play-games quests).
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		public Dictionary<string, string> dicClientData = new Dictionary<string, string>();
		public bool bReviewRewarded;
		public HashSet<string> ltPGSRewarded = new HashSet<string>();
	}
}
