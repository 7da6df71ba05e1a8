/// <summary>
/// Prototype table ids (a table id is the first four digits of its prototype ids).
/// </summary>
public enum EnumPrototypeTableIndex
{
    TheBiWuVelnovikLiYuLan = 1114, // TournamentRewardPrototype
    LevelReward = 1069,
}
