/// <summary>
/// Login scene (scene 2): opens the login screen, closing whatever the previous scene left open.
/// Taps on the scene advance its triggers (LoginSceneMouseDown).
/// </summary>
public class LoginScene : BaseScene
{
    protected override void OnLoad()
    {
        UIManager.Instance.OpenUICloseOthers(EnumUIType.theLoginUI);
        base.OnLoad();
    }
}
