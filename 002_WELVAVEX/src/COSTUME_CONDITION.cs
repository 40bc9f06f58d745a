public struct COSTUME_CONDITION
{
    /// <summary>
    /// 0 means no unlock condition.
    /// </summary>
    public const int NONE          = (int)0 ;
    public const int CHAR_GRADE    = (int)1 ; // 캐릭터 각성
    public const int VIP_GRADE     = (int)2 ; // VIP 랭크
}
