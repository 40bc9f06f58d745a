// Stands in for the game server: the immortal temple ranking. This server keeps no temple runs, so
// every player has reached no floor (idx 0) and places follow level, then the oldest account.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ImmortalHandlers
	{
		public static void EFImmortalRank(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iTotal = 0, iAbove = 0;
			foreach (Player kOther in kCall.kWorld.dicPlayers.Values)
			{
				if (kOther.strNick.Length == 0)
				{
					continue;
				}
				iTotal++;
				if (kOther.iLevel > kPlayer.iLevel || (kOther.iLevel == kPlayer.iLevel && kOther.lUid < kPlayer.lUid))
				{
					iAbove++;
				}
			}
			kCall.kAck["count"] = new JsonObject { ["idx"] = 0, ["total"] = iTotal, ["ranking"] = iAbove + 1 };
			kCall.kAck["rate"] = new JsonObject { ["idx"] = 0, ["total"] = iTotal, ["ranking"] = iAbove + 1 };
		}
	}
}
