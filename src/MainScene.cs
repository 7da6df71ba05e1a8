/// <summary>
/// Main city scene (scene 3): opens the main screen; other screens asked for by the scene change
/// open over it. Its property 0 (EnumIsInPlot) tells the stage cells whether a story is playing.
/// </summary>
public class MainScene : BaseScene
{
    protected override void OnLoad()
    {
        AddProperty((int)EnumBaseProperties.EnumIsInPlot, false);
        UIManager.Instance.OpenUI(EnumUIType.theMainUI);
        base.OnLoad();
    }

    /// <summary>
    /// After the major hero's skin changed: the main screen reloads the hero's head, frame and name.
    /// </summary>
    public void RefreshMainUIHero(int charID)
    {
        MainUI mainUI = UIManager.Instance.GetUI<MainUI>(EnumUIType.theMainUI);
        if (mainUI != null)
        {
            mainUI.RefreshPlayerData(null);
        }
    }
}
