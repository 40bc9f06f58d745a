/// <summary>
/// Notification check codes for the hidden shop, the dark shop and the friend boss.
/// </summary>
public struct CHECK_NOTI_TYPE
{
    public const int HIDDEN_SHOP		    = 1 ;	// 히든샵
    public const int DARK_SHOP				= 2 ;	// 닼샵
    public const int FRIEND_BOSS			= 3 ;	// 친구보스
}
