// Constant holders of the game start, game end and purchase flow in LDNetworkManager.

/// <summary>
/// Dungeon modes sent to GameStartReq/GameEndReq; a sweep is the negative of its dungeon.
/// </summary>
public class PopupModeDefine
{
	public const int NORMAL_STAGE_V2 = DUNGEON_TYPE.NORMAL_DUNGEON;
	public const int NORMAL_SKIP = DUNGEON_TYPE.NORMAL_DUNGEON_SKIP;
	public const int TOWER_STAGE = DUNGEON_TYPE.HEROES_TOWER;
	public const int TOWER_SKIP = DUNGEON_TYPE.HEROES_TOWER_SKIP;
	public const int IMMORTAL_TEMPLE = DUNGEON_TYPE.IMMORTAL_DUNGEON;
	public const int FRIEND_BOSS = DUNGEON_TYPE.FRIENDBOSS_DUNGEON;
	public const int PVP = DUNGEON_TYPE.PVP_SINGLE;
	public const int HELL_VIOLENCE_MULTI_ARENA = DUNGEON_TYPE.PVP_MULTI;
	public const int CLAN_DUNGEON = DUNGEON_TYPE.GUILD_DUNGEON;
	public const int CLAN_DUNGEON_SKIP = DUNGEON_TYPE.GUILD_DUNGEON_SKIP;
	public const int WEEKLY_DUNGEON = DUNGEON_TYPE.WEEKLY_DUNGEON;
	public const int WEEKLY_DUNGEON_SKIP = DUNGEON_TYPE.WEEKLY_DUNGEON_SKIP;
	public const int HEROES_BATTLE = DUNGEON_TYPE.HEROES_BATTLE;
	public const int HEROES_BATTLE_SKIP = DUNGEON_TYPE.HEROES_BATTLE_SKIP;
	public const int SANCTUM = DUNGEON_TYPE.SPIRIT_SANCTUM;
}

/// <summary>
/// Message table codes shown by LDNetworkManager.
/// </summary>
public struct StringDefine
{
	public const string STR_NOT_ENOUGH_MOVE_SHOP = "Not_Enough_Move_Shop";
	public const string STR_IT_RETRY = "IT_Retry";
	public const string STR_NEED_REFRESH = "Need_Refresh";
	public const string STR_SHOP_UNAVAILABLE = "Shop_Unavailable";
	public const string STR_SHOP_UNAVAILABLE_IOS = "Shop_Unavailable_IOS";
	public const string STR_BUY_DIAMOND_CANCEL = "Buy_Diamond_Cancel";
	public const string STR_DAILY_REWARD_INFO = "Daily_Reward_Info";
	public const string STR_IN_D_MAILBOX = "Send_Mailbox";
	public const string STR_WEEKLY_SOULBOX_ERROR = "Weekly_Soulbox_Error";
}

public struct GachaDefine
{
	/// <summary>
	/// FastSaleShop category of the weekly gacha boxes (the bingo event is 3).
	/// </summary>
	public const int WEEKLY_GACHA_CATEGORY = 2;
}

public static class Define
{
	public const int MaxStarCount = (int)STAGE_STAR.MAX;
	/// <summary>
	/// Team numbers of GameDataManager's damage, take-damage and heal records.
	/// </summary>
	public const int TEAM_TYPE_FIRST = 1;
	public const int TEAM_TYPE_OPONENT = 2;
	public const int RESOURCE_DIAMOND_TYPE_USD = CURRENCY.CASH;

	public class PopupModeDefine : global::PopupModeDefine { }

	public struct Asset
	{
		public const int STAMINA = CURRENCY.ENERGY;
		public const int PVP_TICKET = CURRENCY.PVP_CNT;
		public const int M_PVP_TICKET = CURRENCY.MULTI_PVP_CNT;
		public const int SKILL_POINT = CURRENCY.SKIL_POINT;
	}

	public struct GAME_END_STATE
	{
		public const int STATE_NONE = global::GAME_END_STATE.NONE;
		public const int STATE_COMPLETE = global::GAME_END_STATE.NORMAL;
	}

	public struct GAME_END_TYPE
	{
		public const int PAUSE_NONE = 0;
		public const int PAUSE_GET = 1;
	}

	/// <summary>
	/// Indicator type of a request: 1 blocks touches without the loading animation.
	/// </summary>
	public struct Loading
	{
		public const int TYPE_GAME = 1;
	}

	public struct FunctionType
	{
		/// <summary>
		/// A live game whose result goes to the server, not a replay.
		/// </summary>
		public const GameBase.ReplayFuncStyle TYPE_POPUP = GameBase.ReplayFuncStyle.Style_None;
	}

	public struct Shop
	{
		public const int GOODS_PRESENT = CATEGORY_TYPE.DIA_GIFT;
		public const int GOODS_IMMORTAL_TEMPLE = CATEGORY_TYPE.IMMORTAL_RE_ENTER;
		public const int GOODS_SP = CATEGORY_TYPE.SKILL_BOOK;
	}

	public enum BENEFIT_OTHER_TYPE { ACCOUNTLIMIT_CASH }

	/// <summary>
	/// Unique and Passive are Char_Skill rows (active 1, aura 2); Ability and Normal are skill
	/// property types (normal attack 2, special 4).
	/// </summary>
	public enum PawnSkillType { Unique = CHAR_SKILL_TYPE.SKILL_ACTIVE, Passive = CHAR_SKILL_TYPE.SKILL_AURA, Ability = SKILL_TYPE.SKILL_NORMALATTACK, Normal = SKILL_TYPE.SKILL_SPECIAL }

	public struct Act
	{
		/// <summary>
		/// Immortal temple run states: a run in PLAYING or WAIT_TIMEOUT can be resumed.
		/// </summary>
		public struct State
		{
			public const int PLAYING = IMMORTAL_STATE.START;
			public const int WAIT_TIMEOUT = IMMORTAL_STATE.FIRST_LINK_CLEAR;
			public const int END = IMMORTAL_STATE.END;
			public const int RETRY = IMMORTAL_STATE.RETRY_PURCHASE;
		}
	}

	public enum REWARD_ACTION_TYPE { BUY_FROM_MARKETPLACE }

	public struct UISOUND
	{
		public const int BUTTON_L = UISound.BigButton;
	}
}
