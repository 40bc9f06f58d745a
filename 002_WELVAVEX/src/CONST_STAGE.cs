/// <summary>
/// Names stage reward kinds and stage advice codes, the codes used to pick advice shown for a
/// stage.
/// </summary>
public enum STAGE_REWARD_TYPE
{
    FIRST_REWARD = 0,
    COMMON_REWARD,
}

public struct STAGE_ADVICE_TYPE
{
    public const int NONE       = 0;
    public const int TRAINNING = 1;
    public const int ITEM_UPGRADE = 2;
    public const int ITEM_MAKE = 3;
    public const int TEAM_ATTRIBUTE = 4;

    //0x00000005 ~ 0x00000009까지 무조건 역할군 순차적으로 두개
    public const int TANKER_ADVICE_HEROES = 5;
    public const int DEALER_ADVICE_HEROES = 6;

    public const int TANKER_ADVICE_LUCKYBOX = 7;
    public const int DEALER_ADVICE_LUCKYBOX = 8;

    public const int PACKAGE = 9;

    /// <summary>
    /// Skips 10.
    /// </summary>
    public const int JEWEL = 11;

    /// <summary>
    /// Another tanker/dealer pair, at 12 and 13.
    /// </summary>
    public const int TANKER_ADVICE_TEAMPANEL = 12;
    public const int DEALER_ADVICE_TEAMPANEL = 13;
}
