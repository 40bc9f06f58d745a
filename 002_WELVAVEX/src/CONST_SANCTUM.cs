/*
 * Sanctum stage states are single bits from 1 to 32 that can be OR-ed together, for example CLEAR
 * | REWARD_ABLE = 9, plus two reset kinds.
 */
using UnityEngine;

public struct SANCTUM_STAGE_STATE
{
    public const int NONE = 0;
    public const int CLEAR = 1;
    public const int JOIN_ABLE = 2;
    public const int JOIN_UNABLE = 4;
    public const int REWARD_ABLE = 8;
    public const int REWARD_UNABLE = 16;
    public const int SECESSION = 32;
}

public struct SANCTUMLIST_RESET
{
    public const int NONE_RESET = 0;
    public const int TICKET_RESET = 1;
}
