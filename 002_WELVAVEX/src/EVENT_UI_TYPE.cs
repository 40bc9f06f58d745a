public struct EVENT_UI_TYPE
{
    public const int NONE                            = 0 ;  // 없음
    public const int SINGLE_REWARD                   = 1 ;  // 단일 보상
    public const int MULTY_REWARD                    = 2 ;  // 다중 보상
    public const int NOTICE                          = 3 ;  // 공지
    public const int COUPON                          = 4 ;
    public const int ATTENDACNE                      = 5 ;  // 매일 출첵하는 이벤트 
    public const int FUND                            = 6 ;  // 투자
    public const int SALE                            = 7 ;  // 세일
    public const int FIRST_SERVED                    = 8 ;  // 첫 결제
    /// <summary>
    /// MAX equals FIRST_SERVED 8, the last value, so a loop to &lt;= MAX includes it while &lt; MAX
    /// skips it.
    /// </summary>
    public const int MAX                             = 8 ;
}
