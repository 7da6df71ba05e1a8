/// <summary>
/// Shows the challenge counts for one friend and starts a friend PVP battle. The FriendData passed
/// to SetUI supplies the counts in OnLoadData, so it must be set before that runs. The challenge
/// button asks ArenaModule for the friend's challenger info. The getPkInfo reply, which is heard
/// between OnLoad and OnRelease, stores that info, fills EnemyTeamModule with the friend's id and
/// name, marks the battle type and changes to the PVP combat scene.
/// </summary>
public class FriendJiaoLiuTiaoZhanUI : BaseUI
{
    public UIButton Button_Close;

    public UIButton Button_FangQi;

    public UIButton Button_TiaoZhan;

    public UILabel Label_FriendKeTiaoZhan;

    public UILabel Label_MyKeTiaoZhanTimes;

    public UILabel Label_HadKeTiaoZhanTimes;

    private FriendData friendData;

    private FriendModule friendModule = null;

    private ArenaModule arenaModule = null;

    private EnemyTeamModule enemyModule = null;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theFriendJiaoLiuTiaoZhanUI;
    }

    protected override void OnLoad()
    {
        friendModule = ModuleManager.Instance.GetModule<FriendModule>();
        arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();

        UIManager.SetButtonEventHandler(Button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(Button_FangQi.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_FangQi);
        UIManager.SetButtonEventHandler(Button_TiaoZhan.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_TiaoZhan);

        MessageController.Instance.AddNotification("getPkInfo", ResponseChallengerInfo);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            if(uiParams[0] is FriendData)
            {
                friendData = (FriendData)uiParams[0];
            }
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // The friend's own counts come from the FriendData, while the player's count comes from
        // FriendModule.
        Label_FriendKeTiaoZhan.text = "" + friendData.BeAttackNum;
        Label_HadKeTiaoZhanTimes.text = "" + friendData.AttackNum;
        Label_MyKeTiaoZhanTimes.text = "" + friendModule.AttackFriendNum;

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getPkInfo", ResponseChallengerInfo);
        base.OnRelease();
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }

    private void ButtonOnClick_FangQi(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }

    private void ButtonOnClick_TiaoZhan(ButtonScript obj, object args, object param1, object param2)
    {
        //对其好友发动攻击
        if(friendData.AttackNum < 5)
        {
            // A request goes out only while the friend's AttackNum is below 5. At 5 or more, tip
            // text 30091 is shown instead and nothing is sent.
            arenaModule.SendGetChallengerInfo(friendData.PlayerID);
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30091));
        }
    }

    private void ResponseChallengerInfo(Notification notify)
    {
        // The reply content is read as a dictionary. If it is any other type, the as-cast yields
        // null and that null is passed on to the module.
        System.Collections.Generic.Dictionary<string, object> dicNotify = notify.Content as System.Collections.Generic.Dictionary<string, object>;
        arenaModule.ResponseChallengerInfo(dicNotify);

        // The order matters: the module parses the reply before SetChallengerInfo picks this
        // friend, and the enemy id, name and battle type are all set before ChangeScene is called.
        arenaModule.SetChallengerInfo(friendData.PlayerID);
        enemyModule.EnemyID = friendData.PlayerID;
        enemyModule.EnemyName = friendData.PlayerName;

        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        heroModule.currentBattleType = EnumBattleType.PVP_FRIEND_CHALLENGE;
        Game.Instance.ChangeScene((int)SceneID.PvpCombat);
    }
}
