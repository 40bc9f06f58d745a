// Stands in for the game server: a recorded arena battle's replay and its stats by its history key;
// flag 0 when no battle was kept under it.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ReplayHandlers
	{
		public static void EFReplayDataGet(Call kCall)
		{
			JsonObject kReplay;
			if (!kCall.kWorld.dicReplays.TryGetValue(kCall.Str("historyKey") ?? "", out kReplay))
			{
				kCall.kAck["flag"] = 0;
				return;
			}
			foreach (var kField in kReplay)
			{
				kCall.kAck[kField.Key] = kField.Value.DeepClone();
			}
			kCall.kAck["flag"] = 1;
		}

		// A kept battle's stats from the asking player's side, the battle of the kind whose end
		// answer is kept under strAckField; flag 0 when it fought no such battle under the key.
		public static void HistoryStats(Call kCall, string strAckField)
		{
			JsonObject kReplay;
			kCall.kAck["flag"] = 0;
			if (!kCall.kWorld.dicReplays.TryGetValue(kCall.Str("historyKey") ?? "", out kReplay) || kReplay[strAckField] == null)
			{
				return;
			}
			string strSide = (long)kReplay["info"]["atk"]["uid"] == kCall.kPlayer.lUid ? "atk" : (long)kReplay["info"]["def"]["uid"] == kCall.kPlayer.lUid ? "def" : null;
			if (strSide == null)
			{
				return;
			}
			SideStats(kCall.kAck, kReplay["stats"].AsArray(), strSide, strAckField == "multiAck");
			kCall.kAck["flag"] = 1;
		}

		// Each round's stats from one side: its own under teamStats, the other's under
		// opponentStats, with the round's number after them when bRounds.
		public static void SideStats(JsonObject kAck, IEnumerable<JsonNode> ltStats, string strSide, bool bRounds)
		{
			int iRound = 0;
			foreach (JsonNode kStats in ltStats)
			{
				string strRound = bRounds ? (++iRound).ToString() : "";
				kAck["teamStats" + strRound] = kStats[strSide].DeepClone();
				kAck["opponentStats" + strRound] = kStats[strSide == "atk" ? "def" : "atk"].DeepClone();
			}
		}
	}
}
