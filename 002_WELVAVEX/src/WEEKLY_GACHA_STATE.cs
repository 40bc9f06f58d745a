/*
 * Weekly gacha states are single bits from 1 to 128 plus NONE 0, so one int can hold several, for
 * example MAINAGE_FREE | SILVER_FREE = 9.
 */
using UnityEngine;

public struct WEEKLY_GACHA_STATE
{
    public const int NONE           = 0;
    public const int MAINAGE_FREE   = 1;
    public const int MAINAGE_GOLD   = 2;
    public const int MAINAGE_CRYSTAL= 4;
    public const int SILVER_FREE    = 8;
    public const int SILVER_GOLD    = 16;
    public const int GOLD_FREE      = 32;
    public const int GOLD_DEL_FREE  = 64;
    public const int GOLD_DEL       = 128;
}
