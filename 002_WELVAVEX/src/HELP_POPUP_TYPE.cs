// Screen modes and states under the names the screens use.

/// <summary>
/// UIManager.ShowHelpPopup types; the values are HELP_POPUP's.
/// </summary>
public enum HELP_POPUP_TYPE
{
	TRAINING = HELP_POPUP.TRAINING,
	TEAM_SETTING = HELP_POPUP.TEAM_SETTING,
	EVOLUTION = HELP_POPUP.CHAR_EVOLUTION,
	ITEM_ENHANCE = HELP_POPUP.ITEM_UPGRADE,
	ITEM_PRODUCTION = HELP_POPUP.ITEM_PRODUCTION,
	CHARACTER_INFO = HELP_POPUP.CHARACTER_INFO,
	GOLD_LUCKYBOX = HELP_POPUP.GOLD_LUCKY_BOX,
	DIA_LUCKYBOX = HELP_POPUP.DIA_LUCKY_BOX,
	STATE_INFO = HELP_POPUP.STATE_INFO,
	SKILL_UPGRADE = HELP_POPUP.SKILL_REFORGE,
	PVP = HELP_POPUP.PVP,
	WEEKLY_GACHA = HELP_POPUP.WEEKLYGACHA,
	WEEKLY_DUNGEON = HELP_POPUP.WEEKLY_DUNGEON,
	IMMORTAL_DUNGEON = HELP_POPUP.IMMORTAL_DUNGEON,
	FRIEND_DUNGEON = HELP_POPUP.FRIEND_DUNGEON,
	ATTRIBUTE_LUCKYBOX = HELP_POPUP.ATTRIBUTE_LUCKY_BOX,
	GUILD = HELP_POPUP.GUILD,
	BINGO = HELP_POPUP.BINGO,
	JEWEL = HELP_POPUP.JEWEL,
	RECOMMEND_JEWEL = HELP_POPUP.JEWEL_RECOMMEND,
	SPIRIT_SANCTUM = HELP_POPUP.SPIRIT_SANCTUM,
	MULTI_PVP = HELP_POPUP.MULTI_PVP,
	SPIRIT = HELP_POPUP.SPIRIT,
	SUCTION = HELP_POPUP.SOUL_STONE_SUCTION,
	JEWEL_TREE = HELP_POPUP.JEWELTREE_MILEAGE,
	STAGE_STORY = HELP_POPUP.STAGE_STORY,
	COLLECTION_STORY = HELP_POPUP.COLLECTION_STORY,
	COLLECTION_FREATURE = HELP_POPUP.COLLECTION_FEATURE,
}

/// <summary>
/// Button actions of Message table rows, in the order PopupManager handles them.
/// </summary>
public enum MESSAGE_ACT_NUM
{
	NONE,
	CLOSE_POPUP,
	RE_START,
	QUIT_GAME,
	MOVE_CASH_SHOP,
	MOVE_GOLD_SHOP,
	MOVE_CASTLE_SHOP,
	MOVE_ENERGY_SHOP,
	MOVE_RAID_GUILD_RECEIPT,
	MOVE_DARK_SHOP,
	MOVE_FRIEND_BOSS_RUINS,
	MOVE_HERO_GAMBLE,
	MOVE_HIDDEN_SHOP,
	MOVE_MAIL,
	MOVE_SPIRIT_GAMBLE,
}

/// <summary>
/// Values returned by Util.GetEquipmentEvolutionState.
/// </summary>
public enum EQUIP_EVOLUTION
{
	NON_OPEN = EQUIPMENT_EVOLUTION_STATE.LIMIT_LEVEL,
	LACK_MONEY = EQUIPMENT_EVOLUTION_STATE.NONE,
	ENABLE_EVOLUCHON = EQUIPMENT_EVOLUTION_STATE.POSSIBLE,
	COMPLETE = EQUIPMENT_EVOLUTION_STATE.COMPLETE,
}

public struct Advence
{
	/// <summary>
	/// Background colour of LDAdvence.SetAdvence; 0 is the plain one.
	/// </summary>
	public enum TYPE { NORMAL }
}

/// <summary>
/// Cells of the awakening stone grid.
/// </summary>
public enum SPIRIT_AWAKE_GRADE { MAX = 4 }

public struct SoulStoneSuctionPanelValues
{
	/// <summary>
	/// Five heroes to a team row, three rows in view.
	/// </summary>
	public const int MAX_PVP_POS_COUNT_PER_LINE = 5, MAX_PVP_POS_LINE_COUNT = 3;
}

/// <summary>
/// LDStringWrapper.ParseSkillSimpleDescription parts: 1 the description only.
/// </summary>
public enum STRING_WRAPPER { SKILL_DESC = 1 }

/// <summary>
/// Util.ShowWWWError popup types.
/// </summary>
public enum WWW_ErrorPopupType { NOPOPUP, ONLY_POPUP, RESTART, QUIT }

/// <summary>
/// A grade 0 hero is not recruited yet.
/// </summary>
public enum RECRUIT_STATE { NO_RECRUIT }

public enum EvolutionGradeType { NONE, NORMAL }

/// <summary>
/// Jewel state bits of Util.GetJewelState; the values are JEWEL_STATE's.
/// </summary>
public enum E_JewelState { NORMAL = JEWEL_STATE.NONE, STUFF = JEWEL_STATE.MAX_LEVEL, B_SHOW = JEWEL_STATE.EMPTY }

public struct JEWEL_FLAG
{
	public const int LEVELABLE_BY_GOLD = JEWEL_STATE.MAX_LEVEL;
}

public enum LDJewelState { NEXTGRADE = JEWEL_STATE.SHINE }

/// <summary>
/// JewelGradeData.IsShine is 1 for a shine jewel and 0 for a plain one; NONE is no jewel.
/// </summary>
public enum JewelIsShine { NONE = -1, TRUE = 1 }

/// <summary>
/// The wing follows the six equipment parts.
/// </summary>
public enum PARTS_TYPE { PARTS_WEAPON = PART_TYPE.PART_WEAPON, PARTS_LIGHT_WING = PART_TYPE.PART_MAX + 1 }

public enum EnterDungeonType { heroesTower = DUNGEON_TYPE.HEROES_TOWER }

namespace LDEnum
{
	public enum MONEY { GOLD = CURRENCY.GOLD, POINT_EXP = CURRENCY.ACCOUNT_EXP }

	public enum ITEMS_REWARD_TYPE
	{
		GOLD = CURRENCY.GOLD,
		ETC_ITEM = CURRENCY.ITEM,
		SOUL_STONE = CURRENCY.SOUL_STONE,
		SPIRIT_TICKET = CURRENCY.TRAIN_TICKET,
		SPIRIT = CURRENCY.SPIRIT,
		HERO_EXP = CURRENCY.CHARACTER_EXP,
	}

	public enum EF_ITEM_TYPE { MASTERY_EXP = CURRENCY.CHARACTER_EXP, RANKPOINT = CURRENCY.HONOR_POINT }
}

/// <summary>
/// The three multi PvP teams.
/// </summary>
public enum TeamIndex { ONE = 1, TWO, THREE }

/// <summary>
/// Places of a team.
/// </summary>
public enum Position { Count = 5 }

public struct NetworkIndicatorManager
{
	/// <summary>
	/// NetworkManager.AddIndicator types: 3 counts the request without showing the indicator.
	/// </summary>
	public struct INDICATE_TYPE
	{
		public const int NONE = 3;
	}
}

public struct LDUserCostume
{
	/// <summary>
	/// Costume 0 is the hero's own look.
	/// </summary>
	public const int BASE_COSTUME_ID = 0;
}
