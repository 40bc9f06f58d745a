// Goods categories, VIP counters and asset codes under the names the shop screens use; the
// values are those of CATEGORY_TYPE, CURRENCY and PRICE_RATE_TYPE.

public enum SHOP_CATEGORY
{
	SHOP_CATEGORY_BEGINNER = CATEGORY_TYPE.DIA_FIRST_BUY,
	SHOP_CATEGORY_TIMEDEAL = CATEGORY_TYPE.DIA_MONTLY,
	SHOP_CATEGORY_COIN = CATEGORY_TYPE.LUCKY_GOLD_FREE,
	SHOP_CATEGORY_GOLDBOX = CATEGORY_TYPE.LUCKY_GOLD_NORMAL,
	SHOP_CATEGORY_DIAMONDBOX2 = CATEGORY_TYPE.LUCKY_DIA_FREE,
	SHOP_CATEGORY_DIAMONDBOX = CATEGORY_TYPE.LUCKY_DIA_NORMAL,
	SHOP_CATEGORY_VIPBOX = CATEGORY_TYPE.LUCKY_VIP,
}

public enum GOODS_CATEGORY { E_SPIRIT_INVEN = CATEGORY_TYPE.ADD_SPIRIT_STASH }

public enum GOODS_CATEGORY_TYPE { GC_PVPENTERTICKET_PRICE = CATEGORY_TYPE.PVP_ENTER_TICKET, GC_PVETICKET_PRICE = CATEGORY_TYPE.MULTI_PVP_ENTER_TICKET }

public enum GOODS_TYPE { DIA = CURRENCY.DIAMOND, ITEM = CURRENCY.ITEM, JEWEL_INVEN_EXTENSION = CATEGORY_TYPE.ADD_JEWEL_STASH }

public enum GoodsType { MatchMakingRefreshCash = CATEGORY_TYPE.MULTI_PVP_REFRESH }

public struct GoodsType_Jewel
{
	public const int Cost = CATEGORY_TYPE.JEWEL_PROMOTION;
}

public struct GoodsType_SkillPoint
{
	public const int Cost = CATEGORY_TYPE.SKILL_BOOK;
}

public enum GoodsCategory { Jump = CATEGORY_TYPE.IMMORTAL_JUMP }

public struct GoodsTable
{
	public struct CATEGORY
	{
		public const int EVENT_BINGO_BUY = CATEGORY_TYPE.BINGO_RUN;
		public const int EVENT_BINGO_SPECIAL_RUN = CATEGORY_TYPE.BINGO_SPECIAL_RUN;
		public const int EVENT_BINGO_CHANGE = CATEGORY_TYPE.BINGO_CHANGE_REWARD;
	}
}

public struct LDBaseEnums
{
	public enum Goods_Category { JEWEL_PROMOTION = CATEGORY_TYPE.JEWEL_PROMOTION }
}

public struct Shop
{
	public enum Category { C_GOLD_SHOP = CATEGORY_TYPE.GOLD, C_SANCTUM_TICKET_SHOP = CATEGORY_TYPE.SANCTUM_TICKET }
}

/// <summary>
/// VIP counters are kept per goods category.
/// </summary>
public enum Vip_Info_Type { VT_GOLD_SHOP = CATEGORY_TYPE.GOLD, VT_SANCTUM_TICKET_SHOP = CATEGORY_TYPE.SANCTUM_TICKET }

public enum VIP_FREE_ITEM_ID { V_PIECE_RANDOM = CATEGORY_TYPE.WEEKLY_GACHA_DAILY_FREE }

public enum PriceBuyType { PBT_GOODS = PRICE_RATE_TYPE.GOLD }

/// <summary>
/// Util.ShowCannotAbleVipButton types: 0 checks nothing, 12 the skip ticket purchase.
/// </summary>
public enum CANNOT_ABLE_VIP_BUTTON_TYPE { NONE = 0, DUNGEON_SKIP_00 = 12 }

/// <summary>
/// Common_CurrencyButton shapes.
/// </summary>
public enum CURRENCY_BUTTON_SORT_NUMBER { first = Common_CurrencyButton.Shape_Type.BLUE, second = Common_CurrencyButton.Shape_Type.GREEN }

public struct CommonButtonType
{
	public const int Pink = Common_CurrencyButton.Shape_Type.GREEN_SERIF;
}

public enum SPRITE_COLOR { NAVY = Common_CurrencyButton.Shape_Type.BLUE_SERIF }

public struct ASSET_ID
{
	public const int GOLD = CURRENCY.GOLD, ENERGY = CURRENCY.ENERGY;
}

public struct AssetTable
{
	public const int TIMEDIA = CURRENCY.SANCTUM_RESET_TICKET;
}

public struct CURRENCY_ID
{
	public const int MP = CURRENCY.DIAMOND;
}

public struct NetDefine
{
	public enum Currency { Jewel = CURRENCY.DIAMOND, Crystal = CURRENCY.HOLY_CRYSTAL }

	public enum UISOUND { UNVEIL_RUINS_BOX_NORMAL = UISound.GetReward, GET_RUINS_BOX = UISound.GetReward, BLESSING_RUINS_BOX = UISound.EnchantSound }
}

/// <summary>
/// Reward kinds of bingo cells.
/// </summary>
public enum REWARD_TYPE { ITEM = CURRENCY.ITEM, SOULSTONE = CURRENCY.SOUL_STONE }

public enum REWARD_LIST_INDEX { BASIC_INFORMATION }

public enum EVENT_TYPE { EVENT_BINGO_LEVEL = 1 }

public struct Common
{
	public enum ePriceRateType
	{
		GoldUp = PRICE_RATE_TYPE.GOLD,
		StaminaAdd = PRICE_RATE_TYPE.ENERGY,
		NormalShopUp = PRICE_RATE_TYPE.NORMAL_SHOP,
		GuildShopUp = PRICE_RATE_TYPE.CLAN_SHOP,
		AreanShopUp = PRICE_RATE_TYPE.PVP_SHOP,
		SecretShopUp = PRICE_RATE_TYPE.HIDDEN_SHOP,
		PvPRe_EnterUp = PRICE_RATE_TYPE.PVP_RE_ENTER,
		TOHRe_EnterUp = PRICE_RATE_TYPE.TOWER_RE_ENTER,
		HeartShopUp = PRICE_RATE_TYPE.CP_SHOP,
		JewelInvenExpand = PRICE_RATE_TYPE.ADD_JEWEL_SLOT,
		Training_Ticket = PRICE_RATE_TYPE.TRAINING_TICKET,
		Dark_ShopUp = PRICE_RATE_TYPE.DARK_SHOP,
		SpirSanctuaryExpand = PRICE_RATE_TYPE.SANCTUM_TICKET,
		SpirInvenExpand = PRICE_RATE_TYPE.ADD_SPIRIT_STASH,
		TeamPvPRe_EnterUp = PRICE_RATE_TYPE.MULTI_PVP_RE_ENTER,
		TeamPvPShopUp = PRICE_RATE_TYPE.MULTI_PVP_SHOP_RENEW,
	}

	public enum JEWEL_STATE { EMPTY = global::JEWEL_STATE.EMPTY, SHINE = global::JEWEL_STATE.SHINE, MAX_LEVEL = global::JEWEL_STATE.MAX_LEVEL, MAX_SUPERGRADE = global::JEWEL_STATE.MAX_SUPER_GRADE }

	public enum SPIRIT_STATE { EMPTY = global::SPIRIT_STATE.EMPTY, MAX_SPIRIT_LEVEL = global::SPIRIT_STATE.MAX_LEVEL, MAX_SPIRIT_GRADE = global::SPIRIT_STATE.MAX_GRADE }

	public enum DUNGEON_TYPE { NORMAL = global::DUNGEON_TYPE.NORMAL_DUNGEON, HERODUNGEON = global::DUNGEON_TYPE.HEROES_TOWER, WEEKLY = global::DUNGEON_TYPE.WEEKLY_DUNGEON }

	public enum GoodsCategory { JewelSlotExtend = CATEGORY_TYPE.ADD_JEWEL_STASH }

	public enum InventoryType { Jewel = INVEN_ADD_TYPE.JEWEL }
}
