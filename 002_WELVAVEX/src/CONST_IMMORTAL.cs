/*
 * Defines codes for immortal-dungeon states and the order of four elemental temples, numbered 1 to
 * 4.
 */
using UnityEngine;

public struct IMMORTAL_STATE
{
    public const int NONE = 0;
    public const int START = 1;
    public const int FIRST_LINK_CLEAR = 2;
    public const int END = 3;
    /// <summary>
    /// Skips 4 and 5, which no state here uses.
    /// </summary>
    public const int RETRY_PURCHASE = 6;
}

public struct IMMORTAL_STATE_ORDER
{
    // xml과 순서 동일.
    public const int EARTH_TEMPLE = 1;
    public const int WARTER_TEMPLE = 2;
    public const int FIRE_TEMPLE = 3;
    public const int WIND_TEMPLE = 4;
}
