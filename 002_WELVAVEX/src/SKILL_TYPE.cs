// 스킬관련 주요 상수들은 여기에 나열

public struct SKILL_TYPE
{
	/// <summary>
	/// Values 1 to 4 are ids, not bits; 3 is not ACTIVE plus NORMALATTACK.
	/// </summary>
	public const int SKILL_ACTIVE			= 0x00000001;
	public const int SKILL_NORMALATTACK		= 0x00000002;
	public const int SKILL_PASSIVEATTACK	= 0x00000003;
	public const int SKILL_SPECIAL			= 0x00000004;					// 똑딱 이펙트 스킬
	/// <summary>
	/// Character skill rows: 1 a skill, 2 an aura.
	/// </summary>
	public const int NORMAL = CHAR_SKILL_TYPE.SKILL_ACTIVE, REACTION = CHAR_SKILL_TYPE.SKILL_AURA;
	public const int SKILL_TYPE_BASIC = 1, SKILL_TYPE_ACTIVE = 2;
	public const int UNDERLING = SKILL_ACTIVE, INSIGHT = SKILL_SPECIAL, AGGRESSIVE_CHARGING = SKILL_SPECIAL;
}
