/// <summary>
/// Values are powers of two, so 3 means a normal plus a skill hit.
/// </summary>
public enum ATTACK_TYPE : int
{
    NORMAL_ATTACK   = 1,    // 일반 타격
    SKILL_ATTACK    = 2,    // 스킬 타격
    DOT_ATTACK      = 4,    // 도트 데미지
}
