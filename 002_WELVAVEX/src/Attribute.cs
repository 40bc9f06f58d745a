/// <summary>
/// Elemental attributes numbered from one, with NONE at zero and MAX as the upper bound.
/// </summary>
public enum ATTRIBUTE : int
{
    NONE    = 0,
    EARTH   ,
    AQUA    ,
    FIRE    ,
    WIND    ,
    LIGHT   ,
    DARK    ,
    MAX     , 
}

/// <summary>
/// Bit flags for combining attributes. Their order differs from ATTRIBUTE: FIRE is 1 here but 3
/// there.
/// </summary>
public struct ATTRIBUTE_BIT
{
    public const int NONE  = 0;
    public const int FIRE  = 1;
    public const int AQUA  = 2;
    public const int EARTH = 4;
    public const int WIND  = 8;
    public const int LIGHT = 16;
    public const int DARK  = 32;
}

public enum ATTRIBUTE_RELATION : int
{
    UP = 0,
    NORMAL,
    DOWN,
}
