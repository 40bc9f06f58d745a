/// <summary>
/// 컨텐츠 서버에서 사용하는 Category
/// </summary>
public struct CATEGORY_TYPE
{
    //////////////////////////////////////////////////////////////////////////////
    // [ 결재 관련 카테고리 ]	
    //////////////////////////////////////////////////////////////////////////////	


    public const int DIA_FIRST_BUY      = 1 ;   //최초 결재 
    /// <summary>
    /// Each value is unique within this struct; 32, 33, 35, 36, 54, 56 and 62 are unused.
    /// </summary>
    public const int DIA_MONTLY         = 2 ;   //월/년 정기 결재
    public const int DIA_NORMAL         = 3 ;   //일반 다이아 결재 
    public const int DIA_GIFT           = 4 ;   //다이아 선물 

    public const int GOLD               = 5 ;   //골드 결재 
    public const int ENERGY             = 6 ;   //에너지 결재 

    /// <summary>
    /// Free and paid draws of the same box take separate codes.
    /// </summary>
    public const int LUCKY_GOLD_FREE    = 7 ;   //골드복뽑기 무료 
    public const int LUCKY_GOLD_NORMAL  = 8 ;   //골드복뽑기 결재 
    public const int LUCKY_DIA_FREE     = 9 ;   //다이아 복뽑기 무료 
    public const int LUCKY_DIA_NORMAL   = 10 ;  //다이아 복뽑기 결재 
    public const int LUCKY_VIP          = 11 ;  //VIP 복뽑기 

    /// <summary>
    /// Ticket purchases are offset by 5 from CATEGORY_GROUP, so NORMAL is 12 here and 7 there.
    /// </summary>
    public const int NORMAL             = 12 ;  // 일반 던전 입장권 구매 
    public const int CLAN               = 13 ;  // 클랜 던전 입장권 구매 
    public const int PVP                = 14 ;  // PVP 입장권 구매
    public const int HIDDEN             = 15 ;  // 히든 던전 입장권 구매 

    public const int TRAINING_SLOT      = 16 ;  // 다이아로 훈련슬롯 추가
    public const int TRAINING_TICKET    = 17 ;  // 다이아로 훈련티켓 추가

    public const int CLAN_CREATE		= 18 ;  //다이아로 클랜생성
    public const int NICK_CHANGE		= 19 ;  //다이아로 닉네임 변경
    public const int HEROES_TOWER_RESET = 20 ;  //히어로즈타워 초기화 다이아
    public const int SKIP_TICKRT        = 21 ;  //다이아 스킵 티켓 구매

    public const int INGAME_CONTINUE    = 22 ;   //인 게임 컨티뉴 다이아

    public const int IMMORTAL_JUMP      = 23 ;   // 임모탈 구간점프 유료

    /// <summary>
    /// This is a separate code from PVP 14.
    /// </summary>
    public const int PVP_ENTER_TICKET   = 24 ;   // PVP 입장권 유료

    /// <summary>
    /// CP_SHOP is 25 here while CATEGORY_GROUP.CP is 20, and DARK_SHOP is 29 here against 24 there,
    /// so the two sets must not be mixed.
    /// </summary>
    public const int CP_SHOP            = 25 ;   // CP 구매

    public const int SHOP_ADD_SLOT      = 26 ;   // 개인 상점 슬롯 추가 구매

    public const int ADD_JEWEL_STASH    = 27 ;   // 보석 보관함 추가 구매

    public const int IMMORTAL_RE_ENTER  = 28 ;   // 임모탈 재입장

    public const int DARK_SHOP          = 29 ;   // 암흑상점
    
    public const int PVP_REFRESH        = 30 ;	 // PVP 상대 바꾸기(새로고침)
    
    public const int FRIEND_DUNGEON_BLESS =	31 ; // 친구와의 결투 축복하기(갱신 하기) 소모형

    public const int FRIEND_DUNGEON_RE_ENTER =	34 ; // 친구와의 결투 재입장(갱신 하기) 소모형
      
    public const int WEEKLY_RE_ENTER =	37 ; // 영웅의 전투 재입장(갱신 하기) 소모형

    /// <summary>
    /// 38 equals CATEGORY_GROUP.SALE in number only.
    /// </summary>
    public const int INDUCTION_PAYMENT = 38 ; // 유도 결제

    public const int FUND = 39; // 투자하기

    /// <summary>
    /// The four attribute boxes run from 41 to 44, and FRIEND_DUNGEON_ENTER 40 is declared after
    /// them, so declaration order does not follow value order.
    /// </summary>
    public const int LUCKY_ATTRIBUTE_BOX1 = 41;     // 속성 복 뽑기1
    public const int LUCKY_ATTRIBUTE_BOX2 = 42;     // 속성 복 뽑기2
    public const int LUCKY_ATTRIBUTE_BOX3 = 43;     // 속성 복 뽑기3
    public const int LUCKY_ATTRIBUTE_BOX4 = 44;     // 속성 복 뽑기4

    public const int FRIEND_DUNGEON_ENTER =	40 ; // 친구와의 결투 입장(갱신 하기) 소모형

    public const int JEWEL_PROMOTION = 45; // 보석 승급 소모 재화

    public const int JEWEL_CARVE = 46; // 보석 세공 소모 재화

    public const int JEWEL_EXCHANGE = 47; // 보석 교환 소모 재화

    public const int WEEKLY_GACHA_DAILY_FREE = 48; // 주간 소환 프리 선언.

    public const int VIP_SPECIAL_SHOP = 49; // VIP 이벤트 특별 구매

    public const int JEWEL_FAST_GAIN = 50; // 보석 흭득 단축 구매

    /// <summary>
    /// Bingo actions take 51 to 53.
    /// </summary>
    public const int BINGO_RUN = 51;

    public const int BINGO_SPECIAL_RUN = 52;

    public const int BINGO_CHANGE_REWARD = 53;

    public const int ADD_SPIRIT_STASH = 55; // 정령 보관함 추가 구매

    public const int SANCTUM_TICKET = 57; // 소환에 티켓

    public const int MULTI_PVP_SHOP = 58; // 멀티 pvp 상점

    public const int MULTI_PVP_ENTER_TICKET = 59; // 멀티 pvp 입장권 구매

    public const int MULTI_PVP_REFRESH = 60; // 멀티 pvp 새로고침

    /// <summary>
    /// 61 is also the number of CATEGORY_GROUP.COSTUME, in a different set.
    /// </summary>
    public const int SPIRIT_LUCKY_NORMAL = 61; // 정령 복뽑기

    /// <summary>
    /// 63 is the highest value here.
    /// </summary>
    public const int SKILL_BOOK = 63; // 스킬포인트 구매
}
