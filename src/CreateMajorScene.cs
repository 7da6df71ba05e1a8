/// <summary>
/// Character creation scene (scene 9): CreateMajorInit in the scene builds the two preview heroes;
/// the scene opens the creation screen.
/// </summary>
public class CreateMajorScene : BaseScene
{
    protected override void OnLoad()
    {
        UIManager.Instance.OpenUICloseOthers(EnumUIType.theCreateMajorUI);
        base.OnLoad();
    }
}
