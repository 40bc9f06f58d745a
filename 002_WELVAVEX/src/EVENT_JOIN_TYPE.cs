public struct EVENT_JOIN_TYPE
{
    /// <summary>
    /// 0 means no join rule.
    /// </summary>
    public const int NONE = 0;
    public const int DAY = 1; // 신청한 일자에 이벤트 참여 
    public const int LAUNCHING = 2; // 론칭 처음 시점에 이벤트 참여
}
