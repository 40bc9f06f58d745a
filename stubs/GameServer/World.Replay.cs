// Stands in for the game server: replays of arena battles by their history key, as both fighters'
// records name them: the rounds (the recorded events with the attack and defence teams), the draws
// the battle was played with, the two players, each round's stats and the battle's end answer (a
// sanctum battle keeps no rounds or draws).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class World
	{
		public Dictionary<string, JsonObject> dicReplays = new Dictionary<string, JsonObject>();

		public void KeepReplay(string strKey, Player kAttacker, Player kDefender, int iAttackerPoints, int iDefenderPoints, JsonObject kRandom,
			List<JsonObject> ltRounds, List<JsonObject> ltStats, string strAckField, JsonObject kEndAck)
		{
			JsonObject kReplay = new JsonObject
			{
				["info"] = new JsonObject { ["atk"] = ReplayUser(kAttacker, iAttackerPoints), ["def"] = ReplayUser(kDefender, iDefenderPoints) },
				["replay"] = new JsonArray(ltRounds.ConvertAll(k => (JsonNode)k.DeepClone()).ToArray()),
				["random"] = kRandom.DeepClone(),
				["stats"] = new JsonArray(ltStats.ConvertAll(k => (JsonNode)k.DeepClone()).ToArray()),
			};
			kReplay[strAckField] = kEndAck.DeepClone();
			dicReplays[strKey] = kReplay;
		}

		static JsonObject ReplayUser(Player kPlayer, int iPoints)
		{
			return new JsonObject
			{
				["uid"] = kPlayer.lUid,
				["nick"] = kPlayer.strNick,
				["level"] = kPlayer.iLevel,
				["delegatee"] = kPlayer.kDelegatee.DeepClone(),
				["point"] = iPoints,
			};
		}
	}
}
