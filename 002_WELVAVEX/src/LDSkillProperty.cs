/*
 * Holds one skill's table values as public fields. LDSkillPropertyContainerContoller reads and
 * writes them by field name through reflection, so each field name doubles as an override key, and
 * renaming one breaks those lookups.
 */
using System;
using System.Collections.Generic;

public class LDSkillProperty : SkillProperty
{
	public long					ID							= 0;
	public int					Level						= 0;
	public long					ApplyID						= 0;
	public int					Type						= 0;
	public int					Attribute					= 0;
	/// <summary>
	/// Only skills with the value 1 are picked by GetAutoUseSkill unless it is forced.
	/// </summary>
	public int					Use_Auto					= 0;
	public string				Name						= null;
	public string				Description					= null;
	public string				ActionDescription			= null;
	public string				Icon						= null;
	public int					Resistable					= 0;
	public int					Auto_Skill_Priority			= 0;
	public long					Skills_InstanceEffect		= 0;
	public int					Skills_InstanceEffect_Value	= 0;
	public int					Skill_Damage_Count			= 0;
	public float				Skill_Cancel_Rate			= 0f;
	public float				Skill_Ani_Use_Length		= 0f;
	public int					Cooltime_Limit				= 0;
	/// <summary>
	/// Compared with SKILLCOST_TYPE; Cost_Type2 chooses between a flat cost and a ratio of the
	/// maximum.
	/// </summary>
	public int					Cost_Type					= 0;
	public int					Cost_Type2					= 0;
	public float				Cost_Value					= 0f;
	public float				PreCooltime					= 0f;
	public float				Cooltime					= 0f;
	/// <summary>
	/// Positive values feed the controller's shared global cooldown.
	/// </summary>
	public float				Cooltime_Global				= 0f;
	public float				Skill_Use_Ratio				= 0f;
	public string				Target_Type					= null;
	public int					Target_Count				= 0;
	public List<string>			Target_Value				= new List<string>();
	public string				Target_Desc					= null;
	public string				Skill_Effect				= null;
	public string				Skill_Target_Effect			= null;
	/// <summary>
	/// Empty or "0" marks a skill without projectiles.
	/// </summary>
	public string				Projectile_Effect			= null;
	public string				Damaged_Effect				= null;
	public string				Skill_IE_Produce			= null;
	public int					Skills_Casting				= 0;
	public int					Skill_Anim					= 0;
	public string				Skill_Type					= null;
	public string				Skill_MainValue				= null;
	public List<string>			Type_Value					= new List<string>();
	public List<long>			BuffID						= new List<long>();
};
