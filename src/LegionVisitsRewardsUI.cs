/*
 * Lists the legion visit rewards for each building level. OnLoad loads the row prefab and the
 * whole reward table. OnLoadData builds one row per table entry, and each row fills itself in when
 * its Source is set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 军团拜访奖励界面
/// </summary>
public class LegionVisitsRewardsUI : BaseUI
{
    #region Private variable
    public UIButton button_Back;

    //列表填充容器
    public UIPanel panel_List;
    GameObject objRewardCell;

    //礼包配置表
    private Dictionary<int, LegionVisitRewardPrototype> dicLegionVisitRewardPrototype;
    #endregion


    #region Override and virtual function
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionVisitsRewardsUI;
    }

    protected override void OnLoad()
    {
        objRewardCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiPinChaJiangLiCell") as GameObject;

        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);

        // Every entry of this table becomes one row.
        dicLegionVisitRewardPrototype = PrototypeManager.Instance.GetPrototypeTable<LegionVisitRewardPrototype>(1061);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {

        RefreshRewardList(null);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }
    #endregion

    #region Membership function
    private void RefreshRewardList(Notification notify)
    {
        // Drag position goes back to the top before the rows are placed.
        UIDraggablePanel draggablePanel = panel_List.GetComponent<UIDraggablePanel>();
        draggablePanel.SetDragAmount(0f, 0f, false);
        float _y = 9;
        int index = 0;
        foreach (var item in dicLegionVisitRewardPrototype)
        {
            GameObject obj = NGUITools.AddChild(panel_List.gameObject, objRewardCell);
            LegionVisitsRewardsUICell legionVisitsRewardsUICell = obj.GetComponent<LegionVisitsRewardsUICell>();
            legionVisitsRewardsUICell.Source = item.Value;
            obj.transform.localPosition = new Vector3(0, _y, 0);
            // Rows run down from 9 in steps of 80: 9, -71, -151 and so on. The list is not cleared
            // first, so each call adds rows.
            _y += -80.0f;

        }
    }

    private void ButtonOnClick_Back(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionVisitsRewardsUI);
    }
    #endregion
}
