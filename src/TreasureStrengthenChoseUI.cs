/*
 * Panel-based picker for treasures to feed into a treasure being strengthened. SetItemData
 * snapshots the bag module's current selection, rebuilds the list with the selected treasures
 * first (checked) and the remaining candidates after, and totals the experience through
 * CalcSelectCell. The selection itself lives in bagModule.addTreasureExpList. The back button
 * restores it from the snapshot while confirm keeps it, and both return to the strengthen screen
 * only when that is the recorded return type.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 宝物挑选UI
/// </summary>
public class TreasureStrengthenChoseUI : BaseUI
{

    #region Properties
    public UIPanel panle_ListCell;

    public UILabel lable_SelectNum;

    public UILabel lable_AcquireExp;


    public UIButton button_Back;

    public UIButton button_Affirm;

    GameObject objTreasureCell;

    BagModule bagModule;

    TreasureItemData strengthenTreasureData;

    /// <summary>
    /// Copy of addTreasureExpList taken when the picker opens, used by the back button to undo
    /// changes.
    /// </summary>
    List<long> treasureDataList;

    int selectNum = 0;
    int seleclExp = 0;

    EnumUIType back_uiType = EnumUIType.none;
    #endregion

    #region Override Function

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTreasureStrengthenChoseUI;
    }

    protected override void OnLoad()
    {
        treasureDataList = new List<long>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        // Cell prefab cloned for each listed treasure.
        objTreasureCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBaoWuSellUICell") as GameObject;

        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back);
        UIManager.SetButtonEventHandler(button_Affirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Affirm);
        base.OnLoad();
    }

    protected override void OnRelease()
    {

        base.OnRelease();
    }

    protected override void OnDoDestroy()
    {

        base.OnDoDestroy();
    }
    #endregion

    /// <summary>
    /// 主界面传入数据
    /// </summary>
    /// <param name="uiType">返回类型</param>
    /// <param name="strengthenTreasure">强化宝物数据</param>
    public void SetItemData(EnumUIType uiType,TreasureItemData strengthenTreasure)
    {
        back_uiType = uiType;
        strengthenTreasureData = strengthenTreasure;
        treasureDataList.Clear();
        // The snapshot is taken before anything is drawn, so cancel restores the selection as it
        // was on entry.
        treasureDataList.AddRange(bagModule.addTreasureExpList);
        //初始化数据

        float posX = 109.5f;
        ClearSellTreasureListItem();
        Dictionary<long, int> selectTreasureDict = new Dictionary<long, int>();
        UIDraggablePanel scvp = panle_ListCell.GetComponent<UIDraggablePanel>();
        // Scroll is reset to the top before the list is rebuilt.
        scvp.SetDragAmount (0f,0,false);
        // Rows start at y = 109.5 and move down 90 each: 109.5, 19.5, -70.5. posX is shared with
        // the next loop, so candidates continue below the selected rows.
        for (int i = 0; i < bagModule.addTreasureExpList.Count; i++ )
        {
            TreasureItemData treasureData = bagModule.GetTreasureData(bagModule.addTreasureExpList[i]);
            if (treasureData == null)
            {
                continue;
            }
            GameObject objCell = NGUITools.AddChild(panle_ListCell.gameObject, objTreasureCell);
            BagTreasureSellCellUI cell = objCell.GetComponent<BagTreasureSellCellUI>();
            cell.IsCheck = true;
            cell.SetTreasureSellData(TreasureSellEnum.TreasureSell_Exp, treasureData);
            objCell.transform.localPosition = new Vector3(0, posX, 0);
            posX += -90;
            // Records the ids already drawn. A duplicate id in the selection would make
            // Dictionary.Add throw.
            selectTreasureDict.Add(treasureData.ItemId, i);
        }

        // Candidates already shown as selected are skipped so no treasure appears twice. These
        // cells are left unchecked.
        List<TreasureItemData> canAddTreasureList = bagModule.GetCanAddTreasureExpList(strengthenTreasureData.ItemId);
        for (int i = 0; i < canAddTreasureList.Count; i++)
        {
            if (!selectTreasureDict.ContainsKey(canAddTreasureList[i].ItemId))
            {
                GameObject objCell = NGUITools.AddChild(panle_ListCell.gameObject, objTreasureCell);
                BagTreasureSellCellUI cell = objCell.GetComponent<BagTreasureSellCellUI>();
                cell.SetTreasureSellData(TreasureSellEnum.TreasureSell_Exp, canAddTreasureList[i]);
                objCell.transform.localPosition = new Vector3(0, posX, 0);
                posX += -90;
            }
        }


        CalcSelectCell();
    
    }

    /// <summary>
    /// 清除宝物列表数据
    /// </summary>
    private void ClearSellTreasureListItem()
    {
        BagTreasureSellCellUI[] poolCells = panle_ListCell.GetComponentsInChildren<BagTreasureSellCellUI>();
        for (int i = 0; i < poolCells.Length; i++)
        {
            DestroyImmediate(poolCells[i].gameObject);
        }
    }

  
    /// <summary>
    /// 取消按钮回调
    /// </summary>
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // A new copy of the snapshot restores the selection made before the picker opened. Return
        // types other than the strengthen screen do nothing further.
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
        // Confirm leaves addTreasureExpList as edited. Only the strengthen screen is handled as a
        // return type.
        switch (back_uiType)
        {
            case EnumUIType.theTreasureStrengthenUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureStrengthenUI);
                BagTreasureStrengthenUI uiBS=UIManager.Instance.GetUI<BagTreasureStrengthenUI>(EnumUIType.theTreasureStrengthenUI);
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
        // selectNum counts every id in the selection, including ids whose data lookup gives null,
        // which add no experience.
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
           

            // Each treasure adds its prototype's dictExp entry for key 100063 (or 0 if absent)
            // plus its CumulativeExp. Entries of 100 with 20 cumulative and 50 with 0 cumulative
            // give 170.
            seleclExp = seleclExp + exp+treasureData.CumulativeExp;
        }



        lable_SelectNum.text = string.Empty + selectNum;
        lable_AcquireExp.text = string.Empty + seleclExp;
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
}
