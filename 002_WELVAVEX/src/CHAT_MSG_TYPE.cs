public struct CHAT_MSG_TYPE
{
    /// <summary>
    /// Values 1 to 3; 0 is not a message type.
    /// </summary>
    public const int USER_MSG					= 1 ; // 플레이어 메시지
    public const int CLIENT_MSG				    = 2 ; // 클라이언트 알림메시지
    public const int REPLAY_SHARE  = 3; // 리플레이 공유 메세지
}
