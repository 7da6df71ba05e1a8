/*
 * The main tower screen. It shows the current level's name, rewards, success condition, remaining
 * attempts, reset count and the player's money, and it displays a 3D model of the level's
 * character. The tower entity comes from TowerModule: if none is cached, OnLoad asks the module
 * for it, and RefreshData runs when the "ui_Tower_Fresh" notification arrives; otherwise
 * RefreshData runs at once. Button handlers cover resetting the tower, sweeping passed levels
 * ("mop-up"), fast clearing, rankings and opening the reward and hidden-layer screens. Each of
 * these goes through TowerModule or UIManager. OnRelease clears the cached entity and removes
 * every notification listener that OnLoad added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowerUI : BaseUI
{
    #region 组件

    public UIButton button_Back;
    public UIButton button_Treasure;
    public UIButton button_Treasure5Level;
    public UILabel label_Treasure5Level;

    public UIButton button_Rank;
    public UIButton button_Refresh;

    public UIButton button_MopUp;
    public UIButton button_CantMopUp;
    public UIButton button_MopUpBack;
    public UIButton button_Mystery;
    public UIButton button_FastEnd;
    public UIButton button_cannotClick;

    public UILabel label_LayerCount;
    public UILabel label_Condition;
    public UILabel label_Count;
    public UILabel label_SilverReward;
    public UILabel label_WillSoulReward;
    public UILabel label_FightValue;
    public UILabel label_Silver;
    public UILabel label_Gold;
    public UILabel label_Time;
    public UILabel label_RefreshCost;
    public UILabel label_RefreshCount;
    public UILabel label_FastEndGold;

    //模型位置
    public GameObject position1;
    /// <summary>
    /// The hero model that RefreshModel created. It is also passed to TowerUIControl and to the
    /// screens opened from here, so they can hide it or show it again.
    /// </summary>
    private GameObject heroObject;
    //模型挂接的地方
    public UIPanel panel;
    /// <summary>
    /// This object handles clicks on the tower itself. While its isClick flag is set, the reset,
    /// mop-up and fast-clear buttons ignore clicks.
    /// </summary>
    public TowerUIControl uiControl;
    #endregion 组件

    private TowerModule towerModule;
    private RankingListModule rankingModule;
    private TowerPrototype towerPrototype;
    private VipModule vipModule;

    #region 重载

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTowerUI;
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoad()
    {
        //返回
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        //背包
        UIManager.SetButtonEventHandler(button_Treasure.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Treasure, null, null);

        //排行
        UIManager.SetButtonEventHandler(button_Rank.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Rank, null, null);
        //刷新
        UIManager.SetButtonEventHandler(button_Refresh.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Refresh, null, null);
        //扫荡
        UIManager.SetButtonEventHandler(button_MopUp.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MopUp, null, null);
        //取消扫荡
        UIManager.SetButtonEventHandler(button_MopUpBack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MopUpBack, null, null);
        //神秘层
        UIManager.SetButtonEventHandler(button_Mystery.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Mystery, null, null);

        UIManager.SetButtonEventHandler(button_Treasure5Level.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Treasure5Level, null, null);

        UIManager.SetButtonEventHandler(button_FastEnd.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_FastEnd, null, null);
        //资产信息
        label_FightValue.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        // The money labels are filled here for the first time and filled again at the end of each
        // RefreshData.
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);

        towerModule = ModuleManager.Instance.GetModule<TowerModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();

        rankingModule = ModuleManager.Instance.GetModule<RankingListModule>();

        //进入界面时默认为未开始扫荡状态
        button_MopUpBack.gameObject.SetActive(false);
        // The mystery-layer and reward-preview buttons start hidden. RefreshData shows each of
        // them only when its condition holds.
        button_MopUp.gameObject.SetActive(true);
        button_Mystery.gameObject.SetActive(false);
        button_Treasure5Level.gameObject.SetActive(false);
        label_Treasure5Level.gameObject.SetActive(false);

        //是否需要刷新
        if (towerModule.towerEntity == null)
        {
            // Only the module is asked here. The screen is filled later, when the "ui_Tower_Fresh"
            // notification calls RefreshData.
            towerModule.GetTowerEntity(true);
        }
        else
        {
            RefreshData(null);
        }

        // The listeners are registered after the first RefreshData call, so that call is made
        // directly and not through a notification.
        MessageController.Instance.AddNotification("ui_Tower_Fresh", RefreshData);
        MessageController.Instance.AddNotification("ui_Tower_MopUp", MopUp);
        MessageController.Instance.AddNotification("ui_Tower_MopUpEnd", MopUpEnd);

        MessageController.Instance.AddNotification("getTowerTopList", ResponseTowerRankingList);

        MessageController.Instance.AddNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);
        base.OnLoad();
    }

    /// <summary>
    /// 载入数据
    /// </summary>
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnStart()
    {
    }

    protected override void OnRelease()
    {
        // The cached entity is cleared so that the next OnLoad asks the module for fresh data
        // instead of showing stale data.
        towerModule.towerEntity = null;
        MessageController.Instance.RemoveNotification("ui_Tower_Fresh", RefreshData);
        MessageController.Instance.RemoveNotification("ui_Tower_MopUp", MopUp);
        MessageController.Instance.RemoveNotification("ui_Tower_MopUpEnd", MopUpEnd);

        MessageController.Instance.RemoveNotification("getTowerTopList", ResponseTowerRankingList);

        MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);
        base.OnRelease();
    }

    #endregion 重载

    #region 刷新ui

    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        //关闭自己
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theCampaignUI);
    }

    /// <summary>
    /// 神加蓝图鉴
    /// </summary>
    private void ButtonOnClick_Treasure(ButtonScript obj, object args, object param1, object param2)
    {
        // The hero model is passed in and then hidden, so it does not draw over the reward list.
        // TowerRewardUI shows it again when that screen closes.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theTowerRewardUI, heroObject);
        if (heroObject != null)
        {
            heroObject.SetActive(false);
        }
    }

    /// <summary>
    /// 排行
    /// </summary>
    private void ButtonOnClick_Rank(ButtonScript obj, object args, object param1, object param2)
    {
        // Only the request is sent here. ResponseTowerRankingList handles the reply through the
        // "getTowerTopList" notification.
        rankingModule.SendTowerRankingList();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Refresh(ButtonScript obj, object args, object param1, object param2)
    {
        // Clicks are ignored while the attack animation before a battle is running.
        if (uiControl != null && uiControl.isClick)
        {
            return;
        }
        // When the current level is this one fixed level ID, no reset is offered and only a tip is
        // shown.
        if (towerModule.towerEntity.NowLevel == 10481001)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30059));
            return;
        }

        // Free resets are used first. Paid resets are offered only when no free ones remain.
        if (towerModule.towerEntity.FreeResetNum>0)
        {
            //置为第一层
            string text = LanguageManager.Instance.GetText(30158);
            UIManager.Instance.OpenDoubleMessageBox(text, Confire, null);
        }
        else
        {
            int vip = Int32.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
            if (vip > 0)
            {
                if (towerModule.towerEntity.PayResetNum >= towerModule.towerEntity.MaxPayResetNum)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30058));
                }
                else
                {
                    // The confirmation text shows the same price that RefreshData put in
                    // label_RefreshCost.
                    string text = string.Format(LanguageManager.Instance.GetText(30159), label_RefreshCost.text);
                    UIManager.Instance.OpenDoubleMessageBox(text, Confire, null);
                }
            }
            else
            {
                UIManager.Instance.OpenMessageTips("VIP等级不足，无法付费重置");
            }
        }
    }

    /// <summary>
    /// 扫荡
    /// </summary>
    private void ButtonOnClick_MopUp(ButtonScript obj, object args, object param1, object param2)
    {
        if (uiControl != null && uiControl.isClick)
        {
            return;
        }
        TowerPrototype towerTemp=PrototypeManager.Instance.GetPrototype<TowerPrototype>(towerModule.towerEntity.NowLevel);
        // A NextID of 0 means the current level has no next level, so sweeping is refused.
        if (towerTemp.NextID==0)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(20103));
            return;
        }
        // Sweeping is allowed only when some level has been passed and the current level is at or
        // below the highest passed level. For example, with PassLevel 12 and NowLevel 10,
        // ClearTower is called.
        if (towerModule.towerEntity.PassLevel > 0 && towerModule.towerEntity.NowLevel <= towerModule.towerEntity.PassLevel)
        {
            towerModule.ClearTower();

            // The buttons are swapped right away, without waiting for a reply. MopUpEnd or
            // RefreshData swaps them back.
            button_MopUp.gameObject.SetActive(false);
            button_MopUpBack.gameObject.SetActive(true);
        }
        else
        {
            UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(30160), null, null);
        }
    }

    /// <summary>
    /// 取消扫荡
    /// </summary>
    private void ButtonOnClick_MopUpBack(ButtonScript obj, object args, object param1, object param2)
    {
        // Cancelling is sent only while a sweep is actually running.
        if (towerModule.towerEntity.Isclear==true)
        {
            towerModule.CancelClear();

            button_MopUpBack.gameObject.SetActive(false);
            button_MopUp.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 神秘层
    /// </summary>
    private void ButtonOnClick_Mystery(ButtonScript obj, object args, object param1, object param2)
    {
        // The hero model is passed as a parameter here too, but this handler does not hide it.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theTowerHideLayerUI, heroObject);
    }

    private void MopUp(Notification notify)
    {
        //扫荡的时候
    }

    /// <summary>
    /// 扫荡结束
    /// </summary>
    /// <param name="notify"></param>
    private void MopUpEnd(Notification notify)
    {
        // The buttons are put back to the idle state, and the countdown label that
        // TimeCountOneSecondBack filled is cleared.
        button_MopUpBack.gameObject.SetActive(false);
        button_MopUp.gameObject.SetActive(true);
        label_Time.text = string.Empty;
    }

    /// <summary>
    /// 刷新模型
    /// </summary>
    private void RefreshModel()
    {
        if (heroObject!=null)
        {
            // Any earlier model is destroyed before a new one is created, so only one model exists
            // after repeated refreshes.
            Destroy(heroObject);
            uiControl.heroObj = null;
        }
        // The model comes from the current level's prototype, with that prototype's prefab and UI
        // scale.
        heroObject = Utilities.CreateUIModel(9, panel.gameObject, towerPrototype.CharactorPrefab, towerPrototype.UIScal, true);
        heroObject.transform.localPosition = position1.transform.localPosition;
        // The model is rotated 180 degrees about the Y axis.
        heroObject.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        // uiControl is given the new model so it can play the attack animation when the tower is
        // clicked.
        uiControl.heroObj = heroObject;
    }
    /// <summary>
    /// 扫荡计时
    /// </summary>
    /// <param name="notify"></param>
    private void TimeCountOneSecondBack(Notification notify)
    {
        // This runs on every one-second timer notification. The entity can be null between
        // OnRelease and the next load, so it is checked first.
        if (towerModule.towerEntity != null)
        {
            if (towerModule.towerEntity.Isclear==true)
            {
                label_Time.text = towerModule.GetTimeString();
            }
        }
    }

    /// <summary>
    /// 确认刷新
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void Confire(ButtonScript obj, object args, object param1, object param2)
    {
        towerModule.Reset();
    }

    /// <summary>
    /// 确认快速通关
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void FastEndConfire(ButtonScript obj, object args, object param1, object param2)
    {
        // The entity can be cleared before the player confirms, so FastEnd is called only if it
        // still exists.
        if (towerModule.towerEntity !=null)
        {
            towerModule.FastEnd();
        }
    }

    /// <summary>
    /// 奖励
    /// </summary>
    private void ButtonOnClick_Treasure5Level(ButtonScript obj, object args, object param1, object param2)
    {
        // The reward preview shows the special rewards of the level that RefreshData last loaded.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, towerPrototype.specialRewards, false);
    }

    /// <summary>
    /// 快速通关，由于需要前一次快速通关的计时，所以没有单独存储一个时间
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_FastEnd(ButtonScript obj, object args, object param1, object param2)
    {
        if (uiControl !=null&&uiControl.isClick == true)
        {
            return;
        }
        // The number in label_FastEndGold, worked out in RefreshData, is placed in the
        // confirmation text.
        string text = string.Format(LanguageManager.Instance.GetText(30161), label_FastEndGold.text);
        UIManager.Instance.OpenDoubleMessageBox(text, FastEndConfire, null);
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    /// <param name="notify"></param>
    private void RefreshData(Notification notify)
    {
        //状态不同，按钮状态也不同
        towerPrototype = towerModule.towerPrototype;
        // Fills every label from the module's current prototype and entity, rebuilds the hero
        // model, then sets the visibility of each button from the entity's state.
        label_LayerCount.text = towerPrototype.Name;
        label_Count.text = towerModule.towerEntity.HeartNum.ToString();
        label_SilverReward.text = towerPrototype.CoinReward.ToString();
        label_WillSoulReward.text = towerPrototype.SoulReward.ToString();
        label_Condition.text = towerModule.GetSuccessCondition(towerPrototype.stageTarget.ID);
        int vip = Int32.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        if (vip>0)
        {
            int freeCount = towerModule.towerEntity.FreeResetNum;
            // With VIP above 0, the count shown is free resets plus the paid resets left. For
            // example, 1 free reset, a paid limit of 3 and 1 already paid gives 1 + (3 - 1) = 3.
            int payCount = towerModule.towerEntity.MaxPayResetNum - towerModule.towerEntity.PayResetNum;
            label_RefreshCount.text = (freeCount + payCount).ToString();
        }
        else
        {
            label_RefreshCount.text = towerModule.towerEntity.FreeResetNum.ToString();
        }
        RefreshModel();
        //奖励查看
        if (towerPrototype.specialRewards.Count>0)
        {
            // This button is only switched on here, never off. It was hidden in OnLoad.
            button_Treasure5Level.gameObject.SetActive(true);
            label_Treasure5Level.text = towerPrototype.Name;
            label_Treasure5Level.gameObject.SetActive(true);
        }
        //扫荡状态
        if (towerModule.towerEntity.Isclear==true)
        {
            button_MopUpBack.gameObject.SetActive(true);
            button_MopUp.gameObject.SetActive(false);
        }
        else
        {
            button_MopUpBack.gameObject.SetActive(false);
            button_MopUp.gameObject.SetActive(true);
            //本次重置前没有通过任何层，扫荡不能点
            if (towerModule.towerEntity.PassLevel <= 0)
            {
                // If no level has been passed since the last reset, the sweep button is hidden
                // entirely.
                button_MopUp.gameObject.SetActive(false);
            }
        }
        //刷新面板上的刷新花费
        //满足着两个条件才可以付费刷新
        if (towerModule.towerEntity.FreeResetNum<=0&& towerModule.towerEntity.PayResetNum < towerModule.towerEntity.MaxPayResetNum)
        {
            label_RefreshCost.transform.parent.gameObject.SetActive(true);
            // The price is looked up for the next purchase, number PayResetNum + 1. For example,
            // the first paid reset asks for price number 1.
            label_RefreshCost.text = string.Empty + vipModule.GetVIPPrice(103980, towerModule.towerEntity.PayResetNum + 1);
        }
        else
        {
            label_RefreshCost.transform.parent.gameObject.SetActive(false);
        }

        //资产信息
        label_FightValue.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        //神秘层
        if (towerModule.HasHideTower() == true)
        {
            button_Mystery.gameObject.SetActive(true);
        }
        else
        {
            button_Mystery.gameObject.SetActive(false);
        }
        //快速通关的层数
        TowerPrototype peakTower=null;
        if (towerModule.towerEntity.PassLevel != 0)
        {
            // A PassLevel of 0 means no level has been passed, so peakTower stays null and the
            // else branch hides fast clear.
            peakTower = PrototypeManager.Instance.GetPrototype<TowerPrototype>(towerModule.towerEntity.PassLevel);
        }
        if (peakTower != null)
        {
            // The first and last characters of the name are removed, as in TowerRewardCell, and
            // the rest is parsed as an integer. This needs the name to hold a number inside one
            // character at each end.
            string temp = peakTower.Name.Remove(0, 1);
            temp = temp.Remove(temp.Length - 1, 1);
            // The count is the highest passed level minus the current level plus one. For example,
            // a passed level of 20 and a current level of 15 give 20 - 15 + 1 = 6.
            int gosOver = Int32.Parse(temp) - towerModule.GetCurrentTowerLevel() + 1;
            label_FastEndGold.text = gosOver.ToString();
            if (gosOver == 0)
            {
                // With nothing to fast-clear, the fast-clear button is replaced by the disabled
                // button.
                button_FastEnd.gameObject.SetActive(false);
                button_CantMopUp.gameObject.SetActive(true);
            }
            else
            {
                button_FastEnd.gameObject.SetActive(true);
                button_CantMopUp.gameObject.SetActive(false);
            }
        }
        else
        {
            label_FastEndGold.text = "0";
            button_FastEnd.gameObject.SetActive(false);
            button_CantMopUp.gameObject.SetActive(true);
        }
    }
    #endregion 刷新ui
    /// <summary>
    /// 设置人物模型是否激活
    /// </summary>
    public void SetHeroActive(bool isActive)
    {
        if (heroObject != null)
        {
            heroObject.SetActive(isActive);
        }
    }

    private void ResponseTowerRankingList(Notification notify)
    {
        // The model is hidden before the ranking data is passed on.
        SetHeroActive(false);
        Dictionary<string, object> data = notify.Content as Dictionary<string, object>;

        rankingModule.ResponseTowerRankingList(data);
    }
    //音效
    protected override void OnPlayOpenUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(1031204);
    }
    
    protected override void OnPlayCloseUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103185);
    }
}
