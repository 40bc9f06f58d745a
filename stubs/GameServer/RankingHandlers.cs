// Stands in for the game server: the rankings of the ranking screen, computed from the players'
// state when asked. A player's value is its arena team's battle power (type 11), its three-team
// arena teams' (18), the sum of its characters' grades (12, character evolution), the gold it holds
// (13), the adventure stages (14) and tower floors (15) it cleared, its best floor and time in the
// temple of the subKey (1; 0 for every temple, and only players who ran it are ranked), its arena
// points (6) or its three-team arena points (16); for the other player rankings this
// server keeps no record, so every value is 0 and level decides. Clans (type 3) rank by exp. Rows
// are the comma-joined strings EFTopRankerList reads; a ranking period ends on Monday at midnight.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class RankingHandlers
	{
		public const int ImmortalRanking = 1;
		const int ClanRanking = 3;
		const int PowerRanking = 11;
		const int MultiPowerRanking = 18;
		const int EvolutionRanking = 12;
		const int GoldRanking = 13;
		const int DungeonRanking = 14;
		const int TowerRanking = 15;
		public const int PvPRanking = 6;
		public const int MultiPvPRanking = 16;
		const int Gold = 1;
		const int TopCount = 50;

		public static void EFTopRankerList(Call kCall)
		{
			int iType = kCall.Int("rankType"), iSubKey = kCall.Int("subKey");
			JsonArray ltList = new JsonArray();
			if (iType == ClanRanking)
			{
				List<Clan> ltClans = new List<Clan>(kCall.kWorld.dicClans.Values);
				ltClans.Sort((a, b) => a.lExp != b.lExp ? b.lExp.CompareTo(a.lExp) : a.lGid.CompareTo(b.lGid));
				for (int i = 0; i < ltClans.Count && i < TopCount; ++i)
				{
					Clan kClan = ltClans[i];
					ltList.Add(string.Join(",", i + 1, kClan.lGid, kClan.strName, kClan.iLevel, kClan.lExp, kClan.dicMembers.Count));
				}
			}
			else
			{
				List<Player> ltRanked = Ranked(kCall.kWorld, iType, iSubKey);
				for (int i = 0; i < ltRanked.Count && i < TopCount; ++i)
				{
					Player kPlayer = ltRanked[i];
					string strValue = iType == ImmortalRanking ? string.Join(",", kPlayer.ImmortalBest(iSubKey).Item1, kPlayer.ImmortalBest(iSubKey).Item2) : Value(kCall.kWorld, kPlayer, iType, iSubKey).ToString();
					Clan kClan = kPlayer.lClanGid == 0 ? null : kPlayer.kClan;
					ltList.Add(string.Join(",", kPlayer.lUid, i + 1, kPlayer.strNick, kPlayer.iLevel, (int)kPlayer.kDelegatee["idx"], (int)kPlayer.kDelegatee["bg"], strValue,
						kClan == null ? string.Empty : kClan.strName, kClan == null ? 0 : kClan.lGid, 0));
				}
			}
			kCall.kAck["rankType"] = iType;
			kCall.kAck["subKey"] = iSubKey;
			kCall.kAck["_list"] = ltList;
			kCall.kAck["ttl"] = DateTime.Now.AddMinutes(10).ToString(Wire.TimeFormat);
			kCall.kAck["endDate"] = PeriodEnd().ToString(Wire.TimeFormat);
		}

		// The asker's place (0 when unranked) among total players and its value; on every temple's
		// ranking the subKey names the temple of its best.
		public static void EFGameRankData(Call kCall)
		{
			int iType = kCall.Int("rankType"), iSubKey = kCall.Int("subKey");
			List<Player> ltRanked = Ranked(kCall.kWorld, iType, iSubKey);
			kCall.kAck["rankType"] = iType;
			kCall.kAck["subKey"] = iType == ImmortalRanking && iSubKey == 0 ? kCall.kPlayer.ImmortalBest(0).Item3 : iSubKey;
			kCall.kAck["total"] = ltRanked.Count;
			kCall.kAck["ranking"] = ltRanked.IndexOf(kCall.kPlayer) + 1;
			kCall.kAck["value"] = Value(kCall.kWorld, kCall.kPlayer, iType, iSubKey);
		}

		// Named players, highest value first (a temple's: then the sooner), then highest level, then
		// the oldest account: the places of the rankings and of the battles' ends.
		public static List<Player> Ranked(World kWorld, int iType, int iSubKey = 0)
		{
			List<Player> ltPlayers = new List<Player>();
			foreach (Player kPlayer in kWorld.dicPlayers.Values)
			{
				if (kPlayer.strNick.Length > 0 && (iType != ImmortalRanking || kPlayer.ImmortalBest(iSubKey).Item3 != 0))
				{
					ltPlayers.Add(kPlayer);
				}
			}
			ltPlayers.Sort((a, b) =>
			{
				long lA = Value(kWorld, a, iType, iSubKey), lB = Value(kWorld, b, iType, iSubKey);
				if (lA != lB)
				{
					return lB.CompareTo(lA);
				}
				if (iType == ImmortalRanking && a.ImmortalBest(iSubKey).Item2 != b.ImmortalBest(iSubKey).Item2)
				{
					return a.ImmortalBest(iSubKey).Item2.CompareTo(b.ImmortalBest(iSubKey).Item2);
				}
				return a.iLevel != b.iLevel ? b.iLevel.CompareTo(a.iLevel) : a.lUid.CompareTo(b.lUid);
			});
			return ltPlayers;
		}

		static long Value(World kWorld, Player kPlayer, int iType, int iSubKey)
		{
			long lValue = 0;
			if (iType == PowerRanking)
			{
				lValue = (int)PvPHandlers.Team(kPlayer, kPlayer.kPvPTeam, kWorld)["teamBP"];
			}
			else if (iType == MultiPowerRanking)
			{
				int iPower;
				PvPHandlers.MultiTeams(kPlayer, kWorld, out iPower);
				lValue = iPower;
			}
			else if (iType == DungeonRanking)
			{
				foreach (List<int> ltStars in kPlayer.dicStageStars.Values)
				{
					lValue += ltStars.Count;
				}
			}
			else if (iType == TowerRanking)
			{
				foreach (TowerRecord kTower in kPlayer.dicTowers.Values)
				{
					lValue += kTower.dicStages.Values.Count(x => x.iStars > 0);
				}
			}
			else if (iType == EvolutionRanking)
			{
				foreach (JsonObject kCharacter in kPlayer.dicCharacters.Values)
				{
					lValue += (int)kCharacter["grade"];
				}
			}
			else if (iType == GoldRanking)
			{
				lValue = kPlayer.GetCurrency(Gold);
			}
			else if (iType == ImmortalRanking)
			{
				lValue = kPlayer.ImmortalBest(iSubKey).Item1;
			}
			else if (iType == PvPRanking)
			{
				lValue = kPlayer.iPvPPoints;
			}
			else if (iType == MultiPvPRanking)
			{
				lValue = kPlayer.iMultiPvPPoints;
			}
			return lValue;
		}

		static DateTime PeriodEnd()
		{
			DateTime kDay = DateTime.Today.AddDays(1);
			while (kDay.DayOfWeek != DayOfWeek.Monday)
			{
				kDay = kDay.AddDays(1);
			}
			return kDay;
		}
	}
}
