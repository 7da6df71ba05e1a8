/// <summary>
/// Prototype table ids (a table id is the first four digits of its prototype ids).
/// </summary>
public enum PrototypeType
{
    LevelRewardPrototype = 1069,
    LoginRewardPrototype = 1067,
}
