/*
 * Defines multi-PvP camp ids and indexes, team codes and battle kinds.
 */
using UnityEngine;

public struct CAMP_NUMBER
{
    /// <summary>
    /// Each camp number equals its CAMP_INDEX times 10000 plus 1000, so index 2 gives 21000.
    /// </summary>
    public const int MAIN_CAMP_NUMBER = 11000;
    public const int UNION1_NUMBER = 21000;
    public const int UNION2_NUMBER = 31000;
}

public struct CAMP_INDEX
{
    public const int MAIN_CAMP_NUMBER = 1;
    public const int UNION1_NUMBER = 2;
    public const int UNION2_NUMBER = 3;
}

public struct GAME_TEAM
{   
    public const int NONE = 0;
    public const int MAIN = 1;    
    public const int A = 2;
    public const int B = 3;
}
    
public struct BATTLE_TYPE
{
    public const int PVE = 0;
    public const int PVP1 = 1;
    public const int PVP3 = 3;
}
