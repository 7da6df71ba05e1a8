/*
 * Shows the entry window for a normal dungeon stage chosen in PVEModule: its name, remaining
 * attempts, vitality cost and one PVEBeginUICell row per star level. The rows use a reward layout
 * when the stage has a drop list and a plain layout otherwise. The rows read this window's Source
 * and attackMoreCDTimeId, and call back into it to buy more attempts or clear the repeat-attack
 * cooldown. Those requests go out as notifications, and the reply handlers registered in OnLoad
 * update PVEModule and redraw through Show. The team setup button moves the main panel off-screen
 * until a close notification moves it back.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVEBeginUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Buzhen;
    public UILabel lable_PveName;
    public UILabel label_Count;
    public UILabel label_Tili;
    /// <summary>
    /// Indexed by star count minus one. SetPanelHide assumes at least three entries in this array
    /// and in panel_RewardStyle.
    /// </summary>
    public UIPanel[] panel_NormalStyle;
    public UIPanel[] panel_RewardStyle;

    GameObject objPveBeginCell;

    /// <summary>
    /// Holders for drop items, also indexed by star count minus one. They are used only in the
    /// reward layout.
    /// </summary>
    public UIPanel[] panel_List;
    GameObject objGoodsCell;

    PVEModule pveModule;
    BagModule bagModule;
    PVESmallItemData Source;

    /// <summary>
    /// Set from the first SetUI argument; it decides what the close button does.
    /// </summary>
    private EnumUIType openType = EnumUIType.none;

    /// <summary>
    /// Id of the repeat-attack cooldown countdown, or -1 when none is running. The row cells poll
    /// it every frame to draw the remaining time.
    /// </summary>
    public int attackMoreCDTimeId = -1;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePVEBeginUI;
    }

    protected override void OnLoad()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        // Source is taken from currBattleSmallLevel once at load and is only replaced after a
        // recover-attempts reply.
        Source = pveModule.GetPVESmallItemData(pveModule.currBattleSmallLevel);

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Buzhen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Buzhen);

        objPveBeginCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFuBenBeginUICell") as GameObject;

        objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;

        // Each of these three handlers is removed in OnRelease with the same name and delegate.
        MessageController.Instance.AddNotification("BattleTeamUIBuzhen_Close", ResponseBuZhenUIClose);
        MessageController.Instance.AddNotification("recoverDungeonNum", ResponseRecoverDungeonNumData);
        MessageController.Instance.AddNotification("clearContinuousCooldown", ResponseClearContinuousCooldownData);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            openType = (EnumUIType)uiParams[0];
        }

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // Runs before Show so the countdown id already exists when the rows created in Show draw
        // their timer text.
        SetAttackMoreCDTime();

        Show();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("BattleTeamUIBuzhen_Close", ResponseBuZhenUIClose);
        MessageController.Instance.RemoveNotification("recoverDungeonNum", ResponseRecoverDungeonNumData);
        MessageController.Instance.RemoveNotification("clearContinuousCooldown", ResponseClearContinuousCooldownData);

        CountDownTimeModule.Instance.RemoveCountDownTime(attackMoreCDTimeId);

        base.OnRelease();
    }

    private void Show()
    {
        // Old cells are removed first because Show runs again after each server reply and when the
        // cooldown ends.
        ClearItem();

        SetPanelHide();

        lable_PveName.text = Source.dungeonPrototype.Name;

        // Shows remaining over maximum; for example, MaxAttackNum 10 with AttackNum 3 shows 7/10.
        label_Count.text = "" + (Source.dungeonPrototype.MaxAttackNum - Source.AttackNum) + "/" + Source.dungeonPrototype.MaxAttackNum;

        label_Tili.text = "" + Source.dungeonPrototype.Vitality;

        if (Source.dungeonPrototype.ShowDropList.Count > 0)
        {
            // MaxStarLevel picks both the panel and the number of rows, so it must be 1 to 3 to
            // index the panel arrays.
            panel_RewardStyle[Source.dungeonPrototype.MaxStarLevel - 1].gameObject.SetActive(true);
            ShowReward(Source.dungeonPrototype.MaxStarLevel);
            ShowRewardItem(Source.dungeonPrototype.MaxStarLevel);
        }
        else
        {
            // The plain layout nudges the main panel to y -40. SetShowMainPanel(true) later puts
            // it at the origin instead.
            MainPanel.transform.localPosition = new Vector3(0,-40,0);
            panel_NormalStyle[Source.dungeonPrototype.MaxStarLevel - 1].gameObject.SetActive(true);
            ShowNormal(Source.dungeonPrototype.MaxStarLevel);
        }
    }

    private void SetPanelHide()
    {
        for (int i = 0; i < 3; i++)
        {
            panel_NormalStyle[i].gameObject.SetActive(false);
            panel_RewardStyle[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stacks starNum rows downward from y 65 in steps of 55; for example, three stars give rows at
    /// 65, 10 and -45. SetCurrStar must come before Source, because the Source setter redraws the
    /// cell using the star it already holds.
    /// </summary>
    private void ShowNormal(int starNum)
    {
        float startY = 65;

        for (int i = 0; i < starNum; i++)
        {
            GameObject objPVEBeginCellItem = NGUITools.AddChild(panel_NormalStyle[starNum - 1].gameObject, objPveBeginCell);
            PVEBeginUICell pbc = objPVEBeginCellItem.GetComponent<PVEBeginUICell>();

            pbc.SetCurrStar(i + 1);
            pbc.Source = Source;

            objPVEBeginCellItem.transform.localPosition = new Vector3(0, startY, 0);

            startY -= 55;
        }
    }

    /// <summary>
    /// Works like ShowNormal but starts at y -1 with steps of 58, giving -1, -59 and -117 for three
    /// stars.
    /// </summary>
    private void ShowReward(int starNum)
    {
        float startY = -1;

        for (int i = 0; i < starNum; i++)
        {
            GameObject objPVEBeginCellItem = NGUITools.AddChild(panel_RewardStyle[starNum - 1].gameObject, objPveBeginCell);
            PVEBeginUICell pbc = objPVEBeginCellItem.GetComponent<PVEBeginUICell>();

            pbc.SetCurrStar(i + 1);
            pbc.Source = Source;

            objPVEBeginCellItem.transform.localPosition = new Vector3(0, startY, 0);

            startY -= 58;
        }
    }

    /// <summary>
    /// Lays drop items on one line at y 56, from x -110 in steps of 50. An item whose prototype is
    /// missing still gets an unfilled cell in its slot.
    /// </summary>
    private void ShowRewardItem(int starNum)
    {
        float startX = -110;

        foreach (int itemId in Source.dungeonPrototype.ShowDropList)
        {
            GameObject objGoodsCellItem = NGUITools.AddChild((panel_List[starNum -1]).gameObject, objGoodsCell);
            GoodsCell goodsCell = objGoodsCellItem.GetComponent<GoodsCell>();
            GoodsBean goodsBean = new GoodsBean(itemId);

            if (goodsBean.basePrototype != null)
            {
                goodsCell.SetGoodsCellData(goodsBean.basePrototype.PrototypeId
                , goodsBean.basePrototype.BackIcon1
                , goodsBean.basePrototype.Icon
                , string.Empty
                , Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name
                , EnumGoodsCellNumPos.NULL, false, false);
            }

            objGoodsCellItem.transform.localPosition = new Vector3(startX, 56, 0);

            startX += 50;
        }
    }

    /// <summary>
    /// DestroyImmediate removes the old cells at once. Destroy waits until the end of the frame, so
    /// the old cells would sit beside the rows rebuilt in the same Show call.
    /// </summary>
    private void ClearItem()
    {
        //清楚 一二三星
        for (int j = 0; j < panel_NormalStyle.Length; j++)
        {
            PVEBeginUICell[] tearmCells = panel_NormalStyle[j].GetComponentsInChildren<PVEBeginUICell>();
            for (var i = 0; i < tearmCells.Length; ++i)
            {
                GameObject.DestroyImmediate(tearmCells[i].gameObject);
            }
        }

        for (int j = 0; j < panel_RewardStyle.Length; j++)
        {
            PVEBeginUICell[] tearmCells = panel_RewardStyle[j].GetComponentsInChildren<PVEBeginUICell>();
            for (var i = 0; i < tearmCells.Length; ++i)
            {
                GameObject.DestroyImmediate(tearmCells[i].gameObject);
            }
        }

        for (int k = 0; k < panel_List.Length; k++)
        {
            GoodsCell[] tearmCells = panel_List[k].GetComponentsInChildren<GoodsCell>();
            for (var v = 0; v < tearmCells.Length; ++v)
            {
                GameObject.DestroyImmediate(tearmCells[v].gameObject);
            }
        }
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        // An openType other than the two listed leaves the close button with no effect.
        switch (openType)
        {
            case EnumUIType.none:
                UIManager.Instance.CloseMutexUI(EnumUIType.thePVEBeginUI);
                break;
            case EnumUIType.theHeroEquipDropUI:
                // When the window was opened from the hero equipment drop window, closing opens
                // the level window as a mutex UI.
                UIManager.Instance.OpenMutexUI(true, EnumUIType.thePVELevelUI);
                break;
        }
    }
    private void ButtonOnClick_Buzhen(ButtonScript obj, object args, object param1, object param2)
    {
        // Team setup is refused with a tip until stage 10111 is passed.
        if (pveModule.isPassPveBigLevel(10111) == false)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000738));
            return;
        }

        // The main panel is moved down 500 units instead of being closed. ResponseBuZhenUIClose
        // restores it when the team window reports closing.
        SetShowMainPanel(false);

        UIManager.Instance.OpenMutexUI(false, EnumUIType.theTeamUIBuzhen);
    }

    private void ResponseBuZhenUIClose(Notification notify)
    {
        SetShowMainPanel(true);
    }

    public void SetShowMainPanel(bool isShow)
    {
        if (isShow == true)
        {
            MainPanel.transform.localPosition = Vector3.zero;
        }
        else
        {
            MainPanel.transform.localPosition = new Vector3(0, -500, 0);
        }
    }

    //设置倒计时 购买进入按钮 初始化的时候调用
    public void SetAttackMoreCDTime()
    {
        //注意 倒计时过了的时候LastContinuousTime没有赋值为0
        if (pveModule.LastContinuousTime - GameTimeManager.Instance.getServerTimeMilliSecond() <= 0)
        {
            // Expired times are reset to 0, so that 0 alone means no cooldown for the rows'
            // checks. For example, a time 3000 ms in the past gives a negative difference and is
            // zeroed.
            pveModule.LastContinuousTime = 0;
        }

        if (pveModule.LastContinuousTime != 0)
        {
            // Remaining milliseconds; for example, a cooldown ending 45000 ms after the current
            // server time starts a 45000 ms countdown, and the rows poll its id.
            long cdTime = pveModule.LastContinuousTime - GameTimeManager.Instance.getServerTimeMilliSecond();
            attackMoreCDTimeId = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, cdTime, AttackCountDownComplete);
            GameDebug.Log("cdTime = " + cdTime + "  attackMoreCDTimeId = " + attackMoreCDTimeId);
        }
    }

    //进入倒计时结束 就重置倒计时
    private void AttackCountDownComplete(object obj, CountDownTimeEventArgs args)
    {
        // Clearing both the id and the stored time makes the redraw show the repeat-attack button
        // instead of the countdown.
        attackMoreCDTimeId = -1;
        pveModule.LastContinuousTime = 0;
        Show();
    }

    //发送恢复小关卡次数信息
    public void SendRecoverDungeonNumMessage()
    { 
        //是否消耗道具购买
        int canReduceNum = 0;
        int needReducenum = 0;
        // Gold is held as a string property and parsed here. It only decides whether the gold
        // payment is possible.
        int canReduceMoney = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));

        BasePropertyPrototype resetFreeData = PrototypeManager.Instance.GetPrototype<BasePropertyPrototype>(1000107);

        // Param holds an item id and a required count separated by '='; for example, a Param of
        // 5001=2 means two of item 5001.
        List<string> tempList = Utilities.SplitString(resetFreeData.Param,'=');
        int propsId = int.Parse(tempList[0]);

        canReduceNum = bagModule.GetPropsDataItemNum(propsId);
        needReducenum = int.Parse(tempList[1]);

        Notification notification = new Notification("recoverDungeonNum",this, null);
        notification["notification_connect_ui"] = true;
        // The stage's TemplateID tells the server which stage's attempts to restore.
        notification["gameLevelID"] = Source.TemplateID;

        //优先扣除道具 其次钻石
        if (canReduceNum >= needReducenum)
        {
            // Type 0 pays with items and is tried first. Type 1 pays with gold when at least 20 is
            // held. With neither, the recharge window opens and nothing is sent.
            notification["recoverType"] = 0;
        }
        else if (canReduceMoney >= 20)
        {
            notification["recoverType"] = 1;

        }
        else
        {
            RechargeModule.OpenRechargeUI();
            return;
        }

        notification.Send();
    }

    private void ResponseRecoverDungeonNumData(Notification notify)
    {
        Dictionary<string, object> body = notify.Content as Dictionary<string, object>;
        Dictionary<string, object> dungeonData = body["nowDungeon"] as Dictionary<string, object>;

        // The reply's nowDungeon entry replaces the stage data in PVEModule. Source is then
        // fetched again by its TemplateID, so the window and the rows draw the updated counts.
        PVESmallItemData pveItem = PVESmallItemData.GetPVESmallItemData(dungeonData);

        pveModule.SetPVESmallItemData(pveItem.TemplateID, pveItem);

        Source = pveModule.GetPVESmallItemData(Source.TemplateID);

        Show();
    }

    //清楚小关卡等待时间
    public void SendClearContinuousCooldownMessage()
    {
        Notification notification = new Notification("clearContinuousCooldown", this, null);
        notification["notification_connect_ui"] = true;
        notification.Send();
    }

    private void ResponseClearContinuousCooldownData(Notification notify)
    {
        Dictionary<string, object> body = notify.Content as Dictionary<string, object>;

        // Both values arrive as objects and are parsed through their string form. Show then
        // redraws the rows with the new pay count and time.
        pveModule.ContinuousPayNum = int.Parse(body["continuousPayNum"].ToString());
        pveModule.LastContinuousTime = long.Parse(body["lastContinuousTime"].ToString());

        Show();
    }
}
