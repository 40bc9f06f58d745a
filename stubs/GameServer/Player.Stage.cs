// Stands in for the game server: a player's adventure progress (the stars of each cleared stage, by
// dungeon), the team last sent into a battle and the battle under way.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		// Stars of the cleared stages of each dungeon, in stage order.
		public Dictionary<long, List<int>> dicStageStars = new Dictionary<long, List<int>>();
		// Character groups of the team last sent with a game start; empty until then.
		public List<int> ltTeam = new List<int>();
		// The battle under way: its key, stage and the monster gids sent with its start.
		public long lGameKey;
		public long lGameStage;
		public HashSet<int> setGameMonsters = new HashSet<int>();
		long lLastGameKey;

		public long NewGameKey()
		{
			return lUid * 1000000 + ++lLastGameKey;
		}

		public int StageStars(long lDungeonID, int iStageOrder)
		{
			List<int> ltStars;
			return dicStageStars.TryGetValue(lDungeonID, out ltStars) && iStageOrder >= 1 && iStageOrder <= ltStars.Count ? ltStars[iStageOrder - 1] : 0;
		}

		public int ClearedStages(long lDungeonID)
		{
			List<int> ltStars;
			return dicStageStars.TryGetValue(lDungeonID, out ltStars) ? ltStars.Count : 0;
		}

		// Keeps the better of the old and new stars; a first clear adds the stage.
		public void SetStageStars(long lDungeonID, int iStageOrder, int iStars)
		{
			List<int> ltStars;
			if (!dicStageStars.TryGetValue(lDungeonID, out ltStars))
			{
				ltStars = new List<int>();
				dicStageStars[lDungeonID] = ltStars;
			}
			if (iStageOrder <= ltStars.Count)
			{
				ltStars[iStageOrder - 1] = System.Math.Max(ltStars[iStageOrder - 1], iStars);
			}
			else if (iStageOrder == ltStars.Count + 1)
			{
				ltStars.Add(iStars);
			}
		}

		// The Account dungeons: each dungeon's cleared stages' stars, in stage order.
		public JsonArray DungeonsNode()
		{
			JsonArray ltDungeons = new JsonArray();
			foreach (KeyValuePair<long, List<int>> kv in dicStageStars)
			{
				JsonArray ltStages = new JsonArray();
				foreach (int iStars in kv.Value)
				{
					ltStages.Add(new JsonObject { ["stars"] = iStars });
				}
				ltDungeons.Add(new JsonObject { ["dgIdx"] = kv.Key, ["stages"] = ltStages });
			}
			return ltDungeons;
		}

		// Every skill of the characters' Char_Skill rows at its Start_Level: the level a battle fights with
		// until the skill is raised (auras, SkillType 2, under passive).
		public void StartSkills(Tables kTables)
		{
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_Character", "Char_Skill"))
			{
				JsonObject kCharacter;
				if (dicCharacters.TryGetValue(int.Parse(dicRow["GroupIndex"]), out kCharacter))
				{
					JsonObject dicSkills = (JsonObject)kCharacter[dicRow["SkillType"] == "2" ? "passive" : "active"];
					if (dicSkills[dicRow["skill_index"]] == null)
					{
						dicSkills[dicRow["skill_index"]] = new JsonObject { ["level"] = int.Parse(dicRow["Start_Level"]) };
					}
				}
			}
		}

		// The Account team: the last team sent, else every owned character.
		public JsonObject TeamNode()
		{
			List<int> ltCharGrps = new List<int>(ltTeam);
			if (ltCharGrps.Count == 0)
			{
				foreach (int iCharGrp in dicCharacters.Keys)
				{
					if (OwnedCharacter(iCharGrp) != null)
					{
						ltCharGrps.Add(iCharGrp);
					}
				}
			}
			JsonArray ltSlots = new JsonArray();
			foreach (int iCharGrp in ltCharGrps)
			{
				JsonObject kCharacter = OwnedCharacter(iCharGrp);
				if (kCharacter == null)
				{
					continue;
				}
				ltSlots.Add(new JsonObject
				{
					["charGrp"] = kCharacter["charGrp"].DeepClone(),
					["level"] = kCharacter["level"].DeepClone(),
					["grade"] = kCharacter["grade"].DeepClone(),
					["itemAdvance"] = kCharacter["itemAdvance"].DeepClone(),
					["costume"] = kCharacter["costume"].DeepClone(),
					["isWildCard"] = 0,
				});
			}
			return new JsonObject { ["slots"] = ltSlots };
		}
	}
}
