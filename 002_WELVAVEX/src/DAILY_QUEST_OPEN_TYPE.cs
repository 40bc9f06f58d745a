/// <summary>
/// When a daily quest opens: always, at an account level, or after guide completion.
/// </summary>
public struct DAILY_QUEST_OPEN_TYPE
{
    public const int ALWAYS_OPEN                = 0;
    public const int ACCOUNT_LEVEL_OPEN         = 1;
    public const int GUIDE_COMPLETE_OPEN        = 2;
}
