/*
 * Lists every tower level that has special rewards as a scrolling column of TowerRewardCell rows.
 * The table of tower prototypes and the two prefabs are loaded in OnLoad, before OnLoadData builds
 * the rows. The UI can be given the caller's hero model as its first parameter. It switches that
 * model back on when the close button is pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowerRewardUI : BaseUI
{
    #region 组件
    public UIButton button_Close;
    public UIPanel panel_RewardList;
    #endregion

    private GameObject objRewardCell;
    private GameObject objGoodsCell;
    /// <summary>
    /// This is the caller's 3D hero model, passed as uiParams[0]. It is kept only so that closing
    /// this UI can show the model again.
    /// </summary>
    private GameObject heroObject;
    private Dictionary<int, TowerPrototype> towerPrototypeTable;

    #region 重载

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTowerRewardUI;
    }

    protected override void SetUI(params object[] uiParams)
    {
        //防止用gm导致的卡死
        if (uiParams == null || uiParams.Length == 0)
        {
            // With no parameters, base.SetUI is skipped as well as the hero assignment, so
            // heroObject stays null.
            return;
        }
        heroObject = uiParams[0] as GameObject;
        base.SetUI(uiParams);
    }

    protected override void OnLoad()
    {
        objRewardCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTongTianTaJiangLiCell") as GameObject;
        towerPrototypeTable = PrototypeManager.Instance.GetPrototypeTable<TowerPrototype>(SceneType.Tower);
        objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject;
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);

        base.OnLoad();
    }

    /// <summary>
    /// 载入数据
    /// </summary>
    protected override void OnLoadData()
    {
        RefreshHeroList(null);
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
        if (heroObject != null)
        {
            // The model is switched on again before this UI closes, because the caller hid it when
            // it opened this UI.
            heroObject.SetActive(true);
        }
        //关闭自己
        UIManager.Instance.CloseMutexUI(EnumUIType.theTowerRewardUI);
    }

    private void RefreshHeroList(Notification notify)
    {
        ClearHeroListItem();
        UIDraggablePanel drag = panel_RewardList.GetComponent<UIDraggablePanel>();
        drag.SetDragAmount(0f, 0f, false);
        // Rows stack downward 90 units apart, starting at y = 175. Their order follows the
        // dictionary's enumeration order.
        float pos = 175f;
        foreach (KeyValuePair<int, TowerPrototype> kvp in towerPrototypeTable)
        {
            // Levels without special rewards get no row, so they leave no gap in the column.
            if (kvp.Value.specialRewards.Count!=0)
            {
                GameObject objCell = NGUITools.AddChild(panel_RewardList.gameObject, objRewardCell);
                TowerRewardCell rewardCell = objCell.GetComponent<TowerRewardCell>();
                rewardCell.InitCell(kvp.Value,objGoodsCell);
                objCell.transform.localPosition = new Vector3(0f, pos, 0f);
                pos += -90f;
            }
        }
    }

    #endregion

    #region 清除list

    private void ClearHeroListItem()
    {
        TowerRewardCell[] listTeamCell = panel_RewardList.GetComponentsInChildren<TowerRewardCell>();
        for (int i = 0; i < listTeamCell.Length; i++)
        {
            UnityEngine.Object.DestroyImmediate(listTeamCell[i].gameObject);
        }
    }
    #endregion
}
