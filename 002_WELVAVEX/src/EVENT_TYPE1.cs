public struct EVENT_TYPE1
{
    // Category
    public const int ATTENDANCE                     =	1;	// 출첵
    /// <summary>
    /// Several constants share values, such as LOGIN, JOY_CITY and CHAT_NOTICE all at 2, so one
    /// switch cannot case two of them.
    /// </summary>
    public const int LOGIN                          = 2;    // 로그인
    public const int NEW_ACCOUNT                    = 3;    // 신규 계정

    public const int JOY_CITY                       = 2;    // 이벤트 참여 화면 
    public const int SHOP_CATEGORY                  = 3;    // 상점 카테고리
    public const int GAME_MODE                      = 4;    // 게임 모드 
    public const int ASSET_TYPE                     = 5;    // 재화
    public const int POPUP                          = 1;    // event_popup
    public const int CHAT_NOTICE                    = 2;    // chatting notice
    /// <summary>
    /// 3 equals POPUP | CHAT_NOTICE, as in EVENT_NOTICE_TYPE.
    /// </summary>
    public const int POPUP_CHAT_NOTICE              = 3;    // popup_chatting_notice
}
