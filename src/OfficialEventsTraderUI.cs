/*
 * Runs the trader window: a list of items for sale, the soul jade balance, two countdowns and a
 * paid refresh. OnLoad registers one countdown to GameTimeManager's next zero time and one to the
 * trader data's CDTime, and subscribes to the trader notification. OnLoadData and every trader
 * reply rebuild the list from officialEventsModule.officialEventsTraderData. Outgoing refresh and
 * buy requests use the same trader notification name that the reply arrives under. Cells call
 * RememberThisScrollViewPosition after a buy so the rebuilt list keeps its scroll, while the
 * refresh button clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 伙伴抢购-伙伴商人
/// </summary>
public class OfficialEventsTraderUI : BaseUI
{
    public UIButton button_Refresh;
    public UILabel label_SoulJade;
    public UILabel label_RefreshTime;
    public UILabel label_LeaveTime;
    public UILabel label_RefreshMoney;
    public UIPanel panel_List;

    private GameObject objTraderCell;

    private UIDraggablePanel dragPanel;
    private OfficialEventsModule officialEventsModule;

    //Remember ScrollView position
    private bool isRememberPostion = false;
    /// <summary>
    /// Start position of the list's draggable panel, restored before each rebuild.
    /// </summary>
    private Vector3 dragSrcPos = Vector3.zero;
    private Vector3 scrollViewPosition = Vector3.zero;
    private Vector4 scrollViewClipRange = Vector4.zero;
    /// <summary>
    /// Countdown ids from CountDownTimeModule; -1 means none, and OnUpdate skips any label whose id
    /// is -1.
    /// </summary>
    public int refreshCountDownId = -1;
    public int leaveCountDownId = -1;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsTraderUI;
    }

    protected override void OnLoad()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        objTraderCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheJingCaiHuoDong_ShangRenUICell") as GameObject;
        dragPanel = panel_List.GetComponent<UIDraggablePanel>();
        dragSrcPos = dragPanel.transform.localPosition;

        UIManager.SetButtonEventHandler(button_Refresh.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Refresh);
        // Both countdowns are registered with the times known at load: the next zero time and the
        // trader data's CDTime.
        refreshCountDownId = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_Second, GameTimeManager.Instance.GetNextZeroTime());
        leaveCountDownId = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_Second, officialEventsModule.officialEventsTraderData.CDTime);
        MessageController.Instance.AddNotification("trader", ResponseOfficialEventsTraderData);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Show();
        RefreshEventTraderList(null);
        base.OnLoadData();
    }

    protected override void OnUpdate(float deltaTime)
    {
        if (refreshCountDownId != -1)
        {
            // The labels are rewritten every frame from the countdown module.
            label_RefreshTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(refreshCountDownId);
        }
        if (leaveCountDownId != -1)
        {
            label_LeaveTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(leaveCountDownId);
        }
        base.OnUpdate(deltaTime);
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("trader", ResponseOfficialEventsTraderData);
        base.OnRelease();
    }

    /// <summary>
    /// 刷新界面所有数据
    /// </summary>
    private void Show()
    {
        label_SoulJade.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.SoulJade);
        label_RefreshTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(refreshCountDownId);
        label_LeaveTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(leaveCountDownId);
        // The refresh cost label is a fixed 100 and is not read from the data.
        label_RefreshMoney.text = "100";
    }

    private void ButtonOnClick_Refresh(ButtonScript obj, object args, object param1, object param2)
    {
        // A paid refresh replaces the list, so any remembered scroll position is dropped first and
        // the rebuilt list starts at dragSrcPos.
        ClearThisScrollViewPosition();
        SendOfficialEventsTraderDataMessage(EnumOfficialEventsTraderDataType.goldRefresh, string.Empty);
    }

    /// <summary>
    /// Refresh event trader item list
    /// </summary>
    private void RefreshEventTraderList(Notification notify)
    {
        // Rows are placed from y 80 downward in 55-unit steps: 80, 25, -30 and so on.
        float arrangePosY = 80f;
        // Old cells are destroyed immediately, so they are gone before the new rows are added.
        ClearEventTraderListItem();
        // The panel is moved back to its start position before the rows are added; a remembered
        // position, if there is one, overrides it afterwards.
        dragPanel.SetDragPanelPos(dragSrcPos);
        foreach (OfficialEventsSellItemData data in officialEventsModule.officialEventsTraderData.ItemsList)
        {
            GameObject obj = NGUITools.AddChild(panel_List.gameObject, objTraderCell);
            OfficialEventsTraderUICell cell = obj.GetComponent<OfficialEventsTraderUICell>();
            cell.Source = data;
            obj.transform.localPosition = new Vector3(0f, arrangePosY, 0f);
            arrangePosY = arrangePosY + -55f;
        }
        // Restores the scroll captured by RememberThisScrollViewPosition; the flag stays set until
        // ClearThisScrollViewPosition runs, so later rebuilds restore it too.
        if (isRememberPostion)
        {
            panel_List.transform.localPosition = scrollViewPosition;
            panel_List.clipRange = scrollViewClipRange;
        }
    }

    /// <summary>
    /// Clear trader items
    /// </summary>
    private void ClearEventTraderListItem()
    {
        // Only children that carry a cell component are removed.
        OfficialEventsTraderUICell[] cells = panel_List.GetComponentsInChildren<OfficialEventsTraderUICell>();
        for (int i = 0; i < cells.Length; i++)
        {
            UnityEngine.Object.DestroyImmediate(cells[i].gameObject);
        }
    }

    public void SendOfficialEventsTraderDataMessage(EnumOfficialEventsTraderDataType type, string itemId)
    {
        Notification notify = new Notification("trader", this);
        notify["notification_connect_ui"] = true;
        notify["itemID"] = itemId;
        // The enum member's name is sent as the traderType string, so renaming a member changes
        // what is sent.
        notify["traderType"] = type.ToString();
        notify.Send(true, true, null);
    }

    private void ResponseOfficialEventsTraderData(Notification notify)
    {
        // Content is expected to be a string-keyed dictionary; the module parses it before the
        // labels and list are rebuilt.
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        officialEventsModule.LoadOfficialEventsStraderData(dic);
        Show();
        RefreshEventTraderList(null);
    }

    public void RememberThisScrollViewPosition()
    {
        isRememberPostion = true;
        // Position and clip range are captured together, since a scrolled panel needs both to be
        // restored.
        scrollViewPosition = panel_List.transform.localPosition;
        scrollViewClipRange = panel_List.clipRange;
    }

    public void ClearThisScrollViewPosition()
    {
        isRememberPostion = false;
        scrollViewPosition = Vector3.zero;
        scrollViewClipRange = Vector4.zero;
    }

    public enum EnumOfficialEventsTraderDataType
    {
        buy,
        goldRefresh,
        addExist,
    }
}
