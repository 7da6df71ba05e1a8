/// <summary>
/// Offers the actions available for one friend: leave a message, remove the friend, challenge or
/// view info. SetUI takes the FriendData, fills the prompt label and keeps the data for every
/// button. The message and challenge buttons open their own screens with the same FriendData and
/// then close this one. Removing asks for confirmation first. The info button requests the friend's
/// battle array and seeds EnemyTeamModule with the friend's name, leaving this screen open.
/// </summary>
public class FriendJiaoLiuUI : BaseUI
{
    public UILabel Label_Name;

    public UIButton Button_Close;

    public UIButton Button_LiuYan;

    public UIButton Button_ShanHaoYou;

    public UIButton Button_TiaoZhan;

    public UIButton Button_XinXi;

    private FriendData friendData;

    private FriendModule friendModule = null;
    private ArenaModule arenaModule = null;
    private EnemyTeamModule enemyModule = null;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theFriendJiaoLiuUI;
    }

    protected override void OnLoad()
    {
        friendModule = ModuleManager.Instance.GetModule<FriendModule>();
        arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();

        UIManager.SetButtonEventHandler(Button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(Button_LiuYan.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LiuYan);
        UIManager.SetButtonEventHandler(Button_ShanHaoYou.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ShanHaoYou);
        UIManager.SetButtonEventHandler(Button_TiaoZhan.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_TiaoZhan);
        UIManager.SetButtonEventHandler(Button_XinXi.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_XinXi);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if(uiParams!=null && uiParams.Length>0)
        {
            // Without a FriendData in the first slot, the label keeps its previous text and the
            // buttons use whatever friendData held before.
            if(uiParams[0] is FriendData)
            {
                friendData = (FriendData)uiParams[0];
                show();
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

    private void show()
    {
        // Builds the prompt by placing the friend's name into fixed text.
        Label_Name.text = "想和你的好友"+friendData.PlayerName+"做些什么呢？";
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }


    private void ButtonOnClick_LiuYan(ButtonScript obj, object args, object param1, object param2)
    {
        // The next screen opens before this one closes, with the friend data as its first
        // parameter.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theFriendJiaoLiuLiuYanUI, friendData);
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }

    private void ButtonOnClick_ShanHaoYou(ButtonScript obj, object args, object param1, object param2)
    {
        string mess = string.Format(LanguageManager.Instance.GetText(30150),friendData.PlayerName);
        // Text 30150 is a format string that takes the friend's name as its first argument.
        // ShanHaoYouConfim is handed to the box as its callback.
        UIManager.Instance.OpenDoubleMessageBox(mess, ShanHaoYouConfim);
    }

    private void ShanHaoYouConfim(ButtonScript obj, object args, object param1, object param2)
    {
        // Sends the break request and closes this screen in the same call, without waiting for a
        // reply.
        friendModule.SendBreakFriendShipMessage(friendData.PlayerID);
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }

    private void ButtonOnClick_TiaoZhan(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theFriendJiaoLiuTiaoZhanUI, friendData);
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }

    private void ButtonOnClick_XinXi(ButtonScript obj, object args, object param1, object param2)
    {
        //检查对方信息
        arenaModule.SendGetOtherPlayerBattleArray(friendData.PlayerID);
        // The battle array request uses the friend's id, while the team base data is seeded with
        // the friend's display name.
        enemyModule.InitTeamBaseData(friendData.PlayerName);
    }
}
