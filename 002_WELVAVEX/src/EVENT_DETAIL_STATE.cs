public struct EVENT_DETAIL_STATE
{
    public const int NONE                           = 0; // 없음 

    /// <summary>
    /// ING is 1 here but 2 in EVENT_STATE, which has READY, so the two sets do not share numbers.
    /// </summary>
    public const int ING                            = 1; // 진행 중 
    public const int COMPLETE                       = 2; // 이벤트의 요건을 완료 하였으며, 이벤트 보상을 받지 않은 상태
    public const int END                            = 3; // 이벤트 완료 
    public const int EXPIRED                        = 4; // 이벤트 만료 
}
