/// <summary>
/// Scene ids passed to Game.ChangeScene: 3 is the main city that battles return to.
/// </summary>
public enum GameSceneTypeEnum
{
    GameSceneType_BATTLE = 3,
    WuxingshanScene = (int)SceneID.WuXingShan,
}
