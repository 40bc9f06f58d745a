/*
 * Collects game-wide constants with no behaviour. Enums cover servers, markets, sorting, tutorials
 * and in-game UI objects, and structs of const ints hold codes for sounds, help popups, local
 * pushes and similar lookups. Several sets give one value a second name, such as PERFECTION for
 * HELL and ITEM_THROW for Item_pos_1. Sets that describe the same things are numbered differently
 * from one another, so converting between them needs an explicit mapping rather than a cast.
 */
using UnityEngine;

public enum ServerInfo
{
    SANDBOX,
    REVIEW,
    LIVE,
}

/// <summary>
/// Zero-based, so AppStore is 0 here, while Market.APP_STORE is 5 and SERVER_MARKET_TYPE.APP_STORE
/// is 2.
/// </summary>
public enum MARKET_TYPE
{
    AppStore,
    PlayStore,
    OneStore,
    OpenMarket,
}

public enum Market
{
    GOOGLE,
    ONESTORE,
    NAVER,
    GOOGLE_BETA,
    MYCARD,
    APP_STORE
}

public enum TOOLTIP_TYPE
{
    TitleOneDescOne,
    SimpleTip,
    Energy,
    CharInfo,
    ITEM,
    Spirit,
    Jewel,
    Skill,
    PVP,
    MultiPVP,
}

public enum TUTORIAL_START_TYPE
{
    NONE = 0,

    CHARACTER_COUNT = 1,  // (최초한번만) 특정character보유수에 의한 start
    STAGE_ENTER = 2,      // (최초한번만) 특정Stage진입시 start
    STAGE_CLEAR = 3,      // (최초한번만) 특정Stage클리어시 start
    ACCOUNT_LEVEL = 4,
    CHARACTER_LEVEL = 5,
    ACHIEVEMENT_COMPLETE = 6,
    QUEST_COMPLETE = 7,
    /// <summary>
    /// Values continue from the explicit 7: GET_ITEM is 8 and LINK_START is 12.
    /// </summary>
    GET_ITEM,
    GET_SOUL_STONE,
    SPAWN_CHARACTER,
    CLAER_GUIDE,
    LINK_START,
}

public enum TutorialCheckType
{
    CHECK_LOBBY,
    CHECK_INGAME,
}

public enum MONSTER_TYPE
{
    NORMAL,
    ELITE,
    BOSS,
}

public struct REWARD_VIEW_TYPE
{
    public const int VIEW_REWARD_PANEL = 1;
    public const int VIEW_REWARD_CHARACTER_PANEL = 2;
    public const int VIEW_REWARD_SPIRIT_PANEL = 2;
}

public enum MONSTER_GRADE
{
    EAZY = 1,            //쫄몹
    NOMARL = 2,          //일반
    ELITE = 3,           //엘리트
    /// <summary>
    /// Numbering skips 4 and 6, so casting those ints gives MONSTER_GRADE values that have no name.
    /// </summary>
    BOSS = 5,             //보스
    RAID_BOSS = 7,              // 토벌전 보스
}

public enum STAGE_STAR
{
    /// <summary>
    /// Only the ends are named; a count of 1 or 2 still casts to STAGE_STAR, but ToString gives the
    /// digits.
    /// </summary>
    NONE = 0,
    MAX = 3,
}

public enum STAGE_DIFFICULTY
{
    NONE = 0,
    EAZY = 1,
    NORMAL = 2,
    HARD = 3,
    HELL = 4,
    /// <summary>
    /// Shares 4 with HELL, so the two cannot be told apart at run time and Enum.ToString may return
    /// either name.
    /// </summary>
    PERFECTION = HELL,
}

public enum SORT_ORDER
{
    /// <summary>
    /// Starts at 1, so default(SORT_ORDER) is 0 and matches neither member; DESCENDING is 2.
    /// </summary>
    ASCENDING = 1,
    DESCENDING,
}

public enum SortOptionType1
{
    AscendingOrder,
    DescendingOrder,
    /// <summary>
    /// Alias with the value 1, the same as DescendingOrder.
    /// </summary>
    HIGH_TO_LOW = DescendingOrder,
}

public enum SortOptionType2
{
    /// <summary>
    /// LEVEL, GRADE and BATTLE_POINT sit at 0 to 2, as in SortOptionType3, followed by six elements
    /// numbered 3 to 8.
    /// </summary>
    LEVEL,
    GRADE,
    BATTLE_POINT,
    EARTH,
    WATER,
    FIRE,
    WIND,
    LIGHT,
    DARK,
}

public enum SortOptionType3
{
    LEVEL,
    GRADE,
    BATTLE_POINT,
    SOULSTONE,
}

public enum SortOptionType4
{
    /// <summary>
    /// Each key takes an even value for descending and the next odd value for ascending: 0 and 1
    /// are battle point, 2 and 3 level, 4 and 5 grade.
    /// </summary>
    BATTLE_POINT_DescendingOrder,
    BATTLE_POINT_AscendingOrder,
    LEVEL_DescendingOrder,
    LEVEL_AscendingOrder,
    GRADE_DescendingOrder,
    GRADE_AscendingOrder,
}

public struct BATTLE_INFO_TYPE
{
    public const int TYPE_PVP = 0;
    public const int TYPE_TOWER = 1;    
}

public struct GAME_KEY
{
    public const long PVP_TEST = -1;
    public const long MY_REPLAYGAME = -2;
    public const long OTHER_REPLAYGAME = -3;
}

public struct GAME_END_STATE
{
    public const int NONE = 0;
    public const int NORMAL = 1;       
    public const int EXIT = 2;         
    public const int MAIN = 3;   
}

public struct GUIDE_TYPE
{
    /// <summary>
    /// Separate bits 1 and 2, so both fit in one mask as 3.
    /// </summary>
    public const int TYPE_FORCED = 0x00000001;			// 1
    public const int TYPE_SELECT = 0x00000002;			// 2
}

public struct TRAINING
{
    public const int GUILD_TRAINING_SLOT = 99;
}


public enum TUTORIAL_CHECK_BUTTON
{
    INGAME_PAUSE_BUTTON,
    RESULT_RETRY_BUTTON,
    RESULT_NEXTSTAGE_BUTTON,
    TRAINING_RESULT_PANEL,
}

public enum UI_OBJECT
{
    NONE,                                   //0

    PLAYER_INFO_UI,                         //1         Player
    ENEMY_PAWN_INFO_UI,                     //2         Piece
    ELITE_PAWN_INFO_UI,                     //3         Piece
    BOSS_PAWN_INFO_UI,                      //4         Piece

    DAMAGE_INFO_UI,                         //5         PlayerDamage
    ENEMY_DAMAGE_INFO_UI,                   //6         EnemyPawnDamage
    BOSS_DAMAGE_INFO_UI,                    //7         BossDamage

    SKILL_GROUP_UI,                         //8         SkillGroup
    SKILL_USE_DIRECTION_UI,                 //9         SkillUseDirection

    BOSS_SKILL_INGAME,                      //10         BossSkilIngame
}

public struct CONFIG
{
    public const int CONFIG_BGM_MUTE = 100;
    public const int CONFIG_SFX_MUTE = 101;
}

public struct UISound
{
    // SOUND ENUM
    public const int SmallButton = 0;
    /// <summary>
    /// Ids run without gaps from 0, so each fits an array of length MAX.
    /// </summary>
    public const int BigButton = 1;
    public const int Buy_Reward = 2;
    public const int Upgrade01 = 3;
    public const int LevelUp = 4;
    public const int GetReward = 5;
    public const int Skill_Upgrade = 6;
    public const int Equip_Upgrade = 7;
    public const int Get_Spirit = 8;
    public const int Get_Character = 9;

    public const int Character_LevelUp = 10;
    public const int Character_Evolve = 11;
    public const int Skip_Count = 12;
    public const int Skip_Reward_Item = 13;
    public const int Training_Hit = 14;

    public const int End_Star = 15;
    public const int End_Get_Item = 16;
    public const int Stage_Succ = 17;
    public const int Stage_Fail = 18;

    public const int EnchantSound = 19;

    public const int NpcShop = 20;
    public const int Ring = 21;

    public const int Summon = 22;
    public const int Item_pos_1 = 23;

    public const int Fanfare = 24;
    /// <summary>
    /// Reuses 23 and adds no new id; the distinct ids stay 0 to 24, which matches MAX = 25 below.
    /// </summary>
    public const int ITEM_THROW = Item_pos_1;


    // -------------------
    public const int MAX = 25;
}

public struct PGS_TYPE
{
    public const int NONE = 0;
    public const int STAGEID = 1;
    public const int ACCOUNT_LEVEL = 2;
    public const int TRAINING = 3;
    public const int CHARACTER_GET = 4;
    public const int DUNGEONID = 5;
}

public struct PROHIBIT
{
    /// <summary>
    /// Distinct powers of two that can be OR-ed into one mask: 1 | 4 = 5 sets both the nick-name
    /// and the chat bit.
    /// </summary>
    public const int PROHIBIT_NICK_NAME = 1;
    public const int PROHIBIT_GUILD_NAME = 2;
    public const int PROHIBIT_CHAT = 4;
}

public struct PVP_BATTLE_LIST_TYPE
{
    public const int NORMAL = 1;
    public const int REFRESH = 2;
    public const int DIA = 3;
}

public struct SERVER_MARKET_TYPE
{
    public const int COMMON = 0;
    public const int PLAY_STORE = 1;
    public const int APP_STORE = 2;
}

public struct HELP_POPUP
{
    public const int TRAINING = 1;
    public const int TEAM_SETTING = 2;
    public const int CHAR_EVOLUTION = 3;
    public const int ITEM_UPGRADE = 4;
    public const int ITEM_PRODUCTION = 5;
    /// <summary>
    /// Numbering skips 6 and 11.
    /// </summary>
    public const int CHARACTER_INFO = 7;
    public const int GOLD_LUCKY_BOX = 8;
    public const int DIA_LUCKY_BOX = 9;
    public const int VIP_LUCKY_BOX = 10;
    public const int STATE_INFO = 12;
    public const int SKILL_REFORGE = 13;
    public const int PVP = 14;
    public const int WEEKLYGACHA = 15;
    public const int WEEKLY_DUNGEON = 16;
    public const int IMMORTAL_DUNGEON = 17;
    public const int FRIEND_DUNGEON = 18;
    public const int ATTRIBUTE_LUCKY_BOX = 19;
    public const int GUILD = 20;
    public const int BINGO = 21;
    public const int JEWEL = 22;
    public const int JEWEL_RECOMMEND = 23;
    public const int SPIRIT_SANCTUM = 24;
    public const int MULTI_PVP = 25;
    public const int SPIRIT = 26;
    public const int SOUL_STONE_SUCTION = 27;
    public const int JEWELTREE_MILEAGE = 28;
    public const int STAGE_STORY = 29;
    public const int COLLECTION_STORY = 30;
    public const int COLLECTION_FEATURE = 31;
}

public enum SDK_PLATFORM_TYPE
{
    /// <summary>
    /// NONE comes last with the value 2, so default(SDK_PLATFORM_TYPE) is PRIVITIA, not NONE.
    /// </summary>
    PRIVITIA,
    WELMEZA,
    NONE,
}

/// <summary>
/// Only the first value is set: WELMEZA_QA_SERVER is 4 and WELMEZA_BRANCH_LIVE_SERVER 9.
/// </summary>
public enum SERVER_TYPE
{
    PRIVITIA_DEV_SERVER = 0,
    PRIVITIA_QA_SCRIPT_SERVER,
    PRIVITIA_LIVECLONE_SERVER,
    PRIVITIA_LIVECLONE2_SERVER,


    WELMEZA_QA_SERVER,
    WELMEZA_REV_SERVER,
    WELMEZA_LIVE_SERVER,

    WELMEZA_BRANCH_QA_SERVER,
    WELMEZA_BRANCH_REV_SERVER,
    WELMEZA_BRANCH_LIVE_SERVER,

    ALPHA,          // the addresses of Resources/NetworkSettings.json as they are
}

public struct SERVICE
{
    /// <summary>
    /// Starts at 1, one above ServerInfo: SERVICE.REVIEW is 2 where ServerInfo.REVIEW is 1.
    /// </summary>
    public const int DEV = 1;
    public const int REVIEW = 2;
    public const int LIVE = 3;
}

public enum LogLevel
{
    TEST_MODE = 0,
    DEBUG     = 1,
    RELEASE   = 2,
}

public enum LANGUAGE_TYPE
{
    /// <summary>
    /// Zero-based with KOR first, unlike LanguageType (GAME_LANG_EN = 1, GAME_LANG_KO = 2), so a
    /// cast between them mismatches languages.
    /// </summary>
    KOR,
    ENG,
    JPN,
    CHN,
    TW,
}

public enum LDEFXAttachSlot
{
    /// <summary>
    /// Ordered differently from ATTACH_TAG: Attach_Head is 1 here but HEAD is 3 there, so the two
    /// must be mapped by name.
    /// </summary>
    Attach_Root,
    Attach_Head,
    Attach_Hand_Left,
    Attach_Hand_Right,
    Attach_Weapon,
    Attach_Spine,
    Attach_Pelvis,
}

public struct FILL_DEAL
{
    public const int FILL_DEAL_TOUCH_BEGAN      = 0;
    public const int FILL_DEAL_MOVEMENT_STARTED = 1;
    public const int FILL_DEAL_TOUCH_ENDED      = 2;
    public const int FILL_DEAL_TOUCH_CLICK      = 3;
}

public struct HIT_ATTRIBUTE
{
    /// <summary>
    /// Signed around NORMAL = 0, so the sign alone separates stronger hits (1) from weaker ones
    /// (-1).
    /// </summary>
    public const int SMITE      =  1;
    public const int NORMAL     =  0;
    public const int WEAK       = -1;
}

//=================================================================================

public struct LOCAL_PUSH_INDEX
{
    public const int ENERGY_FULL = 1;
    public const int DIA_LUCKYBOX_READY = 2;
    public const int COMEBACK = 3; //장기 미접속 유저
    public const int TRAINING = 4;
    public const int WEEKLYGACHAFREE = 5;
    public const int JEWELTREE = 6;
    public const int SKILLPOINT = 7;
    /// <summary>
    /// HOTTIME_n equals n + 7: HOTTIME_1 is 8 and HOTTIME_21 is 28.
    /// </summary>
    public const int HOTTIME_1 = 8;
    public const int HOTTIME_2 = 9;
    public const int HOTTIME_3 = 10;
    public const int HOTTIME_4 = 11;
    public const int HOTTIME_5 = 12;
    public const int HOTTIME_6 = 13;
    public const int HOTTIME_7 = 14;
    public const int HOTTIME_8 = 15;
    public const int HOTTIME_9 = 16;
    public const int HOTTIME_10 = 17;
    public const int HOTTIME_11 = 18;
    public const int HOTTIME_12 = 19;
    public const int HOTTIME_13 = 20;
    public const int HOTTIME_14 = 21;
    public const int HOTTIME_15 = 22;
    public const int HOTTIME_16 = 23;
    public const int HOTTIME_17 = 24;
    public const int HOTTIME_18 = 25;
    public const int HOTTIME_19 = 26;
    public const int HOTTIME_20 = 27;
    public const int HOTTIME_21 = 28;
}

public enum PaymentType
{
    STORE, // default
    AGENCY,
}

public struct GRAPHIC_DEFAULT 
{
    public const float DEFAULT_SHADOW_LIGHTNESS = 0.25f;
}

public struct RANK_TYPE
{
    public const int PVP_RANK = 1;
    public const int PVP_RATE = 2;
}
