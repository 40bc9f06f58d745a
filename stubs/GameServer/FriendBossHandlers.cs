// Stands in for the game server: friend boss ruins and their relics. A stage clear finds ruins (a
// stage of dungeon 1401, in turn) while the player has none of its own open; they stay open a day for
// the finder and the finder's friends, with the boss's health the top damage tier of its RankReward
// rows (RewardClass 4). Each player fights a boss once and may retry once, while the boss lives, the
// challengers stay within FixC FRIENDS_DUNGEON_LIMIT and the relics held under RELIC_LIMIT, paying the
// Goods of category 40 (a first fight) or 34 (a retry); an end takes its damage off the boss's health
// and gives the RankReward tier of that damage (its relic, currency 25, and the rest). Relics open
// (blessed first) for the rewards of FixC FRIEND_DUNGEON_REWARD_DISPLAY, twice for a blessed one;
// blessing turns relics into blessed ones for the Goods of category 31 (type 2 the material price,
// type 1 the diamond price).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class FriendBossHandlers
	{
		const int FriendDungeon = 1401;
		const int RewardClass = 4;
		const int Relic = 25;
		const int BlessedRelic = 26;
		const int RetryGoods = 34;
		const int EntryGoods = 40;
		const string NotOpen = "Not_Available_Anymore";
		const string NotEnough = "Not_Enough_Capital";

		public static void EFFriendBossList(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			List<Player> ltFinders = new List<Player> { kPlayer };
			foreach (long lUid in kPlayer.dicFriends.Keys)
			{
				Player kFriend;
				if (kCall.kWorld.dicPlayers.TryGetValue(lUid, out kFriend))
				{
					ltFinders.Add(kFriend);
				}
			}
			JsonArray ltList = new JsonArray();
			foreach (Player kFinder in ltFinders)
			{
				foreach (FriendBoss kBoss in kFinder.ltFriendBosses)
				{
					if (kBoss.kTtl > DateTime.Now)
					{
						ltList.Add(BossNode(kCall, kFinder, kBoss));
					}
				}
			}
			kCall.kAck["iList"] = ltList;
		}

		// The stage of the ruins a clear finds, 0 when none: the player's own open ruins are kept.
		public static long Find(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			if (kPlayer.ltFriendBosses.Exists(x => x.kTtl > DateTime.Now && x.lHealth > 0))
			{
				return 0;
			}
			List<Dictionary<string, string>> ltStages = kCall.kWorld.kTables.Rows("Table_GameData", "StageInfo").FindAll(x => x["DungeonID"] == FriendDungeon.ToString());
			if (ltStages.Count == 0)
			{
				return 0;
			}
			long lStage = long.Parse(ltStages[kPlayer.ltFriendBosses.Count % ltStages.Count]["StageID"]);
			long lMax = 0;
			foreach (Dictionary<string, string> dicTier in Tiers(kCall, lStage))
			{
				lMax = Math.Max(lMax, long.Parse(dicTier["Max"]));
			}
			kPlayer.ltFriendBosses.RemoveAll(x => x.kTtl <= DateTime.Now || x.lHealth <= 0);
			kPlayer.ltFriendBosses.Add(new FriendBoss { lIdx = lStage, kTtl = DateTime.Now.AddDays(1), lMax = lMax, lHealth = lMax });
			return lStage;
		}

		public static void EFFriendBossStart(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Player kOwner;
			kCall.kWorld.dicPlayers.TryGetValue(kCall.Long("uid"), out kOwner);
			FriendBoss kBoss = kOwner == null || (kOwner != kPlayer && !kPlayer.dicFriends.ContainsKey(kOwner.lUid)) ? null
				: kOwner.ltFriendBosses.Find(x => x.lIdx == kCall.Long("stageIdx") && x.kTtl > DateTime.Now && x.lHealth > 0);
			(long, int) kJoin = (0, 0);
			bool bJoined = kBoss != null && kBoss.dicJoins.TryGetValue(kPlayer.lUid, out kJoin);
			if (kBoss == null || kJoin.Item2 >= 2 || (kCall.Int("retry") == 1) != bJoined
				|| (!bJoined && kBoss.dicJoins.Count >= JewelHandlers.FixC(kCall, "FRIENDS_DUNGEON_LIMIT")))
			{
				kCall.Fail(NotOpen);
				return;
			}
			if (kPlayer.GetCurrency(Relic) + kPlayer.GetCurrency(BlessedRelic) >= JewelHandlers.FixC(kCall, "RELIC_LIMIT"))
			{
				kCall.Fail("Not_Enough_Friend_Box");
				return;
			}
			List<(int, long, long)> ltCosts = new List<(int, long, long)>();
			foreach (Dictionary<string, string> dicGoods in Shop.GoodsOf(kCall.kWorld.kTables, bJoined ? RetryGoods : EntryGoods))
			{
				ltCosts.Add((Shop.Int(dicGoods, "Currency"), Shop.Int(dicGoods, "Price_Min"), 0));
			}
			List<JsonObject> ltPaid;
			if (!kPlayer.Pay(out ltPaid, ltCosts.ToArray()))
			{
				kCall.Fail(NotEnough);
				return;
			}
			Dictionary<string, string> dicStage = kCall.kWorld.kTables.Find("Table_GameData", "StageInfo", "StageID", kBoss.lIdx.ToString());
			if (!Battle.Start(kCall, dicStage))
			{
				return;
			}
			kCall.kAck["cost"] = Player.Array(ltPaid);
			kBoss.dicJoins[kPlayer.lUid] = (kJoin.Item1, kJoin.Item2 + 1);
			kPlayer.kFriendBossGame = kBoss;
			Dictionary<string, string> dicLink = kCall.kWorld.kTables.Find("Table_GameData", "LinkInfo", "StageID", dicStage["StageID"]);
			kCall.kAck["boss"] = new JsonObject { ["idx"] = dicLink == null ? 0 : long.Parse(dicLink["Index"]), ["gid"] = 1, ["health"] = kBoss.lHealth };
			kCall.kAck["join"] = BossNode(kCall, kOwner, kBoss)["joins"][kPlayer.lUid.ToString()].DeepClone();
		}

		public static void EFFriendBossEnd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			FriendBoss kBoss = kPlayer.kFriendBossGame;
			if (kBoss == null || kPlayer.lGameKey == 0 || kCall.Long("gameKey") != kPlayer.lGameKey)
			{
				kCall.Fail(NotOpen);
				return;
			}
			kPlayer.lGameKey = 0;
			kPlayer.kFriendBossGame = null;
			long lDamage = Math.Min(Math.Max(0, kCall.Long("damage")), kBoss.lHealth);
			kBoss.lHealth -= lDamage;
			(long, int) kJoin = kBoss.dicJoins[kPlayer.lUid];
			kBoss.dicJoins[kPlayer.lUid] = (Math.Max(kJoin.Item1, lDamage), kJoin.Item2);
			JsonObject kReward = Shop.NewReward();
			Dictionary<string, string> dicTier = Tiers(kCall, kBoss.lIdx).Find(x => long.Parse(x["Min"]) <= lDamage && lDamage <= long.Parse(x["Max"]));
			if (dicTier != null)
			{
				GiveRewards(kCall, kReward, dicTier["RewardID"], 1);
			}
			kCall.kAck["boss"] = BossNode(kCall, Owner(kCall, kBoss), kBoss);
			kCall.kAck["rewards"] = kReward;
			kCall.kAck["energy"] = StageHandlers.EnergyNode(kPlayer);
		}

		// count relics opened, the blessed ones first; a count of 0 opens one of the currency named.
		public static void EFRelicOpen(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iCount = kCall.Int("count");
			int iOne = kCall.Int("currency");
			if (iCount < 0 || (iCount == 0 && iOne != Relic && iOne != BlessedRelic) || kPlayer.GetCurrency(Relic) + kPlayer.GetCurrency(BlessedRelic) < Math.Max(1, iCount)
				|| (iCount == 0 && kPlayer.GetCurrency(iOne) == 0))
			{
				kCall.Fail(NotEnough);
				return;
			}
			Dictionary<string, string> dicDisplay = kCall.kWorld.kTables.Find("Table_General", "FixC", "Parameter", "FRIEND_DUNGEON_REWARD_DISPLAY");
			JsonArray ltRewards = new JsonArray();
			JsonObject kAsset = null;
			for (int i = 0; i < Math.Max(1, iCount); ++i)
			{
				int iRelic = iCount == 0 ? iOne : kPlayer.GetCurrency(BlessedRelic) > 0 ? BlessedRelic : Relic;
				kPlayer.Change(iRelic, -1, out kAsset);
				JsonObject kReward = Shop.NewReward();
				GiveRewards(kCall, kReward, dicDisplay == null ? string.Empty : dicDisplay["Value"], iRelic == BlessedRelic ? 2 : 1);
				ltRewards.Add(kReward);
			}
			kCall.kAck["relic"] = iCount == 0 ? new JsonArray { kAsset } : RelicNodes(kPlayer);
			kCall.kAck["rewards"] = ltRewards;
		}

		// count relics blessed (0: one); type 2 pays the material price of each, type 1 the diamond
		// price.
		public static void EFRelicBless(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iCount = Math.Max(1, kCall.Int("count"));
			List<Dictionary<string, string>> ltPrices = Shop.GoodsOf(kCall.kWorld.kTables, 31);
			int iType = kCall.Int("type");
			if (kPlayer.GetCurrency(Relic) < iCount || ltPrices.Count < 2 || (iType != 1 && iType != 2))
			{
				kCall.Fail(NotOpen);
				return;
			}
			Dictionary<string, string> dicPrice = ltPrices[iType - 1];
			JsonObject kCost;
			if (!kPlayer.Change(Shop.Int(dicPrice, "Currency"), -(long)Shop.Int(dicPrice, "Price_Min") * iCount, out kCost))
			{
				kCall.Fail(NotEnough);
				return;
			}
			JsonObject kAsset;
			kPlayer.Change(Relic, -iCount, out kAsset);
			kPlayer.Change(BlessedRelic, iCount, out kAsset);
			kCall.kAck["costs"] = new JsonArray { kCost };
			kCall.kAck["relic"] = RelicNodes(kPlayer);
		}

		static JsonArray RelicNodes(Player kPlayer)
		{
			JsonObject kNormal;
			JsonObject kBlessed;
			kPlayer.Change(Relic, 0, out kNormal);
			kPlayer.Change(BlessedRelic, 0, out kBlessed);
			return new JsonArray { kNormal, kBlessed };
		}

		static List<Dictionary<string, string>> Tiers(Call kCall, long lStage)
		{
			return kCall.kWorld.kTables.Rows("Table_Reward", "RankReward").FindAll(x => x["RewardClass"] == RewardClass.ToString() && x["RankTypeValue"] == lStage.ToString());
		}

		// The Reward rows of an ID, each count times.
		static void GiveRewards(Call kCall, JsonObject kReward, string strRewardID, int iTimes)
		{
			foreach (Dictionary<string, string> dicRow in kCall.kWorld.kTables.Rows("Table_Reward", "Reward"))
			{
				if (dicRow["RewardID"] == strRewardID)
				{
					Shop.Grant(kCall.kPlayer, kReward, Shop.Int(dicRow, "Type"), Shop.Long(dicRow, "Value"), Shop.Int(dicRow, "Count") * iTimes);
				}
			}
		}

		static Player Owner(Call kCall, FriendBoss kBoss)
		{
			foreach (Player kPlayer in kCall.kWorld.dicPlayers.Values)
			{
				if (kPlayer.ltFriendBosses.Contains(kBoss))
				{
					return kPlayer;
				}
			}
			return null;
		}

		static JsonObject BossNode(Call kCall, Player kFinder, FriendBoss kBoss)
		{
			JsonObject kJoins = new JsonObject();
			foreach (KeyValuePair<long, (long, int)> kv in kBoss.dicJoins)
			{
				Player kJoiner;
				kCall.kWorld.dicPlayers.TryGetValue(kv.Key, out kJoiner);
				kJoins[kv.Key.ToString()] = new JsonObject
				{
					["uid"] = kv.Key,
					["nick"] = kJoiner == null ? string.Empty : kJoiner.strNick,
					["delegatee"] = kJoiner == null ? new JsonObject() : kJoiner.kDelegatee.DeepClone(),
					["level"] = kJoiner == null ? 0 : kJoiner.iLevel,
					["max"] = kv.Value.Item1,
					["num"] = kv.Value.Item2,
				};
			}
			return new JsonObject
			{
				["owner"] = new JsonObject { ["uid"] = kFinder.lUid, ["nick"] = kFinder.strNick, ["delegatee"] = kFinder.kDelegatee.DeepClone() },
				["idx"] = kBoss.lIdx,
				["ttl"] = kBoss.kTtl.ToString(Wire.TimeFormat),
				["max"] = kBoss.lMax,
				["health"] = kBoss.lHealth,
				["joins"] = kJoins,
			};
		}
	}
}
