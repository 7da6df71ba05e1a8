/*
 * Shows the legion visit screen and sends the player's visit and upgrade requests. OnLoad caches
 * LegionModule and VipModule, adds a control cell, wires the four buttons and subscribes to the
 * "refresh_Player_Data" and "LegionGG" notifications, which OnRelease removes. OnLoadData and
 * every "LegionGG" response redraw the screen through Show. The button handlers check local data
 * first, then send a "LegionGG" notification with the chosen operation as its context.
 * ResponseOperateLegionVisiterData reloads the module data from the server dictionary, redraws,
 * and after a gold or contribution visit plays an effect, then opens the reward display half a
 * second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LegionVisitsUI : BaseUI
{
    /*************UI*/
    /// <summary>
    /// 返回按钮
    /// </summary>
    public UIButton button_Back;
    /// <summary>
    /// 探班按钮
    /// </summary>
    public UIButton button_Visits;
    /// <summary>
    /// 探班奖励按钮
    /// </summary>
    public UIButton button_RewardView;
    /// <summary>
    /// 升级按钮
    /// </summary>
    public UIButton button_UpLevel;
    /// <summary>
    /// 银币
    /// </summary>
    public UILabel label_Silver;
    /// <summary>
    /// 金币
    /// </summary>
    public UILabel label_Gold;
    /// <summary>
    /// 战斗力
    /// </summary>
    public UILabel label_FightPower;
    /// <summary>
    /// 探班等级
    /// </summary>
    public UILabel label_Level;
    /// <summary>
    /// 当前贡献值
    /// </summary>
    public UILabel label_Devote;
    /// <summary>
    /// 升级所需贡献
    /// </summary>
    public UILabel label_UpNeed;
    /// <summary>
    /// 当前探班奖励次数
    /// </summary>
    public UILabel label_RewardCount;
    /// <summary>
    /// 金币探班价格面板
    /// </summary>
    public UIPanel panel_PayGold;
    /// <summary>
    /// 贡献探班面板
    /// </summary>
    public GameObject panel_Devote;
    /// <summary>
    /// 金币探班可探班次数
    /// </summary>
    public UIPanel panel_VisitNum;
    /// <summary>
    /// 可剩余的探班次数
    /// </summary>
    public UILabel label_VisitNum;
    /// <summary>
    /// 提示需要升级探班
    /// </summary>
    public UILabel label_GoldVisiterNumTips;
    /// <summary>
    /// Parent for the control cell that OnLoad creates from a prefab.
    /// </summary>
    public UIPanel panel_Down;
    /*************DATA*/
    private LegionModule legionModule;
    private VipModule vipModule;

    /// <summary>
    /// SendOperateLegionVisiterMessage sends the member name as text ("gold", "devote", "upgrade")
    /// and the value itself as the context. Renaming a member changes what the server receives.
    /// </summary>
    public enum EnumOperateLegionVisiterType
    {
        gold,//用金币探班
        devote,//用贡献探班
        upgrade,//公会探班升级
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionVisitsUI;
    }

    /// <summary>
    /// This method is called only once when UIManager open UI
    /// </summary>
    protected override void OnLoad()
    {
        // Fetched here because OnLoad runs once per UI, before any data is shown.
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();

        //加载控制按钮
        GameObject obj = ResourcesManager.Instance.ResourcesLoad(
            "Prefabs/UI/Control/TheGongHuiControllCell") as GameObject;
        // Instantiates the control prefab under panel_Down and sets it to the hall type.
        GameObject cell = NGUITools.AddChild(panel_Down.gameObject, obj);
        LegionControllCell control = cell.GetComponent<LegionControllCell>();
        control.SetControllType(EnumLegionControllType.hall);

        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Back); 
        UIManager.SetButtonEventHandler(button_Visits.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Visits); 
        UIManager.SetButtonEventHandler(button_RewardView.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_RewardView); 
        UIManager.SetButtonEventHandler(button_UpLevel.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_UpLevel); 

        // Each subscription pairs with a RemoveNotification in OnRelease that uses the same method
        // group, so closing the UI detaches both handlers.
        MessageController.Instance.AddNotification("refresh_Player_Data", RefreshPlayerData);
        MessageController.Instance.AddNotification("LegionGG", ResponseOperateLegionVisiterData);

        // The upgrade button is hidden only in the normal legion state. In any other state it
        // keeps the visibility set by the prefab.
        if (legionModule.legionData.MyLegionState == EnumLegionState.normal)
        {
            button_UpLevel.gameObject.SetActive(false);
        }
        base.OnLoad();
    }
	
    /// <summary>
    /// This method is called every time UIManager open UI
    /// </summary>
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    /// <summary>
    /// This method is called when loading ui data
    /// </summary>
    protected override void OnLoadData()
    {
        // Show draws the module-backed fields and RefreshPlayerData draws the currency labels.
        // RefreshPlayerData ignores its argument, so null is passed.
        Show();
        RefreshPlayerData(null);
        base.OnLoadData();
    }

    /// <summary>
    /// This method is called when close this ui
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("refresh_Player_Data", RefreshPlayerData);
        MessageController.Instance.RemoveNotification("LegionGG", ResponseOperateLegionVisiterData);
        base.OnRelease();
    }

    /// <summary>
    /// Picks one of two modes from the member's VisitNum. A value of 1 shows the contribution
    /// panel. Any other value shows the gold panels, or hides them together with the visit button
    /// when the VIP module reports no purchases left.
    /// </summary>
    private void Show()
    {
        label_Level.text = "" + legionModule.legionVisiterData.legionBuildPrototype.BuildLevel;
        label_Devote.text = "" + legionModule.legionData.LegionDevote;
        label_UpNeed.text = "--";
        // A NextID of 0 marks the last level (see ButtonOnClick_UpLevel), so the requirement stays
        // "--". Otherwise the LegionDevote entry of dicUpgradeRequire is shown.
        if (legionModule.legionVisiterData.legionBuildPrototype.NextID != 0)
        {
            label_UpNeed.text = "" + legionModule.legionVisiterData.legionBuildPrototype.dicUpgradeRequire[
                (int)EnumBaseProperties.LegionDevote];
        }
        label_RewardCount.text = "" + legionModule.legionVisiterData.VisitNum;

        // Resets all three to visible so that each redraw starts from the same state before the
        // branches below hide some of them.
        panel_PayGold.gameObject.SetActive(true);
        panel_VisitNum.gameObject.SetActive(true);
        button_Visits.gameObject.SetActive(true);
        if (legionModule.myLegionMembersItemData.VisitNum == 1)
        {
            panel_Devote.SetActive(true);
            panel_VisitNum.gameObject.SetActive(false);
            panel_PayGold.gameObject.SetActive(false);
            label_GoldVisiterNumTips.gameObject.SetActive(false);
            label_VisitNum.text = "";
        }
        else
        {
            panel_Devote.SetActive(false);

            // Remaining gold-visit purchases from the VIP module. ButtonOnClick_Visits makes the
            // same call again at click time.
            int num = vipModule.CanBuyTimes(103978);
            // With zero or negative purchases left, only the tip remains. The pay panels and the
            // visit button are hidden, so the player cannot start a gold visit.
            if (num <= 0)
            {
                label_GoldVisiterNumTips.gameObject.SetActive(true);
                panel_PayGold.gameObject.SetActive(false);
                panel_VisitNum.gameObject.SetActive(false);
                button_Visits.gameObject.SetActive(false);
            }
            else
            {
                panel_VisitNum.gameObject.SetActive(true);
                panel_PayGold.gameObject.SetActive(true);
                label_GoldVisiterNumTips.gameObject.SetActive(false);
                label_VisitNum.text = "" + num;
            }
        }
    }

    /// <summary>
    /// Public and matching the notification handler signature so it can serve
    /// "refresh_Player_Data". It copies the silver, gold and fight power property strings into the
    /// labels.
    /// </summary>
    public void RefreshPlayerData(Notification notify)
    {
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
    }

    #region 按钮回调
    /// <summary>
    /// 按钮回调:返回
    /// </summary>
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // Back passes true as the first argument of OpenMutexUI, while the reward view passes
        // false.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionUI);
    }
    /// <summary>
    /// 按钮回调:探班
    /// </summary>
    private void ButtonOnClick_Visits(ButtonScript obj, object args, object param1, object param2)
    {
        // A VisitNum of 0 selects the gold path, and any other value selects contribution. The
        // gold path only opens a confirmation box, and the request is sent from its confirm
        // callback.
        if (legionModule.myLegionMembersItemData.VisitNum == 0)//金币
        {
            //一键探班的时候判断VIP次数。
            int num = vipModule.CanBuyTimes(103978);
            if (num <= 0)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.No_Fine_Gold));
            }
            else
            {
                UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.Gong_Hui_Gold_Tan_Ban)
                    , ButtonOnClick_ConfireGoldVisiter, null);
            }
        }
        else //贡献
        {
            // The member's own Devote must be at least 50. For example, 49 shows the shortage tip
            // and sends nothing, while 50 sends the request.
            if (legionModule.myLegionMembersItemData.Devote < 50)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.Gong_Hui_Gong_Xian_Buzu));
                return;
            }
            SendOperateLegionVisiterMessage(EnumOperateLegionVisiterType.devote);
        }
    }
    /// <summary>
    /// 确认金币探班
    /// </summary>
    private void ButtonOnClick_ConfireGoldVisiter(ButtonScript obj, object args, object param1, object param2)
    {
        // Confirm callback of the double message box. It sends without checking the purchase count
        // again.
        SendOperateLegionVisiterMessage(EnumOperateLegionVisiterType.gold);
    }
    /// <summary>
    /// 按钮回调:探班奖励
    /// </summary>
    private void ButtonOnClick_RewardView(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionVisitsRewardsUI);
    }
    /// <summary>
    /// 按钮回调:升级
    /// </summary>
    private void ButtonOnClick_UpLevel(ButtonScript obj, object args, object param1, object param2)
    {
        // The visit building cannot pass the hall's level. For example, visit level 3 with hall
        // level 3 shows the cap tip. This check comes before the NextID check, so it takes
        // precedence.
        if (legionModule.legionVisiterData.legionBuildPrototype.BuildLevel >= legionModule.legionHallData.legionBuildPrototype.BuildLevel)
        {
            //达到军团等级上限，不可再升级
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.GHMaxBuildLevel));
            return;
        }
        if (legionModule.legionVisiterData.legionBuildPrototype.NextID != 0)//不是最后一级
        {
            // Compares the legion-wide LegionDevote from legionData, not the member's Devote used
            // for visiting. For example, a need of 1000 with 999 available shows the shortage tip.
            int needDevote = legionModule.legionVisiterData.legionBuildPrototype.dicUpgradeRequire[(int)EnumBaseProperties.LegionDevote];
            if (legionModule.legionData.LegionDevote >= needDevote)//贡献
            {
                SendOperateLegionVisiterMessage(EnumOperateLegionVisiterType.upgrade);
            }
            else
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.Gong_Hui_Gong_Xian_Buzu));
            }
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.GongHui_Level_Max));
        }
    }
    #endregion

    #region 发送探班操作消息
    /// <summary>
    /// Builds the "LegionGG" request. legionID is the GroupID property string, legionType is the
    /// enum name, and the enum itself is stored as the context parameter so the response can branch
    /// on it.
    /// </summary>
    private void SendOperateLegionVisiterMessage(EnumOperateLegionVisiterType type)
    {
        Notification notify = new Notification("LegionGG", this);
        notify["notification_connect_ui"] = true;
        notify["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        notify["legionType"] = type.ToString();
        notify["notification_context_parameter"] = type;
        notify.Send(true, true);
    }
    /// <summary>
    /// 响应操作探班的服务器消息
    /// </summary>
    private void ResponseOperateLegionVisiterData(Notification notify)
    {
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        // vipInfo is optional. When present, it is loaded before Show so that the redraw uses the
        // updated purchase count.
        if (dic.ContainsKey("vipInfo"))
        {
            vipModule.vipEntity.setData(dic["vipInfo"] as Dictionary<string, object>);
        }
        // The four loaders read the same response dictionary and must finish before Show, which
        // reads legionData, legionVisiterData and the member data.
        legionModule.LoadLegionData(dic);
        legionModule.LoadLegionVisiterData(dic);
        legionModule.LoadLegionHistoryListData(dic);
        legionModule.LoadLegionMembersListData(dic);

        Show();

        // Reads back the operation stored under the same key by SendOperateLegionVisiterMessage.
        EnumOperateLegionVisiterType type = (EnumOperateLegionVisiterType)(int)notify["notification_context_parameter"];
        switch (type)
        {
            // Gold and contribution visits share the effect and the delayed reward UI. Upgrade
            // only gets the redraw above.
            case EnumOperateLegionVisiterType.gold:
            case EnumOperateLegionVisiterType.devote:
                //播放粒子特效  
               
                UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_EatPeach
                    ,null);
                StartCoroutine(PlayEffectComplete());
                break;
            case EnumOperateLegionVisiterType.upgrade:
                break;
        }
    }
    /// <summary>
    /// 播放探班特效完毕
    /// </summary>

    IEnumerator PlayEffectComplete()
    {
        // The half-second wait lets the particle effect start before the reward UI opens. As a
        // Unity coroutine, it stops if this object is deactivated or destroyed first.
        yield return new WaitForSeconds(0.5f);
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionVisitsShowRewardUI);
    }
    
    #endregion
}
