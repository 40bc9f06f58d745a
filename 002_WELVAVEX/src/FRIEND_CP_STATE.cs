/// <summary>
/// Friend CP exchange states: none, both sent and received, sent only, received only.
/// </summary>
public enum FRIEND_CP_STATE : int
{
    NONE			= 0,
    SEND_AND_RECEIVE= 1,
    SEND			= 2,
    RECEIVE			= 3,
}
