/// <summary>
/// Holds jewel tree tiers, jewel state codes, jewel colours, sort keys and fund states as
/// constants.
/// </summary>
public struct JEWELTREE_TYPE
{
    public const int NORMAL = 0;
    public const int RARE = 1;
}

public struct JEWEL_STATE
{
    public const int NONE = 0;
    /// <summary>
    /// Nonzero states are distinct bits, so they combine: MAX_LEVEL | SHINE = 3.
    /// </summary>
    public const int MAX_LEVEL = 1;
    public const int SHINE = 2;
    public const int MAX_SUPER_GRADE = 4;	// 초월 최고 단계 확인
    public const int EMPTY = 8;
}

public enum JEWEL_TYPE
{
    NONE = 0,
    RED = 1,
    BLUE = 2,
    GREEN = 3,
}

public enum JewelSortOptionType
{
    LEVEL,
    GRADE,
}

public struct FUND_STATE
{
    public const int NOT_JOIN = 0;		// 미 가입
    public const int JOIN = 1;			// 가입
    public const int JOIN_REWARD = 2;
    public const int END = 3;			// 기간 종료

    /// <summary>
    /// Equals END, 3, the highest fund state.
    /// </summary>
    public const int MAX = FUND_STATE.END;
}
