/// <summary>
/// Heroes tower dungeon ids, one per attribute. Each equals 1001 plus ten times its ATTRIBUTE
/// value, so DARK (6) gives 1061.
/// </summary>
public struct DUNGEON_ID
{
    public const int HEROESE_TOWER_EARTH		= 1011;
    public const int HEROESE_TOWER_AQUA			= 1021;
    public const int HEROESE_TOWER_FIRE			= 1031;
    public const int HEROESE_TOWER_WIND			= 1041;
    public const int HEROESE_TOWER_LIGHT		= 1051;
    public const int HEROESE_TOWER_DARK			= 1061;
}
