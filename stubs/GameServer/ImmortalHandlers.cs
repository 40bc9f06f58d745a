// Stands in for the game server: the immortal temple. A temple (attribute) is open on the days its
// DailyStage rows of type 5 name (its stage's StageOrder); a run starts there once a day (and on
// as many temples a day as the VIP grade's Immortal_Count), from the
// first floor or a floor up to its best (the jump asked), or again after a retry bought
// (goods category 28, as many a day as the VIP grade allows), or resumes a run under way with its
// team (after a new log-in, which finds the run in the account; EFImmortalDetail tells of it). The run
// is endless: each floor (link) sends the temple's mobs (ImmotalTempleMob rows of the attribute),
// a floor's level its number up to MaxLevel and from EliteFloor on as elites (grade 4); a floor is
// cleared when all its mobs died. The run ends when the team falls: the floors cleared and the time
// are kept as the temple's best when higher (or as high and sooner), and the player is placed on the
// temple's ranking, in the ranking's order. A sweep spends the day's run of a temple whose
// best has passed a floor, ending it at once there.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ImmortalHandlers
	{
		const string NotOpen = "Not_Available_Anymore";
		const string NoEntries = "Not_Enough_Count";
		const string NotEnough = "Not_Enough_Capital";
		const string TempleDungeon = "1101";
		const string TempleType = "5";
		const int RetryCategory = 28;
		const int MaxLevel = 3;
		const int EliteFloor = 3;

		public static void EFImmortalRank(Call kCall)
		{
			JsonObject kPlace = Place(kCall.kWorld, kCall.kPlayer, 0);
			kCall.kAck["count"] = kPlace;
			kCall.kAck["rate"] = kPlace.DeepClone();
		}

		public static void EFImmortalGameStart(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicStage;
			bool bResume;
			ImmortalRun kRun = Entry(kCall, out dicStage, out bResume);
			if (kRun == null)
			{
				return;
			}
			if (!bResume)
			{
				// A jump (startIdx) starts past floors the temple's best has already passed.
				kRun.iFloor = kCall.Int("startIdx") > 0 && kCall.Int("startIdx") <= kRun.iMaxLvl ? kCall.Int("startIdx") : 0;
				kRun.kStart = DateTime.Now;
				kRun.kJoinDate = DateTime.Now;
				kRun.iState = ImmortalRun.Playing;
				kRun.ltTeam = StageHandlers.TeamOf(kCall);
			}
			kRun.setFloorMonsters.Clear();
			kPlayer.iImmortalAttribute = kRun.iAttribute;
			// A resumed run goes on with its own team.
			kPlayer.ltTeam = new List<int>(kRun.ltTeam);
			JsonArray ltSlots = Slots(kRun);
			kCall.kAck["gameKey"] = kPlayer.StartGame(kTables, long.Parse(dicStage["StageID"]));
			kCall.kAck["resume"] = bResume ? 1 : 0;
			kCall.kAck["attribute"] = kRun.iAttribute;
			kCall.kAck["startIdx"] = kRun.iFloor;
			kCall.kAck["joinDate"] = kRun.kJoinDate.ToString(Wire.TimeFormat);
			kCall.kAck["lapTime"] = (int)(DateTime.Now - kRun.kStart).TotalSeconds;
			kCall.kAck["slots"] = ltSlots;
			kCall.kAck["accountExp"] = 0;
			kCall.kAck["_monsters"] = new JsonArray();
			kCall.kAck["buffs"] = new JsonObject();
			kCall.kAck["energy"] = StageHandlers.EnergyNode(kPlayer);
			kCall.kAck["random"] = StageHandlers.RandomNode();
		}

		// Today's run of a temple swept: it ends at once on the temple's best floor, as a run that reached
		// it (which gives nothing), for a temple whose best has passed a floor.
		public static void EFImmortalGameSkip(Call kCall)
		{
			Dictionary<string, string> dicStage;
			bool bResume;
			ImmortalRun kRun = Entry(kCall, out dicStage, out bResume);
			if (kRun == null)
			{
				return;
			}
			if (kRun.iMaxLvl == 0)
			{
				kCall.Fail(NotOpen);
				return;
			}
			kRun.iFloor = kRun.iMaxLvl;
			kRun.kStart = kRun.kJoinDate = DateTime.Now;
			kRun.iState = ImmortalRun.End;
			kCall.kAck["attribute"] = kRun.iAttribute;
			kCall.kAck["rewards"] = Shop.NewReward();
			kCall.kAck["energy"] = StageHandlers.EnergyNode(kCall.kPlayer);
		}

		// The request's temple when it is open today and a run is left: a retry bought, or none run today
		// within the VIP grade's Immortal_Count, or its run under way when asked to resume (bResume); null
		// (and the call failed) otherwise.
		static ImmortalRun Entry(Call kCall, out Dictionary<string, string> dicStage, out bool bResume)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			dicStage = kTables.Find("Table_GameData", "StageInfo", "StageID", kCall.Long("stageIdx").ToString());
			int iAttribute = dicStage == null ? 0 : int.Parse(dicStage["StageOrder"]);
			bResume = false;
			if (dicStage == null || dicStage["DungeonID"] != TempleDungeon || !OpenToday(kTables, iAttribute))
			{
				kCall.Fail(NotOpen);
				return null;
			}
			ImmortalRun kRun = kPlayer.Immortal(iAttribute);
			bool bToday = kRun.kJoinDate >= DateTime.Today;
			bResume = bToday && kCall.Int("resume") == 1 && kRun.iState == ImmortalRun.Playing;
			// A retry bought is the next start's, whether or not the request says so.
			bool bRetry = bToday && kRun.iState == ImmortalRun.Retry;
			int iRunsToday = 0;
			foreach (ImmortalRun kOther in kPlayer.dicImmortal.Values)
			{
				iRunsToday += kOther.kJoinDate >= DateTime.Today ? 1 : 0;
			}
			if (!bResume && !bRetry && (bToday || iRunsToday >= Shop.Int(kPlayer.VipRow(kTables), "Immortal_Count")))
			{
				kCall.Fail(NoEntries);
				return null;
			}
			return kRun;
		}

		// The run under way of a temple, to resume: its floor, time and team.
		public static void EFImmortalDetail(Call kCall)
		{
			ImmortalRun kRun = kCall.kPlayer.Immortal(kCall.Int("attribute"));
			if (kRun.kJoinDate < DateTime.Today || kRun.iState != ImmortalRun.Playing)
			{
				kCall.Fail(NotOpen);
				return;
			}
			kCall.kAck["lapTime"] = (int)(DateTime.Now - kRun.kStart).TotalSeconds;
			kCall.kAck["grade"] = kRun.iFloor;
			kCall.kAck["slots"] = Slots(kRun);
			kCall.kAck["spirits"] = new JsonArray();
		}

		// The run's team, each whole.
		static JsonArray Slots(ImmortalRun kRun)
		{
			JsonArray ltSlots = new JsonArray();
			foreach (int iCharGrp in kRun.ltTeam)
			{
				ltSlots.Add(new JsonObject { ["charGrp"] = iCharGrp, ["health"] = 1, ["mana"] = 0, ["skills"] = new JsonArray(), ["coolTime"] = new JsonObject() });
			}
			return ltSlots;
		}

		// The next floor: the open floor, if any, must be cleared first.
		public static void EFImmortalLinkStart(Call kCall)
		{
			ImmortalRun kRun = Running(kCall);
			if (kRun == null)
			{
				return;
			}
			if (kRun.setFloorMonsters.Count > 0)
			{
				if (!Battle.Dead(kCall).IsSupersetOf(kRun.setFloorMonsters))
				{
					kCall.Fail(NotOpen);
					return;
				}
				kRun.iFloor += 1;
			}
			int iLevel = Math.Min(kRun.iFloor + 1, MaxLevel);
			int iGrade = kRun.iFloor + 1 >= EliteFloor ? 4 : 1;
			JsonArray ltMons = new JsonArray();
			kRun.setFloorMonsters.Clear();
			foreach (Dictionary<string, string> dicMob in kCall.kWorld.kTables.Rows("Table_GameData", "ImmotalTempleMob"))
			{
				if (dicMob["Attribute"] == kRun.iAttribute.ToString())
				{
					int iGid = kRun.iFloor * 100 + kRun.setFloorMonsters.Count + 1;
					kRun.setFloorMonsters.Add(iGid);
					ltMons.Add(new JsonObject { ["idx"] = long.Parse(dicMob["Index"]), ["gid"] = iGid, ["grade"] = iGrade });
				}
			}
			kCall.kAck["bEndLink"] = 0;
			kCall.kAck["clearBuff"] = 0;
			kCall.kAck["buffs"] = new JsonObject();
			kCall.kAck["link"] = new JsonObject { ["grade"] = kRun.iFloor, ["level"] = iLevel, ["clearBuff"] = 0, ["rewards"] = new JsonArray(), ["mons"] = ltMons };
			kCall.kAck["mons"] = new JsonObject();
		}

		// The run's end: the floors cleared, the temple's best and the player's place.
		public static void EFImmortalGameEnd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			ImmortalRun kRun = Running(kCall);
			if (kRun == null)
			{
				return;
			}
			kPlayer.lGameKey = 0;
			if (kRun.setFloorMonsters.Count > 0 && Battle.Dead(kCall).IsSupersetOf(kRun.setFloorMonsters))
			{
				kRun.iFloor += 1;
			}
			kRun.setFloorMonsters.Clear();
			int iBefore = (int)Place(kCall.kWorld, kPlayer, kRun.iAttribute)["ranking"];
			int iLapTime = (int)(DateTime.Now - kRun.kStart).TotalSeconds;
			if (kRun.iFloor > kRun.iMaxLvl || (kRun.iFloor == kRun.iMaxLvl && iLapTime < kRun.iLapTime))
			{
				kRun.iMaxLvl = kRun.iFloor;
				kRun.iLapTime = iLapTime;
			}
			kRun.iState = ImmortalRun.End;
			int iRanking = (int)Place(kCall.kWorld, kPlayer, kRun.iAttribute)["ranking"];
			kCall.kAck["stage"] = kRun.Node();
			kCall.kAck["rewards"] = Shop.NewReward();
			kCall.kAck["maxLink"] = kRun.iFloor;
			kCall.kAck["lapTime"] = iLapTime;
			kCall.kAck["ranking"] = iRanking;
			kCall.kAck["change"] = Math.Max(0, iBefore - iRanking);
			kCall.kAck["energy"] = StageHandlers.EnergyNode(kPlayer);
			kCall.kAck["accountExp"] = kPlayer.lExp;
		}

		// A retry of today's ended run, for the category's goods while the VIP grade allows more.
		public static void EFImmortalGameRetry(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicStage = kTables.Find("Table_GameData", "StageInfo", "StageID", kCall.Long("stageIdx").ToString());
			if (dicStage == null || dicStage["DungeonID"] != TempleDungeon)
			{
				kCall.Fail(NotOpen);
				return;
			}
			ImmortalRun kRun = kPlayer.Immortal(int.Parse(dicStage["StageOrder"]));
			List<Dictionary<string, string>> ltGoods = Shop.GoodsOf(kTables, RetryCategory);
			if (kRun.kJoinDate < DateTime.Today || kRun.iState != ImmortalRun.End || kRun.iRetry >= Shop.DailyAllowance(kTables, kPlayer, RetryCategory) || ltGoods.Count == 0)
			{
				kCall.Fail(NoEntries);
				return;
			}
			JsonObject kAsset;
			if (!kPlayer.Change(Shop.Int(ltGoods[0], "Currency"), -Shop.Int(ltGoods[0], "Price_Min"), out kAsset))
			{
				kCall.Fail(NotEnough);
				return;
			}
			kRun.iRetry += 1;
			kRun.iState = ImmortalRun.Retry;
			kCall.kAck["retry"] = kRun.iRetry;
			kCall.kAck["asset"] = kAsset;
		}

		// The run under way of the request's temple and game; null (and the call failed) when none.
		static ImmortalRun Running(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			if (kPlayer.lGameKey == 0 || kCall.Long("gameKey") != kPlayer.lGameKey || kCall.Int("attribute") != kPlayer.iImmortalAttribute)
			{
				kCall.Fail(NotOpen);
				return null;
			}
			return kPlayer.Immortal(kPlayer.iImmortalAttribute);
		}

		// The gids of the monsters the request reports dead ("idx,gid,...").
		static bool OpenToday(Tables kTables, int iAttribute)
		{
			string strToday = ((int)DateTime.Today.DayOfWeek).ToString();
			return kTables.Rows("Table_GameData", "DailyStage").Exists(r => r["Type"] == TempleType && r["Value"] == TempleDungeon && r["Attribute"] == iAttribute.ToString() && r["Available_Day"] == strToday);
		}

		// The player's place on a temple's ranking (0: every temple's), as the ranking lists it.
		static JsonObject Place(World kWorld, Player kPlayer, int iAttribute)
		{
			List<Player> ltRanked = RankingHandlers.Ranked(kWorld, RankingHandlers.ImmortalRanking, iAttribute);
			return new JsonObject { ["idx"] = iAttribute, ["total"] = ltRanked.Count, ["ranking"] = ltRanked.IndexOf(kPlayer) + 1 };
		}
	}
}
