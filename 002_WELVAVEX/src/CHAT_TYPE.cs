/// <summary>
/// Chat channel codes: the all-players channel is 1, the guild channel 2.
/// </summary>
public struct CHAT_TYPE
{
    public const int NORMAL					= 1 ; // 전체
    public const int GUILD					= 2 ; // 길드
}
