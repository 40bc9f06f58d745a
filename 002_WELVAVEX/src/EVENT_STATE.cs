/// <summary>
/// Event lifecycle states in order, from NONE at zero to EXPIRED at six.
/// </summary>
public enum EVENT_STATE : int
{
    NONE						= 0,
    READY						,
    ING							,
    CONDITION_COMPLETE			,
    EVENT_COMPLETE				,
    END							,
    EXPIRED						,
}
