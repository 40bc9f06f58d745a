/// <summary>
/// Costume display labels, from NONE at zero up to HAS, which marks an owned costume, at five.
/// </summary>
public struct COSTUME_LABEL
{
    public const int NONE        = (int)0;
    public const int NEW         = (int)1;
    public const int BEST        = (int)2;
    public const int SEASON      = (int)3;
    public const int SALE        = (int)4;
    public const int HAS         = (int)5; // 보유 중
}
