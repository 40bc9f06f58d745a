// Stands in for the game server: another player's summary, for visits and profile popups.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class VisitHandlers
	{
		public static void EFUserSummary(Call kCall)
		{
			Player kOther;
			if (!kCall.kWorld.dicPlayers.TryGetValue(kCall.Long("uid"), out kOther))
			{
				kCall.Fail("__user_not_found");
				return;
			}
			JsonObject kAccount = kOther.AccountNode();
			JsonArray ltCharacters = new JsonArray();
			// The characters owned, not those held as soul stones only (grade 0).
			foreach (JsonObject kCharacter in kOther.dicCharacters.Values)
			{
				if (TrainingHandlers.Num(kCharacter["grade"]) > 0)
				{
					ltCharacters.Add(kCharacter.DeepClone());
				}
			}
			JsonObject kClan = (JsonObject)kAccount["joinClan"];
			kCall.kAck["summary"] = new JsonObject
			{
				["uid"] = kOther.lUid,
				["nick"] = kOther.strNick,
				["level"] = kOther.iLevel,
				["exp"] = kOther.lExp,
				["delegatee"] = kOther.kDelegatee.DeepClone(),
				["clan"] = new JsonObject { ["gid"] = kClan["gid"].DeepClone(), ["name"] = kClan["name"].DeepClone(), ["emblemIdx"] = 0 },
				["characters"] = ltCharacters,
				["team"] = new JsonObject { ["1"] = kAccount["team"].DeepClone() },
				["multiPvPTeam"] = new JsonObject(),
			};
		}
	}
}
