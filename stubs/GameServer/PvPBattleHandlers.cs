// Stands in for the game server: PvP arena battles. A start is against one of the rivals last listed
// and spends a PvP ticket, or with none the arena entry goods (category 24); the rival's defence team
// is the opponent. An end is a win when every one of the opponent's characters died: the winner takes
// the rating a win against the rival's place in the list is worth (FixC PVP_ATTACK_WIN_RATING_SLOT1
// to 4) from the loser (never below zero) and, when it is the attacker, the honor of that place
// (PVP_ATTACK_WIN_HONOR_SLOT1 to 4) in the answer's rewards; both keep a record of the battle, the
// attacker under its attacks and the rival under its defences, and the battle's replay is kept under
// the records' key.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class PvPBattleHandlers
	{
		const string NotEnough = "Not_Enough_Capital";
		const string NotOpen = "Not_Available_Anymore";
		const int PvpTicket = 18;
		const int EntryCategory = 24;
		const int RecordCount = 20;
		const int Honor = 19;

		public static void EFPvPGameStart(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kAsset;
			Player kRival = Entry(kCall, kPlayer.ltPvPRivals, PvpTicket, EntryCategory, out kAsset);
			if (kRival == null)
			{
				return;
			}
			kPlayer.ltTeam = StageHandlers.TeamOf(kCall);
			JsonObject kOpponent = PvPHandlers.Team(kRival, kRival.kPvPTeam, kCall.kWorld);
			kCall.kAck["gameKey"] = kPlayer.StartGame(kCall.kWorld.kTables, kCall.Long("stageIdx"));
			// The opponent's characters are the ones to fall, by their gids.
			foreach (JsonNode kSlot in kOpponent["slots"].AsArray())
			{
				kPlayer.setGameMonsters.Add((int)kSlot["gid"]);
			}
			kPlayer.lPvPOpponent = kRival.lUid;
			int iSlot = kPlayer.ltPvPRivals.IndexOf(kRival.lUid) + 1;
			kPlayer.iPvPWinPoints = (int)SocialTables.FixC(kCall.kWorld, "PVP_ATTACK_WIN_RATING_SLOT" + iSlot);
			kPlayer.iPvPWinHonor = (int)SocialTables.FixC(kCall.kWorld, "PVP_ATTACK_WIN_HONOR_SLOT" + iSlot);
			kCall.kAck["accountExp"] = 0;
			kCall.kAck["_monsters"] = new JsonArray();
			kCall.kAck["buffs"] = new JsonObject();
			kCall.kAck["energy"] = StageHandlers.EnergyNode(kPlayer);
			kPlayer.kPvPRandom = StageHandlers.RandomNode();
			kPlayer.kPvPAttack = Attack(kPlayer, kPlayer.ltTeam);
			kCall.kAck["random"] = kPlayer.kPvPRandom.DeepClone();
			kCall.kAck["pvpTicket"] = kPlayer.Refill(kCall.kWorld.kTables, PvpTicket);
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["opponent"] = kOpponent;
		}

		public static void EFPvPGameEnd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iStars;
			Player kRival;
			if (!kPlayer.EndGame(kCall, out iStars) || !kCall.kWorld.dicPlayers.TryGetValue(kPlayer.lPvPOpponent, out kRival))
			{
				kCall.Fail(NotOpen);
				return;
			}
			bool bWin = iStars > 0;
			Player kWinner = bWin ? kPlayer : kRival;
			Player kLoser = bWin ? kRival : kPlayer;
			int iWinPoints = kPlayer.iPvPWinPoints;
			int iGain = Math.Min(iWinPoints, kLoser.iPvPPoints);
			kWinner.iPvPPoints += iWinPoints;
			kLoser.iPvPPoints -= iGain;
			string strKey = kCall.Long("gameKey").ToString();
			Record(kPlayer.ltPvPAttacks, strKey, kRival, bWin, bWin ? iWinPoints : -iGain);
			Record(kRival.ltPvPDefences, strKey, kPlayer, !bWin, bWin ? -iGain : iWinPoints);
			kCall.kAck["bWinner"] = bWin ? 1 : 0;
			kCall.kAck["ranking"] = RankingHandlers.Ranked(kCall.kWorld, RankingHandlers.PvPRanking).IndexOf(kPlayer) + 1;
			kCall.kAck["points"] = kPlayer.iPvPPoints;
			kCall.kAck["gainPoints"] = bWin ? iWinPoints : -iGain;
			JsonObject kRewards = Shop.NewReward();
			if (bWin && kPlayer.iPvPWinHonor > 0)
			{
				Shop.Grant(kPlayer, kRewards, Honor, 0, kPlayer.iPvPWinHonor);
			}
			kCall.kAck["rewards"] = kRewards;
			JsonObject kRound = Round(kCall, kPlayer.kPvPAttack, PvPHandlers.Team(kRival, kRival.kPvPTeam));
			kCall.kWorld.KeepReplay(strKey, kPlayer, kRival, kPlayer.iPvPPoints, kRival.iPvPPoints, kPlayer.kPvPRandom,
				new List<JsonObject> { kRound }, new List<JsonObject> { Stats(kCall) }, "singleAck", kCall.kAck);
		}

		// A start's rival, one of those last listed, and its entry paid: a ticket when the request
		// names it, else the entry goods of the category; null (and the call failed) when the rival
		// is not listed or the entry falls short.
		public static Player Entry(Call kCall, List<long> ltRivals, int iTicket, int iCategory, out JsonObject kAsset)
		{
			Player kPlayer = kCall.kPlayer;
			Player kRival;
			kAsset = null;
			long lRival = kCall.Long("opponent");
			if (ltRivals == null || !ltRivals.Contains(lRival) || !kCall.kWorld.dicPlayers.TryGetValue(lRival, out kRival))
			{
				kCall.Fail(NotOpen);
				return null;
			}
			bool bPaid;
			if (kCall.Int("currency") == iTicket)
			{
				kPlayer.Refill(kCall.kWorld.kTables, iTicket);
				bPaid = kPlayer.Change(iTicket, -1, out kAsset);
			}
			else
			{
				List<Dictionary<string, string>> ltGoods = Shop.GoodsOf(kCall.kWorld.kTables, iCategory);
				bPaid = ltGoods.Count > 0 && kPlayer.Change(Shop.Int(ltGoods[0], "Currency"), -Shop.Int(ltGoods[0], "Price_Min"), out kAsset);
			}
			if (!bPaid)
			{
				kCall.Fail(NotEnough);
				return null;
			}
			return kRival;
		}

		// The player's team as a rival's team reads: its characters with their gids.
		public static JsonObject Attack(Player kPlayer, List<int> ltCharGrps)
		{
			JsonArray ltSlots = new JsonArray();
			foreach (int iCharGrp in ltCharGrps)
			{
				ltSlots.Add(new JsonObject { ["charGrp"] = iCharGrp });
			}
			return PvPHandlers.Team(kPlayer, new JsonObject { ["slots"] = ltSlots });
		}

		// A round of a replay: the events the end request recorded and the two teams.
		public static JsonObject Round(Call kCall, JsonObject kAttack, JsonObject kDefence)
		{
			return new JsonObject { ["data"] = kCall.Str("replay") ?? "", ["atk"] = kAttack.DeepClone(), ["def"] = kDefence.DeepClone() };
		}

		// A round's stats as the end request gave them.
		public static JsonObject Stats(Call kCall)
		{
			return new JsonObject
			{
				["atk"] = (kCall.kReq["teamStats"] as JsonObject ?? new JsonObject()).DeepClone(),
				["def"] = (kCall.kReq["opponentStats"] as JsonObject ?? new JsonObject()).DeepClone(),
			};
		}

		// Newest first, the oldest dropped past RecordCount.
		public static void Record(List<JsonObject> ltRecords, string strKey, Player kOther, bool bWin, int iPoints)
		{
			ltRecords.Insert(0, new JsonObject
			{
				["type"] = 1,
				["historyKey"] = strKey,
				["opUid"] = kOther.lUid,
				["opNick"] = kOther.strNick,
				["opLevel"] = kOther.iLevel,
				["joinDate"] = Wire.Now(),
				["bWin"] = bWin ? 1 : 0,
				["points"] = iPoints,
				["delegatee"] = kOther.kDelegatee.DeepClone(),
			});
			if (ltRecords.Count > RecordCount)
			{
				ltRecords.RemoveAt(RecordCount);
			}
		}
	}
}
