public struct GUILD_JOIN_TYPE
{
    public const int FREE = 0;
    public const int NORMAL = 1;
}

/// <summary>
/// JOIN is 1, so TIME is 2 and RANK 3.
/// </summary>
public enum GUILD_DUNGEON_REWARD_TYPE
{
    JOIN = 1, // 참여 보상
    TIME,     // 시간 보상
    RANK      // 순위 보상
}
