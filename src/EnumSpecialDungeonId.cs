/// <summary>
/// The activity dungeons that the stage list treats apart (ActiveDungeonPrototype ids, as PVEModule's
/// BOOK_HOUSE_PID and TREE_MONEY_PID name two of them), and EventMammon, the BasePropertyPrototype whose
/// "item id=count" param is the money tree's ticket (as PVEBeginActivityTreeUI reads it).
/// </summary>
public enum EnumSpecialDungeonId
{
    GoldDungeonID = 10511,
    ResDungeonID = 10512,
    MammonDungeonID = 10513,
    EventMammon = 1000127,
}
