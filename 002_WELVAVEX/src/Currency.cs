public struct CURRENCY
{
    //////////////////////////////////////////////////////////
    // 결제 재화
    //////////////////////////////////////////////////////////

    public const int GOLD                       = 1 ;                              //골드			
    /// <summary>
    /// DIAMOND and DIAMOND_CASH 6 are distinct codes.
    /// </summary>
    public const int DIAMOND                    = 2 ;                              //원석(다이아)	
    public const int CP                         = 3 ;                              //유로(CP)		
    public const int CASH                       = 4 ;                              //외부결제 재화	
    public const int ITEM                       = 5 ;                              //아이템			
    public const int DIAMOND_CASH               = 6 ;                              //원석 외부결제  
    public const int VIP_POINT                  = 7 ;                              //VIP포인트			

    //////////////////////////////////////////////////////////
    // 아이템 재화
    //////////////////////////////////////////////////////////

    public const int ENERGY                     = 8 ;                              //에너지			
    public const int SOUL_STONE                 = 9 ;                              //소울스톤		
    public const int CLAN_POINT                 = 10 ;                             //클랜포인트		
    /// <summary>
    /// TRAIN_CNT counts remaining exchanges yet shares this code space with stock currencies.
    /// </summary>
    public const int TRAIN_CNT                  = 11 ;                             //소울스톤 교환 제한 횟수
    public const int TRAIN_TICKET               = 12 ;                             //소울스톤 교환 티켓
    public const int SPIRIT                     = 13 ;                             //정령
    /// <summary>
    /// 14 is skipped between SPIRIT 13 and this.
    /// </summary>
    public const int CHARACTER_EXP              = 15 ;                             //캐릭터 경험치
    public const int ACCOUNT_EXP                = 16 ;                             //계정 경험치
    public const int SKIP_TICKET                = 17 ;                             //스킵 스킵 티켓
    public const int PVP_CNT                    = 18 ;                             //PVP 입장권
    public const int HONOR_POINT                = 19 ;                             //명예 포인트         
    public const int GUILD_MEDAL                = 20 ;                             //길드 리그 포인트         
    public const int GAIN_CHR                   = 21 ;                             // -- 영웅 정령
    public const int TERM_GOODS                 = 22 ;                             //-- 기간제 상품 
    public const int CHARACTER_RANDOM_BOX       = 23 ;                             //-- 영웅의 뽑기 상자
    public const int CHARACTER_SELECT_BOX       = 24 ;                             //-- 영웅의 선택 상자
    public const int NORMAL_RELIC               = 25 ;                             //-- 전설의 유물
    public const int HOLY_RELIC                 = 26 ;                             //-- 정령수의 유물
    public const int HOLY_CRYSTAL               = 27 ;                             //-- 수정 알갱이
    public const int INVEST_FUND                = 28 ;                             //-- 투자금
    public const int JEWEL_RANDOM_BOX           = 29 ;                             //-- 보석 랜덤 상자
    public const int JEWEL_SELECT_BOX           = 30 ;                             //-- 보석 선택 상자 
    /// <summary>
    /// The multi PVP ticket and its victory points take 31 and 32.
    /// </summary>
    public const int MULTI_PVP_CNT	            = 31 ;	                           //-- 멀티 pvp 입장권
    public const int VICTORY_POINT	            = 32 ;  	                       //-- 멀티 pvp 승리 포인트

    public const int SANCTUM_RESET_TICKET	    = 33 ;	                           //-- 정령의 성역 초기화 입장권
    public const int SPIRIT_RANDOM_BOX          = 34;                              //-- 정령 랜덤 상자
    public const int SPIRIT_SELECT_BOX          = 35;                              //-- 정령 선택 상자

    /// <summary>
    /// 36 is skipped.
    /// </summary>
    public const int SKIL_POINT                 = 37;                              //-- 스킬 포인트

    /// <summary>
    /// 38 is the highest regular code; GAIN_CHR_EX sits apart at 8001, so a range check up to 38
    /// excludes it.
    /// </summary>
    public const int GOODS_FREE_TICKET          = 38;                              //아이템 상점 무료 뽑기 티켓
    public const int INAPP = CASH;

    //////////////////////////////////////////////////////////
    // 확장
    //////////////////////////////////////////////////////////
    public const int GAIN_CHR_EX                = 8001 ;                           // -- 영웅 정령 확장각성
}
