/// <summary>
/// Defines network codes for bless goods, reward classes, skill cost kinds and sub-kinds, and MP
/// heal and regen kinds. Values are plain ints, with no logic attached.
/// </summary>
public struct FRIEND_DUNGEON_BLESS_GOODS_TYPE
{
    public const int TYPE_CURRENCY_DIAMOND = 0;
    public const int TYPE_CURRENCY_CRYSTAL = 1;
}

public struct REWARD_CLASS
{
    public const int IMMORTAL = 1;                                  //신계던전
    public const int GUILD_DUNGEONE = 2;                            //길드던전
    public const int FRIEND_BOSS = 4;                               //친구보스공략전
    public const int SINGLE_PVP_DAILY = 6;                          //일일보상PVP
    public const int MULTI_PVP_DAILY = 16;                          //일일보상 멀티 PVP
    public const int PVP_WEEKLY = 91;                              //PVP주간보상
}

public struct SKILL_COST_TYPE
{
    public const int COST_MANA = 0;
    public const int COST_HP = 1;
    /// <summary>
    /// These take their values from SKILL_COST_SUB_TYPE, 1 and 2, so they change whenever those
    /// constants change.
    /// </summary>
    public const int COST_COUNT = SKILL_COST_SUB_TYPE.COST_SUB_ABS, COST_DAMAGE = SKILL_COST_SUB_TYPE.COST_SUB_RATE;
}

public struct SKILL_COST_SUB_TYPE
{
    public const int COST_SUB_ABS = 1;
    public const int COST_SUB_RATE = 2;
}

public struct MP_HEAL_TYPE
{
    public const int MP_HEAL_REGEN = 0;
    public const int MP_HEAL_BUFF = 1;
    public const int MP_HEAL_KILL = 2;
    public const int MP_HEAL_LINK_CLEAR = 3;
    public const int MP_HEAL_NORMAL_ATTACK = 4;
    public const int MP_HEAL_USE_SKILL = 5;
}

public struct REGEN_MP_TYPE
{
    /// <summary>
    /// ABS marks a fixed amount and RATE a proportional one, as in the cost sub-types.
    /// </summary>
    public const int REGEN_TYPE_ABS = 0;
    public const int REGEN_TYPE_RATE = 1;
}
