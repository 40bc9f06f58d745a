/// <summary>
/// Event popup content kinds: image at zero, text at one.
/// </summary>
public struct EVENT_POPUP_TYPE
{
    public const int IMAGE                          = 0;
    public const int TEXT                           = 1;
}
