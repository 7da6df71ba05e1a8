/// <summary>
/// Sends a friend request with an optional note to the player in the FriendData given to SetUI. The
/// send button trims the input and puts in fixed default text when it is empty. It then checks the
/// note against the friend postscript word limit and, if it passes, sends the request and closes
/// the screen.
/// </summary>
public class FriendJiaoLiuYaoQingUI : BaseUI
{
    private FriendModule friendModule = null;

    public UIInput Input_Message;

    public UIButton Button_Close;

    public UIButton Button_FaSong;

    private FriendData friendData;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.theFriendJiaoLiuYaoQingUI;
    }

    protected override void OnLoad()
    {
        friendModule = ModuleManager.Instance.GetModule<FriendModule>();

        UIManager.SetButtonEventHandler(Button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(Button_FaSong.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_FaSong);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            if (uiParams[0] is FriendData)
            {
                friendData = (FriendData)uiParams[0];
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

    private void ButtonOnClick_FaSong(ButtonScript obj, object args, object param1, object param2)
    {
        string message = Input_Message.text.Trim();
        // An empty note is replaced rather than rejected, so the request always carries some text.
        if (message == null || string.Empty.Equals(message))
        {
            message = "我对你一见如故，请加我好友吧！";
        }

        if (!InputLimitManager.Instance.CheckInputLegal(message, WordLimitEnum.WorldLimit_FriendPostscript, 0))
        {
            return;
        }

        // The final true is passed on to SendAddFriendMessage unchanged. friendData must have been
        // set by SetUI, or reading PlayerID throws.
        friendModule.SendAddFriendMessage(friendData.PlayerID, message, true);
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }
}
