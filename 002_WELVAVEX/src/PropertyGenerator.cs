/*
 * Builds an LDSkillProperty for one skill at one level out of several table rows. SetSkillData
 * copies the base skill row. SetSkillApplyData then reads the apply row named by ApplyID, and
 * through it the target row. SetSkillDataByLevel finds the two type-level rows that bracket the
 * level and blends them by how far the level lies between them. SetSkillUseInfo does the same for
 * the use rows named by the blended Skills_Use_Index. String and int values are blended through
 * the CheckValue overloads, and cost values through Mathf.Lerp.
 */
using System.Collections.Generic;

using UnityEngine;

public class PropertyGenerator
{
	/// <summary>
	/// Takes an already loaded skill row, so no lookup by ID happens here.
	/// </summary>
	public static LDSkillProperty GenerateSkillProperty(RowDataContainer.Skills.DataSegment SkillsData, int level)
	{
		var skillProperty = new LDSkillProperty();

		SetSkillData(ref skillProperty, SkillsData, level);

		return skillProperty;
	}

	/// <summary>
	/// Unlike the overload above, this one looks the row up by ID first and returns null when the
	/// table has no skill with that ID.
	/// </summary>
	static public LDSkillProperty GenerateSkillProperty(long skillID, int level)
	{
		RowDataContainer.Skills.DataSegment skillData = TableManager.GetSkillBySkillID(skillID);

		if (skillData != null)
		{
			LDSkillProperty skillProperty = new LDSkillProperty();

			SetSkillData(ref skillProperty, skillData, level);

			return skillProperty;
		}

		return null;
	}

	/// <summary>
	/// Null names become "-". ApplyID and Level must be assigned before the two calls at the end,
	/// because both lookups read them back from skillProperty.
	/// </summary>
	protected static void SetSkillData(ref LDSkillProperty skillProperty, RowDataContainer.Skills.DataSegment SkillsData, int level)
	{
		skillProperty.ID = SkillsData.ID;
		skillProperty.Level = level;
		skillProperty.ApplyID = SkillsData.ApplyID;
		skillProperty.Name = (SkillsData.Name == null) ? "-" : SkillsData.Name;
		skillProperty.Icon = SkillsData.Icon;
		skillProperty.Cooltime_Limit = SkillsData.Cooltime_Limit;
		skillProperty.Skills_Casting = SkillsData.Skills_Casting;
		skillProperty.Skill_Anim = SkillsData.Skill_Anim;
		skillProperty.Skill_Effect = SkillsData.Skill_Effect;
		skillProperty.Skill_Target_Effect = SkillsData.Skill_Target_Effect;
		skillProperty.Projectile_Effect = SkillsData.Projectile_Effect;
		skillProperty.Damaged_Effect = SkillsData.Damaged_Effect;
		skillProperty.Skill_IE_Produce = SkillsData.Skill_IE_Produce;

		SetSkillApplyData(ref skillProperty);

		SetSkillDataByLevel(ref skillProperty);
	}

	/// <summary>
	/// BuffID and, through SetSkillTargetInfo, Target_Value are appended with AddRange to the lists
	/// already on the property, so each call adds entries rather than replacing them.
	/// </summary>
	protected static void SetSkillApplyData(ref LDSkillProperty skillProperty)
	{
		RowDataContainer.Skills_Apply.DataSegment SkillApplyInfo =
			TableManager.GetSkillApplyByApplyID(skillProperty.ApplyID);

		skillProperty.Type = SkillApplyInfo.Type;
		skillProperty.Attribute = SkillApplyInfo.Attribute;
		skillProperty.Description = (SkillApplyInfo.Description == null) ? "-" : SkillApplyInfo.Description;
		skillProperty.ActionDescription = (SkillApplyInfo.ActionDescription == null) ? "-" : SkillApplyInfo.ActionDescription;
		skillProperty.Resistable = SkillApplyInfo.Resistable;
		skillProperty.Auto_Skill_Priority = SkillApplyInfo.Auto_Skill_Priority;
		skillProperty.Skills_InstanceEffect = SkillApplyInfo.Skills_InstanceEffect;
		skillProperty.Use_Auto = SkillApplyInfo.Use_Auto;
		skillProperty.PreCooltime = SkillApplyInfo.PreCooltime;
		skillProperty.Cooltime = SkillApplyInfo.Cooltime;
		skillProperty.Cooltime_Global = SkillApplyInfo.Cooltime_Global;
		skillProperty.Skill_Use_Ratio = SkillApplyInfo.Skill_Use_Ratio;
		skillProperty.Skill_Damage_Count = SkillApplyInfo.Skill_Damage_Count;
		skillProperty.Skill_Cancel_Rate = SkillApplyInfo.Skill_Cancel_Rate;
		skillProperty.Skill_Ani_Use_Length = SkillApplyInfo.Skill_Ani_Use_Length;
		skillProperty.Skills_InstanceEffect_Value = SkillApplyInfo.Skills_InstanceEffect_Value;

		if (SkillApplyInfo.BuffID != null)
		{
			skillProperty.BuffID.AddRange(SkillApplyInfo.BuffID);
		}

		SetSkillTargetInfo(ref skillProperty, SkillApplyInfo.Skills_Target_Index);
	}

	protected static void SetSkillDataByLevel(ref LDSkillProperty skillProperty)
	{
		RowDataContainer.Skills_TypeLevel.DataSegment[] levelSkillData =
			TableManager.FindSkillTypeLevelInfos(skillProperty.ApplyID, skillProperty.Level);

		if (levelSkillData[0] == null || levelSkillData[1] == null)
		{
			Util.AddCrashLog("FindSkillTypeLevelInfos ERROR -- SkillID: " + skillProperty.ID.ToString()
							 + "   Level: " + skillProperty.Level.ToString());
			Debug.LogError("FindSkillTypeLevelInfos ERROR -- SkillID: " + skillProperty.ID.ToString()
						   + "   Level: " + skillProperty.Level.ToString());
		}

		float variableValue = 0;

		// variableValue is how far the level lies from the lower row to the upper row. With rows
		// at levels 10 and 20 and level 15, it is (15-10)/(20-10) = 0.5. When both rows share one
		// level the value is 1, and the upper row is taken unchanged.
		if (levelSkillData[0].Level != levelSkillData[1].Level)
		{
			variableValue = (float)(skillProperty.Level - levelSkillData[0].Level) /
												(float)(levelSkillData[1].Level - levelSkillData[0].Level);
		}
		else
		{
			variableValue = 1.0f;
		}

		SetNewTypeInfo(ref skillProperty, SetTypeInfoVariable(levelSkillData[0], levelSkillData[1], variableValue));
	}

	public static void SetSkillTargetInfo(ref LDSkillProperty skillProperty, int TargetIndex)
	{
		RowDataContainer.Skills_Target.DataSegment SkillTargetInfo = TableManager.GetSkillTargetByTargetIndex(TargetIndex);

		skillProperty.Target_Type = SkillTargetInfo.Target_Type;
		skillProperty.Target_Count = SkillTargetInfo.Target_Count;

		if (SkillTargetInfo.Target_Value != null)
		{
			skillProperty.Target_Value.AddRange(SkillTargetInfo.Target_Value);
		}

		skillProperty.Target_Desc = (SkillTargetInfo.Target_Desc == null) ? "-" : SkillTargetInfo.Target_Desc;
	}

	/// <summary>
	/// Type_Value is appended, not replaced. The use rows are looked up by the Skills_Use_Index of
	/// the blended row, so an interpolated index selects which use rows are read.
	/// </summary>
	protected static void SetNewTypeInfo(ref LDSkillProperty skillProperty, RowDataContainer.Skills_TypeLevel.DataSegment NewTypeInfo)
	{
		skillProperty.Skill_Type = NewTypeInfo.Skill_Type;
		skillProperty.Skill_MainValue = NewTypeInfo.Skill_MainValue;
		skillProperty.Type_Value.AddRange(NewTypeInfo.Type_Value);

		SetSkillUseInfo(ref skillProperty, NewTypeInfo.Skills_Use_Index);
	}

	/// <summary>
	/// Returns a new row built from the two inputs. At 1 or above, every field is taken from
	/// MaxUseItem, and Type_Value refers to the same array. Below 1, Index, Level and Skill_Type
	/// come from MinUseItem, while Skill_MainValue, each Type_Value entry and Skills_Use_Index are
	/// blended through CheckValue.
	/// </summary>
	protected static RowDataContainer.Skills_TypeLevel.DataSegment SetTypeInfoVariable(RowDataContainer.Skills_TypeLevel.DataSegment MinUseItem,
																		RowDataContainer.Skills_TypeLevel.DataSegment MaxUseItem, // 값을 넣을 때 Max : 1 Between : 0.00~1 Min : 0
																		float VariableValue)

	{
		RowDataContainer.Skills_TypeLevel.DataSegment newItem = new RowDataContainer.Skills_TypeLevel.DataSegment();

		if (VariableValue >= 1.0f)
		{
			newItem.Index = MaxUseItem.Index;
			newItem.Level = MaxUseItem.Level;
			newItem.Skill_Type = MaxUseItem.Skill_Type;
			newItem.Skill_MainValue = MaxUseItem.Skill_MainValue;
			newItem.Type_Value = MaxUseItem.Type_Value;
			newItem.Skills_Use_Index = MaxUseItem.Skills_Use_Index;
		}
		else
		{
			newItem.Index = MinUseItem.Index;
			newItem.Level = MinUseItem.Level;
			newItem.Skill_Type = MinUseItem.Skill_Type;
			newItem.Skill_MainValue = CheckValue(MinUseItem.Skill_MainValue, MaxUseItem.Skill_MainValue, VariableValue);

			var typeValues = new List<string>();

			// The loop stops at the shorter of the two Type_Value arrays, so entries past that
			// length are left out of the result.
			for (int i = 0; i < MinUseItem.Type_Value.Length && i < MaxUseItem.Type_Value.Length; ++i)
			{
				if (i < MinUseItem.Type_Value.Length && i < MaxUseItem.Type_Value.Length)
					typeValues.Add(CheckValue(MinUseItem.Type_Value[i], MaxUseItem.Type_Value[i], VariableValue));
				else if (i < MaxUseItem.Type_Value.Length)
					typeValues.Add(MaxUseItem.Type_Value[i]);
				else if (i < MinUseItem.Type_Value.Length)
					typeValues.Add(MinUseItem.Type_Value[i]);
			}

			newItem.Type_Value = typeValues.ToArray();
			// The index is blended like a number. For example, indexes 100 and 110 at 0.3 give
			// 103, and SetSkillUseInfo then looks up that value in the use table.
			newItem.Skills_Use_Index = (int)CheckValue(MinUseItem.Skills_Use_Index, MaxUseItem.Skills_Use_Index, VariableValue);
		}

		return newItem;
	}

	protected static void SetSkillUseInfo(ref LDSkillProperty skillProperty, int UseIndex)
	{
		RowDataContainer.Skills_Use.DataSegment[] levelUseData =
			TableManager.FindSkillUseLevelInfos(UseIndex, skillProperty.Level);

		if (levelUseData[0] == null || levelUseData[1] == null)
		{
			Util.AddCrashLog("FindSkillUseLevelInfos ERROR -- SkillID: " + skillProperty.ID.ToString()
							 + "   Level: " + skillProperty.Level.ToString());
			Debug.LogError("FindSkillUseLevelInfos ERROR -- SkillID: " + skillProperty.ID.ToString()
						   + "   Level: " + skillProperty.Level.ToString());
		}

		float variableValue = 0;

		// Same fraction rule as in SetSkillDataByLevel, applied to the two use rows found for
		// UseIndex and the skill's level.
		if (levelUseData[0].Level != levelUseData[1].Level)
		{
			variableValue = (float)(skillProperty.Level - levelUseData[0].Level) /
												(float)(levelUseData[1].Level - levelUseData[0].Level);
		}
		else
		{
			variableValue = 1.0f;
		}

		SetNewUseInfo(ref skillProperty, SetUseInfoVariable(levelUseData[0], levelUseData[1], variableValue));
	}

	protected static void SetNewUseInfo(ref LDSkillProperty skillProperty, RowDataContainer.Skills_Use.DataSegment NewUseInfo)
	{
		skillProperty.Cost_Type = NewUseInfo.Cost_Type;
		skillProperty.Cost_Type2 = NewUseInfo.Cost_Type2;
		skillProperty.Cost_Value = NewUseInfo.Cost_Value;
	}

	/// <summary>
	/// Only Cost_Value differs between the branches. It is lerped from the Min value to the Max
	/// value, and Mathf.Lerp clamps the fraction to 0..1. Index, Level, both cost types and
	/// Skills_Use_Index come from MaxUseItem either way.
	/// </summary>
	protected static RowDataContainer.Skills_Use.DataSegment SetUseInfoVariable(RowDataContainer.Skills_Use.DataSegment MinUseItem,
																				RowDataContainer.Skills_Use.DataSegment MaxUseItem, // 값을 넣을 때 Max : 1 Between : 0.00~1 Min : 0
																				float VariableValue)


	{
		RowDataContainer.Skills_Use.DataSegment newItem = new RowDataContainer.Skills_Use.DataSegment();

		if (VariableValue >= 1.0f)
		{
			newItem.Index = MaxUseItem.Index;
			newItem.Level = MaxUseItem.Level;
			newItem.Cost_Type = MaxUseItem.Cost_Type;
			newItem.Cost_Type2 = MaxUseItem.Cost_Type2;
			newItem.Skills_Use_Index = MaxUseItem.Skills_Use_Index;
			newItem.Cost_Value = MaxUseItem.Cost_Value;
		}
		else
		{
			newItem.Index = MaxUseItem.Index;
			newItem.Level = MaxUseItem.Level;
			newItem.Cost_Type = MaxUseItem.Cost_Type;
			newItem.Cost_Type2 = MaxUseItem.Cost_Type2;
			newItem.Skills_Use_Index = MaxUseItem.Skills_Use_Index;
			newItem.Cost_Value = Mathf.Lerp(MinUseItem.Cost_Value, MaxUseItem.Cost_Value, VariableValue);
		}

		return newItem;
	}

	/// <summary>
	/// Returns MinValue unchanged when both strings are equal, when either fails double.TryParse,
	/// or when either parses to 0. Otherwise the linear blend is formatted back to a string: "10"
	/// and "20" at 0.25 give "12.5".
	/// </summary>
	protected static string CheckValue(string MinValue, string MaxValue, float VariableValue)
	{
		double minValue = 0;
		double maxValue = 0;

		if (MinValue == MaxValue)
		{
			return MinValue;
		}

		if (double.TryParse(MinValue, out minValue) &&
			double.TryParse(MaxValue, out maxValue) &&
			minValue != 0 &&
			maxValue != 0)
		{
			double gap = maxValue - minValue;

			return (minValue + (gap * VariableValue)).ToString();
		}
		else
		{
			return MinValue;
		}
	}

	/// <summary>
	/// Same rule for ints, with the offset rounded: 10 and 20 at 0.3 give 10 + RoundToInt(3.0) =
	/// 13. A 0 on either side returns MinValue.
	/// </summary>
	protected static int CheckValue(int MinValue, int MaxValue, float VariableValue)
	{
		if (MinValue == MaxValue)
		{
			return MinValue;
		}

		int gap = 0;

		if (MinValue != 0 && MaxValue != 0)
		{
			gap = MaxValue - MinValue;
			return (int)MinValue + Mathf.RoundToInt((float)gap * VariableValue);
		}
		else
		{
			return (int)MinValue;
		}
	}
}
