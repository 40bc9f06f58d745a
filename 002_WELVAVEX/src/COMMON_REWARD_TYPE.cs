/// <summary>
/// Reward kind codes, from NONE at zero up to NORMAL_CITEM at three.
/// </summary>
public struct COMMON_REWARD_TYPE
{
    public const int NONE                   = 0 ;
    public const int NORMAL                 = 1 ;
    public const int HIDE                   = 2 ;
    public const int NORMAL_CITEM           = 3 ;
}
