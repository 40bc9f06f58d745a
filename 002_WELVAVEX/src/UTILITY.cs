/// <summary>
/// Gathers item and equipment codes, spirit state bits, control-state enums, inventory expansion
/// codes and price-rate categories. ITEM_TYPE mixes its own item numbers with aliases whose values
/// come from CURRENCY, so both kinds sit in one set of names. PART_TYPE repeats the part numbering
/// of the guide structs. PRICE_RATE_TYPE runs from 1 to 16 without gaps.
/// </summary>
public struct ITEM_TYPE
{
    public const int EQUIP = 1;
    public const int BOX = 6;
    public const int JEWEL = 14;
    public const int ITEM_TYPE_CHARACTER = 15;
    public const int TICKET = 16;
    /// <summary>
    /// Currency codes of rewards and prices under item-type names.
    /// </summary>
    public const int ITEM_Gold = global::CURRENCY.GOLD, CURRENCY = global::CURRENCY.DIAMOND, ITEM = global::CURRENCY.ITEM;
    /// <summary>
    /// global:: is needed because inside ITEM_TYPE the name CURRENCY means the field declared
    /// above, not the type; ENCHANT_RUINS and RUINS_CREATE_STAND_ON share one relic value.
    /// </summary>
    public const int ENCHANT_RUINS = global::CURRENCY.NORMAL_RELIC, RUINS_CREATE_STAND_ON = global::CURRENCY.NORMAL_RELIC, ENCHANT_RUINS_BLESS = global::CURRENCY.HOLY_RELIC;
}

public struct PART_TYPE
{
    public const int PART_WEAPON = 1;
    public const int PART_HELMET = 2;
    public const int PART_ARMOR = 3;
    public const int PART_EARRING = 4;
    public const int PART_NECKLACE = 5;
    public const int PART_BRACELET = 6;

    /// <summary>
    /// Equals PART_BRACELET, so a loop from PART_WEAPON to PART_MAX inclusive visits each part
    /// exactly once.
    /// </summary>
    public const int PART_MAX = 6;
}

public struct SPIRIT_STATE
{
    public const int NONE = 0;
    /// <summary>
    /// Nonzero states are separate bits, so MAX_LEVEL | MAX_GRADE = 6 holds both.
    /// </summary>
    public const int EMPTY = 1;	//	비어있음
    public const int MAX_LEVEL = 2;	// 최대 레벨
    public const int MAX_GRADE = 4;	// 최대 등급
}

public enum LDPlayerStateCollection
{
    LDControlState_Idle,
    LDControlState_Run,
    LDControlState_Attack,
    LDControlState_Damage,
    LDControlState_Ready,
    LDControlState_StageMove,
    LDControlState_Die,
    LDControlState_SkillCast,
    LDControlState_Skill,
    LDControlState_UnControlable,
    LDControlState_Direction,
    LDControlState_ActivenessAttack,
    LDControlState_Ceremony,
}

public enum LDStateCollection
{
    /// <summary>
    /// These four match the first four LDPlayerStateCollection values, 0 to 3, so a cast between
    /// the enums keeps their meaning.
    /// </summary>
    LDControlState_Idle = 0,
    LDControlState_Run = 1,
    LDControlState_Attack = 2,
    LDControlState_Damage = 3,
}

public struct INVEN_ADD_TYPE
{
    public const int JEWEL = 5;
    public const int SPIRIT = 16;
}

public struct PRICE_RATE_TYPE
{
    public const int GOLD = 1;
    public const int ENERGY = 2;
    public const int NORMAL_SHOP = 3;
    public const int CLAN_SHOP = 4;
    public const int PVP_SHOP = 5;
    public const int HIDDEN_SHOP = 6;
    public const int PVP_RE_ENTER = 7;
    public const int TOWER_RE_ENTER = 8;
    public const int CP_SHOP = 9;
    public const int ADD_JEWEL_SLOT = 10;
    public const int TRAINING_TICKET = 11;
    public const int DARK_SHOP = 12;
    public const int SANCTUM_TICKET = 13;
    public const int ADD_SPIRIT_STASH = 14;
    public const int MULTI_PVP_RE_ENTER = 15;
    public const int MULTI_PVP_SHOP_RENEW = 16;
}
