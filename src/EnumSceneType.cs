/// <summary>
/// Scene ids passed to Game.ChangeScene as ints.
/// </summary>
public static class EnumSceneType
{
    public const int homeCity = 3;
    public const int MainCity = 3;
    public const int FIGHT_7 = 7;
}
