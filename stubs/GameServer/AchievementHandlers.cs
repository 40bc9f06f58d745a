// Stands in for the game server: achievements. Each AchievementType row is worked on one
// Achievement level at a time; taking a level's reward moves it to the next level.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class AchievementHandlers
	{
		// AchievementType Type: 3300 is the account level reached, 1400 counts the action named in
		// Type_Condition1 (Player.Progress*), but for Collection: the characters owned (the starting ones
		// too) of the Char_List category in Type_Condition2.
		const int LevelType = 3300;
		const int CountType = 1400;
		const string Collection = "Collection";

		// Lines "idx,level,value".
		public static void EFAchieveList(Call kCall)
		{
			kCall.kAck["_list"] = Lines(kCall);
		}

		// idx 0 takes every reached level; another idx only that achievement's.
		public static void EFAchieveReward(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			JsonObject kReward = Shop.NewReward();
			int iTaken = 0;
			foreach (Dictionary<string, string> dicType in kTables.Rows("Table_SubSystems", "AchievementType"))
			{
				int iID = int.Parse(dicType["ID"]);
				if (kCall.Int("idx") != 0 && kCall.Int("idx") != iID)
				{
					continue;
				}
				Dictionary<string, string> dicLevel = LevelRow(kTables, iID, Level(kPlayer, iID));
				if (dicLevel != null && Value(kTables, kPlayer, dicType) >= long.Parse(dicLevel["Value"]))
				{
					kPlayer.GiveRewardRows(kCall.kWorld, int.Parse(dicLevel["RewardID"]), kReward);
					kPlayer.dicAchievementLevels[iID] = Level(kPlayer, iID) + 1;
					++iTaken;
				}
			}
			if (iTaken == 0)
			{
				kCall.Fail("Not_Available_Anymore");
				return;
			}
			kCall.kAck["_list"] = Lines(kCall);
			kCall.kAck["rewards"] = kReward;
		}

		static JsonArray Lines(Call kCall)
		{
			JsonArray ltLines = new JsonArray();
			foreach (Dictionary<string, string> dicType in kCall.kWorld.kTables.Rows("Table_SubSystems", "AchievementType"))
			{
				int iID = int.Parse(dicType["ID"]);
				ltLines.Add(iID + "," + Level(kCall.kPlayer, iID) + "," + Value(kCall.kWorld.kTables, kCall.kPlayer, dicType));
			}
			return ltLines;
		}

		static int Level(Player kPlayer, int iID)
		{
			int iLevel;
			return kPlayer.dicAchievementLevels.TryGetValue(iID, out iLevel) ? iLevel : 1;
		}

		// Null past the last level.
		static Dictionary<string, string> LevelRow(Tables kTables, int iID, int iLevel)
		{
			return kTables.Rows("Table_SubSystems", "Achievement").Find(dicRow => dicRow["MstID"] == iID.ToString() && dicRow["Level"] == iLevel.ToString());
		}

		static long Value(Tables kTables, Player kPlayer, Dictionary<string, string> dicType)
		{
			long lValue = 0;
			if (int.Parse(dicType["Type"]) == LevelType)
			{
				lValue = kPlayer.iLevel;
			}
			else if (dicType["Type_Condition1"] == Collection)
			{
				lValue = kPlayer.dicCharacters.Keys.Count(iCharGrp => kPlayer.OwnedCharacter(iCharGrp) != null
					&& kTables.Find("Table_Character", "Char_List", "Evolution_Group_Index", iCharGrp.ToString())["CharacterCategory"] == dicType["Type_Condition2"]);
			}
			else if (int.Parse(dicType["Type"]) == CountType)
			{
				kPlayer.dicTotalProgress.TryGetValue(dicType["Type_Condition1"], out lValue);
			}
			return lValue;
		}
	}
}
