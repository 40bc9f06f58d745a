/*
 * Defines spirit grades, awake size kinds, replace modes, sort keys and new-label visibility
 * codes.
 */
using UnityEngine;

public struct SPIRIT_GRADE
{
    /// <summary>
    /// Numbered 1 to 5 in the order C, B, A, S, SS, so integer comparison follows that order.
    /// </summary>
    public const int C = 1;
    public const int B = 2;
    public const int A = 3;
    public const int S = 4;
    public const int SS = 5;
}

public struct SPIRIT_AWAKE_GRADE_SIZE_TYPE
{
    public const int SMALL = 0;
    public const int BIG = 1;
}

public struct SPIRIT_REPLACE_TYPE
{
    public const int EQUIP = 0;
    public const int OVERLAY = 1;
    public const int CHANGE = 2;
}

public enum SpiritSortOptionType
{
    LEVEL,
    GRADE,
}

public struct NEW_LABEL_STATE
{
    public const int NONE = 0;
    public const int SHOW = 1;
    public const int HIDE = 2;
}
