/*
 * Shows the player's great soldiers one race at a time, with four checkboxes switching the race.
 * Choosing a race filters the module's soldier list and rebuilds a grid of four cells per row,
 * each row a container object holding its cells. OnLoad must run before OnStart because it creates
 * the lists, finds the drag panel and loads both prefabs that the rebuild instantiates. Clicking a
 * soldier cell asks the module for a soldier list and total, then opens the great soldier UI with
 * them; the close button opens that UI with no arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GreatSoldierCataloguedUI : BaseUI
{
    #region Object Define

    public UIButton button_Close;

    public UICheckbox checkbox_Immortal;
    public UICheckbox checkbox_Buddha;
    public UICheckbox checkbox_Evil;
    public UICheckbox checkbox_Demon;

    public UIPanel panel_greatSoldier;
    public UILabel lable_Likeability;

    /// <summary>
    /// Race currently shown. Its integer value is compared directly with GreatSoldierPro.Race, so
    /// each checkbox's enum value must equal the race number it filters.
    /// </summary>
    private EnumCheckState curCheckState;

    /// <summary>
    /// Soldier cells, each parented to a row container.
    /// </summary>
    private List<GameObject> curGreatSoldierCellList = null;
    /// <summary>
    /// Row containers, one per four soldiers, looked up by row number while cells are added.
    /// </summary>
    private List<GameObject> curGreatSoldierCataloguedCellList = null;

    private GameObject objGreatSoldierCell = null;
    private GameObject objGreatSoldierCatalogueCell = null;

    private GreatSoldierModule soldiermodule;
    private UIDraggablePanel dragPanel;
    /// <summary>
    /// Drag panel position captured at load, restored on every race change so the list scrolls back
    /// to its start.
    /// </summary>
    private Vector3 srcPos = Vector3.zero;

    #endregion

    #region MonoBehaviour

    #region Public override

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theGreatSoldierCataloguedUI;
    }

    protected override void OnLoad()
    {
        curGreatSoldierCellList = new List<GameObject>();
        curGreatSoldierCataloguedCellList = new List<GameObject>();

        dragPanel = panel_greatSoldier.GetComponent<UIDraggablePanel>();
        srcPos = dragPanel.transform.localPosition;
        soldiermodule = ModuleManager.Instance.GetModule<GreatSoldierModule>();
        objGreatSoldierCatalogueCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/MingJianLuCell") as GameObject;
        objGreatSoldierCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/MingJianCell") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        // Each checkbox passes its race as param1 to the one shared handler.
        UIManager.SetButtonEventHandler(checkbox_Immortal.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumCheckState.Check_Immortal);
        UIManager.SetButtonEventHandler(checkbox_Evil.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumCheckState.Check_Evil);
        UIManager.SetButtonEventHandler(checkbox_Buddha.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumCheckState.Check_Buddha);
        UIManager.SetButtonEventHandler(checkbox_Demon.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumCheckState.Check_Demon);

        base.OnLoad();
    }

    protected override void OnStart()
    {
        // Immortal is the race shown first; if curCheckState already holds that value,
        // SetCheckState skips the rebuild.
        SetCheckState(EnumCheckState.Check_Immortal);
        base.OnStart();
    }

    #endregion

    #endregion

    #region Private 

    void SetCheckState(EnumCheckState state)
    {
        // Clicking the tab already shown does nothing; a change first resets the scroll position,
        // then rebuilds.
        if (curCheckState != state)
        {
            dragPanel.SetDragPanelPos(srcPos);
            curCheckState = state;
            RefreshCheckState();
        }
    }

    void RefreshCheckState()
    {
        GreatSoldierItemData soldierdata = null;
        List<GreatSoldierItemData> dataList = new List<GreatSoldierItemData>();
        // Null entries are skipped, and the kept soldiers stay in the SortedList's key order.
        SortedList<int, GreatSoldierItemData> collectlist = soldiermodule.GetGreatSoldierList();
        foreach (KeyValuePair<int, GreatSoldierItemData> kvp in collectlist)
        {
            soldierdata = kvp.Value;
            if (soldierdata != null && soldierdata.GreatSoldierPro.Race == (int)curCheckState)
            {
                dataList.Add(soldierdata);
            }
        }
        RefreshUI(dataList);
    }

    void RefreshUI(List<GreatSoldierItemData> dateList)
    {
        
        // collumi is the number of cells per row, collumw the vertical step between row containers
        // and rowh the horizontal step between cells. For i = 5: row 1, its container at y = -19 +
        // 1 * -95 = -114, and the cell at x = -90 + 1 * 60 = -30, y = 100 inside that container.
        int row = 0;
        int collumi = 4;
        float collumw = -95f;
        float rowh = 60f;
        float rowy = -19f;
        // Both lists must be empty before the loop, because row = i / 4 is used as an index into
        // the container list.
        ClearGreatSoldierCellList();
        Vector3 firstPos = new Vector3(-90f, 100f, 0f);
        for (int i = 0; i < dateList.Count; i++)
        {
            if (i % collumi == 0)
            {
                GameObject catalogGo = NGUITools.AddChild(panel_greatSoldier.gameObject, objGreatSoldierCatalogueCell);
                catalogGo.transform.localPosition = new Vector3(0f, rowy + (i / collumi) * (collumw), 0f);
                curGreatSoldierCataloguedCellList.Add(catalogGo);
            }
            row = i / collumi;
            // The container for this row was added when i reached a multiple of four, so it always
            // exists here.
            GameObject goCell = NGUITools.AddChild(curGreatSoldierCataloguedCellList[row].gameObject, objGreatSoldierCell);
            GreatSoldierUICell uiCell = goCell.GetComponent<GreatSoldierUICell>();
            uiCell.SetGreatSoldierCellData(dateList[i]);
            // The soldier's data rides along as param1, which ButtonOnClick_Icon checks and casts.
            UIManager.SetButtonEventHandler(uiCell.button_Self.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Icon, dateList[i]);
            goCell.transform.localPosition = new Vector3(firstPos.x + (i % collumi) * rowh, firstPos.y, 0f);
            curGreatSoldierCellList.Add(goCell);

        }
    }

    void ClearGreatSoldierCellList()
    {
        // Cells are destroyed before the row containers that parent them.
        for (int i = 0; i < curGreatSoldierCellList.Count; i++)
        {
            DestroyImmediate(curGreatSoldierCellList[i]);
        }
        curGreatSoldierCellList.Clear();

        for (int j = 0; j < curGreatSoldierCataloguedCellList.Count; j++)
        {
            DestroyImmediate(curGreatSoldierCataloguedCellList[j]);
        }
        curGreatSoldierCataloguedCellList.Clear();
    }
    #endregion
    #region Event

    void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        EnumCheckState state = (EnumCheckState)param1;
        SetCheckState(state);
    }

    void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theGreatSoldierUI);
    }

    void ButtonOnClick_Icon(ButtonScript obj, object args, object param1, object param2)
    {
        if (param1 != null && param1 is GreatSoldierItemData)
        {
            int totalnumber = 0;
            List<GreatSoldierItemData> tempsoldierlist = null;
            GreatSoldierItemData tempsoldier = (GreatSoldierItemData)param1;
            GreatSoldierModule soldiremodule = ModuleManager.Instance.GetModule<GreatSoldierModule>();
            // The module returns the list and fills totalnumber through the out parameter; both
            // are handed to the opened UI.
            tempsoldierlist = soldiremodule.GetSoliderList(tempsoldier, out totalnumber);
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theGreatSoldierUI, tempsoldierlist, totalnumber);
        }
    }
    #endregion

}
