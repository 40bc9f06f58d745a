// Stands in for the game server: the spirit sanctum. Its ladder holds four positions, each an
// opponent from the other named players, nearest in level first (a player stands in several
// positions when fewer are there). The position to fight is the first not yet fought; a reset
// ticket (currency 33) draws a new ladder. A battle starts against that position's opponent and
// its defence team; it ends as a win when every one of the opponent's characters died, else as a
// loss, and either way the position is fought and the battle's stats kept under its history key. A
// sweep wins the position without a battle for SPIRIT_SANCTUM_NEED_SKIPTICKET_<position> of the
// currency SPIRIT_SANCTUM_NEED_CURRENCY (FixC). A fought position's box gives its stage's StageItem
// rewards once: a won one any time, a lost one once every box below it was taken. The reset
// ticket refills by its Currency_Charge row.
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
		const int SanctumDungeon = 4001;
		const string NotOpen = "Not_Available_Anymore";
		const string StatsField = "sanctumAck";

		public static void EFSanctumList(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kAsset = null;
			kPlayer.Refill(kCall.kWorld.kTables, ResetTicket);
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
			kCall.kAck["sanctumTicket"] = kPlayer.Refill(kCall.kWorld.kTables, ResetTicket);
			if (kAsset != null)
			{
				kCall.kAck["asset"] = kAsset;
			}
		}

		public static void EFSanctumStart(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Player kOpponent;
			int iPos = ToFight(kCall, out kOpponent);
			if (iPos < 0)
			{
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

		// The position to fight won without a battle, for its price.
		public static void EFSanctumSkip(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iPos = ToFight(kCall, out _);
			if (iPos < 0)
			{
				return;
			}
			JsonObject kAsset;
			int iCurrency = (int)SocialTables.FixC(kCall.kWorld, "SPIRIT_SANCTUM_NEED_CURRENCY");
			if (!kPlayer.Change(iCurrency, -SocialTables.FixC(kCall.kWorld, "SPIRIT_SANCTUM_NEED_SKIPTICKET_" + (iPos + 1)), out kAsset))
			{
				kCall.Fail("Not_Enough_Capital");
				return;
			}
			kPlayer.ltTeam = StageHandlers.TeamOf(kCall);
			kPlayer.ltSanctum[iPos].iWin = Won;
			kCall.kAck["info"] = Info(kCall.kWorld, kPlayer.ltSanctum[iPos]);
			kCall.kAck["asset"] = kAsset;
		}

		// The box of the lowest fought position of the opponent not yet taken.
		public static void EFSanctumReward(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			long lUid = kCall.Long("opUid");
			List<SanctumSlot> ltSlots = kPlayer.ltSanctum ?? new List<SanctumSlot>();
			int iPos = ltSlots.FindIndex(k => k.lUid == lUid && k.iWin != 0 && k.iReward == 0);
			if (iPos < 0 || ltSlots[iPos].iWin == Lost && ltSlots.FindIndex(k => k.iReward == 0) < iPos)
			{
				kCall.Fail(iPos < 0 && ltSlots.Exists(k => k.lUid == lUid && k.iReward != 0) ? "__already_rewarded" : NotOpen);
				return;
			}
			Dictionary<string, string> dicStage = kCall.kWorld.kTables.Rows("Table_GameData", "StageInfo").Find(r => r["DungeonID"] == SanctumDungeon.ToString() && r["StageOrder"] == (iPos + 1).ToString());
			JsonObject kReward = Shop.NewReward();
			StageHandlers.GiveClear(kCall, dicStage, kReward);
			ltSlots[iPos].iReward = 1;
			kCall.kAck["pos"] = iPos + 1;
			kCall.kAck["rewards"] = kReward;
		}

		// A fought position's battle stats, as the arena's records give them.
		public static void EFSanctumHistory(Call kCall)
		{
			ReplayHandlers.HistoryStats(kCall, StatsField);
		}

		// The index of the position to fight when it is the request's opponent's, else -1 (and the call
		// failed).
		static int ToFight(Call kCall, out Player kOpponent)
		{
			List<SanctumSlot> ltSlots = kCall.kPlayer.ltSanctum;
			int iPos = ltSlots == null ? -1 : ltSlots.FindIndex(k => k.iWin == 0);
			kOpponent = null;
			if (iPos < 0 || ltSlots[iPos].lUid != kCall.Long("opUid") || !kCall.kWorld.dicPlayers.TryGetValue(kCall.Long("opUid"), out kOpponent))
			{
				kCall.Fail(NotOpen);
				return -1;
			}
			return iPos;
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
