/*
 * Presents the same hero, equipment and treasure melt picker through table views that reuse cells
 * instead of creating one object per entry. OnLoad wires each TableView to a cell callback and a
 * row-count callback, records each drag panel's starting position and registers the button and tab
 * handlers. Opening a tab through SetCheckOnTabState resets that panel's scroll position, copies
 * the module's selected ids into a local list, fetches the entries and calls ReloadData. Back
 * writes the current tab's copy back into its module before leaving, while confirm leaves the
 * module's list as it is; both then return to the melt UI with a notification.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeltChoseUIManager : BaseUI
{
    private HeroModule heroModule;
    private EquipsModule equipsModule;
    private BagModule bagModule;

    public UIPanel panel_HeroList;
    public UIPanel panel_EquipList;
    public UIPanel panel_TreasureList;

    public UIButton button_Confire;
    public UIButton button_Back;

    public UICheckbox checkbox_addHeroList;
    public UICheckbox checkbox_addEquipList;
    public UICheckbox checkbox_addTreasureList;

    public UILabel label_Num;
    public UILabel label_AllNum;
    public UILabel lable_Check;

    /// <summary>
    /// Cell templates cloned by the table views when no reusable cell is available.
    /// </summary>
    public ListItemBase equipItemTemplate;          //模版
    public ListItemBase heroItemTemplate;           //模版
    public ListItemBase treasureItemTemplate;           //模版

    public TableView equiptableView;                //列表
    public TableView herotableView;                 //列表
    public TableView treasuretableView;//列表

    /// <summary>
    /// Entries shown by each table view; they stay null until the tab is first opened, and the
    /// row-count callbacks report that as 0 rows.
    /// </summary>
    private List<EquipItemData> equipMeltList;
    private List<HeroItemData> heroMeltList;
    private List<TreasureItemData> treasureMeltList;

    private UIDraggablePanel dragEquipPanel;
    private UIDraggablePanel dragHeroPanel;
    private UIDraggablePanel dragTreasurePanel;

    /// <summary>
    /// Local positions of the drag panels, captured in OnLoad and restored whenever their tab
    /// opens.
    /// </summary>
    private Vector3 dragEquipSrcPos = Vector3.zero;
    private Vector3 dragHeroSrcPos = Vector3.zero;
    private Vector3 dragTreasureSrcPos = Vector3.zero;

    EnumMeltType meltType = EnumMeltType.meltList;
    EnumMeltChoseType currChoseUIType = EnumMeltChoseType.addHeroList;

    //已经选择的
    private List<long> meltEquipList;
    private List<long> meltHeroList;
    private List<long> addTreasureMeltList;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theMeltChoseUI;
    }

    protected override void OnLoad()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();

        //三个列表
        equiptableView.itemForRowAtIndexPath = GetEquipCellItem;
        // numOfRows reports the entry count and itemForRowAtIndexPath fills a cell for one row
        // index, so both read the list field that the matching Init method sets.
        equiptableView.numOfRows = EquipMeltNumOfRows;

        herotableView.itemForRowAtIndexPath = GetHeroCellItem;
        herotableView.numOfRows = HeroMeltNumOfRows;

        treasuretableView.itemForRowAtIndexPath = GetTreasureCellItem;
        treasuretableView.numOfRows = TreasureMeltNumOfRows;

        //拖拽Panel
        this.dragEquipPanel = this.panel_EquipList.GetComponent<UIDraggablePanel>();
        this.dragHeroPanel = panel_HeroList.GetComponent<UIDraggablePanel>();
        this.dragTreasurePanel = panel_TreasureList.GetComponent<UIDraggablePanel>();

        // These positions are read before any tab is opened, so they hold the panels' placement as
        // loaded.
        this.dragEquipSrcPos = this.dragEquipPanel.transform.localPosition;
        this.dragHeroSrcPos = dragHeroPanel.transform.localPosition;
        this.dragTreasureSrcPos = dragTreasurePanel.transform.localPosition;


        // These start as empty lists; each Init method replaces the matching one with a copy of
        // the module's list, and ButtonOnClick_Back hands it back to the module.
        meltEquipList = new List<long>();
        meltHeroList = new List<long>();
        addTreasureMeltList = new List<long>();

        UIManager.SetButtonEventHandler(button_Confire.gameObject,
            EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
        UIManager.SetButtonEventHandler(button_Back.gameObject,
            EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);

        UIManager.SetButtonEventHandler(checkbox_addHeroList.gameObject,
            EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumMeltChoseType.addHeroList, null);
        UIManager.SetButtonEventHandler(checkbox_addEquipList.gameObject,
            EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumMeltChoseType.addEquipList, null);
        UIManager.SetButtonEventHandler(checkbox_addTreasureList.gameObject,
            EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumMeltChoseType.addTreasureList, null);

        base.OnLoad();
    }

    #region 列表逻辑
    /// <summary>
    /// 初始化装备列表
    /// </summary>
    private void InitEquipList()
    {
        // The copy is replaced on every opening of this tab, so it always matches the module's ids.
        meltEquipList = new List<long>(equipsModule.meltEquipList);

        // The list fetched for the current meltType replaces the old one before ReloadData, so the
        // row count and the cells come from the same list.
        this.equipMeltList = equipsModule.GetEquipMeltList(meltType);

        equiptableView.ReloadData();

    }

    /// <summary>
    /// 初始化武将列表
    /// </summary>
    private void InitHeroList()
    {

        // The copy is taken before the hero list is reloaded; later changes to
        // heroModule.meltHeroList do not reach it, so Back can restore this state.
        meltHeroList = new List<long>(heroModule.meltHeroList);

        this.heroMeltList = heroModule.GetHeroMeltList(meltType);

        herotableView.ReloadData();

    }

    private void InitTreasureList()
    {
        //记录一份

        addTreasureMeltList = new List<long>(bagModule.addTreasureMeltList);

        // Same order as the other Init methods: snapshot first, then fetch for meltType, then
        // reload.
        this.treasureMeltList = bagModule.GetTreasureMeltList(meltType);
        treasuretableView.ReloadData();
    }

    private IListItem GetEquipCellItem(TableView tableView, int index)
    {
        // A reusable cell is taken from the table view when it has one; otherwise a new cell is
        // made from equipItemTemplate.
        ListItemBase item = tableView.DequeueReusableItem() as ListItemBase;
        if (item == null)
        {
            item = equiptableView.CreateNewItem(equipItemTemplate) as ListItemBase;
        }

        EquipSellUICell equipSell = item.GetComponent<EquipSellUICell>();
        switch (this.meltType)
        {
            case EnumMeltType.meltList:
                // An index at or past equipMeltList.Count leaves the cell's data unchanged, and
                // the cell is still returned.
                if (index < equipMeltList.Count)
                {
                    equipSell.SetEquipSellUICellType(equipMeltList[index], EnumEquipSellUICellType.equipMelt);
                }

                break;
            case EnumMeltType.rebirthList:
                if (index < equipMeltList.Count)
                {
                    equipSell.SetEquipSellUICellType(equipMeltList[index], EnumEquipSellUICellType.equipRebirt);
                }
                break;
        }


        return item;
    }

    private IListItem GetHeroCellItem(TableView tableView, int index)
    {
        ListItemBase item = tableView.DequeueReusableItem() as ListItemBase;
        if (item == null)
        {
            item = herotableView.CreateNewItem(heroItemTemplate) as ListItemBase;
        }

        HeroSellUICell heroSell = item.GetComponent<HeroSellUICell>();
        switch (this.meltType)
        {
            case EnumMeltType.meltList:
                // heroMeltList is indexed directly here, so the index must stay below the count
                // returned by HeroMeltNumOfRows.
                heroSell.SetHeroSellUICellType(heroMeltList[index], EnumHeroSellUICellType.heroMelt);
                break;
            case EnumMeltType.rebirthList:
                heroSell.SetHeroSellUICellType(heroMeltList[index], EnumHeroSellUICellType.heroRebirth);
                break;
        }

        return item;
    }

    private IListItem GetTreasureCellItem(TableView tableView, int index)
    {
        ListItemBase item = tableView.DequeueReusableItem() as ListItemBase;
        if (item == null)
        {
            item = treasuretableView.CreateNewItem(treasureItemTemplate) as ListItemBase;
        }

        BagTreasureSellCellUI treasureSell = item.GetComponent<BagTreasureSellCellUI>();
        switch (this.meltType)
        {
            case EnumMeltType.meltList:
                // Treasure cells take the sell mode first and the data second; index must stay
                // below treasureMeltList.Count.
                treasureSell.SetTreasureSellData(TreasureSellEnum.TreasureSell_Melt, this.treasureMeltList[index]);
                break;
            case EnumMeltType.rebirthList:
                treasureSell.SetTreasureSellData(TreasureSellEnum.TreasureSell_Rebirt, this.treasureMeltList[index]);
                break;
        }


        return item;
    }

    private int EquipMeltNumOfRows(TableView tablew)
    {
        // Returns 0 while the list is null, which is the case before InitEquipList has run.
        return this.equipMeltList == null ? 0 : equipMeltList.Count;
    }

    private int HeroMeltNumOfRows(TableView tablew)
    {
        return this.heroMeltList == null ? 0 : heroMeltList.Count;
    }

    private int TreasureMeltNumOfRows(TableView tablew)
    {
        return this.treasureMeltList == null ? 0 : treasureMeltList.Count;
    }



    #endregion

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null)
        {
            return;
        }

        if (uiParams.Length == 0)
        {
            return;
        }

        // Both arguments must be boxed ints or int-based enums, otherwise the cast or the index
        // throws; null or empty arrays keep the previous mode and tab.
        meltType = (EnumMeltType)(int)uiParams[0];
        currChoseUIType = (EnumMeltChoseType)(int)uiParams[1];

        base.SetUI(uiParams);
    }


    protected override void OnLoadData()
    {
        SetCheckOnTabState(currChoseUIType);

        // The counter reads the module's live selection list, not the local snapshot.
        switch (currChoseUIType)
        {
            case EnumMeltChoseType.addEquipList:
                SetSelectNum(equipsModule.meltEquipList.Count, 5);
                break;
            case EnumMeltChoseType.addHeroList:
                SetSelectNum(heroModule.meltHeroList.Count, 5);
                break;
            case EnumMeltChoseType.addTreasureList:
                SetSelectNum(bagModule.addTreasureMeltList.Count, 5);
                break;
        }

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    public void SetSelectNum(int num, int allNum)
    {
        label_Num.text = string.Empty + num;
        label_AllNum.text = string.Empty + allNum;
    }

    // 切换页签
    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        // Clicking the open tab again returns early, so its snapshot is not taken again.
        if (currChoseUIType == (EnumMeltChoseType)param1)
        {
            return;
        }

        SetCheckOnTabState((EnumMeltChoseType)param1);

        switch (currChoseUIType)
        {
            case EnumMeltChoseType.addEquipList:
                SetSelectNum(equipsModule.meltEquipList.Count, 5);
                break;
            case EnumMeltChoseType.addHeroList:
                SetSelectNum(heroModule.meltHeroList.Count, 5);
                break;
            case EnumMeltChoseType.addTreasureList:
                SetSelectNum(bagModule.addTreasureMeltList.Count, 5);
                break;
        }
    }

    // 设置当前页签
    private void SetCheckOnTabState(EnumMeltChoseType param)
    {
        // No cells are destroyed here; each tab's table view keeps its cells and is reloaded by
        // the Init method called below.
        currChoseUIType = param;



        checkbox_addHeroList.isChecked = false;
        checkbox_addEquipList.isChecked = false;
        checkbox_addTreasureList.isChecked = false;

        switch (param)
        {
            case EnumMeltChoseType.addHeroList:
                checkbox_addHeroList.isChecked = true;
                panel_HeroList.gameObject.SetActive(true);
                panel_EquipList.gameObject.SetActive(false);
                panel_TreasureList.gameObject.SetActive(false);

                lable_Check.text = string.Empty + LanguageManager.Instance.GetText(1000724);
                // The scroll position is reset to the one recorded in OnLoad before the list
                // reloads.
                this.dragHeroPanel.SetDragPanelPos(this.dragHeroSrcPos);

                this.InitHeroList();

                break;
            case EnumMeltChoseType.addEquipList:
                checkbox_addEquipList.isChecked = true;
                panel_EquipList.gameObject.SetActive(true);
                panel_HeroList.gameObject.SetActive(false);
                panel_TreasureList.gameObject.SetActive(false);

                this.dragEquipPanel.SetDragPanelPos(this.dragEquipSrcPos);

                lable_Check.text = string.Empty + LanguageManager.Instance.GetText(1000723);

                this.InitEquipList();


                break;
            case EnumMeltChoseType.addTreasureList:
                checkbox_addTreasureList.isChecked = true;
                panel_TreasureList.gameObject.SetActive(true);
                panel_EquipList.gameObject.SetActive(false);
                panel_HeroList.gameObject.SetActive(false);

                this.dragTreasurePanel.SetDragPanelPos(this.dragTreasureSrcPos);
                lable_Check.text = string.Empty + LanguageManager.Instance.GetText(1000725);

                this.InitTreasureList();


                break;
        }

    }

    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        SetMeltChoseUIOK();
    }

    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // Only the current tab's snapshot is written back. The module's list reference is replaced
        // by the snapshot, so changes made to the module's list since the tab opened are dropped,
        // and the other tabs' lists are left as they are.
        switch (currChoseUIType)
        {
            case EnumMeltChoseType.addEquipList:
                equipsModule.meltEquipList = meltEquipList;
                break;
            case EnumMeltChoseType.addHeroList:
                heroModule.meltHeroList = meltHeroList;
                break;
            case EnumMeltChoseType.addTreasureList:
                bagModule.addTreasureMeltList = addTreasureMeltList;
                break;
        }

        SetMeltChoseUIOK();
    }

    private void SetMeltChoseUIOK()
    {
        // Returns to the melt UI and then sends the mode and tab in the notification, on both the
        // confirm path and the back path.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theMeltUI, false);

        Notification notification = new Notification("MeltChoseUI_OK", this, null);
        notification["meltType"] = meltType;
        notification["currChoseUIType"] = currChoseUIType;
        notification.Send(false);
    }
}
