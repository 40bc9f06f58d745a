// Stands in for the game server: the PvP arena and the three-team arena. Rivals are the other named
// players, nearest in rating first; each fights with its defence team (its owned characters while
// it has set none). A new arena list is free once the refresh time has passed, else it costs the
// category 30 goods.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class PvPHandlers
	{
		const int PvpTicket = 18;
		const int RivalCount = 4;
		const int RefreshMinutes = 10;
		const int LoadList = 1;
		const int PaidRefresh = 3;
		const int RefreshCategory = 30;

		public static void EFPvPDefendTeamSet(Call kCall)
		{
			JsonObject kTeam = kCall.kReq["team"] as JsonObject ?? new JsonObject { ["slots"] = new JsonArray() };
			kCall.kPlayer.kPvPTeam = (JsonObject)kTeam.DeepClone();
			kCall.kAck["team"] = kTeam.DeepClone();
			kCall.kAck["ticket"] = kCall.kPlayer.GetCurrency(PvpTicket);
		}

		public static void EFPvPBattleList(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iType = kCall.Int("type");
			JsonObject kAsset = null;
			if (iType != LoadList || kPlayer.ltPvPRivals == null)
			{
				if (iType == PaidRefresh && DateTime.Now < kPlayer.kPvPNext)
				{
					List<Dictionary<string, string>> ltGoods = Shop.GoodsOf(kCall.kWorld.kTables, RefreshCategory);
					if (ltGoods.Count == 0 || !kPlayer.Change(Shop.Int(ltGoods[0], "Currency"), -Shop.Int(ltGoods[0], "Price_Min"), out kAsset))
					{
						kCall.Fail("__lack_currency");
						return;
					}
				}
				else if (iType != LoadList && DateTime.Now < kPlayer.kPvPNext)
				{
					kCall.Fail("__invalid_request");
					return;
				}
				kPlayer.ltPvPRivals = Rivals(kCall.kWorld, kPlayer, p => p.iPvPPoints);
				kPlayer.kPvPNext = DateTime.Now.AddMinutes(RefreshMinutes);
			}
			JsonArray ltMembers = new JsonArray();
			foreach (long lUid in kPlayer.ltPvPRivals)
			{
				Player kRival;
				if (kCall.kWorld.dicPlayers.TryGetValue(lUid, out kRival))
				{
					ltMembers.Add(Member(kRival, kCall.kWorld));
				}
			}
			kCall.kAck["flag"] = ltMembers.Count == 0 ? 1 : 0;
			kCall.kAck["next"] = kPlayer.kPvPNext.ToString(Wire.TimeFormat);
			kCall.kAck["type"] = iType;
			kCall.kAck["points"] = kPlayer.iPvPPoints;
			kCall.kAck["members"] = ltMembers;
			if (kAsset != null)
			{
				kCall.kAck["asset"] = kAsset;
			}
		}

		// The player's attack and defence records, newest first.
		public static void EFPvPHistory(Call kCall)
		{
			kCall.kAck["atkHistory"] = new JsonArray(kCall.kPlayer.ltPvPAttacks.ConvertAll(k => (JsonNode)k.DeepClone()).ToArray());
			kCall.kAck["defHistory"] = new JsonArray(kCall.kPlayer.ltPvPDefences.ConvertAll(k => (JsonNode)k.DeepClone()).ToArray());
		}

		// A record's stats, kept with its replay, from the asking player's side.
		public static void EFPvPHistoryStats(Call kCall)
		{
			ReplayHandlers.HistoryStats(kCall, "singleAck");
		}

		static List<long> Rivals(World kWorld, Player kPlayer, Func<Player, int> fnPoints)
		{
			List<Player> ltOthers = new List<Player>();
			foreach (Player kOther in kWorld.dicPlayers.Values)
			{
				if (kOther != kPlayer && kOther.strNick.Length > 0)
				{
					ltOthers.Add(kOther);
				}
			}
			ltOthers.Sort((a, b) =>
			{
				int iA = Math.Abs(fnPoints(a) - fnPoints(kPlayer)), iB = Math.Abs(fnPoints(b) - fnPoints(kPlayer));
				return iA != iB ? iA.CompareTo(iB) : a.lUid.CompareTo(b.lUid);
			});
			List<long> ltUids = new List<long>();
			for (int i = 0; i < ltOthers.Count && i < RivalCount; ++i)
			{
				ltUids.Add(ltOthers[i].lUid);
			}
			return ltUids;
		}

		public static void EFMultiPvPDefendTeamSet(Call kCall)
		{
			kCall.kPlayer.kMultiPvPTeams = (JsonObject)(kCall.kReq["teams"] as JsonObject ?? new JsonObject()).DeepClone();
		}

		// The three-team rivals: loaded once, new on a refresh (type 0) once its time has passed.
		public static void EFMultiPvPBattleList(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iType = kCall.Int("type");
			int iFlag = 0;
			if (kPlayer.ltMultiPvPRivals == null || (iType != LoadList && DateTime.Now >= kPlayer.kMultiPvPNext))
			{
				iFlag = kPlayer.ltMultiPvPRivals == null ? 2 : 1;
				kPlayer.ltMultiPvPRivals = Rivals(kCall.kWorld, kPlayer, p => p.iMultiPvPPoints);
				kPlayer.kMultiPvPNext = DateTime.Now.AddMinutes(RefreshMinutes);
			}
			JsonArray ltMembers = new JsonArray();
			foreach (long lUid in kPlayer.ltMultiPvPRivals)
			{
				Player kRival;
				if (kCall.kWorld.dicPlayers.TryGetValue(lUid, out kRival))
				{
					int iPower;
					JsonObject kTeams = MultiTeams(kRival, kCall.kWorld, out iPower);
					ltMembers.Add(new JsonObject
					{
						["uid"] = kRival.lUid,
						["nick"] = kRival.strNick,
						["level"] = kRival.iLevel,
						["points"] = kRival.iMultiPvPPoints,
						["ranking"] = 0,
						["teamBP"] = iPower,
						["delegatee"] = kRival.kDelegatee.DeepClone(),
						["teams"] = kTeams,
					});
				}
			}
			kCall.kAck["flag"] = iFlag;
			kCall.kAck["next"] = kPlayer.kMultiPvPNext.ToString(Wire.TimeFormat);
			kCall.kAck["type"] = iType;
			kCall.kAck["points"] = kPlayer.iMultiPvPPoints;
			kCall.kAck["members"] = ltMembers;
		}

		public static void EFMultiPvPHistory(Call kCall)
		{
			kCall.kAck["atkHistory"] = new JsonArray(kCall.kPlayer.ltMultiPvPAttacks.ConvertAll(k => (JsonNode)k.DeepClone()).ToArray());
			kCall.kAck["defHistory"] = new JsonArray(kCall.kPlayer.ltMultiPvPDefences.ConvertAll(k => (JsonNode)k.DeepClone()).ToArray());
		}

		// A player's three-team arena defence teams by their numbers and the sum of their power.
		public static JsonObject MultiTeams(Player kRival, World kWorld, out int iPower)
		{
			JsonObject kTeams = new JsonObject();
			iPower = 0;
			for (int i = 1; i <= 3; ++i)
			{
				JsonObject kTeam = kRival.kMultiPvPTeams == null ? null : kRival.kMultiPvPTeams[i.ToString()] as JsonObject;
				kTeams[i.ToString()] = Team(kRival, kTeam, kWorld);
				iPower += (int)kTeams[i.ToString()]["teamBP"];
			}
			return kTeams;
		}

		// A rival as the list shows it, with the characters of its defence team and, given the
		// world, their power.
		public static JsonObject Member(Player kRival, World kWorld = null)
		{
			JsonObject kTeam = Team(kRival, kRival.kPvPTeam, kWorld);
			return new JsonObject
			{
				["uid"] = kRival.lUid,
				["nick"] = kRival.strNick,
				["level"] = kRival.iLevel,
				["points"] = kRival.iPvPPoints,
				["ranking"] = 0,
				["teamBP"] = kTeam["teamBP"].DeepClone(),
				["delegatee"] = kRival.kDelegatee.DeepClone(),
				["teams"] = kTeam,
			};
		}

		// A defence team's characters as the rival owns them; all it owns while it has set none.
		// Given the world, teamBP is the sum of their battle points.
		public static JsonObject Team(Player kRival, JsonObject kSet, World kWorld = null)
		{
			List<int> ltCharGrps = new List<int>();
			if (kSet != null && kSet["slots"] is JsonArray ltSlots && ltSlots.Count > 0)
			{
				foreach (JsonNode kSlot in ltSlots)
				{
					ltCharGrps.Add((int)kSlot["charGrp"]);
				}
			}
			else
			{
				ltCharGrps.AddRange(kRival.dicCharacters.Keys);
			}
			JsonArray ltTeam = new JsonArray();
			int iPower = 0;
			foreach (int iCharGrp in ltCharGrps)
			{
				JsonObject kCharacter = kRival.OwnedCharacter(iCharGrp);
				if (kCharacter != null)
				{
					JsonObject kSlot = (JsonObject)kCharacter.DeepClone();
					kSlot["gid"] = iCharGrp;
					ltTeam.Add(kSlot);
					iPower += kWorld == null ? 0 : kWorld.BattlePoints(kCharacter);
				}
			}
			return new JsonObject { ["slots"] = ltTeam, ["teamBP"] = iPower };
		}
	}
}
