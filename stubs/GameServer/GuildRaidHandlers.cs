// Stands in for the game server: the guild raid. A clan's master or admin opens a stage of a guild
// dungeon (DungeonInfo type 2001) for its StageInfo Guild_D_Toll in clan points: the first stage of the
// first difficulty, or one up to a stage past the clan's clear. Its boss (the stage's first LinkInfo
// monster) then stands with its MonsterParameter HP for every member, who may fight it FixC GUILD_DUNGEON_JOIN_COUNT times; an end takes the damage off the
// boss's health (beaten at 0, raising the clan's clear), keeps the member's last and best scores and
// gives the RankReward rows (RewardClass 2, RankType 3) of the member's place among the best scores.
// A member with a score may sweep the boss for a try, dealing the best score as a fight would. The
// stage's ranking lists every player's best score on it, under the first clan that beat it. The boss's
// fall leaves guild mail for every member.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class GuildRaidHandlers
	{
		const int GuildDungeon = 2001;
		const int Open = 1;
		const int Beaten = 2;
		const string NotOpen = "Not_Available_Anymore";

		public static void EFClanDungeonList(Call kCall)
		{
			Clan kClan = Member(kCall);
			if (kClan == null)
			{
				return;
			}
			ClanRaid kRaid = kCall.kWorld.ClanRaid(kClan.lGid);
			JsonArray ltList = new JsonArray();
			foreach (KeyValuePair<long, RaidStage> kv in kRaid.dicStages)
			{
				ltList.Add(kv.Key + "," + kv.Value.iState + "," + kv.Value.lHealth + "," + Joins(kCall, kv.Value));
			}
			kCall.kAck["clearIdx"] = kRaid.lClearIdx;
			kCall.kAck["_list"] = ltList;
		}

		public static void EFClanDungeonOpen(Call kCall)
		{
			Clan kClan = Member(kCall);
			int iGrade;
			if (kClan == null || !kClan.dicMembers.TryGetValue(kCall.kPlayer.lUid, out iGrade) || iGrade > Clan.Admin)
			{
				kCall.Fail("__clan_authority");
				return;
			}
			ClanRaid kRaid = kCall.kWorld.ClanRaid(kClan.lGid);
			Dictionary<string, string> dicStage = Stage(kCall);
			RaidStage kStage;
			if (dicStage == null || !Enterable(kRaid, dicStage) || (kRaid.dicStages.TryGetValue(long.Parse(dicStage["StageID"]), out kStage) && kStage.iState == Open))
			{
				kCall.Fail(NotOpen);
				return;
			}
			long lToll = Shop.Long(dicStage, "Guild_D_Toll");
			if (kClan.lPoints < lToll)
			{
				kCall.Fail("Not_Enough_Capital");
				return;
			}
			kClan.lPoints -= lToll;
			kRaid.dicStages[long.Parse(dicStage["StageID"])] = new RaidStage { iState = Open, lHealth = BossHealth(kCall.kWorld.kTables, dicStage["StageID"]), kOpenDate = DateTime.Now };
			kCall.kAck["points"] = kClan.lPoints;
		}

		public static void EFClanDungeonDetail(Call kCall)
		{
			Clan kClan = Member(kCall);
			RaidStage kStage;
			if (kClan == null || !kCall.kWorld.ClanRaid(kClan.lGid).dicStages.TryGetValue(kCall.Long("stageIdx"), out kStage))
			{
				kCall.Fail(NotOpen);
				return;
			}
			long lLast;
			kStage.dicLast.TryGetValue(kCall.kPlayer.lUid, out lLast);
			JsonObject kScores = new JsonObject();
			foreach (KeyValuePair<long, long> kv in kStage.dicBest)
			{
				kScores[kv.Key.ToString()] = kv.Value;
			}
			kCall.kAck["stageIdx"] = kCall.Long("stageIdx");
			kCall.kAck["state"] = kStage.iState;
			kCall.kAck["health"] = kStage.lHealth;
			kCall.kAck["openDate"] = kStage.kOpenDate.ToString(Wire.TimeFormat);
			kCall.kAck["last"] = lLast;
			kCall.kAck["joinNum"] = Joins(kCall, kStage);
			kCall.kAck["scores"] = kScores;
		}

		public static void EFClanDungeonStart(Call kCall)
		{
			Dictionary<string, string> dicStage;
			RaidStage kStage = Entry(kCall, out dicStage);
			if (kStage == null || !Battle.Start(kCall, dicStage))
			{
				return;
			}
			kStage.dicJoins[kCall.kPlayer.lUid] = Joins(kCall, kStage) + 1;
			kCall.kPlayer.kRaidGame = kStage;
			Dictionary<string, string> dicLink = kCall.kWorld.kTables.Find("Table_GameData", "LinkInfo", "StageID", dicStage["StageID"]);
			kCall.kAck["boss"] = new JsonObject { ["idx"] = dicLink == null ? 0 : long.Parse(dicLink["Index"]), ["gid"] = 1, ["health"] = kStage.lHealth };
			kCall.kAck["joinNum"] = Joins(kCall, kStage);
		}

		public static void EFClanDungeonEnd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			RaidStage kStage = kPlayer.kRaidGame;
			Clan kClan = Member(kCall);
			if (kStage == null || kClan == null || kPlayer.lGameKey == 0 || kCall.Long("gameKey") != kPlayer.lGameKey)
			{
				kCall.Fail(NotOpen);
				return;
			}
			kPlayer.lGameKey = 0;
			kPlayer.kRaidGame = null;
			JsonObject kReward = Shop.NewReward();
			Hit(kCall, kClan, kStage, kPlayer.lGameStage, kCall.Long("damage"), kReward);
			kCall.kAck["rewards"] = kReward;
		}

		// A sweep of the boss for one of the member's tries, once the member has a score on it: it deals the
		// member's best score as an end does (see StageHandlers.Sweep).
		public static void EFClanDungeonSkip(Call kCall)
		{
			Dictionary<string, string> dicStage;
			RaidStage kStage = Entry(kCall, out dicStage);
			if (kStage == null)
			{
				return;
			}
			long lBest;
			bool bScored = kStage.dicBest.TryGetValue(kCall.kPlayer.lUid, out lBest);
			Clan kClan = kCall.kPlayer.kClan;
			if (StageHandlers.Sweep(kCall, dicStage, bScored ? StageHandlers.SweepStars : 0, 1, kReward =>
			{
				Hit(kCall, kClan, kStage, long.Parse(dicStage["StageID"]), lBest, kReward);
				return new JsonArray();
			}))
			{
				kStage.dicJoins[kCall.kPlayer.lUid] = Joins(kCall, kStage) + 1;
				kCall.kAck["joinNum"] = Joins(kCall, kStage);
			}
		}

		// The request's stage when the asker's clan opened it, its boss stands and the asker has tries left;
		// null (and the call failed) otherwise.
		static RaidStage Entry(Call kCall, out Dictionary<string, string> dicStage)
		{
			Clan kClan = Member(kCall);
			dicStage = Stage(kCall);
			RaidStage kStage;
			if (kClan == null || dicStage == null || !kCall.kWorld.ClanRaid(kClan.lGid).dicStages.TryGetValue(long.Parse(dicStage["StageID"]), out kStage) || kStage.iState != Open)
			{
				kCall.Fail(NotOpen);
				return null;
			}
			if (Joins(kCall, kStage) >= JewelHandlers.FixC(kCall, "GUILD_DUNGEON_JOIN_COUNT"))
			{
				kCall.Fail("Not_Enough_Count");
				return null;
			}
			return kStage;
		}

		// The damage of a member's fight off the stage's boss (beaten at 0, raising the clan's clear), the
		// member's last and best scores and place among the clan's, and the place's RankReward rows into
		// kReward.
		static void Hit(Call kCall, Clan kClan, RaidStage kStage, long lStage, long lHit, JsonObject kReward)
		{
			Player kPlayer = kCall.kPlayer;
			long lDamage = Math.Min(Math.Max(0, lHit), kStage.lHealth);
			kStage.lHealth -= lDamage;
			ClanRaid kRaid = kCall.kWorld.ClanRaid(kClan.lGid);
			if (kStage.lHealth == 0)
			{
				if (!kCall.kWorld.dicRaidFirsts.ContainsKey(lStage))
				{
					kCall.kWorld.dicRaidFirsts[lStage] = kClan.lGid;
				}
				if (kStage.iState != Beaten)
				{
					BeatenMail(kCall, kClan, lStage);
				}
				kStage.iState = Beaten;
				kRaid.lClearIdx = Math.Max(kRaid.lClearIdx, lStage);
			}
			long lBest;
			kStage.dicBest.TryGetValue(kPlayer.lUid, out lBest);
			kStage.dicBest[kPlayer.lUid] = Math.Max(lBest, lDamage);
			kStage.dicLast[kPlayer.lUid] = lDamage;
			int iRanking = 1 + kStage.dicBest.Count(kv => kv.Value > kStage.dicBest[kPlayer.lUid] && kClan.dicMembers.ContainsKey(kv.Key));
			foreach (Dictionary<string, string> dicTier in kCall.kWorld.kTables.Rows("Table_Reward", "RankReward"))
			{
				if (dicTier["RewardClass"] == "2" && dicTier["RankType"] == "3" && dicTier["RankTypeValue"] == lStage.ToString()
					&& Shop.Int(dicTier, "Min") <= iRanking && iRanking <= Shop.Int(dicTier, "Max"))
				{
					foreach (Dictionary<string, string> dicRow in kCall.kWorld.kTables.Rows("Table_Reward", "Reward").FindAll(x => x["RewardID"] == dicTier["RewardID"]))
					{
						Shop.Grant(kPlayer, kReward, Shop.Int(dicRow, "Type"), Shop.Long(dicRow, "Value"), Shop.Int(dicRow, "Count"));
					}
				}
			}
			kCall.kAck["health"] = kStage.lHealth;
			kCall.kAck["last"] = lDamage;
			kCall.kAck["best"] = kStage.dicBest[kPlayer.lUid];
			kCall.kAck["ranking"] = iRanking;
		}

		// Every member finds the boss's fall in the guild box, from the member who beat it, the stage named.
		static void BeatenMail(Call kCall, Clan kClan, long lStage)
		{
			Dictionary<string, string> dicStage = kCall.kWorld.kTables.Find("Table_GameData", "StageInfo", "StageID", lStage.ToString());
			JsonObject kMsg = new JsonObject
			{
				["code"] = "Guild_Mail_Raid_Beaten",
				["argv"] = new JsonArray(new JsonObject { ["type"] = 0, ["key"] = dicStage == null ? string.Empty : dicStage["StageName"] }),
			};
			foreach (long lMember in kClan.dicMembers.Keys)
			{
				kCall.kWorld.dicPlayers[lMember].SendClanMail(kCall.kWorld, kCall.kPlayer, kMsg.ToJsonString());
			}
		}

		// The guild raid's ranking of a stage (subKey): the first clan to beat it and every player's best.
		public static void EFClanRankerList(Call kCall)
		{
			long lStage = kCall.Long("subKey");
			JsonArray ltRankers = new JsonArray();
			foreach (KeyValuePair<long, ClanRaid> kv in kCall.kWorld.dicClanRaids)
			{
				RaidStage kStage;
				if (!kv.Value.dicStages.TryGetValue(lStage, out kStage))
				{
					continue;
				}
				foreach (KeyValuePair<long, long> kBest in kStage.dicBest)
				{
					Player kRanker = kCall.kWorld.dicPlayers[kBest.Key];
					JsonObject kAccount = kRanker.AccountNode();
					ltRankers.Add(new JsonObject
					{
						["uid"] = kRanker.lUid,
						["nick"] = kRanker.strNick,
						["level"] = kRanker.iLevel,
						["delegatee"] = kAccount["delegatee"].DeepClone(),
						["joinClan"] = kAccount["joinClan"].DeepClone(),
						["score"] = kBest.Value,
						["team"] = kRanker.TeamNode(),
					});
				}
			}
			long lFirst;
			Clan kFirst = kCall.kWorld.dicRaidFirsts.TryGetValue(lStage, out lFirst) ? kCall.kWorld.GetClan(lFirst) : null;
			kCall.kAck["subKey"] = lStage;
			kCall.kAck["first"] = kFirst == null ? new JsonObject() : new JsonObject
			{
				["gid"] = kFirst.lGid,
				["name"] = kFirst.strName,
				["level"] = kFirst.iLevel,
				["joinNum"] = kFirst.dicMembers.Count,
				["master"] = new JsonObject { ["uid"] = kFirst.MasterUid(), ["nick"] = kCall.kWorld.dicPlayers[kFirst.MasterUid()].strNick },
			};
			kCall.kAck["ranker"] = ltRankers;
		}

		// The HP of the stage's first monster: its type's MonsterParameter row of its grade and level.
		static long BossHealth(Tables kTables, string strStage)
		{
			Dictionary<string, string> dicLink = kTables.Find("Table_GameData", "LinkInfo", "StageID", strStage);
			Dictionary<string, string> dicMonster = dicLink == null ? null : kTables.Find("Table_Character", "Char_List", "Evolution_Group_Index", dicLink["MonsterGroupID"]);
			Dictionary<string, string> dicParameter = dicMonster == null ? null : kTables.Rows("Table_Character", "MonsterParameter").Find(x => x["MonsterType"] == dicMonster["MonsterType"]
				&& x["MonsterGrade"] == dicLink["Monster_Grade"] && x["MonsterLevel"] == dicLink["MonsterLevel"]);
			return dicParameter == null ? 0 : (long)double.Parse(dicParameter["HP"], System.Globalization.CultureInfo.InvariantCulture);
		}

		// The asker's clan when it is the one named.
		static Clan Member(Call kCall)
		{
			Clan kClan = kCall.kWorld.GetClan(kCall.Long("clanGid"));
			if (kClan == null || kCall.kPlayer.kClan != kClan || !kClan.dicMembers.ContainsKey(kCall.kPlayer.lUid))
			{
				kCall.Fail("__clan_authority");
				return null;
			}
			return kClan;
		}

		static int Joins(Call kCall, RaidStage kStage)
		{
			int iJoins;
			kStage.dicJoins.TryGetValue(kCall.kPlayer.lUid, out iJoins);
			return iJoins;
		}

		// The request's stage when it is a guild dungeon's.
		static Dictionary<string, string> Stage(Call kCall)
		{
			Dictionary<string, string> dicStage = kCall.kWorld.kTables.Find("Table_GameData", "StageInfo", "StageID", kCall.Long("stageIdx").ToString());
			if (dicStage == null)
			{
				return null;
			}
			Dictionary<string, string> dicDungeon = kCall.kWorld.kTables.Find("Table_GameData", "DungeonInfo", "DungeonID", dicStage["DungeonID"]);
			return dicDungeon != null && dicDungeon["Type"] == GuildDungeon.ToString() ? dicStage : null;
		}

		// The first stage of the first difficulty, or one up to a stage past the clan's clear.
		static bool Enterable(ClanRaid kRaid, Dictionary<string, string> dicStage)
		{
			return (dicStage["StageOrder"] == "1" && dicStage["StageDifficulty"] == "1") || long.Parse(dicStage["StageID"]) <= kRaid.lClearIdx + 1;
		}
	}
}
