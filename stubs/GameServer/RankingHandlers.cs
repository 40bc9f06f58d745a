// Stands in for the game server: the rankings of the ranking screen, computed from the players'
// state when asked. A player's value is its arena team's battle power (type 11), its three-team
// arena teams' (18), the sum of its characters' grades (12, character evolution), the gold it holds
// (13), the adventure stages (14) and tower floors (15) it cleared, its best temple floor and time
// (1), its arena points (6) or its three-team arena points (16); for the other player rankings this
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
		const int ImmortalRanking = 1;
		const int ClanRanking = 3;
		const int PowerRanking = 11;
		const int MultiPowerRanking = 18;
		const int EvolutionRanking = 12;
		const int GoldRanking = 13;
		const int DungeonRanking = 14;
		const int TowerRanking = 15;
		const int PvPRanking = 6;
		const int MultiPvPRanking = 16;
		const int Gold = 1;
		const int TopCount = 50;

		public static void EFTopRankerList(Call kCall)
		{
			int iType = kCall.Int("rankType");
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
				List<Player> ltRanked = Ranked(kCall.kWorld, iType);
				for (int i = 0; i < ltRanked.Count && i < TopCount; ++i)
				{
					Player kPlayer = ltRanked[i];
					string strValue = iType == ImmortalRanking ? string.Join(",", kPlayer.ImmortalBest().Item1, kPlayer.ImmortalBest().Item2) : Value(kCall.kWorld, kPlayer, iType).ToString();
					Clan kClan = kPlayer.lClanGid == 0 ? null : kPlayer.kClan;
					ltList.Add(string.Join(",", kPlayer.lUid, i + 1, kPlayer.strNick, kPlayer.iLevel, (int)kPlayer.kDelegatee["idx"], (int)kPlayer.kDelegatee["bg"], strValue,
						kClan == null ? string.Empty : kClan.strName, kClan == null ? 0 : kClan.lGid, 0));
				}
			}
			kCall.kAck["rankType"] = iType;
			kCall.kAck["subKey"] = kCall.Int("subKey");
			kCall.kAck["_list"] = ltList;
			kCall.kAck["ttl"] = DateTime.Now.AddMinutes(10).ToString(Wire.TimeFormat);
			kCall.kAck["endDate"] = PeriodEnd().ToString(Wire.TimeFormat);
		}

		// The asker's place (0 when unranked) among total players and its value.
		public static void EFGameRankData(Call kCall)
		{
			int iType = kCall.Int("rankType");
			List<Player> ltRanked = Ranked(kCall.kWorld, iType);
			kCall.kAck["rankType"] = iType;
			kCall.kAck["subKey"] = kCall.Int("subKey");
			kCall.kAck["total"] = ltRanked.Count;
			kCall.kAck["ranking"] = ltRanked.IndexOf(kCall.kPlayer) + 1;
			kCall.kAck["value"] = Value(kCall.kWorld, kCall.kPlayer, iType);
		}

		// Named players, highest value first, then highest level, then the oldest account.
		static List<Player> Ranked(World kWorld, int iType)
		{
			List<Player> ltPlayers = new List<Player>();
			foreach (Player kPlayer in kWorld.dicPlayers.Values)
			{
				if (kPlayer.strNick.Length > 0)
				{
					ltPlayers.Add(kPlayer);
				}
			}
			ltPlayers.Sort((a, b) =>
			{
				long lA = Value(kWorld, a, iType), lB = Value(kWorld, b, iType);
				if (lA != lB)
				{
					return lB.CompareTo(lA);
				}
				return a.iLevel != b.iLevel ? b.iLevel.CompareTo(a.iLevel) : a.lUid.CompareTo(b.lUid);
			});
			return ltPlayers;
		}

		static long Value(World kWorld, Player kPlayer, int iType)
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
				lValue = kPlayer.ImmortalBest().Item1;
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
