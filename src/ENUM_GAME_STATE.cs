/// <summary>
/// Game scene states compared with Game.ChangeSceneId; 3 is the main city.
/// </summary>
public enum ENUM_GAME_STATE
{
    MAIN = 3,
}
