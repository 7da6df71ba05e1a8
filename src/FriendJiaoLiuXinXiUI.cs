/// <summary>
/// Keeps the player id from the first SetUI parameter when that parameter is a string, and closes
/// itself through UIManager when the close button is pressed.
/// </summary>
public class FriendJiaoLiuXinXiUI : BaseUI
{
    public UIButton Button_Close;

    private FriendModule friendModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theFriendJiaoLiuXinXiUI;
    }

    private string PlayerID
    {
        set;
        get;
    }

    protected override void OnLoad()
    {
        friendModule = ModuleManager.Instance.GetModule<FriendModule>();

        UIManager.SetButtonEventHandler(Button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // Any other type in the first slot leaves PlayerID unchanged.
            if (uiParams[0] is string)
            {
                PlayerID = (string)uiParams[0];
            }
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }
}
