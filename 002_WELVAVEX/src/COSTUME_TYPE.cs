/// <summary>
/// Costume source codes: default 0, sold in the shop 1, not sold in the shop 2.
/// </summary>
public struct COSTUME_TYPE
{
    public const int DEFAULT        = (int)0;
    public const int SHOP           = (int)1;
    public const int NON_SHOP       = (int)2;
}
