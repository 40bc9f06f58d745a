/*
 * Builds display text for skills, auras, achievements and goods by pairing a template string with
 * a positional string array and passing both to LDStringParser.Format, whose placeholders such as
 * %s{o:2}% carry the slot index they read. Each Get...DataArray method fixes the slot layout its
 * templates rely on. Absent data is padded with empty strings so later slots keep their index.
 * ParseBuff supplies two slots per buff, value then duration, to the skill and aura arrays. The
 * Parse...Description methods build the array first, append the base description plus optional
 * header and warning text, and then format.
 */
using System.Collections.Generic;
using UnityEngine;
using TextInterpretor;

public class LDStringWrapper
{
	// Skill description parse
	public static string ParseSkillDescription(LDSkillProperty skillData, LDPawnStatInfo statInfo, bool bDetailInfo = true)
	{
		// Assembles the full skill tooltip from three parts: an optional header with cooltime and
		// cost, the skill description, and a warning note when any linked buff has BuffIFF 1. The
		// whole string is formatted last, with the same array, so the header placeholders get
		// filled.
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		// Slot 1 holds the rounded cooltime and slot 2 the cost, which the header reads through
		// {o:1} and {o:2}.
		string[] parseDataArray = GetSkillParseDataArray(skillData, statInfo);

		if (bDetailInfo)
		{
			// Each label is opened with a colour tag and closed with [-] before its value, so only
			// the label text is tinted.
			sb.Append("[A566FF]");
			sb.Append(TableManager.ParseUICode("Skill_Description_Added_02"));
			sb.Append(": [-]%s{o:1}%");
			sb.Append(TableManager.ParseUICode("VIP_UI_10"));
			sb.Append("    ");
			sb.Append("[2478FF]");
			if (float.Parse(parseDataArray[2]) >= 0)
				sb.Append(TableManager.ParseUICode("Skill_Description_Added_03"));
			else
				sb.Append(TableManager.ParseUICode("Skill_Description_Added_11"));
			sb.Append(": [-]%s{o:2}%%n%");
		}

		// The description comes back already formatted against parseDataArray, and the final
		// Format call then runs over it again with the same array.
		sb.Append(ParseSkillSimpleDescription(parseDataArray, skillData, statInfo));

		// bEffectValue turns true when any buff has BuffIFF 1, whether it is listed in a BUFFID
		// instance effect or in the skill's own BuffID list. One match is enough, but both loops
		// still visit every entry.
		bool bEffectValue = false;
		if (skillData.Skills_InstanceEffect != 0)
		{
			RowDataContainer.Skills_InstanceEffect.DataSegment ie = TableManager.GetInstanceEffectByID(skillData.Skills_InstanceEffect);
			if (ie != null && ie.EffectType == "BUFFID")
			{
				for (int i = 0; i < ie.EffectValue.Length; i++)
				{
					// Empty and "0" entries mark an unused buff slot and are skipped before
					// long.Parse, which would throw on an empty string.
					if (string.IsNullOrEmpty(ie.EffectValue[i]) || ie.EffectValue[i] == "0")
						continue;
					LDBuffProperty value = new LDBuffProperty(long.Parse(ie.EffectValue[i]), skillData.Level);
					if (value.BuffIFF == 1)
						bEffectValue = true;
				}
			}
		}
		if (skillData.BuffID.Count >= 0)
		{
			for (int i = 0; i < skillData.BuffID.Count; i++)
			{
				LDBuffProperty value = new LDBuffProperty(skillData.BuffID[i], skillData.Level);
				if (value.BuffIFF == 1)
					bEffectValue = true;
			}
		}
		if (bEffectValue)
		{
			// The warning note is drawn smaller inside a colour tag. Its UI text is formatted with
			// the skill level as its only value.
			sb.Append("%n%%n%[FF0000][scale]0.8f");
			sb.Append(TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Skill_Description_Added_01"), skillData.Level.ToString()));
			sb.Append("[/scale][-]");
		}

		string results = TextInterpretor.LDStringParser.Format(sb.ToString(), parseDataArray);

		return results;
	}

	/// <summary>
	/// DescType 0 gives the description followed by %n%, 1 gives the description alone, and 2 or
	/// any other value gives an empty template. A null ValueArray makes the method build the skill
	/// array itself, so callers that already hold one can skip that lookup.
	/// </summary>
	public static string ParseSkillSimpleDescription(string[] ValueArray, LDSkillProperty skillData, LDPawnStatInfo statInfo, int DescType = 0)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		if (ValueArray == null)
			ValueArray = GetSkillParseDataArray(skillData, statInfo);

		if (DescType == 0 || DescType == 1)
		{
			sb.Append(skillData.Description);
		}
		if (DescType == 0 || DescType == 2)
		{
			if (DescType == 0)
				sb.Append("%n%");
		}

		return TextInterpretor.LDStringParser.Format(sb.ToString(), ValueArray);
	}

	// Skill Action Descriotion parse
	public static string ParseSkillActionDescription(LDSkillProperty skillData, LDPawnStatInfo statInfo, bool bDetailInfo = true)
	{
		// Follows the same steps as ParseSkillDescription but uses the action description. That
		// text is appended unformatted, so one Format call at the end fills its placeholders
		// together with the header's.
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		string[] parseDataArray = GetSkillParseDataArray(skillData, statInfo);

		if (bDetailInfo)
		{
			sb.Append("[A566FF]");
			sb.Append(TableManager.ParseUICode("Skill_Description_Added_02"));
			sb.Append(": [-]%s{o:1}%");
			sb.Append(TableManager.ParseUICode("VIP_UI_10"));
			sb.Append("    ");
			sb.Append("[2478FF]");
			if (float.Parse(parseDataArray[2]) >= 0)
				sb.Append(TableManager.ParseUICode("Skill_Description_Added_03"));
			else
				sb.Append(TableManager.ParseUICode("Skill_Description_Added_11"));
			sb.Append(": [-]%s{o:2}%%n%");
		}

		sb.Append(skillData.ActionDescription);

		bool bEffectValue = false;
		if (skillData.Skills_InstanceEffect != 0)
		{
			RowDataContainer.Skills_InstanceEffect.DataSegment ie = TableManager.GetInstanceEffectByID(skillData.Skills_InstanceEffect);
			if (ie != null && ie.EffectType == "BUFFID")
			{
				for (int i = 0; i < ie.EffectValue.Length; i++)
				{
					if (string.IsNullOrEmpty(ie.EffectValue[i]) || ie.EffectValue[i] == "0")
						continue;
					LDBuffProperty value = new LDBuffProperty(long.Parse(ie.EffectValue[i]), skillData.Level);
					if (value.BuffIFF == 1)
						bEffectValue = true;
				}
			}
		}
		if (skillData.BuffID.Count >= 0)
		{
			for (int i = 0; i < skillData.BuffID.Count; i++)
			{
				LDBuffProperty value = new LDBuffProperty(skillData.BuffID[i], skillData.Level);
				if (value.BuffIFF == 1)
					bEffectValue = true;
			}
		}
		if (bEffectValue)
		{
			sb.Append("%n%%n%[FF0000][scale]0.8f");
			sb.Append(TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Skill_Description_Added_01"), skillData.Level.ToString()));
			sb.Append("[/scale][-]");
		}

		return TextInterpretor.LDStringParser.Format(sb.ToString(), parseDataArray);
	}

	/// <summary>
	/// Returns 13 slots in a fixed order: 0 level, 1 cooltime, 2 cost, 3 damage, 4 heal, and 5-6
	/// and 7-8 for value and duration of the first two instance-effect buffs. Slots 9-10 and 11-12
	/// hold the same for the first two BuffID buffs. Every branch pads missing parts with empty
	/// strings, so a template can address any slot.
	/// </summary>
	public static string[] GetSkillParseDataArray(LDSkillProperty skillData, LDPawnStatInfo statInfo)
	{
		List<string> parseDataArray = new List<string>();
		parseDataArray.Add(skillData.Level.ToString());
		parseDataArray.Add(Mathf.RoundToInt(skillData.Cooltime).ToString());
		// Cost is shown as a magnitude: a Cost_Value of -29.6 rounds to -30 and is stored as "30".
		parseDataArray.Add(Mathf.Abs(Mathf.RoundToInt(skillData.Cost_Value)).ToString());
		switch (skillData.Skill_Type)
		{
			case "SKILL_DAMAGE":
			case "SKILL_DAMAGE_HP_RAT":
			case "SKILL_DAMAGE_PLURAL_DIVISION":
			{
				// Flat damage is basic attack damage plus Skill_MainValue, truncated to long: 1000
				// and "250" give "1,250". A total of 0 formats as an empty string under "###,###".
				parseDataArray.Add(((long)(statInfo.GetBasicAttackDamage() + float.Parse(skillData.Skill_MainValue))).ToString("###,###"));
				parseDataArray.Add(string.Empty);
			} break;
			case "SKILL_DAMAGE_PLURAL":
			case "SKILL_DAMAGE_REDUCED":
			case "SKILL_DAMAGE_CHAIN":
			{
				// Only the product of basic attack damage and Type_Value[0] is truncated, and
				// Skill_MainValue is then added as a float: 1000, "1.5" and "30" give "1,530".
				parseDataArray.Add(((long)(statInfo.GetBasicAttackDamage() * float.Parse(skillData.Type_Value[0])) + float.Parse(skillData.Skill_MainValue)).ToString("###,###"));
				parseDataArray.Add(string.Empty);
			} break;
			case "SKILL_HEAL":
			{
				parseDataArray.Add(string.Empty);
				// Heal fills slot 4 and leaves slot 3 empty. It is Skill_MainValue plus the
				// HEAL_ADD stat times Type_Value[0], so "100", 50 and "2" give "200".
				parseDataArray.Add(((long)(float.Parse(skillData.Skill_MainValue) + statInfo.GetData(TypeConverter.TYPE.HEAL_ADD) * float.Parse(skillData.Type_Value[0]))).ToString("###,###"));
			} break;
			default:
			{
				parseDataArray.Add(string.Empty);
				parseDataArray.Add(string.Empty);
			} break;
		}


		// Slots 5 to 8 come from the instance effect only when its row exists and its type is
		// BUFFID. Every other case pads all four slots.
		RowDataContainer.Skills_InstanceEffect.DataSegment instanceData = null;
		if (skillData.Skills_InstanceEffect != 0)
			instanceData = TableManager.GetInstanceEffectByID(skillData.Skills_InstanceEffect);

		if (instanceData != null)
		{
			if (instanceData.EffectType == "BUFFID")
			{
				// Each EffectValue entry is checked for length, emptiness and "0" before parsing,
				// so a short array or a blank cell yields two empty slots instead of an exception.
				if (instanceData.EffectValue.Length > 0 && !string.IsNullOrEmpty(instanceData.EffectValue[0]) && instanceData.EffectValue[0] != "0")
					parseDataArray.AddRange(ParseBuff(long.Parse(instanceData.EffectValue[0]), skillData.Level, statInfo));
				else
				{
					parseDataArray.Add(string.Empty);
					parseDataArray.Add(string.Empty);
				}
				if (instanceData.EffectValue.Length > 1 && !string.IsNullOrEmpty(instanceData.EffectValue[1]) && instanceData.EffectValue[1] != "0")
					parseDataArray.AddRange(ParseBuff(long.Parse(instanceData.EffectValue[1]), skillData.Level, statInfo));
				else
				{
					parseDataArray.Add(string.Empty);
					parseDataArray.Add(string.Empty);
				}
			}
			else
			{
				parseDataArray.Add(string.Empty);
				parseDataArray.Add(string.Empty);
				parseDataArray.Add(string.Empty);
				parseDataArray.Add(string.Empty);
			}
		}
		else
		{
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
		}

		// Only the first two BuffID entries get slots, and further buffs in the list are not
		// shown.
		if (skillData.BuffID.Count > 0)
		{
			if (skillData.BuffID.Count > 0)
				parseDataArray.AddRange(ParseBuff(skillData.BuffID[0], skillData.Level, statInfo));
			else
			{
				parseDataArray.Add(string.Empty);
				parseDataArray.Add(string.Empty);
			}

			if (skillData.BuffID.Count > 1)
				parseDataArray.AddRange(ParseBuff(skillData.BuffID[1], skillData.Level, statInfo));
			else
			{
				parseDataArray.Add(string.Empty);
				parseDataArray.Add(string.Empty);
			}
		}
		else
		{
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
		}

		return parseDataArray.ToArray();
	}

	// Aura description parse
	public static string ParseAuraDescription(LDAuraSkillProperty auraData, int Level, LDPawnStatInfo statInfo,
		string targetParseColor = null, string valueParseColor = null)
	{
		// Builds the aura tooltip from the formatted description plus a warning note when the
		// relevant buff has BuffIFF 1. The three type checks exclude each other, so at most one
		// note is appended. Unlike the skill version, the note text is not formatted with a level.
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		string[] parseDataArray = GetAuraParseDataArray(auraData, Level, statInfo, targetParseColor, valueParseColor);

		sb.Append(ParseAuraSimpleDescription(parseDataArray, auraData, Level, statInfo, targetParseColor, valueParseColor));

		if (auraData.Type == "AURA_BUFF" && auraData.Value.Count > 0)
		{
			bool bBuffIFF = false;
			for (int i = 0; i < auraData.Value.Count; i++)
			{
				// For AURA_BUFF every Value entry is parsed as a buff ID, so all entries must be
				// numeric.
				LDBuffProperty value = new LDBuffProperty(long.Parse(auraData.Value[i]), Level);
				if (value.BuffIFF == 1)
					bBuffIFF = true;
			}
			if (bBuffIFF)
			{
				sb.Append("%n%%n%[FF0000][scale]0.8f");
				sb.Append(TableManager.ParseUICode("Skill_Description_Added_01"));
				sb.Append("[/scale][-]");
			}
		}
		if (auraData.Type == "SKILL_IE_CHANGE" || auraData.Type == "SKILL_VALUE_CHANGE")
		{
			// For SKILL_IE_CHANGE, Value[1] is an instance-effect ID, and only the first buff of
			// that effect is checked.
			if (auraData.Value.Count > 0 && auraData.Type == "SKILL_IE_CHANGE" && auraData.Value.Count > 1)
			{
				RowDataContainer.Skills_InstanceEffect.DataSegment ie = TableManager.GetInstanceEffectByID(long.Parse(auraData.Value[1]));
				if (ie != null && ie.EffectType == "BUFFID" && !string.IsNullOrEmpty(ie.EffectValue[0]) && ie.EffectValue[0] != "0")
				{
					LDBuffProperty value = new LDBuffProperty(long.Parse(ie.EffectValue[0]), Level);
					if (value.BuffIFF == 1)
					{
						sb.Append("%n%%n%[FF0000][scale]0.8f");
						sb.Append(TableManager.ParseUICode("Skill_Description_Added_01"));
						sb.Append("[/scale][-]");
					}
				}
			}
		}
		if (auraData.Type == "SKILL_BUFF_ADD" && auraData.Value.Count > 1)
		{
			LDBuffProperty value = new LDBuffProperty(long.Parse(auraData.Value[1]), Level);
			if (value.BuffIFF == 1)
			{
				sb.Append("%n%%n%[FF0000][scale]0.8f");
				sb.Append(TableManager.ParseUICode("Skill_Description_Added_01"));
				sb.Append("[/scale][-]");
			}
		}

		return TextInterpretor.LDStringParser.Format(sb.ToString(), parseDataArray);
	}

	/// <summary>
	/// Formats only the aura's Description. A null ValueArray makes it build the aura array with
	/// the same level and colours.
	/// </summary>
	public static string ParseAuraSimpleDescription(string[] ValueArray, LDAuraSkillProperty auraData, int Level, LDPawnStatInfo statInfo,
						string targetParseColor = null, string valueParseColor = null)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		if (ValueArray == null)
			ValueArray = GetAuraParseDataArray(auraData, Level, statInfo, targetParseColor, valueParseColor);
		
		sb.Append(auraData.Description);
		
		return TextInterpretor.LDStringParser.Format(sb.ToString(), ValueArray);
	}

	/// <summary>
	/// Slot 0 is the aura row's own Level, while the Level argument drives the buff lookups. Slots
	/// 1-4 hold two Value buffs for AURA_BUFF and 5-8 two Aura_Buff buffs. Slot 9 is raw Value[0]
	/// for AURA_DAMAGE_DIVIDE, 10 is raw Value[1] for SKILL_DURATION_ADD, and 11-12 are
	/// AURA_DAMAGE_REPLACE percentages. valueParseColor wraps each buff value and duration.
	/// </summary>
	public static string[] GetAuraParseDataArray(LDAuraSkillProperty auraData, int Level, LDPawnStatInfo statInfo,
		string targetParseColor = null, string valueParseColor = null)
	{
		List<string> parseDataArray = new List<string>();

		parseDataArray.Add(auraData.Level.ToString());

		if (auraData.Type == "AURA_BUFF" && auraData.Value.Count > 0)
		{
			if (auraData.Value.Count > 0)
				parseDataArray.AddRange(ParseBuff(long.Parse(auraData.Value[0]), Level, statInfo, valueParseColor));
			else
			{
				parseDataArray.Add(string.Empty);
				parseDataArray.Add(string.Empty);
			}

			if (auraData.Value.Count > 1)
				parseDataArray.AddRange(ParseBuff(long.Parse(auraData.Value[1]), Level, statInfo, valueParseColor));
			else
			{
				parseDataArray.Add(string.Empty);
				parseDataArray.Add(string.Empty);
			}
		}
		else
		{
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
		}

		if (auraData.Aura_Buff.Count > 0)
		{
			if (auraData.Aura_Buff.Count > 0)
				parseDataArray.AddRange(ParseBuff(auraData.Aura_Buff[0], Level, statInfo, valueParseColor));
			else
			{
				parseDataArray.Add(string.Empty);
				parseDataArray.Add(string.Empty);
			}

			if (auraData.Aura_Buff.Count > 1)
				parseDataArray.AddRange(ParseBuff(auraData.Aura_Buff[1], Level, statInfo, valueParseColor));
			else
			{
				parseDataArray.Add(string.Empty);
				parseDataArray.Add(string.Empty);
			}
		}
		else
		{
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
		}

		if (auraData.Type == "AURA_DAMAGE_DIVIDE" && auraData.Value.Count > 0)
			parseDataArray.Add(auraData.Value[0]);
		else
			parseDataArray.Add(string.Empty);

		if (auraData.Type == "SKILL_DURATION_ADD" && auraData.Value.Count > 1)
			parseDataArray.Add(auraData.Value[1]);
		else
			parseDataArray.Add(string.Empty);

		// Ratios are shown as percentages: "0.25" becomes "25" and "1.5" becomes "150". With a
		// single Value entry only slot 11 is added, so the array has 12 entries.
		if (auraData.Type == "AURA_DAMAGE_REPLACE" && auraData.Value.Count > 0)
		{
			parseDataArray.Add(((long)(float.Parse(auraData.Value[0]) * 100)).ToString("###,###"));
			if (auraData.Value.Count > 1)
				parseDataArray.Add(((long)(float.Parse(auraData.Value[1]) * 100)).ToString("###,###"));
		}
		else
		{
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
		}

		return parseDataArray.ToArray();
	}

	// Achievement String
	public static string ParseAchievementString(string SourceString, RowDataContainer.AchievementType.DataSegment achievementTypeData)
	{
		// Fills the caller's template with the nine-slot array built from the achievement type
		// row.
		string[] parseDataArray = GetAchievementDataArray(achievementTypeData);
		
		string results = TextInterpretor.LDStringParser.Format(SourceString, parseDataArray);
		
		return results;
	}

	public static string[] GetAchievementDataArray(RowDataContainer.AchievementType.DataSegment achievementTypeData)
	{
		// Always returns nine slots: 0-1 name and difficulty for types 1100, 1200 and 1300, and
		// 2-3 the same for type 2100. Slot 4 is a difficulty for 1301, 5-6 are class and skill
		// names for 6100, 7 is the raw condition for 3300, and 8 is the goal value for 1400. A
		// non-matching type or a failed lookup pads the slots with empty strings.
		List<string> parseDataArray = new List<string>();
		
		if(achievementTypeData.Type == 1100 || achievementTypeData.Type == 1200 || achievementTypeData.Type == 1300 )
		{
			// A non-empty Type_Condition1 other than "0" is read as a dungeon ID; otherwise
			// Type_Condition2 is used as a stage ID.
			if(string.IsNullOrEmpty(achievementTypeData.Type_Condition1) == false && achievementTypeData.Type_Condition1 != "0" )
			{ 
				RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(long.Parse(achievementTypeData.Type_Condition1));
				if(dungeonData != null)
				{
					parseDataArray.Add(dungeonData.Name);
					parseDataArray.Add(ParseDifficulty(dungeonData.Difficulty));
				}
				else
				{
					parseDataArray.Add(string.Empty);
					parseDataArray.Add(string.Empty);					
				}
			}
			else
			{
				RowDataContainer.StageInfo.DataSegment stageData = TableManager.GetStageInfoByStageID(achievementTypeData.Type_Condition2);
				if(stageData != null)
				{
					parseDataArray.Add(stageData.StageName);
					parseDataArray.Add(ParseDifficulty(stageData.StageDifficulty));
				}
				else
				{
					parseDataArray.Add(string.Empty);
					parseDataArray.Add(string.Empty);					
				}
			}
		}
		else
		{
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
		}
		
			
		
		
		if(achievementTypeData.Type == 2100)
		{
			// Type 2100 uses a nonzero Type_Condition2 as a dungeon ID and otherwise falls back to
			// Type_Condition3 as a stage ID.
			if(achievementTypeData.Type_Condition2 != 0)
			{
				RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(achievementTypeData.Type_Condition2);
				if(dungeonData != null)
				{
					parseDataArray.Add(dungeonData.Name);
					parseDataArray.Add(ParseDifficulty(dungeonData.Difficulty));
				}
				else
				{
					parseDataArray.Add(string.Empty);
					parseDataArray.Add(string.Empty);					
				}
			}
			else
			{
				RowDataContainer.StageInfo.DataSegment stageData = TableManager.GetStageInfoByStageID(achievementTypeData.Type_Condition3);
				if(stageData != null)
				{
					parseDataArray.Add(stageData.StageName);
					parseDataArray.Add(ParseDifficulty(stageData.StageDifficulty));
				}
				else
				{
					parseDataArray.Add(string.Empty);
					parseDataArray.Add(string.Empty);					
				}
			}
		}
		else
		{
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
		}

		
		if(achievementTypeData.Type == 1301)
		{
			// Type_Condition2 is truncated to int before mapping, so any value outside 1 to 4
			// gives an empty slot.
			parseDataArray.Add(ParseDifficulty((int)achievementTypeData.Type_Condition2));
		}
		else
		{
			parseDataArray.Add(string.Empty);
		}

		if(achievementTypeData.Type == 6100)
		{
			if(achievementTypeData.AdvValue.Length > 0 && achievementTypeData.AdvValue[0] != 0)
			{
				RowDataContainer.Char_List.DataSegment charData = TableManager.GetChar_ListByCharGroupIndex(achievementTypeData.AdvValue[0]);
				
				if(charData != null)
				{
					parseDataArray.Add(charData.ClassName);
				}
				else
				{
					parseDataArray.Add(string.Empty);
				}
			}
			else
			{
				parseDataArray.Add(string.Empty);
			}
			
			if(string.IsNullOrEmpty(achievementTypeData.Type_Condition1) == false && achievementTypeData.Type_Condition1 != "0")
			{
				RowDataContainer.Skills.DataSegment skillData = TableManager.GetSkillBySkillID(long.Parse(achievementTypeData.Type_Condition1));
				
				if(skillData != null)
				{
					parseDataArray.Add(skillData.Name);
				}
				else
				{
					parseDataArray.Add(string.Empty);
				}
			}
			else
			{
				parseDataArray.Add(string.Empty);
			}
		}
		else
		{
			parseDataArray.Add(string.Empty);
			parseDataArray.Add(string.Empty);
		}
		
		if(achievementTypeData.Type == 3300)
		{
			parseDataArray.Add(achievementTypeData.Type_Condition1);
		}
		else
		{
			parseDataArray.Add(string.Empty);
		}

		if(achievementTypeData.Type == 1400)
		{
			// When NetdataManager holds an entry for this ID, the row is looked up at that entry's
			// idx and level; otherwise the row at level 1 is used.
			WELVAVEX.Achievement curData = Singleton<GameManager>.instance.NetdataManager.GetAchievement(achievementTypeData.ID);
			RowDataContainer.Achievement.DataSegment achiveData = null;
			if (curData == null) achiveData = TableManager.GetAchievementByMstID(achievementTypeData.ID, 1);
			else achiveData = TableManager.GetAchievementByMstID(curData.idx, curData.level);
			parseDataArray.Add(achiveData.Value.ToString());
		}
		else
		{
			parseDataArray.Add(string.Empty);
		}
		
		return parseDataArray.ToArray();
	}
	
	/// <summary>
	/// Maps difficulties 1 to 4 to their UI strings, and any other value, including 0, to an empty
	/// string.
	/// </summary>
	public static string ParseDifficulty(int iDifficulty)
	{
		switch (iDifficulty)
		{
			case 1:return TableManager.ParseUICode("Difficulty_1");
			case 2:return TableManager.ParseUICode("Difficulty_2");
			case 3:return TableManager.ParseUICode("Difficulty_3");
			case 4:return TableManager.ParseUICode("Difficulty_4");
		}
	
		return string.Empty;
	}
	
	// Goods description parse
	public static string GoodsDescriptionParse(RowDataContainer.Goods.DataSegment goodsData)
	{
		// The description's first placeholder receives Count_Min with thousands separators, so
		// 1500 reads "1,500" and 0 becomes an empty string.
		string xsl = goodsData.Description;
		return TextInterpretor.LDStringParser.Format(xsl, goodsData.Count_Min.ToString("###,###"));
	}
	public static string GoodsDescriptionParse(WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo)
	{
		return GoodsDescriptionParse(goodsInfo.type, goodsInfo.count, goodsInfo.value);
	}

	public static string GoodsDescriptionParse(int currencyType, int currencyCount, int currencyValue)
	{
		// Currency goods use their item row, ADV, ADV2 and ADV99 goods use the Char_List row keyed
		// by currencyValue, and each listed box type maps to a fixed UI string. A missing row or
		// an unlisted type returns an empty string.
		if (currencyType == (int)GOODS.CURRENCY)
		{
			RowDataContainer.ItemList.DataSegment itemList = TableManager.GetItemListByItemID(currencyValue);
			if (itemList != null)
			{
				string desc = string.Empty;
				if (itemList.ItemType == (int) ITEM_TYPE.ITEM_TYPE_CHARACTER)
					return TextInterpretor.LDStringParser.Format(desc);
				
				return TextInterpretor.LDStringParser.Format(itemList.Description);
			}
		}
		else if (currencyType == (int)GOODS.ADV || currencyType == (int)GOODS.ADV2 || currencyType == (int)GOODS.ADV99)
		{
			RowDataContainer.Char_List.DataSegment charData = TableManager.GetChar_ListByCharGroupIndex(currencyValue);
			if (charData != null)
				return TextInterpretor.LDStringParser.Format(charData.Type_Explain);
		}
		else
		{
			if (currencyType == (int)GOODS.FREETAG)
				return TableManager.ParseUICode("Training_UI_39", true);
			else if (currencyType == (int)GOODS.COST_REMAINDER)
				return TableManager.ParseUICode("Shop_Energy_UI_01", true);
			else if (currencyType == (int)GOODS.BOX_CHARACTER)
				return TableManager.ParseUICode("Shop_Char_Select_UI_01", true);
			else if (currencyType == (int)GOODS.BOX_CHARACTER_RANDOM)
				return TableManager.ParseUICode("Shop_Char_Random_UI_01", true);
			else if (currencyType == (int)GOODS.BOX_JEWEL)
				return TableManager.ParseUICode("Shop_Jewel_Select_UI_01", true);
			else if (currencyType == (int)GOODS.BOX_JEWEL_RANDOM)
				return TableManager.ParseUICode("Shop_Jewel_Random_UI_01", true);
			else if (currencyType == (int)GOODS.BOX_SPIRIT)
				return TableManager.ParseUICode("Shop_Spirit_Select_UI_01", true);
			else if (currencyType == (int)GOODS.BOX_SPIRIT_RANDOM)
				return TableManager.ParseUICode("Shop_Spirit_Random_UI_01", true);
		}
		
		return string.Empty;
	}

	// Parse Functions
	public static string[] ParseBuff(long BuffID, int Level, LDPawnStatInfo statInfo, string valueParseColor = null)
	{
		// Always returns exactly two entries, value text then duration, which lets the array
		// builders count on two slots per buff. Each entry is wrapped in valueParseColor and a
		// closing [-] when a colour is given. The value entry is empty when the buff has no
		// Values.
		List<string> parseDataArray = new List<string>();
		
		LDBuffProperty buff = new LDBuffProperty(BuffID, Level);

		/* Values */
		if (buff.Values != null && buff.Values.Count > 0)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if (valueParseColor != null)
				sb.Append(valueParseColor);
			switch (TypeConverter.ConvertType(buff.Parameter))
			{
				case TypeConverter.TYPE.IGNITE:
				case TypeConverter.TYPE.DISEASE:
				case TypeConverter.TYPE.BLEED:
				case TypeConverter.TYPE.POISON:
					// These types add basic attack damage times Buff_Constant to Values[0] and
					// truncate: 20, 500 and 0.1 give "70".
					sb.Append(((long)(buff.Values[0] + statInfo.GetBasicAttackDamage() * buff.Buff_Constant)).ToString("###,###"));
					break;
				case TypeConverter.TYPE.CUR_HP:
					sb.Append(((long)(buff.Values[0] + statInfo.GetData(TypeConverter.TYPE.HEAL_ADD) * buff.Buff_Constant)).ToString("###,###"));
					break;
				default:
					sb.Append(TypeConverter.GetValToTypeString(buff.Parameter, buff.Values[0], true));
					break;
			}
			if (valueParseColor != null)
				sb.Append("[-]");
			parseDataArray.Add(sb.ToString());
		}
		else
			parseDataArray.Add(string.Empty);
		
		if (valueParseColor != null)
			parseDataArray.Add(valueParseColor + ((int)buff.Duration).ToString() + "[-]");
		else
			parseDataArray.Add(((int)buff.Duration).ToString());
		
		return parseDataArray.ToArray();
	}
}
