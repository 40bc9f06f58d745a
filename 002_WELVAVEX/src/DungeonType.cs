// Dungeon, stage and battle kinds under the names other screens use; the values are the dungeon
// modes of DUNGEON_TYPE and the codes of CURRENCY, ATTRIBUTE_BIT and ContentOpenManager.

/// <summary>
/// DungeonInfo.Type as Util.GetDungeonTypeString names it.
/// </summary>
public enum DungeonType
{
	NONE = 0,
	NORMAL = 1,
	CUSTOM = 1,
	DEFENSE = 1001,
	WEEKLY = 1101,
	COLOSSUS = 1401,
	PVP = 1701,
	PVP_TAG = 1901,
	GUILD = 2001,
	TOWER = 3001,
	CHALLENGE = 3101,
	SPIRIT = 4001,
	SPIRIT_SANCTUM = 4001,
}

/// <summary>
/// Dungeon modes of the result screen.
/// </summary>
public struct Mode_Dungeon_Server
{
	public const int Mode_Dungeon = DUNGEON_TYPE.NORMAL_DUNGEON;
	public const int Mode_ToH = DUNGEON_TYPE.HEROES_TOWER;
	public const int Mode_ImmortalTemple = DUNGEON_TYPE.IMMORTAL_DUNGEON;
	public const int Mode_FriendBoss = DUNGEON_TYPE.FRIENDBOSS_DUNGEON;
	public const int Mode_MultiPVP = DUNGEON_TYPE.PVP_MULTI;
	public const int Mode_Guild = DUNGEON_TYPE.GUILD_DUNGEON;
	public const int Mode_ClanDungeonSkip = DUNGEON_TYPE.GUILD_DUNGEON_SKIP;
	public const int Mode_Weekly = DUNGEON_TYPE.WEEKLY_DUNGEON;
	public const int Mode_STDungeon = DUNGEON_TYPE.HEROES_BATTLE;
	public const int Mode_Sanctum = DUNGEON_TYPE.SPIRIT_SANCTUM;
}

/// <summary>
/// Mode_ToH here is the goods category of a tower re-entry.
/// </summary>
public enum Mode_Server { Mode_PVP = DUNGEON_TYPE.PVP_SINGLE, Mode_ToH = CATEGORY_TYPE.HEROES_TOWER_RESET }

public enum GAME_TYPE
{
	NORMAL = DUNGEON_TYPE.NORMAL_DUNGEON,
	TOWER = DUNGEON_TYPE.HEROES_TOWER,
	ANCIENT = DUNGEON_TYPE.WEEKLY_DUNGEON,
	ST_DUNGEON = DUNGEON_TYPE.HEROES_BATTLE,
}

/// <summary>
/// Content numbers checked by ContentOpenManager.
/// </summary>
public struct ContentType
{
	public const int TOWER = ContentOpenManager.ConentType.CONTENT_HERO_TOWER;
	public const int CHALLENGE = ContentOpenManager.ConentType.CONTENT_PVP;
	public const int FRIEND_BOSS = ContentOpenManager.ConentType.CONTENT_FRIEND_BOSS;
	public const int HEROS_BATTLE = ContentOpenManager.ConentType.CONTENT_HERO_BATTLE;
	public const int WEEKLY = ContentOpenManager.ConentType.CONTENT_WEELKY_DUNGEON;
	public const int JEWEL = ContentOpenManager.ConentType.CONTENT_JEWEL_FOREST;
	public const int SPIRIT_SANCTUM = ContentOpenManager.ConentType.CONTENT_SPIRIT_SANCTUM;
	public const int IMMORTAL_TEMPLE_STAGE = ContentOpenManager.ConentType.CONTENT_IMMORTAL;
	public const int ARENA = ContentOpenManager.ConentType.CONTENT_MULTI_PVP;
}

/// <summary>
/// Column distance of LinkInfo and ImmotalTempleMob rows.
/// </summary>
public enum EAttackType { Close = 1, Middle, Long }

public enum DISTANCE { MELEE = EAttackType.Close }

/// <summary>
/// Attribute bits of a stage's monsters.
/// </summary>
public enum MOB_ATT
{
	MOB_ATT_NONE = ATTRIBUTE_BIT.NONE,
	MOB_ATT_FIRE = ATTRIBUTE_BIT.FIRE,
	MOB_ATT_WATER = ATTRIBUTE_BIT.AQUA,
	MOB_ATT_EARTH = ATTRIBUTE_BIT.EARTH,
	MOB_ATT_WIND = ATTRIBUTE_BIT.WIND,
	MOB_ATT_LIGHT = ATTRIBUTE_BIT.LIGHT,
	MOB_ATT_DARK = ATTRIBUTE_BIT.DARK,
}

/// <summary>
/// Box content types a stage drops.
/// </summary>
public enum DropType { Item = CURRENCY.ITEM, ITEM = CURRENCY.ITEM, Char = CURRENCY.SOUL_STONE, SOUL_STONE = CURRENCY.SOUL_STONE }

public struct EnumDef
{
	/// <summary>
	/// Where the lookup table says a soul stone drops.
	/// </summary>
	public enum DropSoulStoneItemKind { DUNGEON, GOODS }

	/// <summary>
	/// Goods categories of the soul stone shops, which CATEGORY_TYPE does not name.
	/// </summary>
	public enum GoodsCategory { CHARACTER_LOTTO_SILVER = CATEGORY_TYPE.LUCKY_GOLD_NORMAL, SOULSTONE_SHOP_STIG = 64, SOULSTONE_SHOP_MOBIUS, SOULSTONE_SHOP_GAIA, SOULSTONE_SHOP_ARKA }

	public enum StageInfoType { DAILY = DUNGEON_TYPE.HEROES_TOWER }
}

/// <summary>
/// Sanctum stage positions start at 1; from STAGE_1 on a stage has a previous one.
/// </summary>
public enum SanctumStage { STAGE_1 = 2 }

/// <summary>
/// A reward value of 0 has not been taken.
/// </summary>
public enum SanctumPrevStageValue { NULL }

public enum DifficultyType { NORMAL }

public enum StageType { BATTLE }
