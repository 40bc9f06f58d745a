public struct EVENT_NOTICE_TYPE
{
    public const int POPUP							= 1 ;  // 팝업 띄우기
    public const int CHATTING						= 2 ;  // 채팅창 알림
    /// <summary>
    /// 3 equals POPUP | CHATTING, that is 1 | 2.
    /// </summary>
    public const int POPUPNCHATTING					= 3 ;  // 팝업 + 채팅창 알림
}
