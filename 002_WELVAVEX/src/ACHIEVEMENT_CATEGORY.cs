/// <summary>
/// Groups achievements into dungeon, battle and collection categories, numbered from one.
/// </summary>
public enum ACHIEVEMENT_CATEGORY
{
    CATEGORY_DUNGEON                    = 1,
    CATEGORY_BATTLE                     = 2,
    CATEGORY_COLLECTION                 = 3,
}
