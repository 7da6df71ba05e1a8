/// <summary>
/// Dungeon difficulty as stored in the star level; sprite lists are indexed by value - 1.
/// </summary>
public enum EnumPVENormalStarLevel
{
    EASY = 1,
    NORMAL = 2,
    DIFFICULT = 3,
}
