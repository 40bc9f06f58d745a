// Stands in for the game server: friend boss ruins. The list holds the open ruins found by the
// player or its friends.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class FriendBossHandlers
	{
		public static void EFFriendBossList(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			List<Player> ltFinders = new List<Player> { kPlayer };
			foreach (long lUid in kPlayer.dicFriends.Keys)
			{
				Player kFriend;
				if (kCall.kWorld.dicPlayers.TryGetValue(lUid, out kFriend))
				{
					ltFinders.Add(kFriend);
				}
			}
			JsonArray ltList = new JsonArray();
			foreach (Player kFinder in ltFinders)
			{
				foreach (FriendBoss kBoss in kFinder.ltFriendBosses)
				{
					if (kBoss.kTtl <= DateTime.Now)
					{
						continue;
					}
					JsonObject kJoins = new JsonObject();
					foreach (KeyValuePair<long, (long, int)> kv in kBoss.dicJoins)
					{
						Player kJoiner;
						kCall.kWorld.dicPlayers.TryGetValue(kv.Key, out kJoiner);
						kJoins[kv.Key.ToString()] = new JsonObject
						{
							["uid"] = kv.Key,
							["nick"] = kJoiner == null ? string.Empty : kJoiner.strNick,
							["delegatee"] = kJoiner == null ? new JsonObject() : kJoiner.kDelegatee.DeepClone(),
							["level"] = kJoiner == null ? 0 : kJoiner.iLevel,
							["max"] = kv.Value.Item1,
							["num"] = kv.Value.Item2,
						};
					}
					ltList.Add(new JsonObject
					{
						["owner"] = new JsonObject { ["uid"] = kFinder.lUid, ["nick"] = kFinder.strNick, ["delegatee"] = kFinder.kDelegatee.DeepClone() },
						["idx"] = kBoss.lIdx,
						["ttl"] = kBoss.kTtl.ToString(Wire.TimeFormat),
						["max"] = kBoss.lMax,
						["health"] = kBoss.lHealth,
						["joins"] = kJoins,
					});
				}
			}
			kCall.kAck["iList"] = ltList;
		}
	}
}
