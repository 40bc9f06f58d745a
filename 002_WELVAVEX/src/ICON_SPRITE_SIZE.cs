/// <summary>
/// Names three zero-based icon sprite sizes, from small to big.
/// </summary>
public enum ICON_SPRITE_SIZE
{
    SMALL_SPRITE,
    MEDIUM_SPRITE,
    BIG_SPRITE,
}
