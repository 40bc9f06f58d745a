/// <summary>
/// Dungeon mode codes. Each skippable mode has a skip code that is its negative, and the later
/// constants only add extra names for the base modes.
/// </summary>
public struct DUNGEON_TYPE
{
    public const int NORMAL_DUNGEON				 = 1;
    /// <summary>
    /// A skip code is the negated mode code, so HEROES_TOWER 1001 skips as -1001. Some modes, such
    /// as IMMORTAL_DUNGEON, have no skip code.
    /// </summary>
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
    /// <summary>
    /// The same modes under the names other screens use.
    /// </summary>
    public const int NORMAL = NORMAL_DUNGEON, STAGE = NORMAL_DUNGEON, STORY = NORMAL_DUNGEON, GENERAL = NORMAL_DUNGEON;
    /// <summary>
    /// The aliases share values, so a switch cannot use two names of one mode as separate case
    /// labels. A code also maps back to no single name.
    /// </summary>
    public const int TOWER = HEROES_TOWER, HERO = HEROES_TOWER, CURRENCY_GOLD = HEROES_TOWER, CURRENCY_JEWELRY = HEROES_TOWER, CURRENCY_ORB = HEROES_TOWER, CURRENCY_SOULSTONE = HEROES_TOWER;
    public const int IMMORTAL = IMMORTAL_DUNGEON, INFINITY_TOWER = IMMORTAL_DUNGEON, BOSS_CHALLENGE = IMMORTAL_DUNGEON;
    public const int FRIENDBOSS = FRIENDBOSS_DUNGEON;
    public const int PVP = PVP_SINGLE, PVP_FRIEND = PVP_SINGLE, MULTI_PVP = PVP_MULTI, PVP_FRIEND_MULTI = PVP_MULTI, ASYNC_PVP = PVP_MULTI;
    public const int GUILD = GUILD_DUNGEON, CLAN = GUILD_DUNGEON, GUILDRAID = GUILD_DUNGEON;
    public const int WEEKLY = WEEKLY_DUNGEON, SELECT_DUNGEON = WEEKLY_DUNGEON;
    public const int ORIENTATIONAL_PATTLE = HEROES_BATTLE, TOWER_OF_VALOR = HEROES_BATTLE;
    /// <summary>
    /// SYNC_PVP and SUMMON_SPIRIT take SPIRIT_SANCTUM's 4001, not a PVP code.
    /// </summary>
    public const int SYNC_PVP = SPIRIT_SANCTUM, SUMMON_SPIRIT = SPIRIT_SANCTUM;
}
