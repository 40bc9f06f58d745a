// Stands in for the game server: a player's bingo board (4 x 4 cells, each a reward), the rewards
// of its 10 lines and of clearing them all, and the bingo energy one run spends.
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		// boardList[x][y] and rewardList in the EFBingoInfo.Item form; null until first asked for.
		public JsonArray kBingoBoard;
		public JsonArray kBingoLines;
		public JsonObject kBingoClear;
		public int iBingoEnergy;
	}
}
