/*
 * Drives the game's main screen: it binds the HUD buttons to handlers that open a mutex UI, send a
 * module request or change scene, and shows player stats, currency, VIP digits and red-dot tips
 * read from PlayerPropertyData, the cached modules and UINoticeCentre. OnLoad registers the
 * handlers and message notifications and caches the modules the later methods read. When the last
 * scene id is 2, OnLoad also parks the panels off-screen so StartMainUIEffect can slide them back
 * to their saved positions. OnLoadData and the refresh_Player_Data notification both run InitData.
 * A one-second timer notification refreshes the hang, limit-level and monkey countdown labels, and
 * OnRelease removes the same notification and handler pairs OnLoad added and cancels pending
 * Invoke calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainUI : BaseUI
{
	public UIButton button_PlayerInfo;
    public UIButton button_HomePage;
    public UIButton button_Team;
    public UIButton button_Generals;
    public UIButton button_Equip;
    public UIButton button_PVE;
    public UIButton button_Bag;
    public UIButton button_GreatSolider;
    public UIButton button_Pet;
    public UIButton button_YuanShen;
    public UIButton button_Melt;
    public UIButton button_Legion;
    public UIButton button_Xiuxing;
    public UIButton button_Chat;
    public UIButton button_System;
    public UIPanel panel_Function;
    /// <summary>
    /// Shown and hidden together with panel_Function and bound as a button in OnLoad, so tapping it
    /// closes the panel.
    /// </summary>
    public UISprite sprite_Function;
    public UIButton button_Hang;
    public UILabel label_HangTime;
    public UIButton button_MainTask;

    public UIButton button_LevelReward;
    public UIButton button_SignInReward;
    public UIButton button_Task;
    public UIButton button_Activity;
    public UIButton button_Shop;
    public UIButton button_OnLine;
    public UILabel label_OnLineTime;
    public UIButton button_LoginReward;
    public UIButton button_RewardCenter;
    public UIButton button_LimitLevelBuy;
    public UILabel label_LimitLevelBuy;
    public UIButton button_FirstRecharge;
    public UIButton button_OfficialFestival;
    public UIButton button_Monkey;
    public UILabel label_Monkey;
    public UISprite sprite_Monkey;
    public UIButton button_MonkeyCloud;
    public UISprite sprite_MonkeyCloudTip;
    public UISprite sprite_MonkeyCloudGet;

    public UIPanel panel_XiTongTiShi;
    public UIPanel panel_MiddleUp;
    public UIPanel panel_MiddleDown;
    public UIPanel panel_Up;
    public UIPanel panel_Down;
    public UISprite sprite_Head;
    public UISprite sprite_HeadBack;
    public UILabel label_Level;
    public UILabel label_Name;
    public UISprite sprite_Vip;
    public UISprite sprite_Vip2;
    public UILabel label_Silver;
    public UILabel label_Gold;
    public UILabel label_FightPower;
    public UILabel label_Exp;
    public UILabel label_Vitatly;
    public UILabel label_Energy;
    public UISlider slider_Exp;
    public UISlider slider_Vitatly;
    public UISlider slider_Energy;
    public UISprite sprite_BagTips;
    /// <summary>
    /// Count label passed with sprite_BagTips to UINoticeCentre whenever the bag tip is rebuilt.
    /// </summary>
    public UILabel lable_TipsNum;
    public UISprite sprite_Gerate;
    public UISprite sprite_Equip;
    public UISprite sprite_Pve;
    public UISprite sprite_Shop;
    public UISprite sprite_System;
    public UISprite sprite_Spirit;
    public UISprite sprite_Sociaty;
    public UISprite sprite_OnLineGift;
    public UISprite sprite_LoginGift;
    public UISprite sprite_LevelGift;
    public UISprite sprite_DailyTask;
    public UISprite sprite_Activity;
    public UISprite sprite_SignIn;
    public UISprite sprite_Friend;
    public UISprite sprite_Mail;
    public UISprite sprite_Campaign;
    public UISprite sprite_VipEffect;
    public UISprite sprite_Skin;
    public UISprite sprite_Festival;

    public UISprite sprite_LoginGiftTips;
    public UISprite sprite_LevelGiftTips;
    /// <summary>
    /// Parent group of the level-number digit sprites; InitLevelGift toggles it and shifts it to
    /// recentre multi-digit numbers.
    /// </summary>
    public GameObject obj_LevelRewardTips;
    public UISprite sprite_Level;

    /// <summary>
    /// Set true by the ui_open_mutex notification and false by ui_close_mutex_all; while true,
    /// OnUpdate skips the mouse-click particle effect.
    /// </summary>
    private bool isCheck = false;

    /// <summary>
    /// Off-screen x values for the two middle panels when the intro slide runs; StartMainUIEffect
    /// tweens both back to x = 0.
    /// </summary>
    private float middleUpSrcX = -500.0f;
    private float middleDownSrcX = 500.0f;
    /// <summary>
    /// Resting positions captured in OnLoad just before the panels are pushed off-screen, and the
    /// targets StartMainUIEffect tweens back to. They stay Vector3.zero unless the intro branch in
    /// OnLoad ran.
    /// </summary>
    private Vector3 systemTipPos = Vector3.zero;
    private Vector3 upPos = Vector3.zero;
    private Vector3 downPos = Vector3.zero;

    /// <summary>
    /// Captured once in OnLoad; levelParentPos is restored at the start of every InitLevelGift so
    /// the recentring shift never builds up across calls.
    /// </summary>
    private Vector3 levelGiftPos = Vector3.zero;
    private Vector3 levelParentPos = Vector3.zero;
    /// <summary>
    /// Clones of sprite_Level made for each digit except the last of a multi-digit level number;
    /// InitLevelGift destroys and clears them before building new ones.
    /// </summary>
    private List<GameObject> levelDigitObjs = new List<GameObject>();

    /// <summary>
    /// Tracks whether the function panel is open; ButtonOnClick_System toggles on it and
    /// SpriteOnClick_Function always sets it back to false.
    /// </summary>
    [HideInInspector]
    public bool isShowFunctionPanel = false;

    /// <summary>
    /// Filled once in OnLoad from ModuleManager and then read by the refresh methods and click
    /// handlers below.
    /// </summary>
    OfficialWelfareModule officialWelfareModule = null;
    OfficialEventsModule officialEventsModule = null;
    VipModule vipModule = null;
    SystemMenuModule systemMenuModule = null;
	TaskModule taskModule = null;
    NewbieGuideModule newbieGuideModule = null;
    BossModule bossModule = null;
    HideLevelModule hideLevelModule = null;
	HangModule hangModule = null;
    LimitLevelsToBuyModule limitLevelsToBuyModule = null;
    RechargeModule rechargeModule = null;
    LegionModule legionModule = null;
    WuxingshanModule wuxingshanModule = null;
    MainTaskModule mainTaskModule = null;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theMainUI;
    }

    /// <summary>
    /// Cleared at the start of each OnUpdate and set only in a frame where the click effect plays.
    /// </summary>
    bool isKeyMouse = false;
    /// <summary>
    /// The four refresh calls near the end are made with a null notification so the HUD starts in
    /// the state their notifications would produce; they must stay after the module lookups they
    /// read.
    /// </summary>
    protected override void OnLoad()
    {
		// The two trailing nulls are the extra parameters, which none of the handlers below reads.
		UIManager.SetButtonEventHandler(button_PlayerInfo.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_PlayerInfo,null,null);
        UIManager.SetButtonEventHandler(button_HomePage.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HomePage, null, null);
        UIManager.SetButtonEventHandler(button_Team.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Team, null, null);
        UIManager.SetButtonEventHandler(button_Generals.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Generals, null, null);
        UIManager.SetButtonEventHandler(button_Equip.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Equip, null, null);
        UIManager.SetButtonEventHandler(button_PVE.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_PVE, null, null);
        UIManager.SetButtonEventHandler(button_Bag.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Bag, null, null);
        UIManager.SetButtonEventHandler(button_GreatSolider.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GrearSolider, null, null);
        UIManager.SetButtonEventHandler(button_Pet.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Pet, null, null);
        UIManager.SetButtonEventHandler(button_Melt.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Melt, null, null);
        UIManager.SetButtonEventHandler(button_Legion.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Legion, null, null);
        UIManager.SetButtonEventHandler(button_Xiuxing.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Xiuxing, null, null);
        UIManager.SetButtonEventHandler(button_Chat.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Chat, null, null);
        UIManager.SetButtonEventHandler(button_System.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_System, null, null);
        // The sprite_Function overlay is bound like a button: tapping it closes the function panel
        // the same way a second press of button_System does.
        UIManager.SetButtonEventHandler(sprite_Function.gameObject, EnumButtonEvent.OnClick, SpriteOnClick_Function, null, null);

        UIManager.SetButtonEventHandler(button_YuanShen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_YuanShen, null, null);
        UIManager.SetButtonEventHandler(button_Hang.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Hang, null, null);
		UIManager.SetButtonEventHandler(button_MainTask.gameObject, EnumButtonEvent.OnClick, button_MainTask_Click, null, null);

        UIManager.SetButtonEventHandler(button_LevelReward.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LevelReward, null, null);
        UIManager.SetButtonEventHandler(button_SignInReward.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_SignInReward, null, null);
        UIManager.SetButtonEventHandler(button_Task.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Task, null, null);
        UIManager.SetButtonEventHandler(button_Activity.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Activity, null, null);
        UIManager.SetButtonEventHandler(button_Shop.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Shop, null, null);
        UIManager.SetButtonEventHandler(button_OnLine.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_OnLine, null, null);
        UIManager.SetButtonEventHandler(button_LoginReward.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LoginReward, null, null);
        UIManager.SetButtonEventHandler(button_RewardCenter.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_RewardCenter, null, null);
        UIManager.SetButtonEventHandler(button_LimitLevelBuy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LimitLevelBuy, null, null);
        UIManager.SetButtonEventHandler(button_FirstRecharge.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_FirstRecharge, null, null);
        UIManager.SetButtonEventHandler(button_OfficialFestival.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_OfficialFestival, null, null);
        UIManager.SetButtonEventHandler(button_Monkey.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Monkey, null, null);
        UIManager.SetButtonEventHandler(button_MonkeyCloud.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MonkeyCloud, null, null);

        #region AddChild
        // The prefab instance is added as a child of panel_XiTongTiShi, so it moves with that
        // panel during the intro slide.
        GameObject TiShiUI = ResourcesManager.Instance.ResourcesLoad(@"Prefabs/UI/Control/XiTongTiShi") as GameObject;
        NGUITools.AddChild(panel_XiTongTiShi.gameObject, TiShiUI);
        #endregion

        // Each AddNotification here has a matching RemoveNotification with the same name and
        // handler in OnRelease; keep the two lists in step when adding or removing one.
        MessageController.Instance.AddNotification("refresh_Player_Data", RefreshPlayerData);
        MessageController.Instance.AddNotification("ui_open_mutex", OpenMutexUI);
        MessageController.Instance.AddNotification("ui_close_mutex_all", CloseAllMutexUI);
        MessageController.Instance.AddNotification("playerStatusReward", ResponsePlayerStatusRewardData);
        MessageController.Instance.AddNotification("playerStatusInvite", ResponsePlayerStatusInviteData);
        MessageController.Instance.AddNotification("playerStatusNews", ResponsePlayerStatusNewsData);
        MessageController.Instance.AddNotification("playerstamina", ResponsePlayerStatusStaminaData);
        MessageController.Instance.AddNotification("ui_newItem_acquire", NewItemAcquire);
        MessageController.Instance.AddNotification("refreshTask", ResponsePlayerStatusTaskData);

        MessageController.Instance.AddNotification("showHangRewardButton",ShowHangRewardBack);
        MessageController.Instance.AddNotification("receiveHangReward",ResponseReceiveHangReward);
        MessageController.Instance.AddNotification("showHangRewardList",ResponseShowHangRewardList);
        MessageController.Instance.AddNotification("closeMainTaskIcon", ResponseCloseMainTaskIcon);
        // The one-second timer notification drives the hang, limit-level and monkey countdown
        // labels through ResponseOneSecondData.
        MessageController.Instance.AddNotification("GameTimerCount_OneSecond",ResponseOneSecondData);
        MessageController.Instance.AddNotification("refreshfestival", RefreshOfficialFestival);
        MessageController.Instance.AddNotification("ui_legion_fresh", InitSociatyNewTips);
        MessageController.Instance.AddNotification("showLimitLevelRewardButton", ShowLimitLevelReward);

        // Modules are looked up after the notifications are registered but before the initial
        // refresh calls at the end of OnLoad, which read these fields.
        systemMenuModule = ModuleManager.Instance.GetModule<SystemMenuModule>();
        officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();
        taskModule = ModuleManager.Instance.GetModule<TaskModule>();
        newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        bossModule = ModuleManager.Instance.GetModule<BossModule>();
        hideLevelModule = ModuleManager.Instance.GetModule<HideLevelModule>();
		hangModule = ModuleManager.Instance.GetModule<HangModule>();
        limitLevelsToBuyModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyModule>();
        rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();
        wuxingshanModule = ModuleManager.Instance.GetModule<WuxingshanModule>();
        mainTaskModule = ModuleManager.Instance.GetModule<MainTaskModule>();

        // The legion member list is requested, without opening its UI, only when the GroupID
        // property is not the string "0"; InitSociatyNewTips later reads legion data.
        string groupId = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        if (!groupId.Equals("0"))
        {
            legionModule.SendGetLegionMembersListMessageNoOpenUI();
        }

        // Both positions are read before InitLevelGift ever clones the digit sprite or shifts its
        // parent.
        levelGiftPos = this.sprite_Level.transform.localPosition;
        levelParentPos = obj_LevelRewardTips.transform.localPosition;
        // FunctionUI is initialised with this screen, then the panel and its close overlay start
        // hidden until ButtonOnClick_System opens them.
        FunctionUI functionUI = this.panel_Function.GetComponent<FunctionUI>();
        functionUI.Init(this);
        this.panel_Function.gameObject.SetActive(false);
        this.sprite_Function.gameObject.SetActive(false);

        //只有通过uiloading进入主界面才播放动画
        if (Game.Instance.LastChangeSceneId == 2)
        {
            // Only x is changed for the middle panels; their y and z stay as laid out, and
            // StartMainUIEffect later tweens x back to 0.
            Vector3 vec = panel_MiddleUp.transform.localPosition;
            vec.x = middleUpSrcX;
            panel_MiddleUp.transform.localPosition = vec;
            vec = panel_MiddleDown.transform.localPosition;
            vec.x = middleDownSrcX;
            panel_MiddleDown.transform.localPosition = vec;

            // upPos is copied before panel_Up is moved to y = 0, so StartMainUIEffect has the
            // laid-out position to return to; panel_Down is likewise parked at y = -500 and the
            // tip panel at y = 100.
            vec = panel_Up.transform.localPosition;
            upPos = new Vector3(vec.x, vec.y, vec.z);
            panel_Up.transform.localPosition = new Vector3(vec.x, 0, vec.z);
            vec = panel_Down.transform.localPosition;
            downPos = new Vector3(vec.x, vec.y, vec.z);
            panel_Down.transform.localPosition = new Vector3(vec.x, -500, vec.z);

            vec = panel_XiTongTiShi.transform.localPosition;
            systemTipPos = new Vector3(vec.x, vec.y, vec.z);
            panel_XiTongTiShi.transform.localPosition = new Vector3(vec.x, 100, vec.z);
        }

        ShowHangRewardBack(null);

        RefreshOfficialFestival(null);

        SetOfficialEventsButton();

        InitNewTips();

        if (wuxingshanModule.IsGet())
        {
            this.button_Monkey.gameObject.SetActive(false);
        }

        if (wuxingshanModule.IsGetCloud())
        {
            this.button_MonkeyCloud.gameObject.SetActive(false);
        }

        // Fills the monkey label right away instead of waiting for the first one-second tick.
        ResponseMonkeyTime();

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
 
    /// <summary>
    /// UI加载完成后调用
    /// </summary>
    protected override void OnLoadData()
    {
        // InitData runs here and again on every refresh_Player_Data notification, so each call
        // fully rewrites the labels, sliders and button visibility it touches.
        InitData();

        Game.Instance.LockScreenMouseAndTouch(0.3f);
        //点击特效
        UIParticleEffectManager.Instance.PreloadMouseClickEffect();

        base.OnLoadData();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnRelease()
    {
        // Removes exactly the pairs OnLoad added; CancelInvoke with no arguments then stops the
        // repeating SetOnLineRewardTime and any initGongGao still pending from MoveIntoComplete.
        MessageController.Instance.RemoveNotification("refresh_Player_Data", RefreshPlayerData);
        MessageController.Instance.RemoveNotification("ui_open_mutex", OpenMutexUI);
        MessageController.Instance.RemoveNotification("ui_close_mutex_all", CloseAllMutexUI);
        MessageController.Instance.RemoveNotification("playerStatusReward", ResponsePlayerStatusRewardData);
        MessageController.Instance.RemoveNotification("playerStatusInvite", ResponsePlayerStatusInviteData);
        MessageController.Instance.RemoveNotification("playerStatusNews", ResponsePlayerStatusNewsData);
        MessageController.Instance.RemoveNotification("playerstamina", ResponsePlayerStatusStaminaData);
        MessageController.Instance.RemoveNotification("ui_newItem_acquire", NewItemAcquire);
        MessageController.Instance.RemoveNotification("refreshTask", ResponsePlayerStatusTaskData);

        MessageController.Instance.RemoveNotification("showHangRewardButton", ShowHangRewardBack);
        MessageController.Instance.RemoveNotification("receiveHangReward", ResponseReceiveHangReward);
        MessageController.Instance.RemoveNotification("showHangRewardList", ResponseShowHangRewardList);
        MessageController.Instance.RemoveNotification("closeMainTaskIcon", ResponseCloseMainTaskIcon);
        MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", ResponseOneSecondData);
        MessageController.Instance.RemoveNotification("refreshfestival", RefreshOfficialFestival);
        MessageController.Instance.RemoveNotification("ui_legion_fresh", InitSociatyNewTips);
        MessageController.Instance.RemoveNotification("showLimitLevelRewardButton", ShowLimitLevelReward);

        CancelInvoke();

        base.OnRelease();
    }

    /// <summary>
    /// The mutex open and close notifications only flip isCheck, which gates the click effect in
    /// OnUpdate.
    /// </summary>
    private void OpenMutexUI(Notification notify)
    {
        isCheck = true;
    }
    private void CloseAllMutexUI(Notification notify)
    {
        isCheck = false;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        // The major hero supplies the head icons and the name color; when there is none, those
        // widgets and the exp bar keep whatever they showed before.
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        if (heroModule.GetMajorHeroItemData() != null)
        {
            AtlasManager.SetSpriteName(sprite_Head, heroModule.GetMajorHeroItemData().heroPrototype.Icon);
            AtlasManager.SetSpriteName(sprite_HeadBack, heroModule.GetMajorHeroItemData().heroPrototype.BackIcon1);
            
            int quality = heroModule.GetMajorHeroItemData().heroPrototype.Quality;
            // The name is wrapped in the quality color prefix from Utilities and closed by "[-]",
            // the NGUI markup that ends a color.
            label_Name.text = Utilities.GetQualityColorStr(quality) + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName) + "[-]";
        }

        label_Level.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);

        SetVipLevel();

        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);

        if (heroModule.GetMajorHeroItemData() != null)
        {
            // Exp is shown relative to the current level, since both values subtract the exp at
            // the start of the level: curLevelExp 1000, GetNextHasExp 1300 and GetNextExp 2000
            // give the label 300/1000 and slider 0.3.
            float curLevelExp = heroModule.GetMajorHeroItemData().GetCurLevelExp();
            float heroTarget = heroModule.GetMajorHeroItemData().GetNextHasExp() - curLevelExp;
            float upTarget = heroModule.GetMajorHeroItemData().GetNextExp() - curLevelExp;
            label_Exp.text = heroTarget + "/" + upTarget;
            slider_Exp.sliderValue = heroTarget / upTarget;
        }
        

        // Vitality and energy come from property strings, so float.Parse throws if one is not
        // numeric; for example 50 of 120 shows 50/120 with the slider at about 0.417.
        float tvitaltyHad = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vitatly));
        float tvitaltyMax = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.VitatlyMax));
        label_Vitatly.text = tvitaltyHad + "/" + tvitaltyMax;
        slider_Vitatly.sliderValue = tvitaltyHad / tvitaltyMax;

        float enegyHad = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy));
        float enegyMax = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.EnergyMax));
        label_Energy.text = enegyHad + "/" + enegyMax;
        slider_Energy.sliderValue = enegyHad / enegyMax;

        PlayerModule playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
        // InitData only hides the reward center for status 0 and never shows it;
        // ResponsePlayerStatusRewardData shows it when status 1 arrives.
        if (playerModule.playerStatusReward == 0)
        {
            button_RewardCenter.gameObject.SetActive(false);
        }

        //set Vip effect
        if (vipModule.GetVipLevel() >= 5)
        {
            // The VIP effect appears from VIP level 5 upward, so level 4 hides it and level 5
            // shows it.
            this.sprite_VipEffect.gameObject.SetActive(true);
        }
        else
        {
            this.sprite_VipEffect.gameObject.SetActive(false);
        }

        // The first-recharge button stays visible only while FirstPayList is null or empty and
        // hides once it holds any entry.
        if (rechargeModule.FirstPayList == null || rechargeModule.FirstPayList.Count == 0)
        {
            button_FirstRecharge.gameObject.SetActive(true);
        }
        else
        {
            button_FirstRecharge.gameObject.SetActive(false);
        }

        //set Task Tips
        mainTaskModule.CheckIsTaskComplate();
    }
    /// <summary>
    /// The VIP level is drawn with digit sprites named "00" plus the digit: level 7 sets sprite_Vip
    /// to "007" and hides sprite_Vip2, while level 12 splits into tens 1 and ones 2, giving "001"
    /// and "002" with sprite_Vip2 shown.
    /// </summary>
    void SetVipLevel()
    {
        int vipLv = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        if (vipLv < 10)
        {
            AtlasManager.SetSpriteName(sprite_Vip, "00" + vipLv);
            sprite_Vip2.gameObject.SetActive(false);
        }
        else
        {
            int shi = vipLv / 10;
            int ge = vipLv % 10;
            sprite_Vip2.gameObject.SetActive(true);
            AtlasManager.SetSpriteName(sprite_Vip, "00" + shi);
            AtlasManager.SetSpriteName(sprite_Vip2, "00" + ge);
        }
    }


    /// <summary>
    /// 初始化不同i图标提示
    /// </summary>
    void InitNewTips()
    {
        // Order matters: InitSystemNewTips hides the system, friend and mail dots before
        // UpdateSkinNewTips decides whether the system dot comes back for the skin tip.
        UINoticeCentre.Instance.InitBagNewTips(sprite_BagTips, lable_TipsNum);
        UINoticeCentre.Instance.InitHeroNewTips(sprite_Gerate);
        UINoticeCentre.Instance.InitEquipNewTips(sprite_Equip);
        UINoticeCentre.Instance.InitPveNewTips(sprite_Pve);
        InitSystemNewTips();
        InitSociatyNewTips(null);
        UpdateSkinNewTips();
        InitActivityAndGiftNewTips(EnumNoticeUI.Notice_Store);
        InitActivityAndGiftNewTips(EnumNoticeUI.Notice_Spirit);
        InitActivityAndGiftNewTips(EnumNoticeUI.Notice_OnLineGift);
        InitActivityAndGiftNewTips(EnumNoticeUI.Notice_LoginGift);
        InitActivityAndGiftNewTips(EnumNoticeUI.Notice_LevelGift);
        InitActivityAndGiftNewTips(EnumNoticeUI.Notice_DailyTask);
        InitActivityAndGiftNewTips(EnumNoticeUI.Notice_SignIn);
        InitActivityAndGiftNewTips(EnumNoticeUI.Notice_Activity);
        InitActivityAndGiftNewTips(EnumNoticeUI.Notice_Tower);

    }

    void initGongGao()
    {
        // theGongGaoUI opens only while isGongGaoNotOpen is set and no newbie guide UI or started
        // guide is active; clearing the flag makes later calls skip it, and the screen button
        // StartMainUIEffect enabled is disabled in every case.
        if (systemMenuModule.isGongGaoNotOpen && !Game.Instance.GuideScene.isOpenGuideUI
            && !newbieGuideModule.isNewGuideOpenUI && Game.Instance.GuideScene.guidState!=NewbieGuideState.NewbieGuide_Start)
        {
            systemMenuModule.isGongGaoNotOpen = false;
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theGongGaoUI);
        }
        Game.Instance.ActiveScreenButton(false);
    }

    /// <summary>
    /// 初始化系统不同图标提示
    /// </summary>
    private void InitSystemNewTips()
    {
        // Friend and mail dots start hidden; only the playerStatusNews and playerstamina
        // notifications turn them on.
        Utilities.SetObjIsActive(sprite_System.gameObject, false);
        Utilities.SetObjIsActive(sprite_Friend.gameObject, false);
        Utilities.SetObjIsActive(sprite_Mail.gameObject, false);
    }

    /// <summary>
    /// 外观按钮红点提示刷新
    /// </summary>
    public void UpdateSkinNewTips()
    {
        // The skin dot is cleared and then may be relit by UINoticeCentre. A lit skin dot forces
        // the system dot on, while an unlit one turns the system dot off only when the mail and
        // friend dots are off too.
        Utilities.SetObjIsActive(sprite_Skin.gameObject, false);
        UINoticeCentre.Instance.InitActivityAndGiftNewTips(EnumNoticeUI.Notice_Skin, sprite_Skin);
        if (sprite_Skin.gameObject.activeSelf)
        {
            Utilities.SetObjIsActive(sprite_System.gameObject, true);
        }
        else
        {                
            if (!sprite_Mail.gameObject.activeSelf && !sprite_Friend.gameObject.activeSelf)
            {
                Utilities.SetObjIsActive(sprite_System.gameObject, false);
            } 
        }
    }

    private void InitSociatyNewTips(Notification notify)
    {
        // The legion dot is hidden first and stays hidden when legionData is null.
        Utilities.SetObjIsActive(sprite_Sociaty.gameObject, false);

        // Both switch cases apply the same rule, so whatever the control type, pending
        // applications light the dot only when the player's state is legatus or viceLegatus.
        EnumLegionControllType enumLegionControllType = EnumLegionControllType.main_manager;

        if (legionModule.legionData != null)
        {
            if (legionModule.legionData.MyLegionState == EnumLegionState.normal)
            {
                enumLegionControllType = EnumLegionControllType.main;
            }

            bool isNewTask = false;

            List<LegionApplyItemData> applyList = legionModule.GetLegionApplyList();
            if (applyList.Count > 0)
            {
                isNewTask = true;
            }

            switch (enumLegionControllType)
            {
                case EnumLegionControllType.main:   //军团主界面
                    if (legionModule.legionData.MyLegionState == EnumLegionState.legatus || legionModule.legionData.MyLegionState == EnumLegionState.viceLegatus)
                    {
                        sprite_Sociaty.gameObject.SetActive(isNewTask);
                    }
                    else
                    {
                        sprite_Sociaty.gameObject.SetActive(false);
                    }
                    break;
                case EnumLegionControllType.main_manager:   //军团界面
                    if (legionModule.legionData.MyLegionState == EnumLegionState.legatus || legionModule.legionData.MyLegionState == EnumLegionState.viceLegatus)
                    {
                        sprite_Sociaty.gameObject.SetActive(isNewTask);
                    }
                    else
                    {
                        sprite_Sociaty.gameObject.SetActive(false);
                    }
                    break;
            }
            // With no applications, a positive VisitNum on the player's member data lights the dot
            // for any role; with applications, a player who is neither legatus nor viceLegatus
            // keeps it hidden.
            if (!isNewTask && legionModule.myLegionMembersItemData.VisitNum > 0)
            {
                sprite_Sociaty.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 初始化活动与福利不同图标提示
    /// </summary>
    private void InitActivityAndGiftNewTips(EnumNoticeUI notice)
    {
        // Maps a notice type to its dot sprite; Tower and Boss share sprite_Campaign, and Tower
        // returns early with the dot hidden while the tower feature is not open.
        UISprite sprite = null;
        switch (notice)
        {                
            case EnumNoticeUI.Notice_Store:
                sprite = sprite_Shop;
                break;
            case EnumNoticeUI.Notice_Spirit:
                sprite = sprite_Spirit;
                break;
            case EnumNoticeUI.Notice_OnLineGift:
                sprite = sprite_OnLineGift;
                break;
            case EnumNoticeUI.Notice_LoginGift:
                sprite = sprite_LoginGift;
                break;
            case EnumNoticeUI.Notice_LevelGift:
                sprite = sprite_LevelGift;
                break;
            case EnumNoticeUI.Notice_DailyTask:
                sprite = sprite_DailyTask;
                break;
            case EnumNoticeUI.Notice_Activity:
                sprite = sprite_Activity;
                break;
            case EnumNoticeUI.Notice_SignIn:
                sprite = sprite_SignIn;
                break;
            case EnumNoticeUI.Notice_Tower:
                sprite = sprite_Campaign;
                if (!LevelLimitManager.Instance.IsOpenTower())
                {
                    Utilities.SetObjIsActive(sprite.gameObject, false);
                    return;
                }
                break;
            case EnumNoticeUI.Notice_Boss:
                sprite = sprite_Campaign;
                break;
        }
        // Only one branch of this chain runs: Spirit hides its dot when either the spirit or the
        // great soldier feature is closed, LevelGift does its own prototype scan, SignIn returns
        // early when closed, and other types are cleared and then re-evaluated by UINoticeCentre.
        if (notice == EnumNoticeUI.Notice_Spirit && !LevelLimitManager.Instance.IsOpenSpirit())
        {
            Utilities.SetObjIsActive(sprite.gameObject, false);
        }    
        else if (notice == EnumNoticeUI.Notice_Spirit && !LevelLimitManager.Instance.IsOpenGreatSolider())
        {
            Utilities.SetObjIsActive(sprite.gameObject, false);
        }
        else if (notice == EnumNoticeUI.Notice_LevelGift)
        {
            // When no LevelGift notice is queued, the first LevelRewardPrototype row at or below
            // the player's level whose PrototypeId is not in RewardList lights the dot and adds
            // the notice; a non-null list leaves the dot as it is.
            List<NoticeData> datalist = UINoticeCentre.Instance.GetNoticeDataList(notice);
            if (datalist == null)
            {
                Utilities.SetObjIsActive(sprite.gameObject, false);

                int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
                Dictionary<int, LevelRewardPrototype> prototypeList = PrototypeManager.Instance.GetPrototypeTable<LevelRewardPrototype>((int)PrototypeType.LevelRewardPrototype);
                foreach (var item in prototypeList)
                {
                    if (majorLevel >= item.Value.Level)
                    {
                        // With no welfare level data at all, every level the player has reached
                        // counts as unclaimed.
                        if (officialWelfareModule.officialWelfareLevelData == null || (officialWelfareModule.officialWelfareLevelData != null && !officialWelfareModule.officialWelfareLevelData.RewardList.Contains(item.Value.PrototypeId)))
                        {
                            Utilities.SetObjIsActive(sprite.gameObject, true);
                            UINoticeCentre.Instance.AddNoticeNoTipUI(EnumNoticeUI.Notice_LevelGift, -1300, 1);
                            break;
                        }
                    }
                }
            }
        }    
        else if (notice == EnumNoticeUI.Notice_SignIn && !LevelLimitManager.Instance.CheckOpenSignIn())
        {
            Utilities.SetObjIsActive(sprite.gameObject, false);
            return;
        }
        else if (sprite != null)
        {
            Utilities.SetObjIsActive(sprite.gameObject, false);
            UINoticeCentre.Instance.InitActivityAndGiftNewTips(notice, sprite);
        }

        // After the dot update, the login and level gift types also refresh their button icon and
        // jump effect.
        if (notice == EnumNoticeUI.Notice_LoginGift)
        {
            InitLoginGift();
        }
        else if (notice == EnumNoticeUI.Notice_LevelGift)
        {
            InitLevelGift();
        }
    }

    /// <summary>
    /// 获得新物品刷新通知
    /// </summary>
    private void NewItemAcquire(Notification notify)
    {
        // Content is unboxed with an int cast, so it must be a boxed int or the cast throws; a
        // null notify or content and any unlisted type do nothing.
        if (notify != null && notify.Content != null)
        {
            EnumNoticeUI enumNoticeUI = (EnumNoticeUI)(int)notify.Content;
            switch (enumNoticeUI)
            {
                case EnumNoticeUI.Notice_BagProps:
                case EnumNoticeUI.Notice_BagTreasure:
                    UINoticeCentre.Instance.InitBagNewTips(sprite_BagTips, lable_TipsNum);
                    break;
                case EnumNoticeUI.Notice_General:
                case EnumNoticeUI.Notice_GeneralDebris:
                    UINoticeCentre.Instance.InitHeroNewTips(sprite_Gerate);
                    break;
                case EnumNoticeUI.Notice_Equip:
                case EnumNoticeUI.Notice_EquipDebris:
                    UINoticeCentre.Instance.InitEquipNewTips(sprite_Equip);
                    break;
                case EnumNoticeUI.Notice_Spirit:
                case EnumNoticeUI.Notice_Store:
                case EnumNoticeUI.Notice_Activity:
                case EnumNoticeUI.Notice_OnLineGift:
                case EnumNoticeUI.Notice_LoginGift:
                case EnumNoticeUI.Notice_LevelGift:
                case EnumNoticeUI.Notice_DailyTask:
                case EnumNoticeUI.Notice_SignIn:
                case EnumNoticeUI.Notice_Tower:
                case EnumNoticeUI.Notice_Boss:
                    InitActivityAndGiftNewTips(enumNoticeUI);
                    break;
                case EnumNoticeUI.Notice_PveElite:
                case EnumNoticeUI.Notice_PveActivity:
                    UINoticeCentre.Instance.InitPveNewTips(sprite_Pve);
                    break;
                case EnumNoticeUI.Notice_Skin:
                    UpdateSkinNewTips();
                    break;
                default:
                    break;
            }
        }
    }

    protected override void OnUpdate(float deltaTime)
    {
        // The click effect plays on a left mouse press only when no mutex UI is open and there are
        // no active touches.
        isKeyMouse = false;
        if (!isCheck && Input.GetMouseButtonDown(0) && Input.touchCount == 0)
        {
            isKeyMouse = true;
            UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_MouseKlick);
        }

        // While a boss countdown id is set, the Boss notice is added once server time reaches the
        // boss start time and removed before it; the null check keeps it from being added again
        // every frame.
        if (bossModule.countDowntimeID != -1)
        {
            if (bossModule.bossLockData.startTime <= GameTimeManager.Instance.getServerTimeMilliSecond())
            {
                List<NoticeData> datalist = UINoticeCentre.Instance.GetNoticeDataList(EnumNoticeUI.Notice_Boss);
                if (datalist == null)
                {
                    UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_Boss, -2000);
                }
            }
            else
            {
                UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_Boss);
            }
        }

        base.OnUpdate(deltaTime);
    }


    /// <summary>
    /// 刷新玩家信息
    /// </summary>
    public void RefreshPlayerData(Notification notify)
    {
        InitData();
    }

    /// <summary>
    /// 官方活动按钮的现实和隐藏
    /// </summary>
    public void SetOfficialEventsButton()
    {
        // Each welfare button is shown only if its type is in allOfficialWelfareList; the month
        // type controls both the sign-in button and the monkey buttons below.
        if (officialWelfareModule.allOfficialWelfareList.Contains(EnumOfficialWelfareType.login))
        {
            this.button_LoginReward.gameObject.SetActive(true);
        }
        else
        {
            this.button_LoginReward.gameObject.SetActive(false);
        }

        if (officialWelfareModule.allOfficialWelfareList.Contains(EnumOfficialWelfareType.level))
        {
            this.button_LevelReward.gameObject.SetActive(true);
        }
        else
        {
            this.button_LevelReward.gameObject.SetActive(false);
        }

        if (officialWelfareModule.allOfficialWelfareList.Contains(EnumOfficialWelfareType.month))
        {
            this.button_SignInReward.gameObject.SetActive(true);
        }
        else
        {
            this.button_SignInReward.gameObject.SetActive(false);
        }

        if (officialWelfareModule.allOfficialWelfareList.Contains(EnumOfficialWelfareType.online))
        {
            this.button_OnLine.gameObject.SetActive(true);
            // Starts the once-per-second online countdown; SetOnLineRewardTime cancels it itself
            // when officialWelfareOnLineNextId is 0, and OnRelease cancels it as well.
            InvokeRepeating("SetOnLineRewardTime", 0.0f, 1.0f);
        }
        else
        {
            this.button_OnLine.gameObject.SetActive(false);
        }

        //金斗云
        if (officialWelfareModule.allOfficialWelfareList.Contains(EnumOfficialWelfareType.month))
        {
            // Without rescueSunEntity both monkey buttons hide; after IsGet the monkey button
            // hides and the cloud button shows until IsGetCloud; before IsGet the monkey button
            // shows, with its time label only when IsRescue is true.
            if (wuxingshanModule.rescueSunEntity != null)
            {
                if (wuxingshanModule.IsGet())
                {
                    this.button_Monkey.gameObject.SetActive(false);
                    if (wuxingshanModule.IsGetCloud())
                    {
                        this.button_MonkeyCloud.gameObject.SetActive(false);

                    }
                    else
                    {
                        this.button_MonkeyCloud.gameObject.SetActive(true);
                        PlayJumpEffect jumpEffect = this.button_MonkeyCloud.GetComponent<PlayJumpEffect>();

                        int majorLv = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
                        // At major level 40 or above the cloud shows its get sprite and jumps, and
                        // below 40 it shows the tip sprite and stays still, so level 39 shows the
                        // tip and level 40 the get sprite.
                        if (majorLv >= 40)
                        {
                            sprite_MonkeyCloudGet.gameObject.SetActive(true);
                            sprite_MonkeyCloudTip.gameObject.SetActive(false);
                            if (jumpEffect != null)
                            {
                                jumpEffect.enabled = true;
                            }
                        }
                        else
                        {
                            sprite_MonkeyCloudGet.gameObject.SetActive(false);
                            sprite_MonkeyCloudTip.gameObject.SetActive(true);
                            if (jumpEffect != null)
                            {
                                jumpEffect.enabled = false;
                            }
                        }
                    }
                }
                else
                {
                    this.button_Monkey.gameObject.SetActive(true);
                    this.button_MonkeyCloud.gameObject.SetActive(false);
                    if (!wuxingshanModule.IsRescue())
                    {
                        this.label_Monkey.gameObject.SetActive(false);
                    }
                    else if (!wuxingshanModule.IsGet())
                    {
                        this.label_Monkey.gameObject.SetActive(true);
                        this.label_Monkey.text = wuxingshanModule.GetTimeString();
                    }
                }
            }
            else
            {
                this.button_Monkey.gameObject.SetActive(false);
                this.button_MonkeyCloud.gameObject.SetActive(false);
            }
        }
        else
        {
            this.button_Monkey.gameObject.SetActive(false);
            this.button_MonkeyCloud.gameObject.SetActive(false);
        }
    }

    public void ResponsePlayerStatusRewardData(Notification notify)
    {
        // Content is parsed from its string form, so it must print as an integer; 1 shows the
        // reward center and any other value hides it, and the activeSelf checks only skip
        // redundant SetActive calls.
        int status = int.Parse(notify.Content.ToString());
        if (status == 1)
        {
            if (!button_RewardCenter.gameObject.activeSelf)
            {
                button_RewardCenter.gameObject.SetActive(true);
            }
        }
        else
        {
            if (button_RewardCenter.gameObject.activeSelf)
            {
                button_RewardCenter.gameObject.SetActive(false);
            }
        }
    }

    public void ResponsePlayerStatusNewsData(Notification notify)
    {
        // Status 1 lights both the system and mail dots, but only if the system dot was off; other
        // values clear both when the system dot was on, then UpdateSkinNewTips may relight the
        // system dot for a pending skin tip.
        int status = int.Parse(notify.Content.ToString());
        if (status == 1)
        {
            if (!sprite_System.gameObject.activeSelf)
            {
                sprite_System.gameObject.SetActive(true);
                sprite_Mail.gameObject.SetActive(true);
            }
        }
        else
        {
            if (sprite_System.gameObject.activeSelf)
            {
                sprite_System.gameObject.SetActive(false);
                sprite_Mail.gameObject.SetActive(false);
            }
            UpdateSkinNewTips();
        }
    }

    public void ResponsePlayerStatusStaminaData(Notification notify)
    {
        // Same pattern keyed on the friend dot: status 1 lights the friend and system dots, and
        // other values clear both and recheck the skin tip.
        int status = int.Parse(notify.Content.ToString());
        if (status == 1)
        {
            if (!sprite_Friend.gameObject.activeSelf)
            {
                sprite_System.gameObject.SetActive(true);
                sprite_Friend.gameObject.SetActive(true);
            }
        }
        else
        {
            if (sprite_Friend.gameObject.activeSelf)
            {
                sprite_System.gameObject.SetActive(false);
                sprite_Friend.gameObject.SetActive(false);
            }
            UpdateSkinNewTips();
        }
    }

    public void ResponsePlayerStatusTaskData(Notification notify)
    {
        // The daily task dot is hidden first, so while the task feature is closed it stays hidden
        // whatever the status; once it is open, status 1 shows it.
        sprite_DailyTask.gameObject.SetActive(false);
		if (LevelLimitManager.Instance.IsOpenTask())
		{
			int status = int.Parse(notify.Content.ToString());
	        if (status == 1)
	        {
	            if (!sprite_DailyTask.gameObject.activeSelf)
	            {
	                sprite_DailyTask.gameObject.SetActive(true);
	            }
	        }
	        else
	        {
	            if (sprite_DailyTask.gameObject.activeSelf)
	            {
	                sprite_DailyTask.gameObject.SetActive(false);
	            }
	        }
		}
    }

    public void RefreshOfficialFestival(Notification notify)
    {
        // The listed festival types show the festival button and, when a FestivalActivePrototype
        // exists under that type's int id, set the tween target sprite to Icon and sprite_Festival
        // to BackIcon1; NULL hides the button and other types leave it unchanged.
        OfficialFestivalModule officialFestivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();

        EnumOfficialFestivalType currFestivalType = officialFestivalModule.GetCurrFestivalType();
        switch (currFestivalType)
        {            
            case EnumOfficialFestivalType.chunjie:
            case EnumOfficialFestivalType.qingrenjie:
            case EnumOfficialFestivalType.yuanxiaojie:
            case EnumOfficialFestivalType.yurenjie:
            case EnumOfficialFestivalType.laodongjie:
            case EnumOfficialFestivalType.ertongjie:
                Utilities.SetObjIsActive(button_OfficialFestival.gameObject, true);
                FestivalActivePrototype festivalActivePrototype = PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>((int)currFestivalType);
                if (festivalActivePrototype != null)
                {
                    UISprite sprite = button_OfficialFestival.tweenTarget.GetComponent<UISprite>();
                    AtlasManager.SetSpriteName(sprite, festivalActivePrototype.Icon);
                    AtlasManager.SetSpriteName(sprite_Festival, festivalActivePrototype.BackIcon1);
                }
                break;           
            case EnumOfficialFestivalType.NULL:
                Utilities.SetObjIsActive(button_OfficialFestival.gameObject, false);
                break;
            default:
                break;
        }
    }

    public void ResponsePlayerStatusInviteData(Notification notify)
    { }

    /// <summary>
    /// 初始化登陆图标
    /// </summary>
    void InitLoginGift()
    {
        // Looks for the first LoginRewardPrototype row whose Days is at or below LoginNum and
        // whose PrototypeId is not in RewardList; a match gives the yellow sign and a jumping
        // button, and no match or no login data gives gray and still.
        bool haveNewTask = false;
        string iconStr = string.Empty;
        if (officialWelfareModule.officialWelfareLoginData != null)
        {
            Dictionary<int, LoginRewardPrototype> prototypeList = PrototypeManager.Instance.GetPrototypeTable<LoginRewardPrototype>((int)PrototypeType.LoginRewardPrototype);
            foreach (var item in prototypeList)
            {
                if (officialWelfareModule.officialWelfareLoginData.LoginNum >= item.Value.Days
                    && !officialWelfareModule.officialWelfareLoginData.RewardList.Contains(item.Value.PrototypeId))
                {
                    haveNewTask = true;
                    iconStr = item.Value.Icon;
                    break;
                }
            }
        }

        if (haveNewTask)
        {
            AtlasManager.SetSpriteName(sprite_LoginGiftTips, SpriteNamesList.LoginGiftSign[(int)LoginGiftSignType.yellow]);

            PlayJumpEffect jumpEffect = this.button_LoginReward.GetComponent<PlayJumpEffect>();
            if (jumpEffect != null)
            {
                jumpEffect.enabled = true;
            }
        }
        else
        {
            AtlasManager.SetSpriteName(sprite_LoginGiftTips, SpriteNamesList.LoginGiftSign[(int)LoginGiftSignType.gray]);

            PlayJumpEffect jumpEffect = this.button_LoginReward.GetComponent<PlayJumpEffect>();
            if (jumpEffect != null)
            {
                jumpEffect.enabled = false;
            }
        }
    }

    void InitLevelGift()
    {
        // The parent position is restored and the previous digit clones are destroyed first, so
        // repeated calls start from the same layout.
        obj_LevelRewardTips.transform.localPosition = levelParentPos;
        foreach (GameObject digitObj in levelDigitObjs)
        {
            UnityEngine.Object.Destroy(digitObj);
        }
        levelDigitObjs.Clear();
        bool haveNewTask = false;
        string iconStr = string.Empty;
        // The scan stops at the first unclaimed reached row or at the first row above the player's
        // level; maxLevelConfig takes that row's Level in the second case and stays 0 otherwise.
        int maxLevelConfig = 0;
        int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        Dictionary<int, LevelRewardPrototype> prototypeList = PrototypeManager.Instance.GetPrototypeTable<LevelRewardPrototype>((int)PrototypeType.LevelRewardPrototype);
        foreach (var item in prototypeList)
        {
            if (majorLevel >= item.Value.Level)
            {
                if (officialWelfareModule.officialWelfareLevelData == null || (officialWelfareModule.officialWelfareLevelData != null && !officialWelfareModule.officialWelfareLevelData.RewardList.Contains(item.Value.PrototypeId)))
                {
                    iconStr = item.Value.Icon;
                    haveNewTask = true;
                    break;
                }
            }
            else
            {
                maxLevelConfig = item.Value.Level;
                break;
            }
        }

        // An unclaimed reached level shows the gift sign with a jump and hides the level-number
        // group; otherwise the next level is drawn with digit sprites and the jump stops.
        if (haveNewTask)
        {
            AtlasManager.SetSpriteName(sprite_LevelGiftTips, SpriteNamesList.LevelGiftSign[(int)LevelGiftSignType.gift]);

            PlayJumpEffect jumpEffect = this.button_LevelReward.GetComponent<PlayJumpEffect>();
            if (jumpEffect != null)
            {
                jumpEffect.enabled = true;
            }
            Utilities.SetObjIsActive(sprite_LevelGiftTips.gameObject, true);
            Utilities.SetObjIsActive(obj_LevelRewardTips, false);
        }
        else
        {
            AtlasManager.SetSpriteName(sprite_LevelGiftTips, SpriteNamesList.LevelGiftSign[(int)LevelGiftSignType.level]);
            Utilities.SetObjIsActive(sprite_LevelGiftTips.gameObject, false);
            Utilities.SetObjIsActive(obj_LevelRewardTips, true);
            //读最高级配置等级

            if (maxLevelConfig < 10)
            {
                // A single-digit level uses sprite_Level alone; level 5 gives "Button|libao_5".
                iconStr = "Button|libao_" + maxLevelConfig;
                AtlasManager.SetSpriteName(sprite_Level, iconStr);
            }
            else
            {
                // For more digits, sprite_Level keeps the last digit and each earlier digit gets a
                // clone to its left, spaced by 0.8 of the x scale: level 35 at x scale 20 puts the
                // clone for 3 at x − 16, sprite_Level shows 5, and the parent shifts right by 1 ×
                // 16 × 0.5 = 8.
                Vector3 tempVec = sprite_Level.transform.localPosition;
                Vector3 width = sprite_Level.transform.localScale * 0.8f;
                
                char[] charList = maxLevelConfig.ToString().ToCharArray();
                int count = charList.Length;
                for (int i = 0; i < count; i++)
                {
                    if (i == count - 1)
                    {                        
                        iconStr = "Button|libao_" + charList[i];
                        AtlasManager.SetSpriteName(sprite_Level, iconStr);
                    }
                    else
                    {
                        // Clones go under sprite_Level's parent and are recorded in levelDigitObjs
                        // so the next call can destroy them.
                        GameObject go = NGUITools.AddChild(sprite_Level.transform.parent.gameObject,sprite_Level.gameObject);
                        levelDigitObjs.Add(go);
                        go.transform.localPosition = new Vector3(tempVec.x - (count - 1 - i) * width.x, tempVec.y, tempVec.z);
                        go.transform.localScale = sprite_Level.transform.localScale;
                        UISprite sprite = go.GetComponent<UISprite>();
                        iconStr = "Button|libao_" + charList[i];
                        AtlasManager.SetSpriteName(sprite, iconStr);
                    }
                }
                obj_LevelRewardTips.transform.localPosition = new Vector3(levelParentPos.x + (count - 1) * width.x * 0.5f, levelParentPos.y, levelParentPos.z);
            }

            PlayJumpEffect jumpEffect = this.button_LevelReward.GetComponent<PlayJumpEffect>();
            if (jumpEffect != null)
            {
                jumpEffect.enabled = false;
            }
        }
    }

    private void ButtonOnClick_PlayerInfo(ButtonScript obj, object args, object param1, object param2)
    {
        // When TriggerSpecialHideDevelopersLevel returns true for a button, several handlers here
        // treat the click as consumed and return before opening anything.
        if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_PlayerInfo))
        {
            return;
        }
        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePlayerInfoUI);
    }
    private void ButtonOnClick_HomePage(ButtonScript obj, object args, object param1, object param2)
    {
        if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_HomePage))
        {
            return;
        }
        // The home button closes the current mutex UI instead of opening one.
        UIManager.Instance.CloseMutexUI();
    }
    private void ButtonOnClick_Team(ButtonScript obj, object args, object param1, object param2)
    {
        //for newbie guide
        List<string> param = null;
        // param stays null unless the guide state is NewbieGuide_Start and the module returns
        // parameters for the team UI; without them the team UI gets false and 0.
        NewbieGuideModule mod = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        if (Game.Instance.GuideScene.guidState == NewbieGuideState.NewbieGuide_Start)
        {
            param = mod.GetGuideUiParams(EnumUIType.theTeamUI);
        }
        if (param != null)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, param.ToArray());
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false, 0);
        }
    }
    private void ButtonOnClick_Generals(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroUI);
    }
    private void ButtonOnClick_Equip(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI);         
    }
    private void ButtonOnClick_PVE(ButtonScript obj, object args, object param1, object param2)
    {
        if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_PVE))
        {
            return;
        }
        UIManager.Instance.OpenMutexUI(true, EnumUIType.thePVEUI);
    }
    private void ButtonOnClick_Bag(ButtonScript obj, object args, object param1, object param2)
    {        
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theBagUI);
    }
    private void ButtonOnClick_Pet(ButtonScript obj, object args, object param1, object param2)
    {
        if (LevelLimitManager.Instance.CheckOpenPet(true))
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.thePetUI);
        }
    }
    private void ButtonOnClick_YuanShen(ButtonScript obj, object args, object param1, object param2)
    {
        if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_YuanShen))
        {
            return;
        }
        // Level gates such as CheckOpenYuanShenLevel run after the hide-level check and block the
        // click when they return false.
        if (!LevelLimitManager.Instance.CheckOpenYuanShenLevel())
        {
            return;
        }
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theDestinyUI);
    }
    private void ButtonOnClick_Melt(ButtonScript obj, object args, object param1, object param2)
    {
        // The melt UI is opened with an extra true parameter once the melt level gate passes.
        if (!LevelLimitManager.Instance.CheckOpenMeltLevel())
        {
            return;
        }
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theMeltUI, true);
    }
    private void ButtonOnClick_Legion(ButtonScript obj, object args, object param1, object param2)
    {
        if (!LevelLimitManager.Instance.CheckOpenLegionLevel())
        {
            return;
        }
        // The legion UI is not opened here; SendGetLegionIDMessage receives theLegionUI as its
        // argument.
        LegionModule legionModule = ModuleManager.Instance.GetModule<LegionModule>();
        legionModule.SendGetLegionIDMessage(EnumUIType.theLegionUI);           
    }
    private void ButtonOnClick_Xiuxing(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theCampaignUI);
    }
    private void ButtonOnClick_Chat(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theChatUI);
    }
    /// <summary>
    /// Each toggle builds a fresh 0.2 second TweenScale after destroying any earlier one; closing
    /// shrinks the panel and hides it in PanelFunctionShowFinished, while opening activates it
    /// before growing it from zero.
    /// </summary>
    private void ButtonOnClick_System(ButtonScript obj, object args, object param1, object param2)
    {
        if (isShowFunctionPanel)
        {
            // MainUIInit.IsClickMainUI is set true on close and false on open, matching
            // SpriteOnClick_Function's close path.
            MainUIInit.IsClickMainUI = true;
            TweenScale twsca = panel_Function.gameObject.GetComponent<TweenScale>();
            if (twsca != null)
            {
                UnityEngine.Object.Destroy(twsca);
            }
            twsca = panel_Function.gameObject.AddComponent<TweenScale>();
            twsca.from = new Vector3(1.0f, 1.0f, 1.0f);
            twsca.to = new Vector3(0.0f, 0.0f, 0.0f);
            twsca.duration = 0.2f;
            twsca.method = UITweener.Method.EaseIn;
            twsca.onFinished += PanelFunctionShowFinished;
            twsca.Play(true);

            sprite_Function.gameObject.SetActive(false);

            isShowFunctionPanel = false;
        }
        else
        {
            MainUIInit.IsClickMainUI = false;
            this.panel_Function.gameObject.SetActive(true);
            TweenScale twsca = panel_Function.gameObject.GetComponent<TweenScale>();
            if (twsca != null)
            {
                UnityEngine.Object.Destroy(twsca);
            }
            twsca = panel_Function.gameObject.AddComponent<TweenScale>();
            twsca.from = new Vector3(0.0f, 0.0f, 0.0f);
            twsca.to = new Vector3(1.0f, 1.0f, 1.0f);
            twsca.duration = 0.2f;
            twsca.method = UITweener.Method.EaseIn;
            twsca.Play(true);

            sprite_Function.gameObject.SetActive(true);

            isShowFunctionPanel = true;
        }
    }
    /// <summary>
    /// Callback of the closing tween: the panel is deactivated only after the shrink has finished,
    /// not when the click happens.
    /// </summary>
    private void PanelFunctionShowFinished(UITweener tween)
    {
        panel_Function.gameObject.SetActive(false);
    }
    private void ButtonOnClick_Hang(ButtonScript obj, object args, object param1, object param2)
    {
        if (!LevelLimitManager.Instance.CheckOpenHangLevel(true))
        {
            return;
        }
        // The hang button opens the PVE UI with the elite PVE type once CheckOpenHangLevel passes.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.thePVEUI, EnumPVEType.elite);
    }
    private void ButtonOnClick_LevelReward(ButtonScript obj, object args, object param1, object param2)
    {
        if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_LevelReward))
        {
            return;
        }
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theOfficialWelfareLevelUI);
    }
    private void ButtonOnClick_SignInReward(ButtonScript obj, object args, object param1, object param2)
    {
        if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_SignInReward))
        {
            return;
        }
        if (!LevelLimitManager.Instance.CheckOpenSignInRewardLevel())
        {
            return;
        }
        // Sign-in sends a month welfare data request rather than opening a UI here.
        officialWelfareModule.SendGetOfficialWelfareDataMessage(OfficialWelfareModule.WelfareDataType.month);
    }
    private void ButtonOnClick_Task(ButtonScript obj, object args, object param1, object param2)
    {
        if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_YuanShen))
        {
            return;
        }
        if (!LevelLimitManager.Instance.CheckOpenTaskLevel())
        {
            return;
        }
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTaskUI);
    }
    private void ButtonOnClick_Activity(ButtonScript obj, object args, object param1, object param2)
    {
        if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_Activity))
        {
            return;
        }
        OfficialEventsModule officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        // Sends the events data request with the NULL events type; the first-recharge button sends
        // the same request with firstCharge.
        officialEventsModule.SendGetOfficialEventsDataMessage(EnumOfficialEventsType.NULL);
    }
    private void ButtonOnClick_Shop(ButtonScript obj, object args, object param1, object param2)
    {
        if (LevelLimitManager.Instance.CheckOpenShopLevel())
        {
            ShopModule shopModule = ModuleManager.Instance.GetModule<ShopModule>();
            // The shop click sends a shop info request for the buyHeroList type only when the shop
            // level gate passes.
            shopModule.SendShopInfoDataMessage(EnumShopUIListType.buyHeroList);
        }
    }
    private void ButtonOnClick_OnLine(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theOfficialWelfareOnLineUI);
    }
    private void ButtonOnClick_LoginReward(ButtonScript obj, object args, object param1, object param2)
    {
        // Login reward and reward center clicks send data requests instead of opening a UI
        // directly.
        officialWelfareModule.SendGetOfficialWelfareDataMessage(OfficialWelfareModule.WelfareDataType.login);
    }
    private void ButtonOnClick_RewardCenter(ButtonScript obj, object args, object param1, object param2)
    {
        PlayerModule playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
        playerModule.SendGetRewardCenterInfoMessage();
    }
    private void ButtonOnClick_LimitLevelBuy(ButtonScript obj, object args, object param1, object param2)
    {
        // The current limit-level activity id is passed as the UI parameter.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLimitLevelsToBuyUI, limitLevelsToBuyModule.currLimitLevelBuyActId);
    }
    private void ButtonOnClick_GrearSolider(ButtonScript obj, object args, object param1, object param2)
    {
        if (LevelLimitManager.Instance.CheckOpenGreatSoliderLevel())
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theGreatSoldierUI);
        }
    }
    /// <summary>
    /// Repeats the close branch of ButtonOnClick_System, so tapping the overlay and pressing the
    /// system button again end in the same state.
    /// </summary>
    private void SpriteOnClick_Function(ButtonScript obj, object args, object param1, object param2)
    {
        MainUIInit.IsClickMainUI = true;
        TweenScale twsca = panel_Function.gameObject.GetComponent<TweenScale>();
        if (twsca != null)
        {
            UnityEngine.Object.Destroy(twsca);
        }
        twsca = panel_Function.gameObject.AddComponent<TweenScale>();
        twsca.from = new Vector3(1.0f, 1.0f, 1.0f);
        twsca.to = new Vector3(0.0f, 0.0f, 0.0f);
        twsca.duration = 0.2f;
        twsca.method = UITweener.Method.EaseIn;
        twsca.onFinished += PanelFunctionShowFinished;
        twsca.Play(true);

        sprite_Function.gameObject.SetActive(false);

        isShowFunctionPanel = false;
    }

    #region 官方活动响应

    private void SetOnLineRewardTime()
    {
        // Runs every second from InvokeRepeating: when officialWelfareOnLineNextId is 0 the button
        // hides and the repeat cancels itself; otherwise the label shows the countdown text while
        // a countdown id is set, or the fixed label string when the id is -1.
        if (officialWelfareModule.officialWelfareOnLineNextId != 0)
        {
            if (officialWelfareModule.officialWelfareOnLineCountDownId != -1)
            {
                label_OnLineTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(officialWelfareModule.officialWelfareOnLineCountDownId);
            }
            else
            {
                label_OnLineTime.text = "领取";
            }
        }
        else
        {
            button_OnLine.gameObject.SetActive(false);
            CancelInvoke("SetOnLineRewardTime");
        }
    }

    #endregion  
  
    public void StartMainUIEffect()
    {
        // Moves the five panels back from where OnLoad parked them, each over 1.2 seconds after
        // 0.05 seconds; the saved targets are Vector3.zero unless OnLoad took the intro branch,
        // and only the tip panel's tween carries oncomplete, so MoveIntoComplete fires once.
        Game.Instance.ActiveScreenButton(true);
        iTween.CompleteMethod func = MoveIntoComplete;
        Vector3 leftVec = panel_MiddleUp.transform.localPosition;
        leftVec.x = 0.0f;
        iTween.MoveTo(panel_MiddleUp.gameObject, iTween.Hash("position", leftVec, "islocal", true, "delay", 0.05f, "time", 1.2f));
        leftVec = panel_MiddleDown.transform.localPosition;
        leftVec.x = 0.0f;
        iTween.MoveTo(panel_MiddleDown.gameObject, iTween.Hash("position", leftVec, "islocal", true, "delay", 0.05f, "time", 1.2f));
        iTween.MoveTo(panel_Up.gameObject, iTween.Hash("position", upPos, "islocal", true, "delay", 0.05f, "time", 1.2f));
        iTween.MoveTo(panel_Down.gameObject, iTween.Hash("position", downPos, "islocal", true, "delay", 0.05f, "time", 1.2f));
        iTween.MoveTo(panel_XiTongTiShi.gameObject, iTween.Hash("position", systemTipPos, "islocal", true, "delay", 0.05f, "time", 1.2f, "oncomplete", func));
    }

    private void MoveIntoComplete()
    {
        // initGongGao is scheduled by name one second after the slide-in; OnRelease's CancelInvoke
        // drops it if the UI is released first.
        Invoke("initGongGao", 1.0f);
    }

    protected override void OnPlayOpenUIEffectAudio()
    { }

    protected override void OnPlayCloseUIEffectAudio()
    { }

    private void ResponseOneSecondData(Notification notify)
    {
        ResponseHangTime();
        ResponseLimitLevelTime();
        ResponseMonkeyTime();
    }

    private void ShowHangRewardBack(Notification notify)
    {
        // Called with null from OnLoad, so it must not read notify; the label shows the fixed
        // string only when goodsList is non-null or isTimeComplete is set.
        label_HangTime.gameObject.SetActive(false);

        if(hangModule.goodsList != null || hangModule.isTimeComplete)
        {
            label_HangTime.gameObject.SetActive(true);
            label_HangTime.text = "领取";
        }
    }

    private void ResponseHangTime()
    {
        // While hanging, the label is overwritten every second with GetHangTimeString; otherwise
        // it keeps what the other hang handlers set.
        if(hangModule.IsHang)
        {
            label_HangTime.gameObject.SetActive(true);
            label_HangTime.text = hangModule.GetHangTimeString();
        }
    }

    private void ResponseReceiveHangReward(Notification notify)
    {
        label_HangTime.gameObject.SetActive(true);
        label_HangTime.text = "领取";
    }

    private void ResponseShowHangRewardList(Notification notify)
    {
        // The hang label is hidden and emptied only once goodsList is null again.
        if (hangModule.goodsList == null)
        {
            label_HangTime.gameObject.SetActive(false);
            label_HangTime.text = string.Empty;
        }
    }

    private void ResponseMonkeyTime()
    {
        // While IsRescue is true, a countdown id of -1 switches the monkey button to the fixed
        // label, the wukong_10 sprite and an active jump effect, and any other id shows the
        // remaining time; button_Monkey must carry a PlayJumpEffect because this lookup is not
        // null-checked.
        WuxingshanModule wuxingshanModule = ModuleManager.Instance.GetModule<WuxingshanModule>();

        if (wuxingshanModule.IsRescue())
        {
            if (wuxingshanModule.countDownTimeID == -1)
            {
                label_Monkey.text = "领取";
                AtlasManager.SetSpriteName(sprite_Monkey, "TheMainUI|wukong_10");

                PlayJumpEffect jumpEffect = button_Monkey.GetComponent<PlayJumpEffect>();
                jumpEffect.enabled = true;
            }
            else
            {
                label_Monkey.gameObject.SetActive(true);
                label_Monkey.text = wuxingshanModule.GetTimeString();
            }
        }
    }

    private void ShowLimitLevelReward(Notification notify)
    {
        // The limit-level button's visibility follows whether limitLevelRewardList has any
        // entries.
        if (limitLevelsToBuyModule.limitLevelRewardList.Count > 0)
        {
            button_LimitLevelBuy.gameObject.SetActive(true);
            LimitDungeonPackagePrototype limitDungeonPackagePrototype = limitLevelsToBuyModule.GetLimitDungeonPackagePrototype(limitLevelsToBuyModule.currLimitLevelBuyActId);
        }
        else
        {
            button_LimitLevelBuy.gameObject.SetActive(false);
        }
    }

    private void ResponseLimitLevelTime()
    {
        // The remaining time updates only while the label object is active, and the previous text
        // stays when GetLimitLevelRemainTime returns null.
        if(label_LimitLevelBuy.gameObject.activeSelf)
        {
            string limitLevelTime = limitLevelsToBuyModule.GetLimitLevelRemainTime(limitLevelsToBuyModule.currLimitLevelBuyActId);
            if(limitLevelTime != null)
            {
                label_LimitLevelBuy.text = limitLevelTime;
            }            
        }
    }

    private void ButtonOnClick_FirstRecharge(ButtonScript obj, object args, object param1, object param2)
    {
        if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_Activity))
        {
            return;
        }
        OfficialEventsModule officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        officialEventsModule.SendGetOfficialEventsDataMessage(EnumOfficialEventsType.firstCharge);
    }

    private void ButtonOnClick_OfficialFestival(ButtonScript obj, object args, object param1, object param2)
    {
        // The festival click sends a festival info request with true instead of opening a UI here.
        OfficialFestivalModule officialFestivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
        officialFestivalModule.SendGetFestivalInfoMsg(true);
    }

    /// <summary>
    /// The monkey button changes to the WuxingshanScene scene rather than opening a UI.
    /// </summary>
    private void ButtonOnClick_Monkey(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene((int)GameSceneTypeEnum.WuxingshanScene);
    }

    private void ButtonOnClick_MonkeyCloud(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theOfficialWelfareJinDouYunUI);
    }

	private void button_MainTask_Click(ButtonScript obj, object args, object param1, object param2)
    {
        // Requests the main task list with the OpenMainTaskUI refresh type; the UI is not opened
        // directly here.
        mainTaskModule.SendGetMainTaskList(EnumMainTaskRefreshType.OpenMainTaskUI);
    }

	private void ResponseCloseMainTaskIcon(Notification notify)
	{
		// The closeMainTaskIcon notification hides the main task button, and nothing in this class
		// shows it again.
		button_MainTask.gameObject.SetActive(false);
	}
}
