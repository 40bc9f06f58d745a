/// <summary>
/// Kinds of level that scale daily quest rewards, with NONE at zero.
/// </summary>
public enum DAILY_QUEST_REWARD_TYPE : int
{
    NONE								= 0,
    GUILD_LEVEL						= 1,
    TICKET_VIP_LEVEL				= 2,
    VIP_LEVEL						= 3,            
}
