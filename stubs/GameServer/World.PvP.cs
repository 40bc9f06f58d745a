// Stands in for the game server: a character's battle points (its part of a team's power), from the
// battle-power reference the CDN serves (Data/CDN/<type>/Server/bpRef.<DataVersion>.json): its stats
// by level, equipment, jewels, spirit and costume, raised by its grade's bonus and weighed by the
// reference's FixC factors, plus its jewel and skill points. A value the reference lacks counts 0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class World
	{
		JsonObject kBpRef;

		public JsonObject BpRef()
		{
			if (kBpRef == null)
			{
				string strName = "bpRef." + LoginHandlers.DataVersion + ".json";
				foreach (string strFile in Directory.GetFiles(Path.Combine(kSettings.strRoot, "Data", "CDN"), strName, SearchOption.AllDirectories))
				{
					kBpRef = JsonNode.Parse(File.ReadAllText(strFile)).AsObject();
				}
				kBpRef = kBpRef ?? new JsonObject();
			}
			return kBpRef;
		}

		public int BattlePoints(JsonObject kCharacter)
		{
			JsonObject kRef = BpRef();
			string strGrp = Str(kCharacter["charGrp"]);
			JsonNode kList = kRef["Char_List"]?[strGrp];
			Dictionary<string, int> dicStats = new Dictionary<string, int> { ["ATK"] = 0, ["DEF"] = 0, ["HP"] = 0, ["MP"] = 0, ["ACC"] = 0, ["AVD"] = 0 };
			foreach (KeyValuePair<string, JsonNode> kv in Obj(kRef["Char_Stat"]))
			{
				Add(dicStats, kv.Key, Num(kv.Value?[Str(kList?[kv.Key + "_C"])]?[Str(kCharacter["level"])]));
			}
			foreach (KeyValuePair<string, JsonNode> kv in Obj(kRef["Equipment_Parts"]))
			{
				string strPart = Str(kv.Value?["StatC"]);
				JsonNode kGrades = kRef["Equipment_Status"]?[kv.Key]?[Str(kList?[strPart + "_C"])];
				Add(dicStats, strPart, Num(kGrades?[Str(kCharacter["items"]?[kv.Key]?["grade"] ?? (JsonNode)1)]?["Value"]));
				Add(dicStats, strPart, Num(kGrades?[Str(kCharacter["itemAdvance"])]?["Value2"]));
			}
			int iJewelPoints = 0;
			foreach (KeyValuePair<string, JsonNode> kv in Obj(kCharacter["jewels"]))
			{
				JsonNode kJewel = kRef["Jewel"]?[Str(kv.Value["idx"])];
				Add(dicStats, Str(kJewel?["Main_Status"]), Num(kJewel?["Main_Value"]) + Num(kRef["ItemUpgradeValue"]?[Str(kJewel?["Upgrade_Index"])]?[Str(kv.Value["level"])]));
				iJewelPoints += (int)((Num(kv.Value["superGrade"]) + 1) * Num(kRef["FixC"]?["BATTLE_POINT_JEWEL"]));
			}
			JsonNode kSpirit = kCharacter["spirit"];
			if (Num(kSpirit?["gid"]) > 0)
			{
				JsonNode kGrade = kRef["Spirit"]?[Str(kSpirit["group"])]?[Str(kSpirit["grade"])];
				Add(dicStats, Str(kGrade?["Main_Status"]), Num(kGrade?["Main_Value"]) + Num(kRef["ItemUpgradeValue"]?[Str(kGrade?["Main_Upgrade_Index"])]?[Str(kSpirit["level"])]));
				Add(dicStats, Str(kGrade?["Sub_Status"]), Num(kGrade?["Sub_Value"]));
			}
			JsonNode kCostume = kCharacter["costume"];
			if (Num(kCostume?["id"]) > 0 && (Num(kCostume["expire"]) == 0 || DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() < Num(kCostume["expire"])))
			{
				foreach (KeyValuePair<string, JsonNode> kv in Obj(kRef["Custume"]?[Str(kCostume["id"])]))
				{
					Add(dicStats, kv.Key, Num(kv.Value));
				}
			}
			// Only the stats the grade's bonus names count, each after its bonus (1 flat, 2 a ratio).
			int iStatPoints = 0;
			foreach (KeyValuePair<string, JsonNode> kv in Obj(kRef["Evolution_Grade_Bonus"]?[Str(kList?["Evolution_Stat_Bonus_Type"])]?[Str(kCharacter["grade"])]))
			{
				if (!dicStats.ContainsKey(kv.Key))
				{
					continue;
				}
				int iStat = dicStats[kv.Key];
				double fBonus = Num(kv.Value?["Evolution_Bonus_Value"]);
				iStat += Num(kv.Value?["Evolution_Bonus_Type"]) == 1 ? Convert.ToInt32(fBonus) : Convert.ToInt32(Math.Floor(iStat * fBonus));
				iStatPoints += Convert.ToInt32(Math.Floor(iStat * Num(kRef["FixC"]?["BATTLE_POINT_" + kv.Key])));
			}
			JsonNode kLimits = kRef["Char_Skill"]?[strGrp]?[Str(kCharacter["itemAdvance"])];
			return iStatPoints + iJewelPoints + SkillPoints(kRef, kCharacter["active"], kLimits?["active"]) + SkillPoints(kRef, kCharacter["passive"], kLimits?["passive"]);
		}

		// (the slots - the skills held + their levels) at the skill factor.
		static int SkillPoints(JsonObject kRef, JsonNode kSkills, JsonNode kLimit)
		{
			double fValue = Num(kLimit);
			foreach (KeyValuePair<string, JsonNode> kv in Obj(kSkills))
			{
				fValue += Num(kv.Value?["level"]) - 1;
			}
			return Convert.ToInt32(fValue * Num(kRef["FixC"]?["BATTLE_POINT_SKILL"]));
		}

		static JsonObject Obj(JsonNode kNode)
		{
			return kNode as JsonObject ?? new JsonObject();
		}

		static string Str(JsonNode kNode)
		{
			return kNode == null ? "" : kNode.ToString();
		}

		static double Num(JsonNode kNode)
		{
			double fValue;
			return kNode != null && double.TryParse(kNode.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fValue) ? fValue : 0;
		}

		static void Add(Dictionary<string, int> dicStats, string strStat, double fValue)
		{
			if (strStat.Length > 0)
			{
				dicStats[strStat] = (dicStats.TryGetValue(strStat, out int iStat) ? iStat : 0) + (int)fValue;
			}
		}
	}
}
