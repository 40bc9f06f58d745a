/*
 * Computes a character's battle points from the BpRef reference tables. CalculateBP first lets
 * GetCharacterStats sum six stats (ATK, DEF, HP, MP, ACC, AVD) from level, equipment, jewels,
 * spirit and costume into one Result, adding jewel points along the way. GetBattlePoints then
 * applies the grade's evolution bonus to those sums, turns them into stat points and adds active
 * and passive skill points. The total is the sum of stat, jewel and both skill points. Checked
 * lookups that fail throw an Exception whose message names the table and key.
 */
using System;
using System.Collections.Generic;

namespace WELVAVEX
{
	public class LDBattlePoint
	{
		/// <summary>
		/// The constructor seeds all six stat keys at zero; later code adds into stats with +=,
		/// which throws KeyNotFoundException on any key not seeded here.
		/// </summary>
		public class Result
		{
			public int totalBp;
			public Dictionary<string,int> stats = new Dictionary<string, int>();
			public Points points = new Points();

			public Result()
			{
				this.stats["ATK"] = 0;
				this.stats["DEF"] = 0;
				this.stats["HP"] = 0;
				this.stats["MP"] = 0;
				this.stats["ACC"] = 0;
				this.stats["AVD"] = 0;
			}
		}

		/// <summary>
		/// skills has two slots, index 0 for active and 1 for passive; GetBattlePoints overwrites
		/// the constructor's placeholder values.
		/// </summary>
		public class Points
		{
			public int stats;
			public int jewel;
			public List<int> skills = new List<int>();

			public Points()
			{
				this.skills.Add(0);
				this.skills.Add(1);
			}
		}

		protected static Character.Equip defaultEquip = new Character.Equip();
		public static LDBattlePoint.Result CalculateBP(Character character,BpRef bpRef)
		{
			LDBattlePoint.Result pData = new LDBattlePoint.Result();
			pData.stats["ATK"] = 0;
			pData.stats["DEF"] = 0;
			pData.stats["HP"] = 0;
			pData.stats["MP"] = 0;
			pData.stats["ACC"] = 0;
			pData.stats["AVD"] = 0;

			// Order matters: GetBattlePoints reads the stat sums built here to apply the evolution
			// bonus and derive stat points.
			GetCharacterStats(pData,character,bpRef);
			GetBattlePoints(pData,character,bpRef);

			pData.totalBp = pData.points.stats
			 + pData.points.jewel
			 + pData.points.skills[0]
			 + pData.points.skills[1];

			return pData;
		}

		protected static void GetCharacterStats(LDBattlePoint.Result pData,Character character,BpRef bpRef)
		{
			//Char_List
			string charGrp = Convert.ToString(character.charGrp);

			if(!bpRef.Char_List.ContainsKey(charGrp))
				throw new Exception($"INVALID_CHAR_GRP[{character.charGrp}]");
			Dictionary<string,int> char_List = bpRef.Char_List[charGrp];

			//Character_Stats
			foreach(KeyValuePair<string,Dictionary<string,Dictionary<string,int>>> kvp in bpRef.Char_Stat)
			{
				// Each Char_Stat key is a stat name, and char_List maps name_C to a row type; for
				// ATK this reads char_List["ATK_C"], then that type's value at the character's
				// level.
				string statKey = $"{kvp.Key}_C";
				if(!char_List.ContainsKey(statKey))
					throw new Exception($"INVALID_CHAR_STAT_NAME[{statKey}]");
				string statType = Convert.ToString(char_List[statKey]);
				Dictionary<string,Dictionary<string,int>> stat = kvp.Value;
				if(!stat.ContainsKey(statType))
					throw new Exception($"INVALID_CHAR_STAT[{statType}]");
				Dictionary<string,int> statGrp = stat[statType];
				string level = Convert.ToString(character.level);
				if(!statGrp.ContainsKey(level))
					throw new Exception($"INVALID_CHAR_STAT_LVL[{level}]");

				pData.stats[kvp.Key] += statGrp[level];
			}

			//Equipment_Parts
			foreach(KeyValuePair<string,BpRef.TBL.Equipment_Parts> kvp in bpRef.Equipment_Parts)
			{
				if(!bpRef.Equipment_Status.ContainsKey(kvp.Key))
					throw new Exception($"INVALID_EQUIPMENT_STATUS[{kvp.Key}]");

				Character.Equip item = null;
				if(character.items.ContainsKey(kvp.Key))
					item = character.items[kvp.Key];
				else
				{
					// With no item for this part, grade 1 is assumed.
					item = defaultEquip;
					item.grade = 1;
				}

				string part = kvp.Value.StatC;
				Dictionary<string,Dictionary<string,BpRef.TBL.Equipment_Status>> partStat = bpRef.Equipment_Status[kvp.Key];
				string partType = Convert.ToString(char_List[$"{part}_C"]);
				Dictionary<string,BpRef.TBL.Equipment_Status> grade = partStat[partType];
				pData.stats[part] += grade[Convert.ToString(item.grade)].Value;	//grade
				pData.stats[part] += grade[Convert.ToString(character.itemAdvance)].Value2;	//itemAdvance
			}

			//jewel
			foreach(KeyValuePair<string,Jewel> kvp in character.jewels)
			{
				string jewelIdx = Convert.ToString(kvp.Value.idx);
				string jewelLevel = Convert.ToString(kvp.Value.level);
				if(!bpRef.Jewel.ContainsKey(jewelIdx))
					throw new Exception($"INVALID_JEWEL_DATA[{jewelIdx}]");
				BpRef.TBL.Jewel jewel = bpRef.Jewel[jewelIdx];
				if(!bpRef.ItemUpgradeValue.ContainsKey(jewel.Upgrade_Index))
					throw new Exception($"INVALID_ITEM_UPGRADE_VALUE[{jewel.Upgrade_Index}]");
				if(!bpRef.ItemUpgradeValue[jewel.Upgrade_Index].ContainsKey(jewelLevel))
					throw new Exception($"INVALID_ITEM_UPGRADE_VALUE[{jewel.Upgrade_Index}-{jewelLevel}]");
				pData.stats[jewel.Main_Status] += (jewel.Main_Value+ bpRef.ItemUpgradeValue[jewel.Upgrade_Index][jewelLevel]);
				// Jewel points scale with superGrade + 1, so superGrade 0 still earns one unit,
				// and the (int) cast truncates any fraction; if BATTLE_POINT_JEWEL were 2.5,
				// superGrade 2 would give 7.
				pData.points.jewel += (int)((kvp.Value.superGrade+1) * bpRef.FixC["BATTLE_POINT_JEWEL"]);
			}

			//spirit
			if(character.spirit.gid > 0)
			{
				// Group and grade pick the spirit row, level picks the upgrade bonus added to
				// Main_Status, and Sub_Status gets the flat Sub_Value.
				string sGroup = Convert.ToString(character.spirit.group);
				string sGrade = Convert.ToString(character.spirit.grade);
				string sLevel = Convert.ToString(character.spirit.level);

				if(!bpRef.Spirit.ContainsKey(sGroup))
					throw new Exception($"INVALID_SPIRIT_DATA[{sGroup}]");
				Dictionary<string,BpRef.TBL.Spirit> gradeList = bpRef.Spirit[sGroup];
				if(!gradeList.ContainsKey(sGrade))
					throw new Exception($"INVALID_SPIRIT_GRADE[{sGroup}-{sGrade}]");
				BpRef.TBL.Spirit spirit = gradeList[sGrade];
				if(!bpRef.ItemUpgradeValue.ContainsKey(spirit.Main_Upgrade_Index))
					throw new Exception($"INVALID_ITEM_UPGRADE_VALUE[{spirit.Main_Upgrade_Index}]");

				Dictionary<string,int> upgradeValue = bpRef.ItemUpgradeValue[spirit.Main_Upgrade_Index];
				if(!upgradeValue.ContainsKey(sLevel))
					throw new Exception($"INVALID_ITEM_UPGRADE_VALUE[{spirit.Main_Upgrade_Index}-{sLevel}]");
				pData.stats[spirit.Main_Status] += (spirit.Main_Value + upgradeValue[sLevel]);
				pData.stats[spirit.Sub_Status] += spirit.Sub_Value;
			}
			//costume
			if(character.costume.id > 0)
			{
				// An expire of 0 is treated as never expiring; otherwise it is compared with
				// getNow, so it must be in UTC milliseconds since the Unix epoch.
				if( character.costume.expire == 0 || getNow() < character.costume.expire)
				{
					string costume = Convert.ToString(character.costume.id);

					if(!bpRef.Custume.ContainsKey(costume))
						throw new Exception($"INVALID_CUSTUME_DATA[{costume}]");
					Dictionary<string,int> status = bpRef.Custume[costume];
					foreach(KeyValuePair<string,int> k in status)
					{
						pData.stats[k.Key] += k.Value;
					}
				}
			}
		}

		protected static void GetBattlePoints(LDBattlePoint.Result pData,Character character,BpRef bpRef)
		{
			//Char_List
			string charGrp = Convert.ToString(character.charGrp);
			if(!bpRef.Char_List.ContainsKey(charGrp))
				throw new Exception($"INVALID_CHAR_GRP[{character.charGrp}]");
			Dictionary<string,int> char_List = bpRef.Char_List[charGrp];

			//Evolution_Grade_Bonus
			string evolType = Convert.ToString(char_List["Evolution_Stat_Bonus_Type"]);
			// Char_List's Evolution_Stat_Bonus_Type picks the bonus table, and the character's
			// grade picks its set of per-stat bonuses.
			Dictionary<string,Dictionary<string,BpRef.TBL.Evolution_Grade_Bonus>> statusGroup = bpRef.Evolution_Grade_Bonus[evolType];
			string grade = Convert.ToString(character.grade);
			Dictionary<string,BpRef.TBL.Evolution_Grade_Bonus> status = statusGroup[grade];
			// Only stats listed in this bonus set are boosted and converted; a seeded stat that is
			// absent here adds nothing to points.stats.
			foreach(KeyValuePair<string,BpRef.TBL.Evolution_Grade_Bonus> k in status)
			{
				//pass no exsit key
				if(!pData.stats.ContainsKey(k.Key))
					continue;

				BpRef.TBL.Evolution_Grade_Bonus statusData = k.Value;
				string fixCKey = "BATTLE_POINT_" + k.Key;
				// Each converted stat needs a FixC weight named BATTLE_POINT_ plus the stat name,
				// such as BATTLE_POINT_ATK.
				if(!bpRef.FixC.ContainsKey(fixCKey))
                {
                    throw new Exception($"INVALID_FIXC[{fixCKey}]");
                }

                double statPoint = bpRef.FixC[fixCKey];
                
                int statTemp = pData.stats[k.Key];

				switch(statusData.Evolution_Bonus_Type)
				{
					// Type 1 adds a flat bonus; if the value is fractional, Convert.ToInt32 rounds
					// it to nearest, with halves going to even.
					case 1:
						statTemp += Convert.ToInt32(statusData.Evolution_Bonus_Value);
						break;
					// Type 2 adds a floored share of the current stat: 200 with bonus value 0.15
					// becomes 200 + 30 = 230.
					case 2:
						statTemp += Convert.ToInt32(Math.Floor(statTemp*statusData.Evolution_Bonus_Value));
						break;
					default:
						throw new Exception($"INVALID_EVOL_BONUS_TYPE[{statusData.Evolution_Bonus_Type}]");
				}

				// The boosted stat is stored back, then weighted and floored into points: 230 with
				// a weight of 2.5 adds 575.
				pData.stats[k.Key] = statTemp;
                pData.points.stats += Convert.ToInt32(Math.Floor(statTemp * statPoint));
			}

			//Char_Skill
			string itemAdvance = Convert.ToString(character.itemAdvance);
			// Char_Skill is keyed by charGrp and then itemAdvance, giving separate active and
			// passive slot limits.
			if(!bpRef.Char_Skill.ContainsKey(charGrp))
				throw new Exception($"INVALID_CHAR_SKILL[{charGrp}]");
			Dictionary<string,Dictionary<string,int>> skillGrade = bpRef.Char_Skill[charGrp];
			if(!skillGrade.ContainsKey(itemAdvance))
				throw new Exception($"INVALID_CHAR_SKILL[{charGrp}-{itemAdvance}]");
			Dictionary<string,int> skillLimit = skillGrade[itemAdvance];
			pData.points.skills[0] = getSkillPoints(character.active,skillLimit["active"],bpRef);
			pData.points.skills[1] = getSkillPoints(character.passive,skillLimit["passive"],bpRef);
		}

		protected static int getSkillPoints(Dictionary<string,Character.Skill> pSkills,int iNum,BpRef bpRef)
		{
			// Every unlearned slot counts as level 1: with a limit of 4 and two skills at levels 3
			// and 5, value is 4 - 2 + 3 + 5 = 10 before scaling by BATTLE_POINT_SKILL; more skills
			// than the limit lower the start below zero.
			int value = iNum - pSkills.Count;

			foreach(KeyValuePair<string,Character.Skill> kvp in pSkills)
			{
				long key = Convert.ToInt64(kvp.Key);
				Character.Skill skill = kvp.Value;
				value += skill.level;
 			}
			return Convert.ToInt32(value * bpRef.FixC["BATTLE_POINT_SKILL"]);
		}

		protected static long getNow()
		{
			// Milliseconds since the Unix epoch in UTC, the unit that costume.expire is compared
			// against.
			DateTime pDate = DateTime.UtcNow;
			DateTime pTime = new DateTime(1970,1,1);
			return Convert.ToInt64((pDate-pTime).TotalMilliseconds);
		}
	}
}
