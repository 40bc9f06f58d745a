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
}
