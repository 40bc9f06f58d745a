/// <summary>
/// Event popup trigger conditions; only stage clear, value one, exists.
/// </summary>
public enum EVENT_POPUP_CONDITION : int
{
    STAGE_CLEAR = 1
}
