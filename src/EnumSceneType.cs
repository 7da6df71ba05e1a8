/// <summary>
/// Scene ids passed to Game.ChangeScene as ints. FIGHT_7 is the tournament's fight (TournamentUI), the scene that
/// SceneManager registers with TournamentScene.
/// </summary>
public static class EnumSceneType
{
    public const int homeCity = 3;
    public const int MainCity = 3;
    public const int FIGHT_7 = (int)SceneID.Tournament;
}
