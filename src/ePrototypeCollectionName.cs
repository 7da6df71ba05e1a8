/// <summary>
/// Prototype table ids of the arena tables (a table id is the first four digits of its prototype ids).
/// </summary>
public enum ePrototypeCollectionName
{
    Arena = 1054,
    ArenaLucky = 1055,
    ArenaShop = 1056,
}
