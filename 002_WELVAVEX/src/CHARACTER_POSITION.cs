/// <summary>
/// Team slot positions: ALL is zero, THIRD to FIRST run from 1 to 3, and MAX is 4.
/// </summary>
public enum CHARACTER_POSITION : int
{
    ALL	    = 0,
    THIRD = 1,
    SECOND,
    FIRST,
    MAX,
}
