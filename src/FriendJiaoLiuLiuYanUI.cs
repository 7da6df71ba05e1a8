/// <summary>
/// Lets the player write a message to one friend and send it through FriendModule. SetUI accepts
/// either a FriendData or a bare player id string as its first parameter, and sending uses only the
/// id. The close button closes the screen at once. The send button closes it only when the text
/// passes the input limit check.
/// </summary>
public class FriendJiaoLiuLiuYanUI : BaseUI
{
    private FriendModule friendModule = null;

    public UIInput Input_Message;

    public UIButton Button_Close;

    public UIButton Button_FaSong;

    public UILabel label_title;

    private FriendData friendData;

    private string friendID;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theFriendJiaoLiuLiuYanUI;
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
        if(uiParams !=null && uiParams.Length > 0)
        {
            // A FriendData sets both fields. A string sets only friendID and leaves friendData as
            // it was.
            if(uiParams[0] is FriendData)
            {
                friendData = (FriendData)uiParams[0];
                friendID = friendData.PlayerID;
            }

            if(uiParams[0] is string)
            {
                friendID = (string)uiParams[0];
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
        // The trimmed text is the one that gets checked and sent, so leading and trailing spaces
        // are never sent.
        string message = Input_Message.text.Trim();
        GameDebug.Log("-----------------:" + message);
        if (message == null || message.Equals(string.Empty))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30090));
        }

        // The check uses the society manifesto word limit with 0 as its third argument. If it
        // fails, the method returns and the screen stays open.
        if (!InputLimitManager.Instance.CheckInputLegal(message, WordLimitEnum.WorldLimit_SocietyManifesto, 0))
        {
            return;
        }

        friendModule.SendLeaveFriendMessageMessage(friendID, message);

        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }
}
