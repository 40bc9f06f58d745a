/// <summary>
/// Skill kinds as integer codes: active skills are 1, aura skills 2.
/// </summary>
public struct CHAR_SKILL_TYPE
{
    public const int SKILL_ACTIVE			= 1 ;	// 액티브
    public const int SKILL_AURA				= 2 ;	// 어스레이지
}
