// Stands in for the game server: a player's spirit sanctum ladder: the opponents of its four
// positions, each with the result of the player's battle against it and whether its reward box was
// taken (a won or lost position has been fought).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class SanctumSlot
	{
		public long lUid;
		public int iWin;
		public string strHistoryKey = "0";
		public int iReward;
	}

	public partial class Player
	{
		public List<SanctumSlot> ltSanctum;
		// The position of the battle under way.
		public int iSanctumPos;
	}
}
