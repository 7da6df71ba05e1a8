/*
 * Shows the legion's activity history as a scrolling list. OnLoad loads the row prefab and adds
 * the control bar. OnLoadData rebuilds the list from LegionModule.GetLegionHistoryList. The close
 * button returns to the main legion UI. No notifications are registered, so OnRelease only passes
 * on to the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegionHistoryUI : BaseUI
{
    #region 属性
    private LegionModule legionModule;

    public UIButton button_Close;
    public UIPanel panel_HistoryList;
    private GameObject objHistoryCell;


    public UIPanel panel_Down;
	#endregion

    /// <summary>
    /// 获取UI类型
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType() { return EnumUIType.theLegionHistoryUI; }

    /// <summary>
    /// 加载
    /// </summary>
    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();

        objHistoryCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiDongTaiCell") as GameObject;

        GameObject objControllCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiControllCell") as GameObject;
        GameObject obj = NGUITools.AddChild(panel_Down.gameObject, objControllCell);
        // This is the same control bar choice as on the hall screen: normal members get the hall
        // layout, and every other state gets hall_manager.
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
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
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
        // The list is drawn once from data LegionModule already holds; nothing here redraws it
        // while the screen stays open.
        RefreshHistoryList(null);

        base.OnLoadData();
    }

    /// <summary>
    /// 释放
    /// </summary>
    protected override void OnRelease()
    {
        base.OnRelease();
    }

    #region 按钮
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionUI);
    }
    #endregion

    #region 公会动态列表
    /// <summary>
    /// 刷新公会动态列表
    /// </summary>
    /// <param name="notify"></param>
    private void RefreshHistoryList(Notification notify)
    {
        // Old rows go first, with DestroyImmediate so they are removed at once, and the scroll
        // position is reset before rebuilding.
        ClearHistoryListItem();
        UIDraggablePanel drag = panel_HistoryList.GetComponent<UIDraggablePanel>();
        drag.SetDragAmount(0f, 0f, false);

        // Rows are 105 units apart starting at y = 140 (140, 35, -70 and so on), in dictionary
        // enumeration order; each row draws itself when its Source is set.
        float posy = 140f;
        foreach (KeyValuePair<string, LegionHistoryItemData> kvp in legionModule.GetLegionHistoryList())
        {
            GameObject obj = NGUITools.AddChild(panel_HistoryList.gameObject, objHistoryCell);
            LegionHistoryUICell cell = obj.GetComponent<LegionHistoryUICell>();
            cell.Source = kvp.Value;
            obj.transform.localPosition = new Vector3(0f, posy, 0f);

            posy += -105f;
        }
    }

    /// <summary>
    /// 清空公会动态列表
    /// </summary>
    private void ClearHistoryListItem()
    {
        LegionHistoryUICell[] items = panel_HistoryList.GetComponentsInChildren<LegionHistoryUICell>();
        for (int i = 0; i < items.Length; i++)
        {
            DestroyImmediate(items[i].gameObject);
        }
    }
    #endregion
}
