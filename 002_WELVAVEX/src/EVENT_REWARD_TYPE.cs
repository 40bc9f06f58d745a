public struct EVENT_REWARD_TYPE
{
    public const int NONE				            = 0 ;  // 없음 
    public const int MAIL				            = 1 ;  // 메일로 받기
    public const int REWARD				            = 2 ;  // 보상 상자 받기
    public const int SHOP				            = 3 ;  // 상점 구매 할 수 있는 권한
    public const int ITEM_DROP			            = 4 ;  // 아이템 획득
    public const int SOUL_STON_DROP		            = 5 ;  // 소울 스톤 획득
    public const int JEWEL_DROP			            = 6 ;  // 보석 획득
    public const int GOLD_DROP			            = 7 ;  // 재화 획득 -> 골드
    /// <summary>
    /// 8 to 10 are unused.
    /// </summary>
    public const int DISCOUNT_RATE		            = 11;  // 상점 할인 비율

}
