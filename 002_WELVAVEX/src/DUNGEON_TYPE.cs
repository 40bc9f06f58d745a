public struct DUNGEON_TYPE
{
    /// <summary>
    /// Each skip variant is the negative of its dungeon, for example HEROES_TOWER 1001 and
    /// HEROES_TOWER_SKIP -1001; IMMORTAL, PVP, INTRO, friend boss and sanctum have none.
    /// </summary>
    public const int NORMAL_DUNGEON				 = 1;
    public const int NORMAL_DUNGEON_SKIP		 = -1;
    public const int HEROES_TOWER 		         = 1001;
    public const int HEROES_TOWER_SKIP	         = -1001;
    public const int IMMORTAL_DUNGEON            = 1101;
    public const int GUILD_DUNGEON               = 2001;
    public const int GUILD_DUNGEON_SKIP	         = -2001;
    public const int WEEKLY_DUNGEON              = 3001;
    public const int WEEKLY_DUNGEON_SKIP         = -3001;
    public const int PVP_SINGLE                  = 1701;
    public const int PVP_MULTI					 = 1901;
    public const int INTRO                       = 1201;
    public const int FRIENDBOSS_DUNGEON          = 1401;  // 친구 결투장
    public const int HEROES_BATTLE               = 3101;
    public const int HEROES_BATTLE_SKIP          = -3101;
    public const int SPIRIT_SANCTUM              = 4001;  //정령의 성역
}
