/// <summary>
/// Whether an event popup is shown: no, yes, or yes after quest completion.
/// </summary>
public struct EVENT_POPUP_AVAILABLE
{
    public const int NON_AVAILABLE                  = 0;
    public const int AVAILABLE                      = 1;
    public const int AVAILABLE_QUESTCOMPLETE        = 2;
}
