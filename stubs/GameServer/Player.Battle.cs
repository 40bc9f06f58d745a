// Stands in for the game server: the battle under way (stage, tower, arena, weekly...): its start on a
// stage with the stage's monsters (LinkInfo rows) and their gids, and its end, a clear when every one
// of them died, with three stars less one for each fallen fighter.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		public long StartGame(Tables kTables, long lStage)
		{
			lGameKey = NewGameKey();
			lGameStage = lStage;
			setGameMonsters.Clear();
			foreach (Dictionary<string, string> dicLink in kTables.Rows("Table_GameData", "LinkInfo"))
			{
				if (dicLink["StageID"] == lStage.ToString())
				{
					setGameMonsters.Add(setGameMonsters.Count + 1);
				}
			}
			return lGameKey;
		}

		// The "idx,gid" of each monster of the game's stage.
		public JsonArray GameMonsterNode(Tables kTables)
		{
			JsonArray ltMonsters = new JsonArray();
			int iGid = 0;
			foreach (Dictionary<string, string> dicLink in kTables.Rows("Table_GameData", "LinkInfo"))
			{
				if (dicLink["StageID"] == lGameStage.ToString())
				{
					ltMonsters.Add(dicLink["Index"] + "," + ++iGid);
				}
			}
			return ltMonsters;
		}

		// False when the request's key is not the game under way; else ends it with its stars (0 when
		// not cleared).
		public bool EndGame(Call kCall, out int iStars)
		{
			iStars = 0;
			if (lGameKey == 0 || kCall.Long("gameKey") != lGameKey)
			{
				return false;
			}
			lGameKey = 0;
			HashSet<int> setDead = Battle.Dead(kCall);
			int iFallen = 0;
			if (kCall.kReq["slots"] is JsonArray ltSlots)
			{
				foreach (JsonNode kSlot in ltSlots)
				{
					iFallen += (int)kSlot["hp"] <= 0 ? 1 : 0;
				}
			}
			if (kCall.Int("endType") == 0 && setDead.IsSupersetOf(setGameMonsters))
			{
				iStars = Math.Max(1, 3 - iFallen);
			}
			return true;
		}
	}

	public static class Battle
	{
		// The gids of the monsters a battle's end request reports dead ("death": "link,gid" pairs).
		public static HashSet<int> Dead(Call kCall)
		{
			HashSet<int> setDead = new HashSet<int>();
			if (kCall.kReq["death"] is JsonArray ltDeaths)
			{
				foreach (JsonNode kDeath in ltDeaths)
				{
					setDead.Add(int.Parse(kDeath.ToString().Split(',')[1]));
				}
			}
			return setDead;
		}

		// Ends the game the request names (see Player.EndGame) and finds its stage row; false, and the
		// call failed as no longer open, when the request's key is not the game under way.
		public static bool Ended(Call kCall, out int iStars, out Dictionary<string, string> dicStage)
		{
			dicStage = null;
			if (!kCall.kPlayer.EndGame(kCall, out iStars))
			{
				kCall.Fail("Not_Available_Anymore");
				return false;
			}
			dicStage = kCall.kWorld.kTables.Find("Table_GameData", "StageInfo", "StageID", kCall.kPlayer.lGameStage.ToString());
			return true;
		}

		// A start on a stage for its energy: the team sent, the game's key, monsters and draws in the
		// ack; false (and the call failed) when the energy is short.
		public static bool Start(Call kCall, Dictionary<string, string> dicStage)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kAsset;
			if (!kPlayer.Change(Currency.Energy, -int.Parse(dicStage["EnergySpend"]), out kAsset))
			{
				kCall.Fail("Not_Enough_Capital");
				return false;
			}
			kPlayer.ltTeam = StageHandlers.TeamOf(kCall);
			kCall.kAck["gameKey"] = kPlayer.StartGame(kCall.kWorld.kTables, long.Parse(dicStage["StageID"]));
			kCall.kAck["accountExp"] = 0;
			kCall.kAck["_monsters"] = kPlayer.GameMonsterNode(kCall.kWorld.kTables);
			kCall.kAck["buffs"] = new JsonObject();
			kCall.kAck["energy"] = StageHandlers.EnergyNode(kPlayer);
			kCall.kAck["random"] = StageHandlers.RandomNode();
			return true;
		}

		// An end's result: a clear gives the stage's rewards and exp.
		public static void End(Call kCall, Dictionary<string, string> dicStage, int iStars)
		{
			JsonObject kReward = Shop.NewReward();
			kCall.kAck["characters"] = iStars > 0 ? StageHandlers.GiveClear(kCall, dicStage, kReward) : new JsonArray();
			kCall.kAck["success"] = iStars > 0 ? 1 : 0;
			kCall.kAck["stars"] = iStars;
			kCall.kAck["accountExp"] = kCall.kPlayer.lExp;
			kCall.kAck["energy"] = StageHandlers.EnergyNode(kCall.kPlayer);
			kCall.kAck["rewards"] = kReward;
			kCall.kAck["first"] = Shop.NewReward();
		}
	}
}
