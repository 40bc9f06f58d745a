/// <summary>
/// Holds button icon ids; only the community icon, 1, is defined.
/// </summary>
public struct BUTTON_ICON
{
    public const int COMMUNITY              = 1 ;
}
