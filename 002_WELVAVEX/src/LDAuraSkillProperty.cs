/*
 * Builds the level-specific data of an aura skill. The aura row supplies identity, name, icon and
 * apply ID. The two apply rows that TableManager.FindAuraApplys returns for that apply ID and
 * level supply conditions, targeting, values, buffs and texts. SetAuraData works out where the
 * level sits between those two rows, SetAuraApplyVariable merges them into one synthetic apply
 * row, and SetAuraApply appends that row's contents to this object's fields.
 */
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

public class LDAuraSkillProperty
{
	public long ID;
	public int Level;
	public string Name;
	public string Description;
	public string ActionDescription;
	public string Icon;

	public long ApplyID;

	public string Condition_Target;
	public string Condition_Type;
	/// <summary>
	/// Condition_Value, Value and Aura_Buff start empty and are filled only by AddRange in
	/// SetAuraApply, so they stay empty when the apply rows are missing.
	/// </summary>
	public List<string> Condition_Value = new List<string>();
	public float Condition_Cooltime;
	public string Target;
	public string Type;
	public List<string> Value = new List<string>();
	public List<long> Aura_Buff = new List<long>();


	public LDAuraSkillProperty(RowDataContainer.Skills_Aura.DataSegment AuraData, int level)
	{
		SetAuraData(AuraData, level);
	}

	/// <summary>
	/// When the aura index has no table row, SetAuraData is skipped and every field keeps its
	/// default: ID 0, Level 0, null strings and empty lists.
	/// </summary>
	public LDAuraSkillProperty(long auraID, int level)
	{
		RowDataContainer.Skills_Aura.DataSegment AuraData = TableManager.GetSkillAuraByAuraIndex(auraID);
		if (AuraData != null)
			SetAuraData(AuraData, level);
	}

	private void SetAuraData(RowDataContainer.Skills_Aura.DataSegment AuraData, int level)
	{
		this.ID = AuraData.ID;
		this.Level = level;
		this.Name = (AuraData.Name != null && AuraData.Name != null) ? AuraData.Name : "-";
		this.Icon = AuraData.Icon;
		this.ApplyID = AuraData.ApplyID;

		// Element 0 is used as the lower row and element 1 as the upper row of the level
		// interpolation below.
		RowDataContainer.Skills_Aura_Apply.DataSegment[] applyItems = TableManager.FindAuraApplys(this.ApplyID, this.Level);

		// Missing apply rows are logged and the rest of the apply setup is skipped.
		if (applyItems[0] == null || applyItems[1] == null)
		{
			Util.AddCrashLog("FindAuraApplys ERROR -- AuraID: " + this.ID.ToString() + "   Level: " + this.Level.ToString());

			Debug.LogError("FindAuraApplys ERROR -- AuraID: " + this.ID.ToString() + "   Level: " + this.Level.ToString());
			return;
		}

		float value = 0;
		if (applyItems[0].Level != applyItems[1].Level)
		{
			// Fraction of the way from the lower row's level to the upper row's: level 5 between
			// rows at levels 1 and 9 gives (5-1)/(9-1) = 0.5. When both rows have the same level
			// the division is skipped, and the level counts as fully at the upper row.
			value = (float)(Level - applyItems[0].Level) / (float)(applyItems[1].Level - applyItems[0].Level);
		}
		else
		{
			value = 1;
		}

		SetAuraApply(SetAuraApplyVariable(applyItems[0], applyItems[1], value));
	}

	private void SetAuraApply(RowDataContainer.Skills_Aura_Apply.DataSegment NewAuraApply)
	{
		this.Condition_Target = NewAuraApply.Condition_Target;
		this.Condition_Type = NewAuraApply.Condition_Type;
		this.Condition_Value.AddRange(NewAuraApply.Condition_Value);
		this.Condition_Cooltime = NewAuraApply.Condition_Cooltime;
		this.Target = NewAuraApply.Target;
		this.Type = NewAuraApply.Type;
		this.Value.AddRange(NewAuraApply.Value);
		this.Aura_Buff.AddRange(NewAuraApply.Aura_Buff);
		this.Description = NewAuraApply.Description;
		this.ActionDescription = NewAuraApply.ActionDescription;
	}

	private RowDataContainer.Skills_Aura_Apply.DataSegment SetAuraApplyVariable(RowDataContainer.Skills_Aura_Apply.DataSegment MinUseItem, RowDataContainer.Skills_Aura_Apply.DataSegment MaxUseItem, float VariableValue)
	{
		RowDataContainer.Skills_Aura_Apply.DataSegment VariableUseItem = new RowDataContainer.Skills_Aura_Apply.DataSegment();

		// Only a fraction of 1 or more takes the upper row. Any value below 1, including 0.5,
		// keeps every non-interpolated field from the lower row.
		if (VariableValue >= 1)
		{
			VariableUseItem.Condition_Target = MaxUseItem.Condition_Target;
			VariableUseItem.Condition_Type = MaxUseItem.Condition_Type;
			VariableUseItem.Condition_Value = MaxUseItem.Condition_Value;
			VariableUseItem.Condition_Cooltime = MaxUseItem.Condition_Cooltime;
			VariableUseItem.Target = MaxUseItem.Target;
			VariableUseItem.Type = MaxUseItem.Type;
			VariableUseItem.Value = MaxUseItem.Value;
			VariableUseItem.Aura_Buff = MaxUseItem.Aura_Buff;
			VariableUseItem.Description = MaxUseItem.Description;
			VariableUseItem.ActionDescription = MaxUseItem.ActionDescription;
		}
		else
		{
			VariableUseItem.Condition_Target = MinUseItem.Condition_Target;
			VariableUseItem.Condition_Type = MinUseItem.Condition_Type;
			VariableUseItem.Condition_Value = MinUseItem.Condition_Value;
			VariableUseItem.Condition_Cooltime = MinUseItem.Condition_Cooltime;
			VariableUseItem.Target = MinUseItem.Target;
			VariableUseItem.Type = MinUseItem.Type;
			VariableUseItem.Value = MinUseItem.Value;
			VariableUseItem.Aura_Buff = MinUseItem.Aura_Buff;
			VariableUseItem.Description = MinUseItem.Description;
			VariableUseItem.ActionDescription = MinUseItem.ActionDescription;
		}
		
		// Only AURA_DAMAGE_TIMES values are interpolated, pair by pair, up to the shorter of the
		// two arrays. With fraction 0.5, a lower "10" and an upper "30" become "20". Mathf.Lerp
		// clamps the fraction to 0..1, and invariant culture keeps the decimal point independent
		// of the device locale.
		switch(VariableUseItem.Type)
		{
			case "AURA_DAMAGE_TIMES":
				List<string> NewValue = new List<string>();

				for (int i = 0; i < MaxUseItem.Value.Length && i < MinUseItem.Value.Length; ++i)
				{
					NewValue.Add(Mathf.Lerp(float.Parse(MinUseItem.Value[i], CultureInfo.InvariantCulture), float.Parse(MaxUseItem.Value[i], CultureInfo.InvariantCulture), VariableValue).ToString(CultureInfo.InvariantCulture));
				}

				VariableUseItem.Value = NewValue.ToArray();
				break;
			default:
				break;
		}

		return VariableUseItem;
	}





}
