/*
 * TableView-based treasure picker with the same UI type and the same snapshot, cancel and confirm
 * handling as the panel-based picker, but it draws rows on demand. SetItemData snapshots the
 * selection, builds swallowList with selected treasures first and unselected candidates after,
 * reloads the table and totals the experience. The table pulls rows through the TreasureNumOfRows
 * and GetHeroItem delegates set in OnLoad, so swallowList must be complete before ReloadData runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宝物挑选UI(吞噬)
/// </summary>
public class TreasureStrengthenChoseUIManager : BaseUI
{
    #region Fields

    public UIPanel panle_ListCell;
    public ListItemBase treasureItemTemplate;
    public TableView treasureTableView;
    public UILabel lable_SelectNum;
    public UILabel lable_AcquireExp;

    public UIButton button_Back;
    public UIButton button_Affirm;
    #endregion
    private int selectNum = 0;
    private int seleclExp = 0;
    BagModule bagModule;
    private TreasureItemData strengthenTreasureData;
    private List<long> treasureDataList;
    private List<TreasureItemData> swallowList;
    EnumUIType back_uiType = EnumUIType.none;
    #region LifeCircle
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTreasureStrengthenChoseUI;
    }
    protected override void OnLoad()
    {
        treasureDataList = new List<long>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        // Delegates are set once. The table calls them to get its row count and row items.
        treasureTableView.itemForRowAtIndexPath = GetHeroItem;
        treasureTableView.numOfRows = TreasureNumOfRows;
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back);
        UIManager.SetButtonEventHandler(button_Affirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Affirm);
        base.OnLoad();
    }
    #endregion

    private void InitTreasureList()
    {
        // A new list is made on each call, so rows from a previous treasure are dropped.
        swallowList = new List<TreasureItemData>();
        TreasureItemData treasureData = null;
        for (int i = 0; i < bagModule.addTreasureExpList.Count; i++)
        {
            
            treasureData = bagModule.GetTreasureData(bagModule.addTreasureExpList[i]);
            if (treasureData != null)
            {
                swallowList.Add(treasureData);
            }
        }
        List<TreasureItemData> canAddTreasureList = bagModule.GetCanAddTreasureExpList(strengthenTreasureData.ItemId);
        for (int i = 0; i < canAddTreasureList.Count; i++ )
        {
             // Contains compares using TreasureItemData's Equals, so a candidate already present
             // as a selected entry is not added twice.
             if(!swallowList.Contains(canAddTreasureList[i]))
            {
                swallowList.Add(canAddTreasureList[i]);
            }
        }

        // Reloaded only after the list is complete, so the row count and the items match it.
        treasureTableView.ReloadData();
    }


    /// <summary>
    /// 宝物回调
    /// </summary>
    private IListItem GetHeroItem(TableView tableView, int index)
    {
        // A recycled row is reused if the table has one; otherwise a new one is created from the
        // template.
        ListItemBase item = tableView.DequeueReusableItem() as ListItemBase;

        if (item == null)
        {
            item = tableView.CreateNewItem(treasureItemTemplate) as ListItemBase;
        }

        // An index past the list returns the item unfilled. No row is marked as checked here.
        if (index < swallowList.Count)
        {
            //宝物卡牌
            BagTreasureSellCellUI bornCell = item.GetComponent<BagTreasureSellCellUI>();

            bornCell.SetTreasureSellData(TreasureSellEnum.TreasureSell_Exp, swallowList[index]);
        }

        return item;
    }

    /// <summary>
    /// 获得行数
    /// </summary>
    private int TreasureNumOfRows(TableView tablew)
    {
        // Returns zero rows until SetItemData has built the list.
        return swallowList == null ? 0 : swallowList.Count;
    }

    /// <summary>
    /// 主界面传入数据
    /// </summary>
    /// <param name="uiType">返回类型</param>
    /// <param name="strengthenTreasure">强化宝物数据</param>
    public void SetItemData(EnumUIType uiType, TreasureItemData strengthenTreasure)
    {
        back_uiType = uiType;
        strengthenTreasureData = strengthenTreasure;
        treasureDataList.Clear();
        // Snapshot for the back button, taken before the list is built.
        treasureDataList.AddRange(bagModule.addTreasureExpList);
        
        //初始化数据
        InitTreasureList();

        CalcSelectCell();
    }

    /// <summary>
    /// 取消按钮回调
    /// </summary>
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // Restores the selection as it was on entry. Only the strengthen screen is handled as a
        // return type.
        bagModule.addTreasureExpList = new List<long>(treasureDataList);
        switch (back_uiType)
        {
            case EnumUIType.theTreasureStrengthenUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureStrengthenUI);
                BagTreasureStrengthenUI uiBS = UIManager.Instance.GetUI<BagTreasureStrengthenUI>(EnumUIType.theTreasureStrengthenUI);
                uiBS.SetTheItemUIData(EnumUIType.theBagUI, strengthenTreasureData, false);
                break;
        }
    }

    /// <summary>
    /// 确认按钮回调
    /// </summary>
    private void ButtonOnClick_Affirm(ButtonScript obj, object args, object param1, object param2)
    {
        // Keeps the edited selection and returns to the strengthen screen when that is the
        // recorded type.
        switch (back_uiType)
        {
            case EnumUIType.theTreasureStrengthenUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureStrengthenUI);
                BagTreasureStrengthenUI uiBS = UIManager.Instance.GetUI<BagTreasureStrengthenUI>(EnumUIType.theTreasureStrengthenUI);
                uiBS.SetTheItemUIData(EnumUIType.theBagUI, strengthenTreasureData, false);
                break;
        }
    }

    /// <summary>
    /// 计算选择的数量
    /// </summary>
    public void CalcSelectCell()
    {
        int exp = 0;
        seleclExp = 0;

        TreasureItemData treasureData = null;
        // Every id counts toward selectNum, but ids with no data add no experience. Each treasure
        // found adds its dictExp entry for key 100063 (or 0 if absent) plus its CumulativeExp.
        selectNum = bagModule.addTreasureExpList.Count;

        for (int i = 0; i < selectNum; i++)
        {
            treasureData = bagModule.GetTreasureData(bagModule.addTreasureExpList[i]);
            if (treasureData == null)
            {
                continue;
            }

            exp = 0;

            if (treasureData.talismanPrototype.dictExp.ContainsKey(100063))
            {
                exp = treasureData.talismanPrototype.dictExp[100063];
            }


            seleclExp = seleclExp + exp + treasureData.CumulativeExp;
        }

        lable_SelectNum.text = string.Empty + selectNum;
        lable_AcquireExp.text = string.Empty + seleclExp;
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

}
