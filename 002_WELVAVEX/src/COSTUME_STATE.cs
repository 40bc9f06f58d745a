/// <summary>
/// Costume states for equipped, owned and shop entries. Each is followed by its expired variant one
/// higher, so EQUIP 1 becomes EQUIP_EXPIRE 2.
/// </summary>
public struct COSTUME_STATE
{
    public const int  NONE          = (int)0 ;
    public const int  EQUIP         = (int)1 ;
    public const int  EQUIP_EXPIRE  = (int)2 ;
    public const int  HAVE          = (int)3 ;
    public const int  HAVE_EXPIRE   = (int)4 ;
    public const int  SHOP          = (int)5 ;
    public const int  SHOP_EXPIRE   = (int)6 ;
}
