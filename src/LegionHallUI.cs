/*
 * Shows the legion hall screen: the hall level, the legion's devote total and the devote needed
 * for the next level, the player's silver, gold and fight power, three build buttons, an upgrade
 * button and a scrolling list of hall build history rows. OnLoad loads prefabs, adds the control
 * bar and subscribes to two notifications that OnRelease removes again. OnLoadData then fills the
 * labels and the list. Build and upgrade clicks go out through SendOperateLegionHallMessage as a
 * "LegionHall" notification. ResponseOperateLegionHallData reloads LegionModule from the reply and
 * redraws according to the operation type carried back in the context parameter.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegionHallUI : BaseUI
{
    #region 属性
    public UIButton button_Back;
    public UIButton button_UpLevel;

    public UILabel label_Silver;
    public UILabel label_Gold;
    public UILabel label_FightPower;

    public UILabel label_Level;
    public UILabel label_Devote;
    public UILabel label_UpNeed;

    public UIButton button_BuildSilver;
    public UIButton button_BuildGold20;
    public UIButton button_BuildGold200;

    public UIButton button_AlreadyBuildSilver;
    public UIButton button_AlreadyBuildGold20;
    public UIButton button_AlreadyBuildGold200;

    public UIPanel panel_HallPanel;
    /// <summary>
    /// Row template loaded from Resources in OnLoad and cloned once per hall history entry by
    /// RefreshHallBuildList, so the list cannot be built before OnLoad has run.
    /// </summary>
    private GameObject objHallCell;

    public UIPanel panel_Down;

    private LegionModule legionModule;

	#endregion
    /// <summary>
    /// 获取UI类型
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType() { return EnumUIType.theLegionHallUI; }

    /// <summary>
    /// 加载
    /// </summary>
    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();

        objHallCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiDaTingCell") as GameObject;

        GameObject objControllCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiControllCell") as GameObject;
        // The shared control bar is instantiated under panel_Down; a member whose MyLegionState is
        // normal gets the hall layout, and every other state gets hall_manager.
        GameObject obj = NGUITools.AddChild(panel_Down.gameObject, objControllCell);
        LegionControllCell controll = obj.GetComponent<LegionControllCell>();
        if (legionModule.legionData.MyLegionState == EnumLegionState.normal)
        {
            controll.SetControllType(EnumLegionControllType.hall);
        }
        else
        {
            controll.SetControllType(EnumLegionControllType.hall_manager);
        }

        // 按钮响应
        UIManager.SetButtonEventHandler(button_UpLevel.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_UpLevel, null, null);
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        UIManager.SetButtonEventHandler(button_BuildSilver.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_BuildSilver, null, null);
        UIManager.SetButtonEventHandler(button_BuildGold20.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_BuildGold20, null, null);
        UIManager.SetButtonEventHandler(button_BuildGold200.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_BuildGold200, null, null);
        // OnRelease removes both handlers with the same name and delegate pairs, so the two lists
        // must be kept in step.
        MessageController.Instance.AddNotification("refresh_Player_Data", RefreshPlayerData);
        MessageController.Instance.AddNotification("LegionHall", ResponseOperateLegionHallData);

        // Only non-normal states keep the upgrade button visible, so a normal member cannot start
        // an upgrade from this screen.
        if (legionModule.legionData.MyLegionState == EnumLegionState.normal)
        {
            button_UpLevel.gameObject.SetActive(false);
        }

        base.OnLoad();
    }

    /// <summary>
    /// 设置UI信息
    /// </summary>
    /// <param name="uiParams"></param>
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    protected override void OnLoadData()
    {
        // Show and the list read legionHallData, legionData, myLegionMembersItemData and the hall
        // history that LegionModule already holds; nothing is requested here. Passing null is fine
        // because neither refresh method reads its argument.
        Show();

        RefreshPlayerData(null);
        RefreshHallBuildList(null);

        base.OnLoadData();
    }

    /// <summary>
    /// 释放
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("refresh_Player_Data", RefreshPlayerData);
        MessageController.Instance.RemoveNotification("LegionHall", ResponseOperateLegionHallData);
        base.OnRelease();
    }

	#region 数据操作
    private void Show()
    {
        label_Level.text = "" + legionModule.legionHallData.legionBuildPrototype.BuildLevel;
        label_Devote.text = "" + legionModule.legionData.LegionDevote;
        label_UpNeed.text = "---";
        // A NextID of 0 marks the hall as being at its last level: the label then stays "---" and
        // dicUpgradeRequire is not read. Otherwise it shows the LegionDevote entry of
        // dicUpgradeRequire, the same value ButtonOnClick_UpLevel checks.
        if (legionModule.legionHallData.legionBuildPrototype.NextID != 0)
        {
            label_UpNeed.text = "" + legionModule.legionHallData.legionBuildPrototype.dicUpgradeRequire[(int)EnumBaseProperties.LegionDevote];
        }
        // A non-empty buildType on the player's own member record means a build was already done,
        // so the three build buttons are hidden and the matching already-built buttons are shown
        // in their place.
        if (!legionModule.myLegionMembersItemData.buildType.Equals(string.Empty))
        {
            button_BuildSilver.gameObject.SetActive(false);
            button_BuildGold20.gameObject.SetActive(false);
            button_BuildGold200.gameObject.SetActive(false);
            button_AlreadyBuildSilver.gameObject.SetActive(true);
            button_AlreadyBuildGold20.gameObject.SetActive(true);
            button_AlreadyBuildGold200.gameObject.SetActive(true);
        }
    }
	#endregion

	#region 消息
	public void RefreshPlayerData(Notification notify)
    {
        // Also the handler for "refresh_Player_Data". The notification itself is ignored and the
        // three labels are read fresh from PlayerPropertyData, so the method can be called with
        // null.
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
    }
    #endregion

    #region 按钮
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionUI);
    }

    private void ButtonOnClick_UpLevel(ButtonScript obj, object args, object param1, object param2)
    {
        // The upgrade is checked locally before anything is sent. With no next level the player
        // gets text 30105, and with LegionDevote below the requirement text 30104. Only when
        // LegionDevote is at least the requirement (for example 500 against 500) is an upgrade
        // request sent, with 0 as the build value.
        if (legionModule.legionHallData.legionBuildPrototype.NextID != 0)
        {
            int needDevote = legionModule.legionHallData.legionBuildPrototype.dicUpgradeRequire[(int)EnumBaseProperties.LegionDevote];
            if (legionModule.legionData.LegionDevote >= needDevote)
            {
                SendOperateLegionHallMessage(EnumLegionHallType.upgrade, 0);
            }
            else
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30104));
            }
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30105));
        }
    }

    private void ButtonOnClick_BuildSilver(ButtonScript obj, object args, object param1, object param2)
    {
        // Each build button sends a fixed build value as buildType; the three handlers differ only
        // in that value.
        SendOperateLegionHallMessage(EnumLegionHallType.build, 10621);
    }

    private void ButtonOnClick_BuildGold20(ButtonScript obj, object args, object param1, object param2)
    {
        SendOperateLegionHallMessage(EnumLegionHallType.build, 10622);
    }

    private void ButtonOnClick_BuildGold200(ButtonScript obj, object args, object param1, object param2)
    {
        SendOperateLegionHallMessage(EnumLegionHallType.build, 10623);
    }

    #endregion

    #region 大厅建设列表
    /// <summary>
    /// 刷新大厅建设列表
    /// </summary>
    /// <param name="notify"></param>
    private void RefreshHallBuildList(Notification notify)
    {
        // Old rows are destroyed with DestroyImmediate so they are gone before new ones are added,
        // and the drag amount is reset to 0,0 so the scroll position starts over.
        ClearHallBuildListItem();
        UIDraggablePanel drag = panel_HallPanel.GetComponent<UIDraggablePanel>();
        drag.SetDragAmount(0f, 0f, false);

        // Rows are placed from y = 70 downward in 15-unit steps, in the order
        // GetLegionHallHistoryList enumerates them: 70, 55, 40 and so on.
        float posy = 70f;
        foreach (KeyValuePair<string, LegionHistoryItemData> kvp in legionModule.GetLegionHallHistoryList())
        {
            GameObject obj = NGUITools.AddChild(panel_HallPanel.gameObject, objHallCell);
            LegionHallUICell cell = obj.GetComponent<LegionHallUICell>();
            cell.Source = kvp.Value;
            obj.transform.localPosition = new Vector3(0f, posy, 0f);

            posy += -15f;
        }
    }

    /// <summary>
    /// 清空大厅建设列表
    /// </summary>
    private void ClearHallBuildListItem()
    {
        LegionHallUICell[] items = panel_HallPanel.GetComponentsInChildren<LegionHallUICell>();
        for (int i = 0; i < items.Length; i++)
        {
            DestroyImmediate(items[i].gameObject);
        }
    }
    #endregion

    #region 网络
    /// <summary>
    /// Sent to the server by name through ToString, so renaming a member changes the legionType
    /// value; the enum value itself travels back in the context parameter.
    /// </summary>
    public enum EnumLegionHallType
    {
        build = 0,
        upgrade = 1,
    }

    private void SendOperateLegionHallMessage(EnumLegionHallType type, int pid)
    {
        Notification notification = new Notification("LegionHall", this, null);
        notification["notification_connect_ui"] = true;
        // The request carries the player's GroupID property as legionID, the operation name as
        // legionType and the build value as a string, which is "0" for an upgrade.
        notification["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        notification["legionType"] = type.ToString();
        notification["buildType"] = "" + pid;
        // ResponseOperateLegionHallData reads this key back from the reply and casts it to
        // EnumLegionHallType, so the reply notification must carry it unchanged.
        notification["notification_context_parameter"] = type;
        notification.Send();
    }

    private void ResponseOperateLegionHallData(Notification notify)
    {
        Dictionary<string, object> dataDic = notify.Content as Dictionary<string, object>;
        // The reply dictionary feeds four LegionModule loaders in turn: legion data, hall data,
        // member list and history list. Show and RefreshHallBuildList read all of these, so
        // loading must finish before the redraw below.
        legionModule.LoadLegionData(dataDic);
        legionModule.LoadLegionHallData(dataDic);
        legionModule.LoadLegionMembersListData(dataDic);
        legionModule.LoadLegionHistoryListData(dataDic);

        EnumLegionHallType type = (EnumLegionHallType)notify["notification_context_parameter"];
        switch (type)
        {
            // An upgrade only redraws the labels and buttons, while a build also rebuilds the
            // history list from the reloaded data.
            case EnumLegionHallType.upgrade:
                Show();
                break;
            case EnumLegionHallType.build:
                Show();
                RefreshHallBuildList(null);
                break;
        }
    }
    #endregion
}
