/*
 * Drives the client's login flow over the notification bus: public Send methods build and send a
 * Notification, and private Response handlers, registered in OnLoad and removed in OnRelease,
 * store replies in the LoginData singleton and often start the next request. The account,
 * platform-session and Kuaiyong login replies go on to request the server list. The player-status
 * reply either sends a new player to character creation or starts a queue of thirteen data
 * requests, sent one at a time, each waiting for its reply. When that queue empties after a login
 * rather than a refresh, the game enters a scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 初始化数据  登录模块模块
/// </summary>
public class LoginModule : BaseObject, ILoadServerSourceData, IUpdate
{
    /// <summary>
    /// Travels in the server-list request as its context parameter and is cast back in
    /// ResponseGetServerListData to choose the follow-up: NULL only loads the player's own server
    /// list, IsOpen opens the server-list UI, and GotoGame checks the selected server before
    /// entering. The login replies in this class that request the list all pass NULL.
    /// </summary>
    public enum EnumGetServerListType
    {
        GetServerList_NULL = 0,    /// 0 只是获取列表
        GetServerList_IsOpen = 1,  /// 1 获取列表并显示
        GetServerList_GotoGame = 2,/// 2 获取列表并进行游戏
    }

    /// <summary>
    /// 发送消息的数据结构
    /// </summary>
    class SendMsgStruct
    {
        /// <summary>
        /// 发送的消息
        /// </summary>
        public SendMsgStruct(string clsName,string mthName, string notifyName)
        {
            // ClassName is passed unqualified to Assembly.GetType on the executing assembly, so it
            // must be that type's full name there. MethodName must be declared on that type itself
            // and take no arguments. NotifyName is the reply whose arrival ends the step and lets
            // the queue move on.
            ClassName = clsName;
            MethodName = mthName;
            NotifyName = notifyName;
        }
        /// <summary>
        /// 类的名字
        /// </summary>
        public string ClassName { get; private set; }
        /// <summary>
        /// 方法的名字
        /// </summary>
        public string MethodName { get; private set; }
        /// <summary>
        /// 消息名字
        /// </summary>
        public string NotifyName { get; private set; }
    };
    /// <summary>
    /// 是否刷新数据
    /// </summary>
    private bool isRequestData = false;
    /// <summary>
    /// 账号
    /// </summary>
    private String accountName = String.Empty;

    /// <summary>
    /// 密码
    /// </summary>
    private String accountPwd = String.Empty;

    /// <summary>
    /// 保存要发送的消息队列
    /// </summary>
    private Queue<SendMsgStruct> queueSendAllMsg = new Queue<SendMsgStruct>();

    /// <summary>
    /// 发送消息是否完成
    /// </summary>
    private bool isSendAllModulesDataMsgComplete = true;

    public LoginModule()
    {
        AutoRegisterToModuleManager = true;
    }

    /// <summary>
    /// 逻辑层初始化！！！！！！
    /// </summary>
    protected override void OnLoad()
    {
        /// 注册新用户
        MessageController.Instance.AddNotification(MessageControllerString.registerUser, ResponseRegisterUserData);

        /// 用户登陆
        MessageController.Instance.AddNotification(MessageControllerString.UserLogin, ResponseUserLoginData);

        /// 验证小米平台帐号
        MessageController.Instance.AddNotification(MessageControllerString.verifyMiuiSession, ResponseVerifyMiuiSessionData);

        /// 第三方平台验证
        MessageController.Instance.AddNotification(MessageControllerString.platform, ResponseVerifyThirdSessionData);

        /// 获取服务器列表
        MessageController.Instance.AddNotification(MessageControllerString.GetServerList, ResponseGetServerListData);

        /// 游客获取服务器列表
        MessageController.Instance.AddNotification("getVisitorServerList", ResponseGetServerListData);

        /// 获取玩家状态信息
        MessageController.Instance.AddNotification(MessageControllerString.getPlayerStatus, ResponseGetPlayerStatusData);

        /// 登录
        MessageController.Instance.AddNotification(MessageControllerString.loginServer, ResponseLoginData);
        /// 游客登录
        MessageController.Instance.AddNotification(MessageControllerString.visitorLogin, ResponseVisitorLoginata);
        /// 游客账号绑定
        MessageController.Instance.AddNotification(MessageControllerString.visitorRegister, ResponseUserLoginData);

        /// 快用用户登录
        MessageController.Instance.AddNotification(MessageControllerString.platformkuaiyong, ResponseKuaiyong);
        /// 接受错误消息
        MessageController.Instance.AddNotification(MessageControllerString.notification_message_error, ResponseMessageError);

        // While a batch runs, getNotice has two listeners: this handler, which builds GongGaoList,
        // and CheckSendMsgState, which AddQueueSendAllMsg registers for the batch's last step.
        MessageController.Instance.AddNotification(MessageControllerString.getNotice, responseGonggao);

        base.OnLoad();
    }

    /// <summary>
    /// 逻辑层释放！！！！！！
    /// </summary>
    protected override void OnRelease()
    {
        /// 注册新用户
        MessageController.Instance.RemoveNotification(MessageControllerString.registerUser, ResponseRegisterUserData);

        /// 用户登陆
        MessageController.Instance.RemoveNotification(MessageControllerString.UserLogin, ResponseUserLoginData);

        /// 验证小米平台帐号
        MessageController.Instance.RemoveNotification(MessageControllerString.verifyMiuiSession, ResponseVerifyMiuiSessionData);

        /// 第三方平台验证
        MessageController.Instance.RemoveNotification(MessageControllerString.platform, ResponseVerifyThirdSessionData);

        /// 获取服务器列表
        MessageController.Instance.RemoveNotification(MessageControllerString.GetServerList, ResponseGetServerListData);

        /// 获取服务器列表
        MessageController.Instance.RemoveNotification("getVisitorServerList", ResponseGetServerListData);

        /// 获取玩家状态信息
        MessageController.Instance.RemoveNotification(MessageControllerString.getPlayerStatus, ResponseGetPlayerStatusData);

        /// 登录
        MessageController.Instance.RemoveNotification(MessageControllerString.loginServer, ResponseLoginData);

        /// 游客登录
        MessageController.Instance.RemoveNotification(MessageControllerString.visitorLogin, ResponseVisitorLoginata);
        /// 游客账号绑定
        MessageController.Instance.RemoveNotification(MessageControllerString.visitorRegister, ResponseUserLoginData);

        /// 快用用户登录
        MessageController.Instance.RemoveNotification(MessageControllerString.platformkuaiyong, ResponseKuaiyong);
        /// 接受错误消息
        MessageController.Instance.RemoveNotification(MessageControllerString.notification_message_error, ResponseMessageError);

        // Each removal here pairs with a registration in OnLoad by both name and handler, so a
        // handler added there needs its matching removal here.
        MessageController.Instance.RemoveNotification(MessageControllerString.getNotice, responseGonggao);
        
        base.OnRelease();
    }

    /// <summary>
    /// 加载初始化数据！！！
    /// </summary>
    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
    }

    /// <summary>
    /// 重置为服务器数据！！
    /// </summary>
    public void ResetServerSource()
    {
    }

    /// <summary>
    /// The IUpdate hooks are empty because this module advances only through notification
    /// callbacks, so nothing happens per frame.
    /// </summary>
    public void OnUpdate(float ElapsedSeconds)
    {
    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    public void OnLateUpdate(float ElapsedSeconds)
    {
    }

    public EnumUpdateOrder Order
    {
        get
        {
            // Reports the earliest update slot, though the empty hooks give it no per-frame work.
            return EnumUpdateOrder.First;
        }
    }

    /// <summary>
    /// 加载所有模块的数据
    /// </summary>
    /// <param name="jd"></param>
    private void LoadAllModulesData(Dictionary<string, object> jd)
    {

        // long.Parse throws if serverTime is not an integer, which stops every module load below.
        // The time check runs before any module reads jd.
        long serverTime = long.Parse(jd["serverTime"].ToString());
        GameTimeManager.Instance.CheckServerTime(serverTime);

        // Each module below reads its own part of the same reply dictionary, in the order written.
        // The hero module reference is kept so its properties can be recomputed at the end.
        PlayerModule playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
        playerModule.LoadServerSource(jd);

        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        heroModule.LoadServerSource(jd);

        BattleTeamModule battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        battleTeamModule.LoadServerSource(jd);

        PVEModule pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        pveModule.LoadServerSource(jd);

        EquipsModule equipModule = ModuleManager.Instance.GetModule<EquipsModule>();
        equipModule.LoadServerSource(jd);

        BagModule bagModuel = ModuleManager.Instance.GetModule<BagModule>();
        bagModuel.LoadServerSource(jd);

        PetModule petModule = ModuleManager.Instance.GetModule<PetModule>();
        petModule.LoadServerSource(jd);

        GreatSoldierModule greatSoldierModule = ModuleManager.Instance.GetModule<GreatSoldierModule>();
        greatSoldierModule.LoadServerSource(jd);

        DivineModule divineModule = ModuleManager.Instance.GetModule<DivineModule>();
        divineModule.LoadServerSource(jd);

        BattleSoulModule battleModule = ModuleManager.Instance.GetModule<BattleSoulModule>();
        battleModule.LoadServerSource(jd);

        SnatchModule snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
        snatchModule.LoadServerSource(jd);

        TowerModule towerModule = ModuleManager.Instance.GetModule<TowerModule>();
        towerModule.LoadServerSource(jd);

        ArenaModule arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        arenaModule.LoadServerSource(jd);

        DestinyModule destinyModule = ModuleManager.Instance.GetModule<DestinyModule>();
        destinyModule.LoadServerSource(jd);

        ShopModule shopModule = ModuleManager.Instance.GetModule<ShopModule>();
        // The shop loads only its hero-purchase data from this reply, through LoadShopBuyHeroData
        // rather than LoadServerSource.
        shopModule.LoadShopBuyHeroData(jd);

        NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        newbieGuideModule.LoadServerSource(jd);

        // Player info goes into the LoginData singleton rather than a module, partway through the
        // module loads.
        LoginData.Instance.LoadPlayerInfoData(jd);

        PlayerEffectModule playerEffectModule = ModuleManager.Instance.GetModule<PlayerEffectModule>();
        playerEffectModule.LoadServerSource(jd);

        HangModule hangModule = ModuleManager.Instance.GetModule<HangModule>();
        hangModule.LoadServerSource(jd);

        LimitLevelsToBuyModule limitLevelsToBuyModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyModule>();
        limitLevelsToBuyModule.LoadServerSource(jd);

        LimitLevelsToBuyVipModule limitLevelsToBuyVipModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyVipModule>();
        limitLevelsToBuyVipModule.LoadServerSource(jd);

        // Runs only after every loader above has consumed jd. Moving it earlier would run it
        // before the rest of the reply is loaded.
        heroModule.RefreshHeroAllProperty();
    }

    #region   注册和登陆
    /// <summary>
    /// 发送注册消息函数！
    /// </summary>
    public void SendRegisterUserMessage(String name, String pwd, String email)
    {
        // The name and password are kept in fields because ResponseRegisterUserData reads them
        // from here, not from the reply, to save the account and log in.
        accountName = name;
        accountPwd = pwd;
        Notification notify = new Notification(MessageControllerString.registerUser);
        notify[MessageControllerString.notification_connect_ui] = true;
        notify[MessageControllerString.playerName] = name;
        notify[MessageControllerString.password] = pwd;
        notify[MessageControllerString.email] = email;
        notify.Send();
    }
    /// <summary>
    /// Binds a visitor device to a new account through visitorRegister. The reply reaches
    /// ResponseUserLoginData, which saves the name and password stored here and requests the server
    /// list. phoneID carries the same device identifier that visitor login and the visitor
    /// server-list request send.
    /// </summary>
    public void SendTouristsBinding(String name, String pwd, String email)
    {
        accountName = name;
        accountPwd = pwd;
        Notification notify = new Notification(MessageControllerString.visitorRegister);
        notify[MessageControllerString.notification_connect_ui] = true;
        notify[MessageControllerString.playerName] = name;
        notify[MessageControllerString.password] = pwd;
        notify[MessageControllerString.email] = email;
        notify[MessageControllerString.phoneID] = SystemInfo.deviceUniqueIdentifier;
        notify.Send();
    }
    /// <summary>
    ///收到注册消息函数回应！
    /// </summary>
    private void ResponseRegisterUserData(Notification notify)
    {
        // A successful registration chains straight into a normal login with the stored
        // credentials. The flow therefore runs: register, UserLogin, ResponseUserLoginData, server
        // list. The account is saved here and saved again when the login reply arrives.
        GameDebug.Log("注册成功！！！！");
        MessageController.Instance.SendNotification("ResponseRegisterUserData", this);
        LoginData.Instance.SaveUserAccount(accountName, accountPwd);
        SendUserLoginMessage(accountName, accountPwd);
    }

    /// <summary>
    /// 发送登录消息函数！
    /// </summary>
    public void SendUserLoginMessage(String strName, String strPwd)
    {
        // Overwrites the stored credentials so ResponseUserLoginData saves exactly the account
        // that was sent.
        accountName = strName;
        accountPwd = strPwd;
        Notification notify = new Notification(MessageControllerString.UserLogin);
        notify[MessageControllerString.notification_connect_ui] = true;
        notify[MessageControllerString.playerName] = strName;
        notify[MessageControllerString.password] = strPwd;
        notify.Send();
    }


    /// <summary>
    ///收到登陆消息函数回应！
    /// </summary>
    private void ResponseUserLoginData(Notification notify)
    {
        // Handles both UserLogin and visitorRegister replies. The accountName and accountPwd saved
        // here therefore come from whichever of SendUserLoginMessage or SendTouristsBinding ran
        // last. Login is flagged successful before the list is requested.
        GameDebug.Log("登录成功！！！！");
        MessageController.Instance.SendNotification("ResponseUserLoginData", this);
        LoginData.Instance.IsUserLoginSuccess = true;
        LoginData.Instance.SaveUserAccount(accountName, accountPwd);
        SendGetServerListMessage(EnumGetServerListType.GetServerList_NULL);
    }

    /// <summary>
    /// 发送验证小米平台帐号信息
    /// </summary>
    public void SendVerifyMiuiSessionMessage(string uid, string sessionId)
    {
        GameDebug.Log("SendVerifyMiuiSessionMessage");
        Notification notify = new Notification(MessageControllerString.verifyMiuiSession);
        notify[MessageControllerString.notification_connect_ui] = true;
        notify[MessageControllerString.minu_uid] = uid;
        notify[MessageControllerString.minu_session] = sessionId;
        notify.Send();
    }

    /// <summary>
    /// 收到验证小米帐号返回消息
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseVerifyMiuiSessionData(Notification notify)
    {
        // Unlike ResponseUserLoginData, this saves no account name or password. The server-list
        // request then keys on PlatformID if set, and otherwise on the stored account name.
        GameDebug.Log("小米平台登录成功！！！！");
        LoginData.Instance.IsUserLoginSuccess = true;
        SendGetServerListMessage(EnumGetServerListType.GetServerList_NULL);
    }

    /// <summary>
    /// 发送第三方平台帐号验证
    /// </summary>
    public void SendVerifyThirdPlatform(string uid, string session)
    {
        Notification notify = new Notification(MessageControllerString.platform);
        notify[MessageControllerString.notification_connect_ui] = true;
        notify[MessageControllerString.uid] = uid;
        notify[MessageControllerString.session] = session;
        // MessageControllerString.platform serves both as the notification name and as the payload
        // key holding the platform type string.
        notify[MessageControllerString.platform] = Utilities.GetPlatformType();
        notify.Send();
    }

    /// <summary>
    /// 收到验证第三方平台帐号返回消息
    /// </summary>
    private void ResponseVerifyThirdSessionData(Notification notify)
    {
        GameDebug.Log("第三方平台登录成功！！！！");
        LoginData.Instance.IsUserLoginSuccess = true;
        // The third-party and Kuaiyong replies both clear IsSwitchUserOk before requesting the
        // list.
        LoginData.Instance.IsSwitchUserOk = false;
        SendGetServerListMessage(EnumGetServerListType.GetServerList_NULL);
    }

    /// <summary>
    /// 游客登录 发送验证信息
    /// </summary>
    public void SendVisitorLoginMsg()
    {
        // The visitor is identified only by the device identifier; no name or password is sent.
        Notification notify = new Notification(MessageControllerString.visitorLogin);
        notify[MessageControllerString.notification_connect_ui] = true;
        notify[MessageControllerString.phoneID] = SystemInfo.deviceUniqueIdentifier;
        notify.Send();
    }

    /// <summary>
    /// 接受游客登录返回消息
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseVisitorLoginata(Notification notify)
    {
        // A reply without visitorID does nothing: no account is stored and tourists_login is not
        // sent.
        Dictionary<string, object> serverData = notify.Content as Dictionary<string, object>;
        if (serverData.ContainsKey("visitorID"))
        {
            //保存游客id 做为账户信息
            long visitorId =long.Parse(serverData["visitorID"].ToString());
            // playerID is applied before the bind check, so the current player id is set on both
            // branches.
            LoginData.Instance.SetNowPalyerId(serverData["playerID"].ToString());
            // bool.Parse accepts "true" or "false" in any letter case and throws on any other
            // text.
            bool isBind=bool.Parse(serverData["bind"].ToString());//判断是否绑定
            if (!isBind)//如果没绑定 储存账号
            {
                // An unbound device becomes its own account: the visitor id is stored and saved as
                // the account string, and login is marked successful.
                LoginData.Instance.SetTouristId(visitorId);
                LoginData.Instance.SaveTouristAccount(visitorId.ToString());
                LoginData.Instance.IsUserLoginSuccess = true;
            }
            else
            {
                //登录的用户信息
                string userName = serverData["playerName"].ToString();
                // A bound device must log in with its account instead. Text 30203 is formatted
                // with the player name as both argument 0 and argument 1 and shown in a message
                // box. The method then returns before tourists_login is sent and without marking
                // login successful.
                string str = LanguageManager.Instance.GetText(30203);
                string text = string.Format(str, userName,userName);
                UIManager.Instance.OpenMessageBox(text);
                return;
            }
            // Reached only on the unbound branch.
            MessageController.Instance.SendNotification("tourists_login", this);
        }
    }

    /// <summary>
    /// 发送获取服务器列表！
    /// </summary>
    public void SendGetServerListMessage(EnumGetServerListType type)
    {
        GameDebug.Log("SendGetServerListMessage...");
        Notification notify = new Notification(MessageControllerString.GetServerList);
        notify[MessageControllerString.notification_connect_ui] = true;
        string playerName = string.Empty;
        // A non-empty PlatformID takes precedence over the account name. For example, after a
        // Kuaiyong reply with platform "KY" and uid "123", PlatformID is "KY123", and that value
        // is sent as PlatFormID.
        playerName = string.IsNullOrEmpty(LoginData.Instance.PlatformID) ? LoginData.Instance.GetAccountName() : LoginData.Instance.PlatformID;
        notify[MessageControllerString.PlatFormID] = playerName;
        // The type travels with the request so ResponseGetServerListData can branch on it when the
        // reply arrives.
        notify[MessageControllerString.notification_context_parameter] = type;
        notify.Send();
    }
    /// <summary>
    /// 游客获取服务器列表！
    /// </summary>
    public void SendTouristsGetServerListMessage(EnumGetServerListType type)
    {
        GameDebug.Log("SendGetServerListMessage...");
        // The visitor variant is keyed by device identifier rather than account, yet its reply
        // goes to the same ResponseGetServerListData as the normal request.
        Notification notify = new Notification("getVisitorServerList");
        notify[MessageControllerString.notification_connect_ui] = true;
        notify[MessageControllerString.phoneID] = SystemInfo.deviceUniqueIdentifier;
        notify[MessageControllerString.notification_context_parameter] = type;
        notify.Send();
    }

    /// <summary>
    /// 收到获取服务器列表回应！
    /// </summary>
    private void ResponseGetServerListData(Notification notify)
    {
        GameDebug.Log("获取服务器列表成功！！！！");

        Dictionary<string, object> serverData = notify.Content as Dictionary<string, object>;

        // The list is loaded into LoginData before the stop-server check below reads LoginData.
        LoginData.Instance.LoadServerListData(serverData);

        // When IsStopServer is 1, the stop tip is shown, or text 1000750 if the tip is null or
        // empty. The method then returns before the type branch and before login_ServerList_Ok is
        // sent.
        if (LoginData.Instance.IsStopServer == 1)
        {
            if (LoginData.Instance.StopServerTips == null || LoginData.Instance.StopServerTips.Equals(string.Empty))
            {
                UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(1000750));
            }
            else
            {
                UIManager.Instance.OpenMessageBox(LoginData.Instance.StopServerTips);
            }
            return;
        }

        // Reads back the EnumGetServerListType stored by the sending method; the unboxing cast
        // needs the stored value to be exactly that enum.
        EnumGetServerListType type = (EnumGetServerListType)notify["notification_context_parameter"];
        switch (type)
        {
            // NULL only loads the player's own server list into LoginData; no UI is opened.
            case EnumGetServerListType.GetServerList_NULL:          /// 只是获取
                LoginData.Instance.LoadMyServerList();
                break;
            case EnumGetServerListType.GetServerList_IsOpen:        /// 显示
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theServerListUI);
                break;
            case EnumGetServerListType.GetServerList_GotoGame:      /// 进入
                // A currSelectServerId of -1 is the no-selection case here, so the player's server
                // list is loaded before the current server info is read.
                if (LoginData.Instance.currSelectServerId == -1)
                {
                    LoginData.Instance.LoadMyServerList();
                }

                ServerInfo info = LoginData.Instance.GetCurrSeverInfoData();
                // Only a known server with stop status blocks entry, showing its tip or text
                // 1000750. A null info or any other status goes to LoginUI.GoToGame.
                if (info != null && info.Status == EnumServerInfoStatus.ServerStatus_Stop)
                {
                    if (info.StatusTips == null || info.StatusTips.Equals(string.Empty))
                    {
                        UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(1000750));
                    }
                    else
                    {
                        UIManager.Instance.OpenMessageBox(info.StatusTips);
                    }
                }
                else
                {
                    LoginUI ui = UIManager.Instance.GetUI<LoginUI>(EnumUIType.theLoginUI);
                    ui.GoToGame();
                }
                break;
        }
        // Sent after each of the three type branches, including a blocked GotoGame; only the
        // stop-server return above skips it.
        MessageController.Instance.SendNotification("login_ServerList_Ok", this);
    }

    /// <summary>
    /// 发送获取玩家状态信息！
    /// </summary>
    public void SendGetPlayerStatusMessage()
    {
        GameDebug.Log("SendGetPlayerStatusMessage...");
        // The current player id is set from PlayerID before the status request goes out.
        LoginData.Instance.SetNowPalyerId(LoginData.Instance.PlayerID);
        Notification notify = new Notification(MessageControllerString.getPlayerStatus);
        notify[MessageControllerString.notification_connect_ui] = true;
        notify.Send();
    }

    /// <summary>
    /// 收到玩家状态信息消息！
    /// </summary>
    private void ResponseGetPlayerStatusData(Notification notify)
    {
        GameDebug.Log("获取玩家状态消息成功！！！！");
        Dictionary<string, object> playerData = notify.Content as Dictionary<string, object>;
        // The parse throws if newPlayer is not an integer. The server list is then saved before
        // branching, so it is saved on both the new-player and the returning-player paths.
        LoginData.Instance.NewPlayer = int.Parse(playerData["newPlayer"].ToString());
        LoginData.Instance.SaveMyServerList();
        if (LoginData.Instance.NewPlayer == 1)    ///新玩家
        {
            ServerInfo info = LoginData.Instance.GetCurrSeverInfoData();
            // A new player can only be created on a known server that is not full. A null info or
            // full status shows the server tip, or text 1000749 when there is no tip; otherwise
            // scene 9 is loaded directly.
            if ((info == null) || info.Status == EnumServerInfoStatus.ServerStatus_Full)
            {
                if (info == null || info.StatusTips == null || info.StatusTips.Equals(string.Empty))
                {
                    UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(1000749));
                }
                else
                {
                    UIManager.Instance.OpenMessageBox(info.StatusTips);
                }
            }
            else
            {
                Game.Instance.ChangeSceneDirect(9);//创建角色
            }
        }
        else
        {
            // A returning player starts the data batch with requestData false, so SendAllComplete
            // ends by entering a scene.
            SendAllModulesDataMsg(false);
        }
    }

    /// <summary>
    /// 发送修改密码！
    /// </summary>
    /// <param name="accountName"></param>
    /// <param name="oldPassword"></param>
    /// <param name="newPassword"></param>
    public void SendModificationPassword(string accountName, string oldPassword, string newPassword)
    {
        // No reply handler for changePassword is registered in this class.
        GameDebug.Log("SendChangePassword...");
        Notification notify = new Notification(MessageControllerString.changePassword);
        notify[MessageControllerString.notification_connect_ui] = true;
        notify[MessageControllerString.playerName] = accountName;
        notify[MessageControllerString.oldPassword] = oldPassword;
        notify[MessageControllerString.newPassword] = newPassword;
        notify.Send();
    }

    #endregion

    /// <summary>
    /// 发送登录消息！
    /// </summary>
    public void SendLoginMessage()
    {
        // Runs as the batch's second step. Its reply reaches both ResponseLoginData and the
        // queue's CheckSendMsgState. The selected server id goes in serverID.
        LoginData.Instance.IsForbiddenPlay = false;
        Notification notify = new Notification(MessageControllerString.loginServer);
        notify[MessageControllerString.notification_connect_ui] = true;
        notify[MessageControllerString.serverID] = LoginData.Instance.currSelectServerId;
        notify.Send();
    }

    /// <summary>
    /// 收到登录消息！
    /// </summary>
    private void ResponseLoginData(Notification notify)
    {
        // UniqueKey replaces the "0" set at batch start with the reply's value, and
        // LoadAllModulesData then feeds the modules from the same dictionary.
        LoginData.Instance.IsForbiddenPlay = false;
        GameDebug.Log("登录成功！！！！");
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;
        LoginData.Instance.UniqueKey = jd["uniqueKey"].ToString();

        LoadAllModulesData(jd);
    }

    /// <summary>
    /// Reached only by reflection as a batch step named "sendStatisticsData"; it is private, which
    /// SendSingleMsg's NonPublic binding flag allows. The analyInfo payload takes puid from
    /// PlatformID, or from PlayerID when PlatformID is empty, and always sends sex as -1.
    /// </summary>
    private void sendStatisticsData()
    {
        Notification notification = new Notification(MessageControllerString.analyInfo);
        notification["puid"] = string.IsNullOrEmpty(LoginData.Instance.PlatformID) ? LoginData.Instance.PlayerID : LoginData.Instance.PlatformID;   /// 玩家uid
        notification["sex"] = -1;                               /// 玩家性别
        notification["device_id"] = SystemInfo.deviceUniqueIdentifier;                 /// 设备ID 主板序列号
        notification["imei"] = DeviceUtil.Instance.CallGetIMEI();                               /// IMEI
        notification["mac"] = DeviceUtil.Instance.CallGetMacAddress();                          /// MAC

        notification["osversion"] = DeviceUtil.Instance.CallGetOSVersion();                    /// 手机系统版本
        notification["phonetype"] = DeviceUtil.Instance.CallGetDeviceModel();                  /// 手机类型
        notification["store"] = Utilities.GetPlatformType();                         /// 平台类型
        String temp = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                temp = "Android-";
                break;
            case RuntimePlatform.IPhonePlayer:
                temp = "IOS-";
                break;
            default:
                temp = "Other-";
                break;
        }
        // The server field joins the platform prefix and the current server id. For example, it is
        // "Android-5" on Android with server 5, and "Other-5" on any platform outside the two
        // named cases.
        temp += LoginData.Instance.GetCurrSeverInfoData().ServerId.ToString();
        notification["server"] = temp;                          /// 服务器
        string platFormTemp = string.Empty;
        // The os field uses the same platform mapping without the dash.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                platFormTemp = "Android";
                break;
            case RuntimePlatform.IPhonePlayer:
                platFormTemp = "IOS";
                break;

            default:
                platFormTemp = "Other";
                break;
        }
        notification["os"] = platFormTemp;                             /// 操作系统
        notification["gameid"] = "hgll";       /// 游戏ID
        notification.Send();
    }

    /// <summary>
    /// 发送所有的数据
    /// </summary>
    /// <param name="requestData">是否刷新数据</param>
    public void SendAllModulesDataMsg(bool requestData)
    {
        // Only one batch runs at a time: a call while isSendAllModulesDataMsgComplete is false is
        // ignored. The flag turns true again only in SendAllComplete or ResponseMessageError.
        if (!isSendAllModulesDataMsgComplete)
        {
            return;
        }

        isSendAllModulesDataMsgComplete = false;

        // SendAllComplete uses this to tell a data refresh (true) from a login that should enter a
        // scene (false).
        isRequestData = requestData;

        // UniqueKey is reset here and set again from the loginServer reply in the batch's second
        // step.
        LoginData.Instance.UniqueKey = "0";

        // The queue is rebuilt with thirteen steps, sent in the order listed. AddQueueSendAllMsg
        // registers CheckSendMsgState for every step's reply name before the first request goes
        // out.
        queueSendAllMsg.Clear();
        /// 英雄皮肤
        AddQueueSendAllMsg(new SendMsgStruct("HeroSkinModule", "SendGetHeroSkinData", MessageControllerString.getHeroSkin));
        /// 登录
        AddQueueSendAllMsg(new SendMsgStruct("LoginModule", "SendLoginMessage", MessageControllerString.loginServer));
        /// VIP信息
        AddQueueSendAllMsg(new SendMsgStruct("VipModule", "SendGetVipInfoMessage", MessageControllerString.getVipInfo));
        ///// 福利
        AddQueueSendAllMsg(new SendMsgStruct("OfficialWelfareModule", "SendGetAllOfficialWelfareDataMessage", MessageControllerString.welfareAll));
        /// 试炼塔
        AddQueueSendAllMsg(new SendMsgStruct("TowerModule", "SendGetTowerEntityMessage", MessageControllerString.getTowerEntity));
        /// boss
        AddQueueSendAllMsg(new SendMsgStruct("BossModule", "SendGetBossInfoMessage", MessageControllerString.getBossInfo));
        /// 统计信息
        AddQueueSendAllMsg(new SendMsgStruct("LoginModule", "sendStatisticsData", MessageControllerString.analyInfo));
        /// 充值
        AddQueueSendAllMsg(new SendMsgStruct("RechargeModule", "SendGetRechargeInfoDataMessage", MessageControllerString.payInfo));
        /// 活动
        AddQueueSendAllMsg(new SendMsgStruct("OfficialFestivalModule", "SendGetAllFestivalInfoMsg", MessageControllerString.festivalActive));
        /// 军团
        AddQueueSendAllMsg(new SendMsgStruct("LegionModule", "SendGetLegionIDMessageNoOpenUI", MessageControllerString.legionIsJoin));
        /// 商店
        AddQueueSendAllMsg(new SendMsgStruct("ShopModule", "SendShopInfoTipsDataMessage", MessageControllerString.storeInfo));
        /// 主线任务
        AddQueueSendAllMsg(new SendMsgStruct("MainTaskModule", "SendGetMainTaskListJustRefreshData", MessageControllerString.getTaskEntity));

        // The last step, getGonggao, sends getNotice, whose reply also reaches responseGonggao.
        AddQueueSendAllMsg(new SendMsgStruct("LoginModule", "getGonggao", MessageControllerString.getNotice));

        // Sends the first step; each later step is sent from CheckSendMsgState.
        SendSingleMsg();

    }

    /// <summary>
    /// 添加发送消息
    /// </summary>
    private void AddQueueSendAllMsg(SendMsgStruct msgStruct)
    {
        queueSendAllMsg.Enqueue(msgStruct);
        // Registration happens per step when it is queued. It is removed either by
        // CheckSendMsgState when the reply arrives or by SendSingleMsg when the step throws.
        MessageController.Instance.AddNotification(msgStruct.NotifyName, CheckSendMsgState);
    }

    /// <summary>
    /// 检查发送消息的状态
    /// </summary>
    private void CheckSendMsgState(Notification notify)
    {
        // Called once per step reply. It unregisters itself for that name, so a second reply with
        // the same name no longer advances the queue, then sends the next step or finishes. With
        // thirteen steps, the thirteenth reply finds the queue empty and calls SendAllComplete.
        GameDebug.Log("SendAllModulesDataMsg—————————————————————————————————— = " + notify.Name + " 成功");
        MessageController.Instance.RemoveNotification(notify.Name, CheckSendMsgState);
        if (queueSendAllMsg.Count <= 0)
        {
            SendAllComplete();
        }
        else
        {
            SendSingleMsg();
        }
    }

    /// <summary>
    /// 发送单个消息
    /// </summary>
    private void SendSingleMsg()
    {

        // This check also covers the case where the last remaining step throws and the catch
        // recurses here.
        if (queueSendAllMsg.Count <= 0)
        {
            SendAllComplete();
            return;
        }

        // The step is dequeued before it runs, so a step that throws is dropped rather than
        // retried.
        SendMsgStruct msg = queueSendAllMsg.Dequeue();
        try
        {
            // Each step runs on a new object created by Activator.CreateInstance through the
            // type's parameterless constructor. The lookup covers public and non-public, instance
            // and static methods declared on the type itself, and Invoke passes no arguments. Any
            // failure here, including a null type or method, lands in the catch.
            Type t = Assembly.GetExecutingAssembly().GetType(msg.ClassName);
            object obj = Activator.CreateInstance(t);
            MethodInfo m = t.GetMethod(msg.MethodName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            m.Invoke(obj, null);
        }
        catch (Exception)
        {
            // A step that cannot be resolved or throws is skipped and the next one is sent at
            // once; its CheckSendMsgState registration is removed.
            MessageController.Instance.RemoveNotification(msg.NotifyName, CheckSendMsgState);
            SendSingleMsg();
            return;
        }
    }

    /// <summary>
    /// 全部发送数据完成   执行以前的代码开始游戏等
    /// </summary>
    private void SendAllComplete()
    {
        //刷新当天
        long millisecond = GameTimeManager.Instance.getServerTimeMilliSecond();
        // The day of the month of the server time is stored under RefreshZeroHourDataKey; for a
        // server date on the 15th, 15 is stored. This step and the flag reset run for both refresh
        // and login batches.
        DateTime datetime = GameTimeManager.Instance.getDateTime(millisecond);
        PlayerPrefs.SetInt(GameController.Instance.RefreshZeroHourDataKey, datetime.Day);

        isSendAllModulesDataMsgComplete = true;

        GameController.Instance.ClearPushLocalNotifications();

        // A refresh batch stops here after clearing isRequestData, so there is no scene change,
        // chat start or SDK call.
        if (isRequestData)
        {
            isRequestData = false;
            return;
        }

        ChatModule chatModule = ModuleManager.Instance.GetModule<ChatModule>();
        // Chat channels and the newbie guide are started before the scene change.
        chatModule.initChannelMsg();

        Game.Instance.StartNewbieGuide();

        NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        // A gameLevelID below 10102 sends the player to scene 10101, and any other value sends
        // them to the main city. For example, 10101 goes to scene 10101, while 10102 or 20000 goes
        // to MainCity.
        if (newbieGuideModule.gameLevelID < 10102)
        {
            Game.Instance.ChangeScene(10101);
        }
        else
        {
            Game.Instance.ChangeScene(EnumSceneType.MainCity);
        }
        // The chat SDK start and the SDK report follow the scene change call.
        startChat();
        sendInfoToSDK();
    }
    /// <summary>
    /// 返回的报错返回消息
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseMessageError(Notification notify)
    {
        // An error reply only resets the batch flag, so the next SendAllModulesDataMsg call is
        // accepted and starts by clearing the queue.
        isSendAllModulesDataMsgComplete = true;
    }

    /// <summary>
    /// 发送启动聊天SDK
    /// </summary>
    private void startChat()
    {
        // Only two platform types start chat. The stored sex value is shifted up by one before it
        // is passed on, so a stored "0" becomes 1; int.Parse throws if the value is not an
        // integer.
        if (Game.Instance.gamePlatformType == EnumPlatformType.PLATFORM_LOVE4_ANDROID || Game.Instance.gamePlatformType == EnumPlatformType.PLATFORM_TEST)
        {
            int playeSex = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerSex)) + 1;
            DeviceUtil.Instance.CallInitChat(LoginData.Instance.PlayerID, PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName), LoginData.Instance.currSelectServerId, playeSex);
        }
    }

    /// <summary>
    /// 发送信息到SDK
    /// </summary>
    private void sendInfoToSDK()
    {
        // Two platform type strings each get their own SDK call. The first receives player id,
        // name, level, server id, server name and VIP level as strings; the second receives only
        // the selected server id.
        if (Utilities.GetPlatformType() == "UC")
        {
            string t_serverId = LoginData.Instance.currSelectServerId.ToString();
            string t_serverName = LoginData.Instance.GetCurrSeverInfoData().ServerName;
            string t_name = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
            string t_level = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);

            string t_vip = ModuleManager.Instance.GetModule<VipModule>().GetVipLevel().ToString();

            GameDebug.Log("用户：" + t_name + " 等级：" + t_level + " VIP:" + t_vip + " 服务器ID：" + t_serverId + " 服务器名称：" + t_serverName);

            DeviceUtil.Instance.CallUCEnter(LoginData.Instance.PlayerID, t_name, t_level, t_serverId, t_serverName, t_vip);
        }
        else if (Utilities.GetPlatformType() == "PPS")
        {
            GameDebug.Log("向SDK发送进入游戏，服务器ID：" + LoginData.Instance.currSelectServerId);
            DeviceUtil.Instance.EnterGame(LoginData.Instance.currSelectServerId);
        }
    }

    /// <summary>
    /// 快用平台验证
    /// </summary>
    /// <param name="token"></param>
    public void SendKuaiyongToken(string token, string platformType)
    {
        Notification notify = new Notification(MessageControllerString.platformkuaiyong);
        notify[MessageControllerString.notification_connect_ui] = true;
        notify[MessageControllerString.code] = token;
        notify[MessageControllerString.platform] = platformType;
        // platformType goes both in the payload and in the context parameter, so ResponseKuaiyong
        // can read it back from the notification to build PlatformID.
        notify[MessageControllerString.notification_context_parameter] = platformType;
        notify.Send();
    }

    private void ResponseKuaiyong(Notification notify)
    {
        Dictionary<string, object> loginData = notify.Content as Dictionary<string, object>;
        // A reply without uid does nothing. Otherwise PlatformID becomes the platform type
        // followed by the uid, so "KY" and "123" give "KY123", and SendGetServerListMessage then
        // sends that value instead of the account name.
        if (loginData.ContainsKey("uid"))
        {
            string uId = loginData["uid"].ToString();
            string platform = notify["notification_context_parameter"].ToString();
            LoginData.Instance.PlatformID = platform + uId;
            LoginData.Instance.IsUserLoginSuccess = true;
            LoginData.Instance.IsSwitchUserOk = false;
            SendGetServerListMessage(EnumGetServerListType.GetServerList_NULL);
        }
    }

    /// <summary>
    /// Null until the first getNotice reply that contains noticeInfo; each such reply replaces the
    /// whole list rather than adding to it.
    /// </summary>
    public List<GongGaoItem> GongGaoList { get; private set; }

    private void getGonggao()
    {
        // Reached only by reflection as the batch's last step, which is why SendSingleMsg also
        // searches non-public methods.
        MessageController.Instance.SendNotification(MessageControllerString.getNotice, this, null, true);
    }

    private void responseGonggao(Notification notify)
    {
        Dictionary<string, object> serverData = notify.Content as Dictionary<string, object>;
        if (serverData.ContainsKey("noticeInfo"))
        {
            // Each notice entry is a dictionary whose fields are all optional; a missing key
            // leaves that GongGaoItem member at its default.
            List<object> ol = serverData["noticeInfo"] as List<object>;

            GongGaoList = new List<GongGaoItem>();

            // An empty noticeInfo list still replaces GongGaoList, leaving it empty rather than
            // null.
            foreach (object o in ol)
            {
                GongGaoItem ggItem = new GongGaoItem();
                Dictionary<string, object> dic = o as Dictionary<string, object>;
                if (dic.ContainsKey("nid"))
                {
                    ggItem.ID = dic["nid"].ToString();
                }
                if (dic.ContainsKey("title"))
                {
                    ggItem.Title = dic["title"].ToString();
                }
                if (dic.ContainsKey("content"))
                {
                    ggItem.Content = dic["content"].ToString();
                }
                if (dic.ContainsKey("stop"))
                {
                    // bool.Parse accepts "true" or "false" in any letter case and throws on any
                    // other text.
                    ggItem.IsStopServer = bool.Parse(dic["stop"].ToString());
                }
                GongGaoList.Add(ggItem);
            }
        }
    }

}
