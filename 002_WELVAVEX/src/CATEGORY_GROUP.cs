// 이벤트 보상 및 조건 설정 관련 카테고리 그룹 
public struct CATEGORY_GROUP
{
    // 원화
    public const int DIA = 1;
    public const int CATEGORY_GROUP_DIA = DIA;

    /// <summary>
    /// The dungeon groups 7 to 10 follow the order of CATEGORY_TYPE 12 to 15, so CLAN is 8 here and
    /// 13 there.
    /// </summary>
    public const int NORMAL = 7; // 일반 개체 
    public const int CLAN = 8; // 클랜 던전 
    public const int PVP = 9; // PVP 경쟁 
    public const int HIDDEN = 10; // 히든 던전 

    public const int CP = 20; // CP 샵 

    public const int DARK = 24; // DARK_SHOP

    public const int SALE = 38; // SALE_SHPO

    public const int MULTI_PVP = 53; // 멀티 PVP 던전 

    /// <summary>
    /// COSTUME 61 has the same number as CATEGORY_TYPE.SPIRIT_LUCKY_NORMAL, but the two sets do not
    /// share meanings.
    /// </summary>
    public const int COSTUME = 61; // 코스튬
}
