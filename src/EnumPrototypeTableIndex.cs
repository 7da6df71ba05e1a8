/// <summary>
/// Prototype table ids (a table id is the first four digits of its prototype ids).
/// </summary>
public enum EnumPrototypeTableIndex
{
    TheBiWuJiangLiYuLan = 1114, // TournamentRewardPrototype
    LevelReward = 1069,
}
