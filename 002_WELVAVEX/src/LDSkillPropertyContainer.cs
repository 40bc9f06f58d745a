/*
 * Keeps a skill's table property unchanged while applying runtime overrides on top of it. The
 * first ChangeSkillValue copies OriginData, records the key and value in ApplyData, and writes the
 * value into the copy by reflection. GetSkillProperty returns the copy while one exists, and the
 * original otherwise. RestoreCopyData removes one override by rebuilding the copy from the
 * original and replaying the rest, and it drops the copy when none remain. ClearCopyData drops all
 * overrides at once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class LDSkillPropertyContainer : PropertyContainer
{
	/// <summary>
	/// Table data, never written by this controller.
	/// </summary>
	public LDSkillProperty					OriginData			= null;
	/// <summary>
	/// Null until the first override; IsProperyDirty reports whether it exists.
	/// </summary>
	public LDSkillProperty					CopyData			= null;
	/// <summary>
	/// Latest value per field name; the source used to rebuild CopyData.
	/// </summary>
	public Dictionary<string, object>		ApplyData			= new Dictionary<string, object>();
};

public class LDSkillPropertyContainerContoller : PropertyConainterController
{
	private LDSkillPropertyContainer	container			= new LDSkillPropertyContainer();

	public LDSkillPropertyContainerContoller(LDSkillProperty NewData)
	{
		container.OriginData = NewData;
	}
	
	public bool IsProperyDirty()
	{
		return (container.CopyData == null ? false : true);
	}

	public LDSkillProperty GetSkillProperty()
	{
		return (container.CopyData == null ? container.OriginData : container.CopyData);
	}
	
	public LDSkillProperty GetOriginProperty()
	{
		return container.OriginData;
	}
	
	public void	ChangeSkillValue(string Key, object Value)
	{
		// An existing key is overwritten, so a replay always applies the newest value.
		if(container.ApplyData.ContainsKey(Key))
			container.ApplyData[Key]	= Value;
		else
			container.ApplyData.Add(Key, Value);
		if(container.CopyData == null) container.CopyData = DeepCopy(container.OriginData);

		SetData(container.CopyData, Key, Value);
	}
	
	private void SetData(LDSkillProperty kcontainer, string Key, object Value)
	{
		Type			kType			= kcontainer.GetType();
		FieldInfo 		field			= kType.GetField (Key);
		// Values are converted to the field's type, and null is written as is. A name that matches
		// no field is still recorded, but only the after-action runs.
		if(field != null)
			field.SetValue(kcontainer, (Value != null ? RowDataContainer.SheetData.ConvToSystemTypeObject(field.FieldType, Value) : Value));

		ChangeAfterAction(kcontainer,  Key,  Value);
	}
	
	private void ChangeAfterAction(LDSkillProperty kcontainer, string Key, object Value)
	{
		switch(Key)
		{
			// The value is parsed as an int and used to refresh target info; a value that cannot
			// be parsed is ignored.
			case "Skills_Target_Index":
			{
				int Target_Index;
				if(Int32.TryParse((string)Value, out Target_Index))
				{
					PropertyGenerator.SetSkillTargetInfo(ref kcontainer, Target_Index);
				}
			}
			break;
		}
	}
	
	private object GetData(LDSkillProperty kcontainer, string Key)
	{
		Type			kType			= kcontainer.GetType();
		FieldInfo 		fieldInfo		= kType.GetField (Key);
		if(fieldInfo != null)
			return fieldInfo.GetValue(kcontainer);
		return null;
	}
	
	public void RestoreCopyData(string Key)
	{
		if(container.ApplyData.ContainsKey(Key))
		{
			// Example: with overrides A and B, restoring A rebuilds the copy from the original
			// with only B replayed.
			if(container.CopyData != null)
				SetData(container.CopyData, Key, GetData(container.OriginData, Key));
			container.ApplyData.Remove(Key);
			if(container.ApplyData.Count <= 0) container.CopyData	= null;
			else
			{
				container.CopyData = DeepCopy(container.OriginData);
				foreach(KeyValuePair<string, object> kApply in container.ApplyData)
					SetData(container.CopyData, kApply.Key, kApply.Value);
			}
		}
	}
	
	public void ClearCopyData()
	{
		container.ApplyData.Clear();
		container.CopyData	= null;
	}
	
	/// <summary>
	/// The lists get new instances holding copied elements, so editing the copy's lists leaves the
	/// original's lists unchanged.
	/// </summary>
	private LDSkillProperty DeepCopy(LDSkillProperty OriginData)
	{
		LDSkillProperty	kReturnData = new LDSkillProperty();
		
		kReturnData.ID							= OriginData.ID;
		kReturnData.Level						= OriginData.Level;
		kReturnData.ApplyID						= OriginData.ApplyID;
		kReturnData.Type						= OriginData.Type;
		kReturnData.Attribute					= OriginData.Attribute;
		kReturnData.Use_Auto					= OriginData.Use_Auto;
		kReturnData.Name						= OriginData.Name;
		kReturnData.Description					= OriginData.Description;
		kReturnData.ActionDescription			= OriginData.ActionDescription;
		kReturnData.Icon						= OriginData.Icon;
		kReturnData.Resistable					= OriginData.Resistable;
		kReturnData.Auto_Skill_Priority			= OriginData.Auto_Skill_Priority;
		kReturnData.Skills_InstanceEffect		= OriginData.Skills_InstanceEffect;
		kReturnData.Skills_InstanceEffect_Value	= OriginData.Skills_InstanceEffect_Value;
		kReturnData.Skill_Damage_Count			= OriginData.Skill_Damage_Count;
		kReturnData.Skill_Cancel_Rate			= OriginData.Skill_Cancel_Rate;
		kReturnData.Skill_Ani_Use_Length		= OriginData.Skill_Ani_Use_Length;
		kReturnData.Cooltime_Limit				= OriginData.Cooltime_Limit;
		kReturnData.Cost_Type					= OriginData.Cost_Type;
		kReturnData.Cost_Type2					= OriginData.Cost_Type2;
		kReturnData.Cost_Value					= OriginData.Cost_Value;
		kReturnData.PreCooltime					= OriginData.PreCooltime;
		kReturnData.Cooltime					= OriginData.Cooltime;
		kReturnData.Cooltime_Global				= OriginData.Cooltime_Global;
		kReturnData.Skill_Use_Ratio				= OriginData.Skill_Use_Ratio;
		kReturnData.Target_Type					= OriginData.Target_Type;
		kReturnData.Target_Count				= OriginData.Target_Count;
		kReturnData.Target_Value.AddRange(OriginData.Target_Value.ToArray());
		kReturnData.Target_Desc					= OriginData.Target_Desc;
		kReturnData.Skill_Effect				= OriginData.Skill_Effect;
		kReturnData.Skill_Target_Effect			= OriginData.Skill_Target_Effect;
		kReturnData.Projectile_Effect			= OriginData.Projectile_Effect;
		kReturnData.Damaged_Effect				= OriginData.Damaged_Effect;
		kReturnData.Skill_IE_Produce			= OriginData.Skill_IE_Produce;
		kReturnData.Skills_Casting				= OriginData.Skills_Casting;
		kReturnData.Skill_Anim					= OriginData.Skill_Anim;
		kReturnData.Skill_Type					= OriginData.Skill_Type;
		kReturnData.Skill_MainValue				= OriginData.Skill_MainValue;
		kReturnData.Type_Value.AddRange(OriginData.Type_Value.ToArray());
		kReturnData.BuffID.AddRange(OriginData.BuffID.ToArray());

		return kReturnData;
	}
};
