// Stands in for the game server: another player's summary, for visits, profile popups and the arena views (its
// arena defence team under "2" and its three-team arena teams, as its rivals meet them).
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
			// The characters owned, not those held as soul stones only.
			foreach (int iCharGrp in kOther.dicCharacters.Keys)
			{
				if (kOther.OwnedCharacter(iCharGrp) != null)
				{
					ltCharacters.Add(kOther.dicCharacters[iCharGrp].DeepClone());
				}
			}
			JsonObject kClan = (JsonObject)kAccount["joinClan"];
			int iMultiPower;
			kCall.kAck["summary"] = new JsonObject
			{
				["uid"] = kOther.lUid,
				["nick"] = kOther.strNick,
				["level"] = kOther.iLevel,
				["exp"] = kOther.lExp,
				["delegatee"] = kOther.kDelegatee.DeepClone(),
				["clan"] = new JsonObject { ["gid"] = kClan["gid"].DeepClone(), ["name"] = kClan["name"].DeepClone(), ["emblemIdx"] = 0 },
				["characters"] = ltCharacters,
				["team"] = new JsonObject { ["1"] = kAccount["team"].DeepClone(), ["2"] = PvPHandlers.Team(kOther, kOther.kPvPTeam) },
				["multiPvPTeam"] = PvPHandlers.MultiTeams(kOther, kCall.kWorld, out iMultiPower),
			};
		}
	}
}
