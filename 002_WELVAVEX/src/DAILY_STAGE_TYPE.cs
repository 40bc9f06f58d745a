public struct DAILY_STAGE_TYPE
{
    /// <summary>
    /// Values 1 to 5.
    /// </summary>
    public const int DUNGEON			= 1 ;   // 일반 던전
    public const int STAGE				= 2 ;   // 히든 던전
    public const int WEEKLY_DUNGEON     = 3 ;   // 영웅 소환
    public const int HEROES_BATTLE      = 4 ;   // 영웅의 전투
    public const int IMMORTAL			= 5 ;   // 임모탈 던전
}
