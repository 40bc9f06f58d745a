public enum CLAN_DUNGEON_STATE : int
{
    /// <summary>
    /// No member is 0, so the default value names no state.
    /// </summary>
    OPEN          = 1,    // 던전 오픈 상태
    BOSS_KILL     = 2,    // 처치 성공 상태
    REWARD        = 3,    // 보상 체크 상태
}
