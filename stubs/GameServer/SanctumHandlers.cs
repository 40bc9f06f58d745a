// Stands in for the game server: the spirit sanctum. Its ladder holds four positions, each an
// opponent from the other named players, nearest in level first (a player stands in several
// positions when fewer are there). The position to fight is the first not yet fought; a reset
// ticket (currency 33) draws a new ladder. A battle starts against that position's opponent and
// its defence team; it ends as a win when every one of the opponent's characters died, else as a
// loss, and either way the position is fought and the battle's stats kept under its history key.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class SanctumHandlers
	{
		const int Positions = 4;
		const int ResetTicket = 33;
		const int TicketReset = 1;
		const int Won = 1;
		const int Lost = 2;
		const string NotOpen = "Not_Available_Anymore";
		const string StatsField = "sanctumAck";

		public static void EFSanctumList(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kAsset = null;
			if (kCall.Int("reset") == TicketReset && kPlayer.ltSanctum != null)
			{
				if (!kPlayer.Change(ResetTicket, -1, out kAsset))
				{
					kCall.Fail("__lack_currency");
					return;
				}
				kPlayer.ltSanctum = null;
			}
			if (kPlayer.ltSanctum == null)
			{
				List<Player> ltOthers = new List<Player>();
				foreach (Player kOther in kCall.kWorld.dicPlayers.Values)
				{
					if (kOther != kPlayer && kOther.strNick.Length > 0)
					{
						ltOthers.Add(kOther);
					}
				}
				if (ltOthers.Count == 0)
				{
					kCall.Fail("__pvp_empty");
					return;
				}
				ltOthers.Sort((a, b) =>
				{
					int iA = Math.Abs(a.iLevel - kPlayer.iLevel), iB = Math.Abs(b.iLevel - kPlayer.iLevel);
					return iA != iB ? iA.CompareTo(iB) : a.lUid.CompareTo(b.lUid);
				});
				kPlayer.ltSanctum = new List<SanctumSlot>();
				for (int i = 0; i < Positions; ++i)
				{
					kPlayer.ltSanctum.Add(new SanctumSlot { lUid = ltOthers[i % ltOthers.Count].lUid });
				}
			}
			JsonObject kList = new JsonObject();
			int iPos = 0;
			for (int i = 0; i < kPlayer.ltSanctum.Count; ++i)
			{
				SanctumSlot kSlot = kPlayer.ltSanctum[i];
				if (iPos == 0 && kSlot.iWin == 0)
				{
					iPos = i + 1;
				}
				kList[(i + 1).ToString()] = Info(kCall.kWorld, kSlot);
			}
			kCall.kAck["pos"] = iPos;
			kCall.kAck["listInfo"] = kList;
			Player kNext;
			if (iPos > 0 && kCall.kWorld.dicPlayers.TryGetValue(kPlayer.ltSanctum[iPos - 1].lUid, out kNext))
			{
				kCall.kAck["opponent"] = PvPHandlers.Member(kNext, kCall.kWorld);
			}
			kCall.kAck["sanctumTicket"] = new JsonObject { ["count"] = kPlayer.GetCurrency(ResetTicket), ["date"] = DateTime.Now.ToString(Wire.TimeFormat) };
			if (kAsset != null)
			{
				kCall.kAck["asset"] = kAsset;
			}
		}

		public static void EFSanctumStart(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iPos = kPlayer.ltSanctum == null ? -1 : kPlayer.ltSanctum.FindIndex(k => k.iWin == 0);
			Player kOpponent;
			if (iPos < 0 || kPlayer.ltSanctum[iPos].lUid != kCall.Long("opUid") || !kCall.kWorld.dicPlayers.TryGetValue(kCall.Long("opUid"), out kOpponent))
			{
				kCall.Fail(NotOpen);
				return;
			}
			kPlayer.ltTeam = StageHandlers.TeamOf(kCall);
			JsonObject kTeam = PvPHandlers.Team(kOpponent, kOpponent.kPvPTeam);
			kCall.kAck["gameKey"] = kPlayer.StartGame(kCall.kWorld.kTables, kCall.Long("stageIdx"));
			// The opponent's characters are the ones to fall, by their gids.
			foreach (JsonNode kSlot in kTeam["slots"].AsArray())
			{
				kPlayer.setGameMonsters.Add((int)kSlot["gid"]);
			}
			kPlayer.iSanctumPos = iPos;
			kCall.kAck["accountExp"] = 0;
			kCall.kAck["_monsters"] = new JsonArray();
			kCall.kAck["buffs"] = new JsonObject();
			kCall.kAck["energy"] = StageHandlers.EnergyNode(kPlayer);
			kCall.kAck["random"] = StageHandlers.RandomNode();
			kCall.kAck["opponent"] = kTeam;
		}

		public static void EFSanctumEnd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iStars;
			if (!kPlayer.EndGame(kCall, out iStars))
			{
				kCall.Fail(NotOpen);
				return;
			}
			SanctumSlot kSlot = kPlayer.ltSanctum[kPlayer.iSanctumPos];
			kSlot.iWin = iStars > 0 ? Won : Lost;
			kSlot.strHistoryKey = kCall.Long("gameKey").ToString();
			kCall.kAck["info"] = Info(kCall.kWorld, kSlot);
			kCall.kAck["rewards"] = Shop.NewReward();
			kCall.kAck["accountExp"] = kPlayer.lExp;
			// The sanctum sends no replay: only the stats are kept.
			kCall.kWorld.KeepReplay(kSlot.strHistoryKey, kPlayer, kCall.kWorld.dicPlayers[kSlot.lUid], 0, 0, new JsonObject(), new List<JsonObject>(),
				new List<JsonObject> { PvPBattleHandlers.Stats(kCall) }, StatsField, kCall.kAck);
		}

		// A fought position's battle stats, as the arena's records give them.
		public static void EFSanctumHistory(Call kCall)
		{
			ReplayHandlers.HistoryStats(kCall, StatsField);
		}

		// A position of the ladder as the list shows it; "0" for an opponent no longer there.
		static JsonObject Info(World kWorld, SanctumSlot kSlot)
		{
			Player kOpponent;
			kWorld.dicPlayers.TryGetValue(kSlot.lUid, out kOpponent);
			return new JsonObject
			{
				["uid"] = kSlot.lUid,
				["nick"] = kOpponent == null ? "0" : kOpponent.strNick,
				["level"] = kOpponent == null ? 0 : kOpponent.iLevel,
				["bWin"] = kSlot.iWin,
				["historyKey"] = kSlot.strHistoryKey,
				["reward"] = kSlot.iReward,
				["delegatee"] = kOpponent == null ? new JsonObject() : kOpponent.kDelegatee.DeepClone(),
			};
		}
	}
}
