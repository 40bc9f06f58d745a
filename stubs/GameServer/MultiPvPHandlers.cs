// Stands in for the game server: three-team arena (multi PvP) battles. A start is against one of the
// rivals last listed and spends a three-team arena ticket, or with none the entry goods (category
// 59); the player's team n meets the rival's defence team n in round n, the first one at once. A
// round's end is won when every one of the rival's fighters of that round died; the battle is over
// once a side has won two rounds (a round not played counts -1) or one gives up (a draw request:
// that round lost). The winner of two rounds takes from the loser the rating points that the list
// promises (Util.GetTeamPVPRatingPoint's rule on the TEAMPVP settings) and the attacker, when it wins,
// the victory points of the rival's place in the list (TEAMPVP_ATTACK_WIN_HONOR_SLOT1 to 4), the team
// arena shop's currency; both keep a record, the end answer carries each round's stats, and the
// replay of its rounds with their stats is kept under the records' key.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class MultiPvPHandlers
	{
		const string NotOpen = "Not_Available_Anymore";
		const int MultiPvpTicket = 31;
		const int EntryCategory = 59;
		const int Rounds = 3;
		const int VictoryPoint = 32;

		public static void EFMultiPvPGameStart(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kAsset;
			Player kRival = PvPBattleHandlers.Entry(kCall, kPlayer.ltMultiPvPRivals, MultiPvpTicket, EntryCategory, out kAsset);
			if (kRival == null)
			{
				return;
			}
			kPlayer.kMultiPvPAttacks = new JsonObject();
			for (int i = 1; i <= Rounds; ++i)
			{
				List<int> ltTeam = new List<int>();
				if (kCall.kReq["teams"]?[i.ToString()]?["slots"] is JsonArray ltSlots)
				{
					foreach (JsonNode kSlot in ltSlots)
					{
						int iCharGrp = (int)kSlot["charGrp"];
						if (kPlayer.OwnedCharacter(iCharGrp) != null && !ltTeam.Contains(iCharGrp))
						{
							ltTeam.Add(iCharGrp);
						}
					}
				}
				kPlayer.kMultiPvPAttacks[i.ToString()] = PvPBattleHandlers.Attack(kPlayer, ltTeam);
			}
			kPlayer.lMultiPvPOpponent = kRival.lUid;
			kPlayer.ltMultiPvPResults.Clear();
			kPlayer.ltMultiPvPRounds.Clear();
			kPlayer.ltMultiPvPStats.Clear();
			kPlayer.kPvPRandom = StageHandlers.RandomNode();
			kCall.kAck["gameKey"] = kPlayer.StartGame(kCall.kWorld.kTables, kCall.Long("stageIdx"));
			JsonObject kOpponent = RivalTeam(kRival, 1);
			Fallen(kPlayer, kOpponent);
			kCall.kAck["accountExp"] = 0;
			kCall.kAck["_monsters"] = new JsonArray();
			kCall.kAck["buffs"] = new JsonObject();
			kCall.kAck["energy"] = StageHandlers.EnergyNode(kPlayer);
			kCall.kAck["random"] = kPlayer.kPvPRandom.DeepClone();
			kCall.kAck["mPvPTicket"] = kPlayer.Refill(kCall.kWorld.kTables, MultiPvpTicket);
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["opponent"] = kOpponent;
		}

		// A round's end: the next round's rival team, or the battle's result after the last.
		public static void EFMultiPvPGameLinkEnd(Call kCall)
		{
			Player kRival;
			if (!Under(kCall, out kRival))
			{
				return;
			}
			Player kPlayer = kCall.kPlayer;
			Round(kCall, kRival, Battle.Dead(kCall).IsSupersetOf(kPlayer.setGameMonsters) ? 1 : 0);
			int iRound = kPlayer.ltMultiPvPResults.Count;
			int iWins = kPlayer.ltMultiPvPResults.FindAll(r => r == 1).Count;
			if (iRound < Rounds && iWins < 2 && iRound - iWins < 2)
			{
				JsonObject kOpponent = RivalTeam(kRival, iRound + 1);
				Fallen(kPlayer, kOpponent);
				kCall.kAck["gameover"] = 0;
				kCall.kAck["opponent"] = kOpponent;
				kCall.kAck["rewards"] = Shop.NewReward();
				return;
			}
			End(kCall, kRival, "multiAck");
		}

		// Giving up: the round under way is lost and the battle ends.
		public static void EFMultiPvPGameDraw(Call kCall)
		{
			Player kRival;
			if (!Under(kCall, out kRival))
			{
				return;
			}
			Round(kCall, kRival, 0);
			End(kCall, kRival, "multiAck");
		}

		// False (and the call failed) unless the request's key is the three-team battle under way.
		static bool Under(Call kCall, out Player kRival)
		{
			Player kPlayer = kCall.kPlayer;
			kRival = null;
			if (kPlayer.lGameKey == 0 || kCall.Long("gameKey") != kPlayer.lGameKey || kPlayer.kMultiPvPAttacks == null
				|| !kCall.kWorld.dicPlayers.TryGetValue(kPlayer.lMultiPvPOpponent, out kRival))
			{
				kCall.Fail(NotOpen);
				return false;
			}
			return true;
		}

		// The round under way's result, replay and stats.
		static void Round(Call kCall, Player kRival, int iResult)
		{
			Player kPlayer = kCall.kPlayer;
			int iRound = kPlayer.ltMultiPvPResults.Count + 1;
			kPlayer.ltMultiPvPResults.Add(iResult);
			kPlayer.ltMultiPvPRounds.Add(PvPBattleHandlers.Round(kCall, (JsonObject)kPlayer.kMultiPvPAttacks[iRound.ToString()], RivalTeam(kRival, iRound)));
			kPlayer.ltMultiPvPStats.Add(PvPBattleHandlers.Stats(kCall));
		}

		// The battle's result: rounds not played count -1; two rounds won take the rival's points.
		static void End(Call kCall, Player kRival, string strAckField)
		{
			Player kPlayer = kCall.kPlayer;
			kPlayer.lGameKey = 0;
			kPlayer.kMultiPvPAttacks = null;
			JsonArray ltResults = new JsonArray();
			int iWins = 0;
			for (int i = 0; i < Rounds; ++i)
			{
				int iResult = i < kPlayer.ltMultiPvPResults.Count ? kPlayer.ltMultiPvPResults[i] : -1;
				iWins += iResult == 1 ? 1 : 0;
				ltResults.Add(iResult);
			}
			bool bWin = iWins >= 2;
			Player kWinner = bWin ? kPlayer : kRival;
			Player kLoser = bWin ? kRival : kPlayer;
			int iWinPoints = WinPoints(kCall.kWorld, kWinner.iMultiPvPPoints, kLoser.iMultiPvPPoints);
			int iGain = Math.Min(iWinPoints, kLoser.iMultiPvPPoints);
			kWinner.iMultiPvPPoints += iWinPoints;
			kLoser.iMultiPvPPoints -= iGain;
			string strKey = kCall.Long("gameKey").ToString();
			PvPBattleHandlers.Record(kPlayer.ltMultiPvPAttacks, strKey, kRival, bWin, bWin ? iWinPoints : -iGain);
			PvPBattleHandlers.Record(kRival.ltMultiPvPDefences, strKey, kPlayer, !bWin, bWin ? -iGain : iWinPoints);
			kCall.kAck["gameover"] = 1;
			kCall.kAck["ranking"] = RankingHandlers.Ranked(kCall.kWorld, RankingHandlers.MultiPvPRanking).IndexOf(kPlayer) + 1;
			kCall.kAck["points"] = kPlayer.iMultiPvPPoints;
			kCall.kAck["gainPoints"] = bWin ? iWinPoints : -iGain;
			kCall.kAck["retList"] = ltResults;
			JsonObject kRewards = Shop.NewReward();
			int iSlot = kPlayer.ltMultiPvPRivals.IndexOf(kRival.lUid) + 1;
			if (bWin && iSlot > 0)
			{
				Shop.Grant(kPlayer, kRewards, VictoryPoint, 0, (int)SocialTables.FixC(kCall.kWorld, "TEAMPVP_ATTACK_WIN_HONOR_SLOT" + iSlot));
			}
			kCall.kAck["rewards"] = kRewards;
			ReplayHandlers.SideStats(kCall.kAck, kPlayer.ltMultiPvPStats, "atk", true);
			kCall.kWorld.KeepReplay(strKey, kPlayer, kRival, kPlayer.iMultiPvPPoints, kRival.iMultiPvPPoints, kPlayer.kPvPRandom,
				kPlayer.ltMultiPvPRounds, kPlayer.ltMultiPvPStats, strAckField, kCall.kAck);
		}

		// What a win is worth to the winner: the K factor of its band (TEAMPVP_RATING1, or RATING2
		// from TEAMPVP_RATING2_POINT on) times its odds against the loser, at least 1.
		static int WinPoints(World kWorld, int iWinner, int iLoser)
		{
			string strBand = iWinner < (int)SocialTables.FixC(kWorld, "TEAMPVP_RATING2_POINT") ? "1" : "2";
			float fOdds = 1 - (1 / (1 + (float)Math.Pow(10, (iLoser - iWinner) / 400f)));
			return Math.Max((int)Math.Floor(SocialTables.FixC(kWorld, "TEAMPVP_RATING" + strBand + "_K_FACTOR") * fOdds), 1);
		}

		// A kept battle's stats, round n's under teamStatsn and opponentStatsn from the asking
		// player's side.
		public static void EFMultiPvPHistoryStats(Call kCall)
		{
			ReplayHandlers.HistoryStats(kCall, "multiAck");
		}

		// The rival's defence team of a round.
		static JsonObject RivalTeam(Player kRival, int iRound)
		{
			return PvPHandlers.Team(kRival, kRival.kMultiPvPTeams == null ? null : kRival.kMultiPvPTeams[iRound.ToString()] as JsonObject);
		}

		// The fighters to fall in the round: the rival team's gids.
		static void Fallen(Player kPlayer, JsonObject kOpponent)
		{
			kPlayer.setGameMonsters.Clear();
			foreach (JsonNode kSlot in kOpponent["slots"].AsArray())
			{
				kPlayer.setGameMonsters.Add((int)kSlot["gid"]);
			}
		}
	}
}
