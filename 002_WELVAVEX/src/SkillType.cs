// Skill kinds under the names other screens use; the values are those of CHAR_SKILL_TYPE and
// SKILL_TYPE (skill property types: 1 active, 2 normal attack, 3 passive, 4 special).

/// <summary>
/// Char_Skill row kinds.
/// </summary>
public struct SkillType
{
	public const int SKILL = CHAR_SKILL_TYPE.SKILL_ACTIVE, ACTIVE = CHAR_SKILL_TYPE.SKILL_ACTIVE;
	public const int AURA = CHAR_SKILL_TYPE.SKILL_AURA, AUARA = CHAR_SKILL_TYPE.SKILL_AURA;
}

public enum CHARACTER_SKILL_TYPE { ACTIVE = 1, PASSIVE = 2 }

public enum SKILLCOST_TYPE { SKILL_COST_TYPE_MP = SKILL_COST_TYPE.COST_MANA, SKILL_COST_TYPE_HP = SKILL_COST_TYPE.COST_HP }

public enum SKILLCOST_TYPE2 { SKILL_COST_TYPE2_POINT = SKILL_COST_SUB_TYPE.COST_SUB_ABS, SKILL_COST_TYPE2_RATIO = SKILL_COST_SUB_TYPE.COST_SUB_RATE }

/// <summary>
/// Skill property types that LDSkillController puts in its automatic-use list.
/// </summary>
public enum SKILL_USE_TYPE { SKILL_USE_TYPE_ATTACK = SKILL_TYPE.SKILL_ACTIVE, SKILL_USE_TYPE_BUFF = SKILL_TYPE.SKILL_PASSIVEATTACK, SKILL_USE_TYPE_SUPPORT = SKILL_TYPE.SKILL_SPECIAL }

/// <summary>
/// GetAutoUseSkill matches one skill property type: UNITED | ACTIVE gives the active type.
/// </summary>
public enum SKILL_TYPE_FLAG { UNITED = 0, ACTIVE = SKILL_TYPE.SKILL_ACTIVE, PASSIVE = SKILL_TYPE.SKILL_PASSIVEATTACK }

public enum LDSkillType { Attack = SKILL_TYPE.SKILL_ACTIVE, TargetingActive = SKILL_TYPE.SKILL_SPECIAL }

public enum Skill_Type { SpiritActive = 5 }

public struct LDSP
{
	public enum SkillPropertyType { SKILL = CHAR_SKILL_TYPE.SKILL_ACTIVE, AURA = CHAR_SKILL_TYPE.SKILL_AURA }

	public enum SkillType { ATTACK = SKILL_TYPE.SKILL_NORMALATTACK, SUPPORT = SKILL_TYPE.SKILL_ACTIVE, ULTIMATE = SKILL_TYPE.SKILL_SPECIAL }
}

/// <summary>
/// Aura effect names as written in the Skills_Aura_Apply Type column.
/// </summary>
public struct Skill_Table
{
	public struct Affector
	{
		public const string AURA_BUFF = "AURA_BUFF";
		public const string AURA_SUMMON = "AURA_SUMMON";
		public const string COOLTIME_REDUCE = "COOLTIME_REDUCE";
		public const string SKILL_IE_CHANGE = "SKILL_IE_CHANGE";
		public const string SKILL_VALUE_CHANGE = "SKILL_VALUE_CHANGE";
		public const string SKILL_VALUE_REPLACE = "SKILL_VALUE_REPLACE";
		public const string SKILL_BUFF_ADD = "SKILL_BUFF_ADD";
	}
}
