/// <summary>
/// Character roles as integer codes: dealer 1, tanker 2, common 3.
/// </summary>
public struct CHARACTER_TYPE_CLASS
{
    public const int DEALER =   1 ;  // 딜러
    public const int TANKER =   2 ;  // 탱커
    public const int COMMON =   3 ;  // 공용
}
