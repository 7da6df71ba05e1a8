/*
 * Runs the login screen. On load it wires up the buttons and notifications, then LoginInitData
 * picks a login path by platform: the editor and other desktop builds use stored tourist or
 * account credentials, while Android and iOS call into the device SDK. When "login_ServerList_Ok"
 * arrives, the current server and its status are shown and a frame-driven config update may start.
 * In that update, OnUpdate advances the static updateStep once per frame, holds while isWaitLoad
 * is true, and at step 100 switches back to the go-game panel. isWaitLoad is cleared here only at
 * step 100, so going past steps 4, 6 and 30 depends on the public static flag being reset from
 * outside.
 */
using UnityEngine;


/// <summary>
/// 登陆界面类
/// </summary>
public class LoginUI : BaseUI
{
    public UIPanel panel_GoGame;
    public UIButton button_GotoGame;  //进入游戏按钮
    public UIButton button_InputAccount;     //注册/输入帐号按钮
    public UIButton button_SelectServer;     //选择服务器按钮
    public UILabel label_AccountName;     //帐号名
    public UILabel label_ServerName;      //服务器名
    public UILabel label_Version;

    //服务器状态
    public GameObject obj_ServerStatus_Re;      //热
    public GameObject obj_ServerStatus_Man;     //满
    public GameObject obj_ServerStatus_Xin;     //新
    public GameObject obj_ServerStatus_Stop;    //停售


    public UIPanel panel_Update;
    public UILabel label_Progress;
    public UISlider slider_Progress;
    public UILabel label_Num;

    public UIPanel panel_Data;
    public UILabel label_Data;
    public UILabel label_DataTips;


    private LoginModule loginModule;
    private bool isHaveAccount;     //是否是有启用过的账号

    private bool isUpdateConfiger;    //是否需要更新配置文件
    /// <summary>
    /// Also the step counter of UpdateConfigeData, running from 0 to 100. Because it is static it
    /// keeps its value across instances of this UI, and StartUpdateConfigeData only starts when it
    /// is 0.
    /// </summary>
    public static int updateStep = 0;      //下载进度
    /// <summary>
    /// While true, UpdateConfigeData keeps refreshing the labels but stops advancing updateStep. It
    /// is set at step 4, at step 6 when a large update is found, and at step 30.
    /// </summary>
    public static bool isWaitLoad = false;
    /// <summary>
    /// Stays null until step 4 assigns ConfigVersionManager.Instance; until then the download
    /// labels keep whatever text they had.
    /// </summary>
    IVersionTips versionTips = null;

    /// <summary>
    /// Counts frames from 0 to 49, and each dot string lasts ten frames, so a pointIndex of 23
    /// shows the third string, "...".
    /// </summary>
    private int pointIndex = 0;
    private string[] pointTips = new string[] { ".", "..", "...", "....", "....." };

    /// <summary>
    /// UI类型
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLoginUI;
    }

    /// <summary>
    /// The handlers registered here are removed in OnRelease. LoginInitData runs during load, so an
    /// automatic login or an account prompt can start before the screen finishes opening. The
    /// particle effect is reset to unit scale at the slider's origin and then used as the slider
    /// thumb, so it moves along with the progress value.
    /// </summary>
    protected override void OnLoad()
    {
        loginModule = ModuleManager.Instance.GetModule<LoginModule>();
        UIManager.SetButtonEventHandler(button_GotoGame.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GotoGame, null, null);
        UIManager.SetButtonEventHandler(button_InputAccount.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_InputAccount, null, null);
        UIManager.SetButtonEventHandler(button_SelectServer.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_SelectServer, null, null);
        MessageController.Instance.AddNotification("login_ServerList_Ok", GetServerListOK);
        MessageController.Instance.AddNotification("tourists_login", TouristsLogin);
        LoginInitData();

        int effectId = EffectManager.Instance.PlaySingleUIEffect(slider_Progress.gameObject.transform, "Temp/UIParticlesEffect/effect_UI_jingubang_fireworks", new EffectSelfData(), -1, 10);
        EffectAI effectAI = EffectManager.Instance.effectList[effectId];
        effectAI.gameObject.transform.localScale = Vector3.one;
        effectAI.gameObject.transform.localPosition = Vector3.zero;
        slider_Progress.thumb = effectAI.gameObject.transform;
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        label_Version.text = "版本号：" + DeviceUtil.Instance.CallGetVersionName();
        base.SetUI(uiParams);
    }

    /// <summary>
    /// The IsIosAppStore check comes before the general iOS check, so App Store builds show the
    /// account button and other iOS or Android builds hide it. Other platforms keep the button as
    /// authored.
    /// </summary>
    protected override void OnLoadData()
    {
        //编辑器或苹果商店版本 输入帐号显示
        if (Application.platform == RuntimePlatform.WindowsEditor || GamePlatform.Instance.IsIosAppStore())
        {
            button_InputAccount.gameObject.SetActive(true);
        }
        else if (GamePlatform.Instance.IsAndroidPlatform() || GamePlatform.Instance.isIosPlatform())
        {
            button_InputAccount.gameObject.SetActive(false);
        }
        base.OnLoadData();
    }

    /// <summary>
    /// While no config update is running, the method returns before base.OnUpdate, so the base
    /// per-frame logic runs only during the update.
    /// </summary>
    protected override void OnUpdate(float deltaTime)
    {
        if (isUpdateConfiger == false)
        {
            return;
        }

        UpdateConfigeData();
        base.OnUpdate(deltaTime);
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("login_ServerList_Ok", GetServerListOK);
        MessageController.Instance.RemoveNotification("tourists_login", TouristsLogin);
        base.OnRelease();
    }

    /// <summary>
    /// 登录初始化
    /// </summary>
    /// <param name="isLogin">是否是输入帐号登录</param>
    /// <param name="isTencentLogin">是否手动登录</param>
    private void LoginInitData(bool isLogin = false, bool isTencentLogin = false)
    {
        isHaveAccount = false;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (LoginData.Instance.IsTouristLogion())
            {
                if (LoginData.Instance.GetTouristName().Length <= 0)
                {
                    label_AccountName.text = "注册帐号";
                    button_SelectServer.gameObject.SetActive(false);
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theLoginUIInputAccount, isHaveAccount);
                }
                else
                {
                    isHaveAccount = true;
                    label_AccountName.text = "游客:" + LoginData.Instance.GetTouristName();
                    loginModule.SendTouristsGetServerListMessage(LoginModule.EnumGetServerListType.GetServerList_NULL);
                }
            }
            else
            {
                if (LoginData.Instance.GetAccountName().Length <= 0 || LoginData.Instance.GetAccountPwd().Length <= 0)
                {
                    label_AccountName.text = "注册帐号";
                    button_SelectServer.gameObject.SetActive(false);
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theLoginUIInputAccount, isHaveAccount);
                }
                else
                {
                    isHaveAccount = true;
                    label_AccountName.text = LoginData.Instance.GetAccountName();
                    loginModule.SendUserLoginMessage(LoginData.Instance.GetAccountName(), LoginData.Instance.GetAccountPwd());
                }
            }
        }
        else if (GamePlatform.Instance.IsAndroidPlatform())
        {
            GameDebug.Log("安卓平台");
            if (LoginData.Instance.IsSwitchUserOk)
            {
                if (Game.Instance.gamePlatformType == EnumPlatformType.PLATFORM_LOVE4_ANDROID || Game.Instance.gamePlatformType == EnumPlatformType.ONLINE_TEST_ANDROID)
                {
                    loginModule.SendVerifyThirdPlatform(LoginData.Instance.SwitchUID, LoginData.Instance.SwitchSession);
                }
            }
            else
            {
                GameDebug.Log("调用登陆");
                string strPlatform = Utilities.GetPlatformType();
                if (strPlatform == "Tencent")
                {
                    if (isTencentLogin)
                    {
                        DeviceUtil.Instance.CallLogin();
                    }
                    else
                    {
                        DeviceUtil.Instance.CallAutoLogin();
                    }
                }
                else
                {
                    DeviceUtil.Instance.CallLogin();
                }
            }
        }
        else if (GamePlatform.Instance.isIosPlatform())
        {
            if (!LoginData.Instance.IsUserInitSuccess)
            {
                DeviceUtil.Instance.CallInit();
            }
            else
            {
                if (!LoginData.Instance.IsUserLoginSuccess)
                {
                    if (isLogin)
                    {
                        DeviceUtil.Instance.CallLogin();
                    }
                    else
                    {
                        if (!LoginData.Instance.IsSwitchUserOk)
                        {
                            DeviceUtil.Instance.CallLogin();
                        }
                    }
                }

            }
        }
        else
        {
            if (LoginData.Instance.IsTouristLogion())
            {
                if (LoginData.Instance.GetTouristName().Length <= 0)
                {
                    label_AccountName.text = "注册帐号";
                    button_SelectServer.gameObject.SetActive(false);
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theLoginUIInputAccount, isHaveAccount);
                }
                else
                {
                    isHaveAccount = true;
                    label_AccountName.text = "游客:" + LoginData.Instance.GetTouristName();
                    loginModule.SendTouristsGetServerListMessage(LoginModule.EnumGetServerListType.GetServerList_NULL);
                }
            }
            else
            {
                if (LoginData.Instance.GetAccountName().Length <= 0 || LoginData.Instance.GetAccountPwd().Length <= 0)
                {
                    label_AccountName.text = "注册帐号";
                    button_SelectServer.gameObject.SetActive(false);
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theLoginUIInputAccount, isHaveAccount);
                }
                else
                {
                    isHaveAccount = true;
                    label_AccountName.text = LoginData.Instance.GetAccountName();
                    loginModule.SendUserLoginMessage(LoginData.Instance.GetAccountName(), LoginData.Instance.GetAccountPwd());
                }
            }
        }
    }

    /// <summary>
    /// The server info is shown before the update starts, so the account and server labels are
    /// filled in even when updateStep is no longer 0 and no update runs.
    /// </summary>
    private void GetServerListOK(Notification notify)
    {
        SetShowServerInfo();
        StartUpdateConfigeData();
    }

    /// <summary>
    /// A null current server leaves the labels and status icons untouched. Otherwise the server
    /// label reads, for example, 3区-Name for server id 3. All four status icons are hidden first
    /// and then at most one is shown, so a status outside the four cases shows none.
    /// </summary>
    private void SetShowServerInfo()
    {
        ServerInfo serverInfoData = LoginData.Instance.GetCurrSeverInfoData();
        if (serverInfoData != null)
        {
            isHaveAccount = true;
            if (LoginData.Instance.IsTouristLogion()) //如果是游客登陆，则游客名字+服务器信息
            {
                label_AccountName.text = "游客:" + LoginData.Instance.GetTouristName();
            }
            else
            {
                label_AccountName.text = LoginData.Instance.GetAccountName();
            }
            button_SelectServer.gameObject.SetActive(true);
            label_ServerName.text = serverInfoData.ServerId + "区-" + serverInfoData.ServerName;

            obj_ServerStatus_Re.SetActive(false);
            obj_ServerStatus_Man.SetActive(false);
            obj_ServerStatus_Xin.SetActive(false);
            obj_ServerStatus_Stop.SetActive(false);
            switch (serverInfoData.Status)
            {
                case EnumServerInfoStatus.ServerStatus_New:
                    obj_ServerStatus_Xin.SetActive(true);
                    break;
                case EnumServerInfoStatus.ServerStatus_Hot:
                    obj_ServerStatus_Re.SetActive(true);
                    break;
                case EnumServerInfoStatus.ServerStatus_Full:
                    obj_ServerStatus_Man.SetActive(true);
                    break;
                case EnumServerInfoStatus.ServerStatus_Stop:
                    obj_ServerStatus_Stop.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Running the initial login again lets a newly created tourist name take the tourist path,
    /// which requests the server list.
    /// </summary>
    private void TouristsLogin(Notification notify)
    {
        LoginInitData();
    }

    /// <summary>
    /// Tourists get the tourist modify dialog. Everyone else gets the account dialog, and
    /// isHaveAccount is passed on to it to decide its buttons.
    /// </summary>
    private void ButtonOnClick_InputAccount(ButtonScript obj, object args, object param1, object param2)
    {
        if (LoginData.Instance.IsTouristLogion())
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theTouristModifyUI);
        }
        else
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theLoginUIInputAccount, isHaveAccount);
        }
    }

    /// <summary>
    /// Without a successful login, it retries the login with isLogin set (which on iOS forces the
    /// SDK login), shows tip 1000799 and stops. Otherwise it requests the server list with the
    /// IsOpen type, using the tourist request for tourists.
    /// </summary>
    private void ButtonOnClick_SelectServer(ButtonScript obj, object args, object param1, object param2)
    {
        if (!LoginData.Instance.IsUserLoginSuccess)
        {
            LoginInitData(true, false);
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000799));
            return;
        }
        if (LoginData.Instance.IsTouristLogion()) //如果是游客登陆，请求游客服务器列表
        {
            loginModule.SendTouristsGetServerListMessage(LoginModule.EnumGetServerListType.GetServerList_IsOpen);
        }
        else
        {
            loginModule.SendGetServerListMessage(LoginModule.EnumGetServerListType.GetServerList_IsOpen);
        }
    }

    /// <summary>
    /// On mobile, a missing login retries with both flags set, which on Tencent Android forces a
    /// manual SDK login. A logged-in user requests the server list with the GotoGame type. On other
    /// platforms, having no account opens the account dialog instead of sending anything.
    /// </summary>
    private void ButtonOnClick_GotoGame(ButtonScript obj, object args, object param1, object param2)
    {
        if (GamePlatform.Instance.IsAndroidPlatform() || GamePlatform.Instance.isIosPlatform())
        {
            if (!LoginData.Instance.IsUserLoginSuccess)
            {
                LoginInitData(true, true);
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000799));
            }
            else
            {
                loginModule.SendGetServerListMessage(LoginModule.EnumGetServerListType.GetServerList_GotoGame);
            }
        }
        else
        {
            if (!isHaveAccount)
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theLoginUIInputAccount, isHaveAccount);
                return;
            }
            if (LoginData.Instance.IsTouristLogion()) //如果是游客登陆，请求游客服务器列表
            {
                loginModule.SendTouristsGetServerListMessage(LoginModule.EnumGetServerListType.GetServerList_GotoGame);
            }
            else
            {
                loginModule.SendGetServerListMessage(LoginModule.EnumGetServerListType.GetServerList_GotoGame);
            }
        }

    }

    /// <summary>
    /// 进入游戏
    /// </summary>
    public void GoToGame()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (LoginData.Instance.IsTouristLogion())
            {
                if (LoginData.Instance.GetTouristName().Length <= 0)
                {
                    UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30138));
                }
                else
                {
                    if (!LoginData.Instance.IsUserLoginSuccess)
                    {
                        loginModule.SendUserLoginMessage(LoginData.Instance.GetAccountName(), LoginData.Instance.GetAccountPwd());
                    }
                    else
                    {
                        loginModule.SendGetPlayerStatusMessage();
                    }
                }
            }
            else
            {
                if (LoginData.Instance.GetAccountName().Length <= 0 || LoginData.Instance.GetAccountPwd().Length <= 0)
                {
                    UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30138));
                }
                else
                {
                    if (!LoginData.Instance.IsUserLoginSuccess)
                    {
                        loginModule.SendUserLoginMessage(LoginData.Instance.GetAccountName(), LoginData.Instance.GetAccountPwd());
                    }
                    else
                    {
                        loginModule.SendGetPlayerStatusMessage();
                    }
                }
            }
        }
        else if (GamePlatform.Instance.IsAndroidPlatform() || GamePlatform.Instance.isIosPlatform())
        {
            if (!LoginData.Instance.IsUserLoginSuccess)
            {
                DeviceUtil.Instance.CallLogin();
            }
            else
            {
                loginModule.SendGetPlayerStatusMessage();
            }
        }
        else
        {
            if (LoginData.Instance.IsTouristLogion())
            {
                if (LoginData.Instance.GetTouristName().Length <= 0)
                {
                    UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30138));
                }
                else
                {
                    if (!LoginData.Instance.IsUserLoginSuccess)
                    {
                        loginModule.SendUserLoginMessage(LoginData.Instance.GetAccountName(), LoginData.Instance.GetAccountPwd());
                    }
                    else
                    {
                        loginModule.SendGetPlayerStatusMessage();
                    }
                }
            }
            else
            {
                if (LoginData.Instance.GetAccountName().Length <= 0 || LoginData.Instance.GetAccountPwd().Length <= 0)
                {
                    UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30138));
                }
                else
                {
                    if (!LoginData.Instance.IsUserLoginSuccess)
                    {
                        loginModule.SendUserLoginMessage(LoginData.Instance.GetAccountName(), LoginData.Instance.GetAccountPwd());
                    }
                    else
                    {
                        loginModule.SendGetPlayerStatusMessage();
                    }
                }
            }
        }


    }


    /// <summary>
    /// Only starts the update when updateStep is still 0. It shows the data panel, and from the
    /// next frame OnUpdate drives UpdateConfigeData.
    /// </summary>
    private void StartUpdateConfigeData()
    {
        if(updateStep != 0)
        {
            return;
        }
        panel_Data.gameObject.SetActive(true);
        isUpdateConfiger = true;
    }
    /// <summary>
    /// Runs once per frame while the update is active. The labels are refreshed even while waiting,
    /// for example updateStep 45 gives "45%" and a slider value of 0.45. Each frame that is not
    /// waiting moves one step. Steps 1 to 3 just pass. Step 4 starts downloading the two version
    /// files and waits. Step 5 loads the version data and checks the file versions. At step 6, an
    /// update size above 60 with a non-empty update list swaps to the update panel, opens the
    /// update prompt and waits; otherwise it carries on. Step 30 starts the new config data
    /// coroutine and waits. Every other step up to 99 only moves the bar forward.
    /// </summary>
    private void UpdateConfigeData()
    {
        pointIndex += 1;
        if (pointIndex >= pointTips.Length * 10)
        {
            pointIndex = 0;
        }
        
        if(versionTips != null)
        {
            label_Data.text = versionTips.GetDownLoadTips();
        }
        label_DataTips.text = pointTips[pointIndex/10];

        label_Progress.text = updateStep + "%";
        slider_Progress.sliderValue = updateStep / 100f;
        if(versionTips != null)
        {
            label_Num.text = versionTips.GetDownLoadTips();
        }
        
        if (isWaitLoad == true)
        {
            return;
        }
        updateStep += 1;
        switch (updateStep)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                isWaitLoad = true;
                versionTips = ConfigVersionManager.Instance;
                StartCoroutine(ConfigVersionManager.Instance.DownLoadVersionFile(new string[] { "Data/Config/ConfigVersionPrototype.xml", "Data/Config/ResourcesVersionPrototype.xml" }));
                break;
            case 5:
                ConfigVersionManager.Instance.LoadConfigVersionData(true);
                ResourcesManager.Instance.LoadServerResourceVersionData();
                
                ConfigVersionManager.Instance.CheckDataFileVersion();
                break;
            case 6:
                if (ConfigVersionManager.Instance.updateConfigFileSize > 60f && ConfigVersionManager.Instance.updateConfigList.Count > 0)
                {
                    panel_GoGame.gameObject.SetActive(false);
                    panel_Data.gameObject.SetActive(false);
                    panel_Update.gameObject.SetActive(true);

                    isWaitLoad = true;
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theUpdateConfigTipUI);
                    return;
                }
                break;
            case 30:
                isWaitLoad = true;
                StartCoroutine(ConfigVersionManager.Instance.UpdateNewConfigData());
                break;
            case 40:
                break;
            case 50:
                break;
            case 100:
                panel_GoGame.gameObject.SetActive(true);
                panel_Update.gameObject.SetActive(false);
                panel_Data.gameObject.SetActive(false);
                UpdateComplete();
                break;
        }
    }

    /// <summary>
    /// Clears both flags so OnUpdate stops calling this sequence. On mobile it stops there. On
    /// other platforms the account dialog opens only when there is no stored account name or
    /// password and no tourist name either.
    /// </summary>
    private void UpdateComplete()
    {
        isWaitLoad = false;
        isUpdateConfiger = false;
        if (GamePlatform.Instance.IsAndroidPlatform() || GamePlatform.Instance.isIosPlatform())
        {
            return;
        }
        if (LoginData.Instance.GetAccountName().Length <= 0 || LoginData.Instance.GetAccountPwd().Length <= 0)
        {
            if (LoginData.Instance.GetTouristName().Length <= 0)
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theLoginUIInputAccount, isHaveAccount);
            }
        }
    }

    /// <summary>
    /// This and the close override below have empty bodies with no base call, so whatever the base
    /// versions do is skipped for this screen.
    /// </summary>
    protected override void OnPlayOpenUIEffectAudio()
    {
    }

    protected override void OnPlayCloseUIEffectAudio()
    {
    }


}
