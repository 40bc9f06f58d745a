// 이벤트 보상 및 조건 설정 관련 카테고리 그룹 
public struct EVENT_CATEGORY
{
    /// <summary>
    /// 0 means no category.
    /// </summary>
    public const int NONE              = 0;
    // CONDITION
    public const int ATTENDANCE_LOGIN  = 1; // 출석 카운트 
    public const int COUPON            = 2; // 쿠폰 사용 
    public const int SHOP              = 3; // 상점 구매 
    public const int GAME_DROP         = 4; // 게임 드랍 
    public const int CURRENCY          = 5; // 재화 획득 
    public const int ACCOUNT_LEVEL     = 6; // 계정 레벨 달성 
    public const int NOTICE            = 7; // 공지 사항 
    public const int TOWER_OPEN        = 8; // 레전드 타워 오픈 
    public const int TEXT              = 9; // 텍스트로 처리하는 이벤트 
    public const int WEEKLY_GACHA      = 10; // 위클리 소환 이벤트 
    public const int VIP_BOX           = 11; // VIP 상자 
    public const int GAME_CLEAR        = 12; // GAME 클리어 
    public const int EVENT             = 13; // 이벤트 

    public const int WEEKLY_DUNGEON_1  = 14; // 주간 '티탄의 던전' 이벤트
    public const int WEEKLY_DUNGEON_2  = 15; // 주간 '정령의 성역' 이벤트 

    public const int SHOP_SALE         = 16; // 상점 할인 구매(보상 타입이 아니고, 조건 타입이다)

    public const int LOGIN             = 17; // 접속 조건이다.

    // 클라이언트 체크 카테고리 
    public const int CURRENCY_GAIN     = 18; // 재화 소모
    public const int GAME_START        = 19; // 게임 시작
    /// <summary>
    /// SHOP_BUY 20 is separate from SHOP 3, so a check on one does not match the other.
    /// </summary>
    public const int SHOP_BUY          = 20; // 상점 구매 
    public const int GAME_SCORE        = 21; // 게임 점수 

    public const int SOUL_STONE_EX     = 22; // 소울 스톤 판매 

    // 인게임 외 획득 가능 카테고리 
    public const int ITEM_ENCHANT      = 23; // 유물 강화 


    public const int ITEM_EVOL         = 24; // 유물 진화 
    public const int ITEM_ADVANCE      = 25; // 유물 승급 
    public const int CHAR_EVOL         = 26; // 캐릭터 진화 
    public const int JEWEL_ENCHANT     = 27; // 보석 강화 
    public const int JEWEL_EVOL        = 28; // 보석 진화 
    public const int JEWEL_PROMOTION   = 29; // 보석 승급
    public const int JEWEL_TRANS       = 30; // 보석 치환
    public const int SKILL_LEVELUP     = 31; // 스킬 레벨업
    public const int SPIRIT_ENCHANT    = 32; // 정령 캐릭터 강화
    public const int JEWEL_HARVEST     = 33; // 보석 수확
    public const int FRIST_SERVED      = 34; // 최초 결제
    public const int FUND              = 35; // 투자
    /// <summary>
    /// This is a separate code from ATTENDANCE_LOGIN 1.
    /// </summary>
    public const int DAILY_EVENT_ATTENDANCE_LOGIN = 36; // 데일리 출석 카운트 
    /// <summary>
    /// 37 is the last contiguous value; 38 to 90 are unused before SEQ_NO 91.
    /// </summary>
    public const int SHOP_BUY_COUNT    = 37; // 구매 횟수 체크 

    // 이벤트 조건에 들어가는 이벤트와 무관한 예외 케이스  
    public const int SEQ_NO            = 91; // 데일리 출석에서 첫날에 출석 보상 
}
