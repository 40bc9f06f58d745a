// Stands in for the game server: the developer console's messages (account and clan data set by key, the practice
// PvP opponent).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class CheatHandlers
	{
		const string Invalid = "__invalid_request";
		const int PvpTicket = 18;
		const int MultiPvpTicket = 31;

		// Each entry is a key and up to three values; the answer is the whole account after them all, or the
		// refusal of the first entry that names nothing the player has or can get.
		public static void EFUpdateMyData(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			foreach (JsonNode kEntry in kCall.kReq["uptDatas"] as JsonArray ?? new JsonArray())
			{
				string strKey = (string)kEntry["key"];
				long lValue1 = Value(kEntry, "value1", 0);
				long lValue2 = Value(kEntry, "value2", 0);
				JsonObject kCharacter = kPlayer.Character((int)lValue1);
				bool bDone = true;
				switch (strKey)
				{
					case "add_soul_stone":
						if (kTables.Find("Table_Character", "Char_List", ("Evolution_Group_Index", lValue1)) == null)
						{
							bDone = false;
							break;
						}
						kPlayer.AddSoulStones((int)lValue1, (int)lValue2);
						break;
					case "set_character_level":
						bDone = kPlayer.OwnedCharacter((int)lValue1) != null && lValue2 > 0;
						if (bDone)
						{
							kCharacter["level"] = (int)lValue2;
						}
						break;
					case "set_account_asset":
						bDone = lValue2 >= 0;
						if (bDone)
						{
							kPlayer.dicCurrencies[lValue1 + ":" + Value(kEntry, "value3", 0)] = lValue2;
						}
						break;
					case "add_item":
						bDone = kTables.Find("Table_Item", "ItemList", ("ID", lValue1)) != null && kPlayer.Change(Player.CurrencyItem, lValue2, out _, lValue1);
						break;
					case "add_jewel":
						bDone = kTables.Find("Table_Jewel", "JewelStatus", ("Index", lValue1)) != null;
						for (long i = Value(kEntry, "value2", 1); bDone && i > 0; --i)
						{
							JsonObject kJewel = kPlayer.NewJewel(lValue1);
							kPlayer.dicJewels[(long)kJewel["gid"]] = kJewel;
						}
						break;
					case "add_spirit":
						Dictionary<string, string> dicSpirit = kTables.Find("Table_Spirit", "Spirit", ("Group", lValue1), ("Grade", Value(kEntry, "value2", 1)));
						bDone = dicSpirit != null;
						if (bDone)
						{
							JsonObject kSpirit = kPlayer.NewSpirit((int)lValue1, Tables.Int(dicSpirit, "Grade"), Tables.Int(dicSpirit, "Awake_Slot"));
							kPlayer.dicSpirits[(long)kSpirit["gid"]] = kSpirit;
						}
						break;
					case "set_vip_points":
						kPlayer.iVipPoints = 0;
						kPlayer.iVipGrade = 0;
						kPlayer.AddVipPoints(kTables, (int)lValue1);
						break;
					case "set_account_level":
						bDone = kTables.Find("Table_SubSystems", "Account_Level", ("Level", lValue1)) != null;
						if (bDone)
						{
							kPlayer.iLevel = (int)lValue1;
						}
						break;
					case "add_seconds":
						kPlayer.dClockShift += lValue1;
						break;
					case "set_guide_step":
						kPlayer.iGuideStep = (int)lValue1;
						break;
					case "set_pvp_ticket":
						kPlayer.dicCurrencies[PvpTicket + ":0"] = lValue1;
						break;
					case "set_multi_pvp_ticket":
						kPlayer.dicCurrencies[MultiPvpTicket + ":0"] = lValue1;
						break;
					default:
						bDone = false;
						break;
				}
				if (!bDone)
				{
					kCall.Fail(Invalid);
					return;
				}
			}
			kCall.kAck["account"] = kPlayer.AccountNode();
		}

		// The clan named must be the asker's own.
		public static void EFUpdateClanData(Call kCall)
		{
			Clan kClan = kCall.kWorld.GetClan(kCall.Long("clanGid"));
			if (kClan == null || kCall.kPlayer.kClan != kClan || !kClan.dicMembers.ContainsKey(kCall.kPlayer.lUid))
			{
				kCall.Fail("__clan_not_found");
				return;
			}
			foreach (JsonNode kEntry in kCall.kReq["uptDatas"] as JsonArray ?? new JsonArray())
			{
				switch ((string)kEntry["key"])
				{
					case "set_clan_points":
						kClan.lPoints = Value(kEntry, "value1", 0);
						break;
					// No clan dungeon is open on this server, so there is no progress to clear.
					case "reset_dungeon":
						break;
					default:
						kCall.Fail(Invalid);
						return;
				}
			}
		}

		// The practice opponent: the player of that uid with the characters it owns.
		public static void EFPvPTest(Call kCall)
		{
			Player kOpponent;
			if (!kCall.kWorld.dicPlayers.TryGetValue(kCall.Long("opUid"), out kOpponent))
			{
				kCall.Fail("__user_not_found");
				return;
			}
			JsonArray ltSlots = new JsonArray();
			foreach (int iCharGrp in kOpponent.dicCharacters.Keys)
			{
				JsonObject kCharacter = kOpponent.OwnedCharacter(iCharGrp);
				if (kCharacter != null)
				{
					JsonObject kSlot = (JsonObject)kCharacter.DeepClone();
					kSlot["gid"] = iCharGrp;
					ltSlots.Add(kSlot);
				}
			}
			kCall.kAck["opponent"] = new JsonObject { ["slots"] = ltSlots, ["teamBP"] = 0 };
		}

		// An entry's value as a number, lDefault when it is not sent.
		static long Value(JsonNode kEntry, string strField, long lDefault)
		{
			string strValue = kEntry[strField] == null ? null : kEntry[strField].ToString();
			long lValue;
			return long.TryParse(strValue, out lValue) ? lValue : lDefault;
		}
	}
}
