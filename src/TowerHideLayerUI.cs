/*
 * Shows the player's hidden ("mystery") tower layers as a scrolling list with a live countdown for
 * each one. On load, RefreshList rebuilds the list from towerModule.towerEntity.hideInfoList. It
 * merges entries that have the same expiry and template into one cell and skips entries that have
 * already expired. It keeps three parallel lists: the info records, the cells and the countdown
 * timer IDs. OnUpdate walks these lists by a shared index every frame, so all three must always
 * grow and shrink together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The list is built once, in OnLoadData. Nothing else here calls RefreshList again, so new hidden
/// layers show up only when the UI is loaded again.
/// </summary>
public class TowerHideLayerUI : BaseUI
{
    #region 组件
    public UIButton button_Close;
    public UIPanel panel_HideLayerList;
    #endregion

    private GameObject objHideLayerCell;
    private TowerModule towerModule;
    //用于存放记录信息
    private List<TowerHideInfo> TowerHideInfoList = new List<TowerHideInfo>();
    //用于超时控制
    private List<TowerHideLayerCell> TowerHideCellList = new List<TowerHideLayerCell>();
    //用于存放ID
    private List<int> timeIDList = new List<int>();

    #region 重载

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTowerHideLayerUI;
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoad()
    {
        towerModule = ModuleManager.Instance.GetModule<TowerModule>();
        // The cell prefab is loaded once and reused as the template for every row that RefreshList
        // creates.
        objHideLayerCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheShenMiCengUICell") as GameObject;
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);

        base.OnLoad();
    }

    /// <summary>
    /// 载入数据
    /// </summary>
    protected override void OnLoadData()
    {
        RefreshList(null);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    #endregion

    #region 刷新UI

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        //关闭自己
        UIManager.Instance.CloseMutexUI(EnumUIType.theTowerHideLayerUI);
    }

    /// <summary>
    /// The notify argument is not used, so the method can be called directly with null.
    /// </summary>
    private void RefreshList(Notification notify)
    {
        //先清除记录
        ClearListItem();
        UIDraggablePanel drag = panel_HideLayerList.GetComponent<UIDraggablePanel>();
        // The scroll offset is reset before rows are added, so a rebuilt list starts at the top.
        drag.SetDragAmount(0f, 0f, false);
        float pos = 82f;
        for (int i = 0; i < (towerModule.towerEntity.hideInfoList.Count); i++)
        {
            bool isDuplicate = false;
            // Index j in the info list matches index j in the cell list. A match therefore lets
            // the existing cell count the entry through AddCount instead of creating a new row.
            for (int j = 0; j < TowerHideInfoList.Count; j++)
            {
                if (TowerHideInfoList[j].OverTime == towerModule.towerEntity.hideInfoList[i].OverTime && TowerHideInfoList[j].TemplateID == towerModule.towerEntity.hideInfoList[i].TemplateID)
                {
                    TowerHideCellList[j].AddCount();
                    isDuplicate = true;
                    break;
                }

            }
            if (isDuplicate)
            {
                continue;
            }
            // Each entry is appended here; one that gets no cell is removed again below, so this
            // list stays aligned with the cell list.
            TowerHideInfoList.Add(towerModule.towerEntity.hideInfoList[i]);
            if (TowerHideInfoList.Count == 0)
            {
                return;
            }
            // Remaining time in milliseconds is the stored expiry minus the server clock, not the
            // local device clock. For example, expiry 1,000,000 and server time 940,000 give
            // 60,000 ms.
            long overTime = (TowerHideInfoList[TowerHideInfoList.Count - 1].OverTime) - GameTimeManager.Instance.getServerTimeMilliSecond();
            // A negative remainder means the entry expired before the list was built. It gets no
            // cell, and the else branch removes it from the info list again.
            if (overTime >= 0)
            {
                GameObject objCell = NGUITools.AddChild(panel_HideLayerList.gameObject, objHideLayerCell);
                TowerHideLayerCell hideCell = objCell.GetComponent<TowerHideLayerCell>();
                hideCell.InitCell(towerModule.towerEntity.hideInfoList[i]);
                // Rows stack downward 90 units apart, starting at y = 82: 82, -8, -98, and so on.
                objCell.transform.localPosition = new Vector3(0f, pos, 0f);
                pos += -90f;
                //用于之后超时控制
                TowerHideCellList.Add(hideCell);
                // Only an exact remainder of 0 reaches this point. No countdown is registered, and
                // -1 is stored so that OnUpdate keeps showing the timed-out text.
                if (overTime <= 0)
                {
                    hideCell.SetTime("已超时");
                    hideCell.IsTimeOut = true;
                    timeIDList.Add(-1);
                    continue;
                }
                // The countdown is registered with the remaining milliseconds. Its ID is stored at
                // the same index as the cell, so OnUpdate can read that cell's clock text.
                int iTimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, overTime, null, null);
                timeIDList.Add(iTimeID);
            }
            else
            {
                TowerHideInfoList.RemoveAt(TowerHideInfoList.Count - 1);
            }
        }
    }

    #endregion

    #region 清除list

    private void ClearListItem()
    {
        TowerHideLayerCell[] listTeamCell = panel_HideLayerList.GetComponentsInChildren<TowerHideLayerCell>();
        for (int i = 0; i < listTeamCell.Length; i++)
        {
            // DestroyImmediate removes the old rows at once, so rows that are added straight
            // afterwards do not sit beside rows still waiting to be destroyed.
            UnityEngine.Object.DestroyImmediate(listTeamCell[i].gameObject);
        }
        TowerHideInfoList.Clear();
        TowerHideCellList.Clear();
        timeIDList.Clear();
    }
    #endregion
    protected override void OnUpdate(float deltaTime)
    {
        for (int i = 0; i < TowerHideCellList.Count; i++)
        {
            // A row shows the timed-out text either when its expiry has passed on the server clock
            // or when it was created with the -1 marker. Any other row shows the clock text of its
            // registered countdown.
            if (TowerHideInfoList[i].OverTime <= GameTimeManager.Instance.getServerTimeMilliSecond() || timeIDList[i] == -1)
            {
                TowerHideCellList[i].SetTime("已超时");
                TowerHideCellList[i].IsTimeOut = true;
            }
            else
            {
                TowerHideCellList[i].SetTime(CountDownTimeModule.Instance.GetRemainingTimeClockText(timeIDList[i]));
            }
        }
    }
}
