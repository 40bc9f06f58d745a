public enum CHARACTER_TYPE : int
{
    /// <summary>
    /// No member is 0, so default(CHARACTER_TYPE) names no type.
    /// </summary>
    HERO          = 1,    // 영웅
    FELLOW        = 2,    // 동료
    MONSTER       = 3,    // 몬스터
    BOSS_MONSTER  = 4,    // 보스 몬스터
}
