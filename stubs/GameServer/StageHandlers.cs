// Stands in for the game server: adventure stage battles. A start spends the stage's energy and sends
// its monsters (LinkInfo rows) with their gids; an end is a clear when every one of them died, its stars
// are three less one for each fallen fighter, and a clear gives the stage's StageItem rewards and exp
// (every third clear opens the secret shop); a sweep (of these stages or of another mode's) repeats the
// rewards of a three-star stage for the stage's skip tickets and energy each; the clear decks are the
// teams of friends who cleared the stage.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class StageHandlers
	{
		const string NotEnough = "Not_Enough_Capital";
		const string NotOpen = "Not_Available_Anymore";
		const int NormalDungeon = 1;
		const int SkipTicket = 17;
		const int TrainingTicket = 12;
		public const int SweepStars = 3;

		public static void EFDungeonGameStart(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Dictionary<string, string> dicStage = Stage(kCall);
			if (dicStage == null || !Enterable(kCall, dicStage))
			{
				kCall.Fail(NotOpen);
				return;
			}
			JsonObject kAsset;
			if (!kPlayer.Change(Currency.Energy, -int.Parse(dicStage["EnergySpend"]), out kAsset))
			{
				kCall.Fail(NotEnough);
				return;
			}
			kPlayer.ltTeam = TeamOf(kCall);
			kCall.kAck["gameKey"] = kPlayer.StartGame(kCall.kWorld.kTables, long.Parse(dicStage["StageID"]));
			kCall.kAck["accountExp"] = 0;
			kCall.kAck["_monsters"] = kPlayer.GameMonsterNode(kCall.kWorld.kTables);
			kCall.kAck["buffs"] = new JsonObject();
			kCall.kAck["energy"] = EnergyNode(kPlayer);
			kCall.kAck["random"] = RandomNode();
			kCall.kAck["asset"] = kAsset;
		}

		public static void EFDungeonGameEnd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iStars;
			Dictionary<string, string> dicStage;
			if (!Battle.Ended(kCall, out iStars, out dicStage))
			{
				return;
			}
			bool bClear = iStars > 0;
			JsonObject kReward = Shop.NewReward();
			JsonArray ltCharacters = new JsonArray();
			if (bClear)
			{
				kPlayer.SetStageStars(long.Parse(dicStage["DungeonID"]), int.Parse(dicStage["StageOrder"]), iStars);
				ltCharacters = GiveClear(kCall, dicStage, kReward);
			}
			kCall.kAck["success"] = bClear ? 1 : 0;
			kCall.kAck["stars"] = iStars;
			kCall.kAck["friendStage"] = bClear ? FriendBossHandlers.Find(kCall) : 0;
			kCall.kAck["hiddenShop"] = bClear && ++kPlayer.iStagesWon % 3 == 0 ? ShopHandlers.Open(kCall, ShopHandlers.SecretShop) : 0;
			kCall.kAck["accountExp"] = kPlayer.lExp;
			kCall.kAck["energy"] = EnergyNode(kPlayer);
			kCall.kAck["rewards"] = kReward;
			kCall.kAck["first"] = Shop.NewReward();
			kCall.kAck["characters"] = ltCharacters;
		}

		// count sweeps of a three-star stage (see Sweep).
		public static void EFDungeonGameSkip(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Dictionary<string, string> dicStage = Stage(kCall);
			if (dicStage == null)
			{
				kCall.Fail(NotOpen);
				return;
			}
			if (Sweep(kCall, dicStage, kPlayer.StageStars(long.Parse(dicStage["DungeonID"]), int.Parse(dicStage["StageOrder"])), Math.Max(1, kCall.Int("count"))))
			{
				kCall.kAck["friendStage"] = 0;
			}
		}

		// iCount sweeps of a stage whose best clear has iStars (fewer than three can't be swept), each
		// for the stage's skip price (Skip_Price_Count of Skip_Price_Type) and its energy, and each giving
		// what fnClear gives into its GameReward (a clear's StageItem rewards and exp when null): the skip's
		// answer, a GameStart.Ack without battle and a GameReward a sweep; false, and the call failed, when
		// the stage can't be swept or the price is short.
		public static bool Sweep(Call kCall, Dictionary<string, string> dicStage, int iStars, int iCount, Func<JsonObject, JsonArray> fnClear = null)
		{
			Player kPlayer = kCall.kPlayer;
			if (iStars < SweepStars)
			{
				kCall.Fail(NotOpen);
				return false;
			}
			int iTicket = Shop.Int(dicStage, "Skip_Price_Type");
			int iTickets = Shop.Int(dicStage, "Skip_Price_Count") * iCount;
			int iEnergy = Shop.Int(dicStage, "EnergySpend") * iCount;
			if (kPlayer.GetCurrency(iTicket) < iTickets || kPlayer.GetCurrency(Currency.Energy) < iEnergy)
			{
				kCall.Fail(NotEnough);
				return false;
			}
			JsonObject kAsset;
			kPlayer.Change(Currency.Energy, -iEnergy, out kAsset);
			kPlayer.Change(iTicket, -iTickets, out kAsset);
			kPlayer.ltTeam = TeamOf(kCall);
			JsonArray ltRewards = new JsonArray();
			JsonArray ltCharacters = new JsonArray();
			for (int i = 0; i < iCount; ++i)
			{
				JsonObject kReward = Shop.NewReward();
				ltCharacters = fnClear == null ? GiveClear(kCall, dicStage, kReward) : fnClear(kReward);
				ltRewards.Add(kReward);
			}
			kCall.kAck["gameKey"] = 0;
			kCall.kAck["accountExp"] = kPlayer.lExp;
			kCall.kAck["_monsters"] = new JsonArray();
			kCall.kAck["buffs"] = new JsonObject();
			kCall.kAck["energy"] = EnergyNode(kPlayer);
			kCall.kAck["random"] = RandomNode();
			kCall.kAck["rewards"] = ltRewards;
			kCall.kAck["characters"] = ltCharacters;
			kCall.kAck["asset"] = kAsset;
			return true;
		}

		// count sweeps (one when unsaid) of the stage fnEntry finds open with as many entries left, whose
		// best stars dicStars keeps (see Sweep above): the stage, or null (and the call failed).
		public static Dictionary<string, string> Sweep(Call kCall, Func<Call, int, Dictionary<string, string>> fnEntry, Dictionary<long, int> dicStars, out int iCount)
		{
			iCount = Math.Max(1, kCall.Int("count"));
			Dictionary<string, string> dicStage = fnEntry(kCall, iCount);
			int iStars = 0;
			if (dicStage != null)
			{
				dicStars.TryGetValue(long.Parse(dicStage["StageID"]), out iStars);
			}
			return dicStage != null && Sweep(kCall, dicStage, iStars, iCount) ? dicStage : null;
		}

		// The teams of friends who cleared the stage, with their stars.
		public static void EFStageClearDeck(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Dictionary<string, string> dicStage = Stage(kCall);
			JsonArray ltList = new JsonArray();
			if (dicStage != null)
			{
				foreach (long lFriend in kPlayer.dicFriends.Keys)
				{
					Player kFriend;
					int iStars;
					if (!kCall.kWorld.dicPlayers.TryGetValue(lFriend, out kFriend) || (iStars = kFriend.StageStars(long.Parse(dicStage["DungeonID"]), int.Parse(dicStage["StageOrder"]))) == 0)
					{
						continue;
					}
					JsonObject kAccount = kFriend.AccountNode();
					ltList.Add(new JsonObject
					{
						["key"] = kFriend.lUid,
						["uid"] = kFriend.lUid,
						["nick"] = kFriend.strNick,
						["level"] = kFriend.iLevel,
						["stars"] = iStars,
						["delegatee"] = kAccount["delegatee"].DeepClone(),
						["joinClan"] = kAccount["joinClan"].DeepClone(),
						["team"] = kFriend.TeamNode(),
					});
				}
			}
			kCall.kAck["ttl"] = DateTime.Now.AddMinutes(10).ToString(Wire.TimeFormat);
			kCall.kAck["list"] = ltList;
		}

		static Dictionary<string, string> Stage(Call kCall)
		{
			Dictionary<string, string> dicStage = kCall.kWorld.kTables.Find("Table_GameData", "StageInfo", "StageID", kCall.Long("stageIdx").ToString());
			if (dicStage == null)
			{
				return null;
			}
			Dictionary<string, string> dicDungeon = kCall.kWorld.kTables.Find("Table_GameData", "DungeonInfo", "DungeonID", dicStage["DungeonID"]);
			return dicDungeon != null && dicDungeon["Type"] == NormalDungeon.ToString() ? dicStage : null;
		}

		// A cleared stage, the next of its dungeon, or the first of the dungeon after a fully cleared one
		// (the first normal dungeon's first stage is always open).
		static bool Enterable(Call kCall, Dictionary<string, string> dicStage)
		{
			Player kPlayer = kCall.kPlayer;
			long lDungeon = long.Parse(dicStage["DungeonID"]);
			int iOrder = int.Parse(dicStage["StageOrder"]);
			if (iOrder <= kPlayer.ClearedStages(lDungeon) + 1 && (iOrder > 1 || kPlayer.ClearedStages(lDungeon) > 0))
			{
				return true;
			}
			long lPrevious = -1;
			foreach (Dictionary<string, string> dicDungeon in kCall.kWorld.kTables.Rows("Table_GameData", "DungeonInfo"))
			{
				long lID = long.Parse(dicDungeon["DungeonID"]);
				if (dicDungeon["Type"] == NormalDungeon.ToString() && lID < lDungeon && lID > lPrevious)
				{
					lPrevious = lID;
				}
			}
			if (lPrevious == -1)
			{
				return iOrder == 1;
			}
			int iStages = 0;
			foreach (Dictionary<string, string> dicRow in kCall.kWorld.kTables.Rows("Table_GameData", "StageInfo"))
			{
				iStages += dicRow["DungeonID"] == lPrevious.ToString() ? 1 : 0;
			}
			return iOrder == 1 && kPlayer.ClearedStages(lPrevious) >= iStages;
		}

		public static List<int> TeamOf(Call kCall)
		{
			List<int> ltTeam = new List<int>();
			if (kCall.kReq["team"]?["slots"] is JsonArray ltSlots)
			{
				foreach (JsonNode kSlot in ltSlots)
				{
					int iCharGrp = (int)kSlot["charGrp"];
					if (kCall.kPlayer.OwnedCharacter(iCharGrp) != null && !ltTeam.Contains(iCharGrp))
					{
						ltTeam.Add(iCharGrp);
					}
				}
			}
			return ltTeam;
		}

		// The StageItem rewards of one clear (gold, items, soul stones, tickets) into the GameReward, and
		// its exp to the account and to each fighter of the team: their new levels and exp.
		public static JsonArray GiveClear(Call kCall, Dictionary<string, string> dicStage, JsonObject kReward)
		{
			Player kPlayer = kCall.kPlayer;
			Dictionary<string, string> dicItem = kCall.kWorld.kTables.Find("Table_GameData", "StageItem", "StageID", dicStage["StageID"]);
			JsonArray ltCharacters = new JsonArray();
			if (dicItem == null)
			{
				return ltCharacters;
			}
			Give(kPlayer, kReward, Currency.Gold, 0, Shop.Int(dicItem, "Gold"));
			Give(kPlayer, kReward, TrainingTicket, 0, Shop.Int(dicItem, "TrainingTicket"));
			Give(kPlayer, kReward, SkipTicket, 0, Shop.Int(dicItem, "SkipTicket"));
			foreach (string strItem in dicItem["Item"].Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				Give(kPlayer, kReward, Player.CurrencyItem, long.Parse(strItem), 1);
			}
			foreach (string strCharGrp in dicItem["SoulStone"].Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				Give(kPlayer, kReward, Player.CurrencySoulStone, long.Parse(strCharGrp), 1);
			}
			int iExp = Shop.Int(dicItem, "Exp");
			kPlayer.lExp += iExp;
			foreach (int iCharGrp in kPlayer.ltTeam)
			{
				JsonObject kCharacter = kPlayer.OwnedCharacter(iCharGrp);
				TrainingHandlers.GainExp(kCall, kCharacter, iExp);
				ltCharacters.Add(new JsonObject { ["charGrp"] = iCharGrp, ["level"] = kCharacter["level"].DeepClone(), ["exp"] = kCharacter["exp"].DeepClone() });
			}
			return ltCharacters;
		}

		static void Give(Player kPlayer, JsonObject kReward, int iType, long lValue, int iCount)
		{
			if (iCount > 0)
			{
				Shop.Grant(kPlayer, kReward, iType, lValue, iCount);
			}
		}

		public static JsonObject EnergyNode(Player kPlayer)
		{
			return new JsonObject { ["count"] = kPlayer.GetCurrency(Currency.Energy), ["date"] = Wire.Now() };
		}

		// The battle's random draws, as the client reads them (comma-joined).
		public static JsonObject RandomNode()
		{
			Random kRandom = new Random();
			List<string> ltInts = new List<string>();
			List<string> ltDoubles = new List<string>();
			for (int i = 0; i < 100; ++i)
			{
				ltInts.Add(kRandom.Next(0, 10000).ToString());
				ltDoubles.Add(kRandom.NextDouble().ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture));
			}
			return new JsonObject { ["_int"] = string.Join(",", ltInts), ["_double"] = string.Join(",", ltDoubles) };
		}
	}
}
