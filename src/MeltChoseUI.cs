/*
 * Builds a picker for choosing heroes, equipment or treasures to melt or rebirth, with one tab per
 * kind and one tab shown at a time. OnLoad fetches the three modules, loads the cell prefabs and
 * registers the handlers. SetUI records the melt mode and starting tab, and OnLoadData opens that
 * tab through SetCheckOnTabState. Opening a tab clears the cells, sets the checkboxes and panels,
 * and calls that tab's Refresh method, which builds the first four cells at once and hands the
 * rest to a coroutine that adds one every 0.1 seconds. Both buttons return to the melt UI and send
 * a notification naming the mode and tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MeltChoseUI : BaseUI
{
    /// <summary>
    /// Module references filled in OnLoad; each one supplies one tab's entries and the list of ids
    /// already selected for it.
    /// </summary>
    private HeroModule heroModule;
    private EquipsModule equipsModule;
    private BagModule bagModule;

    public UIPanel panel_HeroList;
    public UIPanel panel_EquipList;
    public UIPanel panel_TreasureList;

    /// <summary>
    /// Cell prefabs loaded once in OnLoad and cloned under the matching panel for every row.
    /// </summary>
    private GameObject objHeroCell;
    private GameObject objEquipCell;
    private GameObject objTreasureCell;

    public UIButton button_Confire;
    public UIButton button_Back;

    public UICheckbox checkbox_addHeroList;
    public UICheckbox checkbox_addEquipList;
    public UICheckbox checkbox_addTreasureList;

    public UILabel label_Num;
    public UILabel label_AllNum;
    public UILabel lable_Check;

    /// <summary>
    /// Melt or rebirth mode and the active tab; these defaults hold until SetUI overwrites them,
    /// and SetCheckOnTabState updates the tab on every switch.
    /// </summary>
    EnumMeltType meltType = EnumMeltType.meltList;
    EnumMeltChoseType currChoseUIType = EnumMeltChoseType.addHeroList;
    /// <summary>
    /// Handle of each list's running cell-adding coroutine, kept so the next refresh of the same
    /// list can stop it before starting another.
    /// </summary>
    private Coroutine heroListCoroutine;
    private Coroutine equipListCoroutine;
    private Coroutine treasureListCoroutine;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theMeltChoseUI;
    }

    protected override void OnLoad()
    {
        // Module lookups and prefab loads come before any handler is registered, since every
        // handler and refresh reads these fields.
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();

        objHeroCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheWuJiangSellUICell") as GameObject;
        objEquipCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheEquipSellUICell") as GameObject;
        objTreasureCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBaoWuSellUICell") as GameObject;

        UIManager.SetButtonEventHandler(button_Confire.gameObject,
            EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
        UIManager.SetButtonEventHandler(button_Back.gameObject,
            EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);

        // Each tab checkbox registers the same handler and passes its own tab as param1, which
        // CheckOnFrameCheckbox compares against currChoseUIType.
        UIManager.SetButtonEventHandler(checkbox_addHeroList.gameObject,
            EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumMeltChoseType.addHeroList, null);
        UIManager.SetButtonEventHandler(checkbox_addEquipList.gameObject,
            EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumMeltChoseType.addEquipList, null);
        UIManager.SetButtonEventHandler(checkbox_addTreasureList.gameObject,
            EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumMeltChoseType.addTreasureList, null);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // A null or empty argument array returns without touching meltType or currChoseUIType and
        // without calling base.SetUI, so the values from the previous opening stay in place.
        if (uiParams == null)
        {
            return;
        }

        if (uiParams.Length == 0)
        {
            return;
        }

        // Both arguments must be present and be boxed ints or boxed enums with an int underlying
        // type; a one-element array throws IndexOutOfRangeException and any other boxed type
        // throws InvalidCastException.
        meltType = (EnumMeltType)(int)uiParams[0];
        currChoseUIType = (EnumMeltChoseType)(int)uiParams[1];

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // Opening the tab also builds its list; the counter below then shows how many ids the
        // tab's module already has selected, against a fixed total of 5.
        SetCheckOnTabState(currChoseUIType);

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
        // Concatenating with string.Empty turns the ints into their decimal text, so 3 and 5
        // display as "3" and "5".
        label_Num.text = string.Empty + num;
        label_AllNum.text = string.Empty + allNum;
    }

    // 切换页签
    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        // Clicking the tab that is already open returns early, so its list is not torn down and
        // rebuilt.
        if(currChoseUIType == (EnumMeltChoseType)param1)
        {
            return;
        }

        SetCheckOnTabState((EnumMeltChoseType)param1);

        // currChoseUIType now holds the new tab because SetCheckOnTabState assigned it, so the
        // counter follows the tab just opened.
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
        currChoseUIType = param;

        // GetComponentsInChildren without includeInactive skips cells under an inactive panel, so
        // these calls only remove cells from panels that are still active at this point; each
        // Refresh method clears its own panel again after that panel is switched on.
        ClearHeroListItem();
        ClearEquipListItem();
        ClearTreasureListItem();

        // All three checkboxes are cleared first so that only the one set in the switch below is
        // left checked.
        checkbox_addHeroList.isChecked = false;
        checkbox_addEquipList.isChecked = false;
        checkbox_addTreasureList.isChecked = false;

        switch (param)
        {
            case EnumMeltChoseType.addHeroList:
                checkbox_addHeroList.isChecked = true;
                // The panel is activated before its Refresh call, so the clear inside Refresh can
                // find the old cells and the new cells are created under an active parent.
                panel_HeroList.gameObject.SetActive(true);
                panel_EquipList.gameObject.SetActive(false);
                panel_TreasureList.gameObject.SetActive(false);

                lable_Check.text = string.Empty + LanguageManager.Instance.GetText(1000724);

                RefreshAddHeroList(null);
                break;
            case EnumMeltChoseType.addEquipList:
                checkbox_addEquipList.isChecked = true;
                panel_EquipList.gameObject.SetActive(true);
                panel_HeroList.gameObject.SetActive(false);
                panel_TreasureList.gameObject.SetActive(false);

                lable_Check.text = string.Empty + LanguageManager.Instance.GetText(1000723);

                RefreshAddEquipList(null);
                break;
            case EnumMeltChoseType.addTreasureList:
                checkbox_addTreasureList.isChecked = true;
                panel_TreasureList.gameObject.SetActive(true);
                panel_EquipList.gameObject.SetActive(false);
                panel_HeroList.gameObject.SetActive(false);

                lable_Check.text = string.Empty + LanguageManager.Instance.GetText(1000725);

                RefreshAddTreasureList(null);
                break;
        }

    }

    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        SetMeltChoseUIOK();
    }

    /// <summary>
    /// Back behaves the same as confirm: it returns to the melt UI without changing any module's
    /// selection list.
    /// </summary>
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        SetMeltChoseUIOK();
    }

    private void SetMeltChoseUIOK()
    {
        // The melt UI is opened before the notification goes out, and the notification carries
        // meltType and currChoseUIType so a receiver can tell which mode and which list the choice
        // was made for.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theMeltUI, false);

        Notification notification = new Notification("MeltChoseUI_OK", this, null);
        notification["meltType"] = meltType;
        notification["currChoseUIType"] = currChoseUIType;
        notification.Send(false);
    }

    #region 在内存中操作添加侠客到熔炉列表
    private void RefreshAddHeroList(Notification notify)
    {
        ClearHeroListItem();

        // The drag amount is reset to 0,0 so the scroll view starts at its origin for the rebuilt
        // list.
        UIDraggablePanel SC = panel_HeroList.GetComponent<UIDraggablePanel>();
        SC.SetDragAmount(0, 0, false);

        // Y is the local height of the next cell: it starts at 150 and drops 100 per cell, so the
        // first four cells sit at 150, 50, -50 and -150.
        float Y = 150;
        int index = 0;
        List<HeroItemData> dicData = heroModule.GetHeroMeltList(meltType);
        for (int i = 0; i < dicData.Count; i++)
        {
            // Only the first four entries are built in this call; index rises in step with i, so
            // the loop stops at i == 4.
            if (index >= 4)
            {
                break;
            }

            GameObject item = NGUITools.AddChild(panel_HeroList.gameObject, objHeroCell);
            HeroSellUICell heroSellUICell = item.GetComponent<HeroSellUICell>();
            switch (meltType)
            {
                case EnumMeltType.meltList:
                    heroSellUICell.SetHeroSellUICellType(dicData[i], EnumHeroSellUICellType.heroMelt);
                    break;
                case EnumMeltType.rebirthList:
                    heroSellUICell.SetHeroSellUICellType(dicData[i], EnumHeroSellUICellType.heroRebirth);
                    break;
            }
            item.transform.localPosition = new Vector3(0f, Y, 0f);
            Y += -100f;
            index++;

            // A cell is shown checked when its hero id is already in the module's melt list, so
            // earlier choices are still marked after a rebuild.
            if (heroModule.meltHeroList.Contains(dicData[i].HeroId))
            {
                heroSellUICell.SetShowCheck();
            }
        }

        // Stopping the previous coroutine keeps an unfinished earlier fill from appending cells to
        // the list that is being rebuilt.
        if (heroListCoroutine != null)
        {
            StopCoroutine(heroListCoroutine);
        }
        // After four cells Y is -250, so the coroutine continues the column directly below them;
        // with four or fewer entries the coroutine adds nothing.
        heroListCoroutine = StartCoroutine(AddHeroList(Y, dicData));
    }

    /// <summary>
    /// Adds the entries from index 4 on, one every 0.1 seconds after a first 0.1 second wait. With
    /// six heroes, the fifth cell appears at Y -250 after 0.1 s and the sixth at -350 after another
    /// 0.1 s. It skips entries 0 to 3 by position, so it must receive the same list that the first
    /// loop used.
    /// </summary>
    private IEnumerator AddHeroList(float Y, List<HeroItemData> dicData)
    {
        yield return new WaitForSeconds(0.1f);

        int index = 0;
        for (int i = 0; i < dicData.Count; i++)
        {
            if (index >= 4)
            {
                GameObject item = NGUITools.AddChild(panel_HeroList.gameObject, objHeroCell);
                HeroSellUICell heroSellUICell = item.GetComponent<HeroSellUICell>();
                switch (meltType)
                {
                    case EnumMeltType.meltList:
                        heroSellUICell.SetHeroSellUICellType(dicData[i], EnumHeroSellUICellType.heroMelt);
                        break;
                    case EnumMeltType.rebirthList:
                        heroSellUICell.SetHeroSellUICellType(dicData[i], EnumHeroSellUICellType.heroRebirth);
                        break;
                }
                item.transform.localPosition = new Vector3(0f, Y, 0f);
                Y += -100f;

                if (heroModule.meltHeroList.Contains(dicData[i].HeroId))
                {
                    heroSellUICell.SetShowCheck();
                }

                yield return new WaitForSeconds(0.1f);
            }

            index++;
        }
    }

    private void ClearHeroListItem()
    {
        HeroSellUICell[] listItem = panel_HeroList.GetComponentsInChildren<HeroSellUICell>();
        for (int i = 0; i < listItem.Length; i++)
        {
            // DestroyImmediate removes the cells at once, so cells added right after this call are
            // not mixed with cells still waiting for end-of-frame destruction.
            DestroyImmediate(listItem[i].gameObject);
        }
    }
    #endregion

    #region 在内存中操作添加装备到熔炉列表
    /// <summary>
    /// Uses the same scheme as the hero refresh for equipment: four cells now and the rest through
    /// AddEquipList, each cell checked if its EquipId is in the module's meltEquipList.
    /// </summary>
    private void RefreshAddEquipList(Notification notify)
    {
        ClearEquipListItem();

        UIDraggablePanel SC = panel_EquipList.GetComponent<UIDraggablePanel>();
        SC.SetDragAmount(0, 0, false);

        float Y = 150;
        int index = 0;
        List<EquipItemData> dicData = equipsModule.GetEquipMeltList(meltType);
        for (int i = 0; i < dicData.Count; i++)
        {
            if (index >= 4)
            {
                break;
            }

            GameObject item = NGUITools.AddChild(panel_EquipList.gameObject, objEquipCell);
            EquipSellUICell equipSellUICell = item.GetComponent<EquipSellUICell>();
            switch (meltType)
            {
                case EnumMeltType.meltList:
                    equipSellUICell.SetEquipSellUICellType(dicData[i], EnumEquipSellUICellType.equipMelt);
                    break;
                case EnumMeltType.rebirthList:
                    equipSellUICell.SetEquipSellUICellType(dicData[i], EnumEquipSellUICellType.equipRebirt);
                    break;
            }
            item.transform.localPosition = new Vector3(0f, Y, 0f);
            Y += -100f;
            index++;

            if (equipsModule.meltEquipList.Contains(dicData[i].EquipId))
            {
                equipSellUICell.SetShowCheck();
            }
        }

        if (equipListCoroutine != null)
        {
            StopCoroutine(equipListCoroutine);
        }
        equipListCoroutine = StartCoroutine(AddEquipList(Y, dicData));
    }

    /// <summary>
    /// Equipment counterpart of AddHeroList; meltList must be the list that RefreshAddEquipList
    /// built its first four cells from, since entries before index 4 are skipped by position.
    /// </summary>
    private IEnumerator AddEquipList(float Y, List<EquipItemData> meltList)
    {
        yield return new WaitForSeconds(0.1f);

        int index = 0;
        for (int i = 0; i < meltList.Count; i++)
        {
            if (index >= 4)
            {
                GameObject item = NGUITools.AddChild(panel_EquipList.gameObject, objEquipCell);
                EquipSellUICell equipSellUICell = item.GetComponent<EquipSellUICell>();
                switch (meltType)
                {
                    case EnumMeltType.meltList:
                        equipSellUICell.SetEquipSellUICellType(meltList[i], EnumEquipSellUICellType.equipMelt);
                        break;
                    case EnumMeltType.rebirthList:
                        equipSellUICell.SetEquipSellUICellType(meltList[i], EnumEquipSellUICellType.equipRebirt);
                        break;
                }
                item.transform.localPosition = new Vector3(0f, Y, 0f);
                Y += -100f;

                if (equipsModule.meltEquipList.Contains(meltList[i].EquipId))
                {
                    equipSellUICell.SetShowCheck();
                }

                yield return new WaitForSeconds(0.1f);
            }

            index++;
        }
    }

    private void ClearEquipListItem()
    {
        EquipSellUICell[] listItem = panel_EquipList.GetComponentsInChildren<EquipSellUICell>();
        for (int i = 0; i < listItem.Length; i++)
        {
            DestroyImmediate(listItem[i].gameObject);
        }
    }
    #endregion

    #region 在内存中操作添加宝物到熔炉列表
    /// <summary>
    /// Treasure counterpart of the hero refresh; the selection check compares ItemId against
    /// bagModule.addTreasureMeltList.
    /// </summary>
    private void RefreshAddTreasureList(Notification notify)
    {
        ClearTreasureListItem();

        UIDraggablePanel SC = panel_TreasureList.GetComponent<UIDraggablePanel>();
        SC.SetDragAmount(0, 0, false);

        float Y = 150;
        int index = 0;
        List<TreasureItemData> dicData = bagModule.GetTreasureMeltList(meltType);
        for (int i = 0; i < dicData.Count; i++)
        {
            if (index >= 4)
            {
                break;
            }

            GameObject item = NGUITools.AddChild(panel_TreasureList.gameObject, objTreasureCell);
            BagTreasureSellCellUI bagTreasureSellCellUI = item.GetComponent<BagTreasureSellCellUI>();
            switch (meltType)
            {
                case EnumMeltType.meltList:
                    bagTreasureSellCellUI.SetTreasureSellData(TreasureSellEnum.TreasureSell_Melt, dicData[i]);
                    break;
                case EnumMeltType.rebirthList:
                    bagTreasureSellCellUI.SetTreasureSellData(TreasureSellEnum.TreasureSell_Rebirt, dicData[i]);
                    break;
            }
            item.transform.localPosition = new Vector3(0f, Y, 0f);
            Y += -100f;
            index++;

            if (bagModule.addTreasureMeltList.Contains(dicData[i].ItemId))
            {
                bagTreasureSellCellUI.SetShowCheck();
            }
        }

        if (treasureListCoroutine != null)
        {
            StopCoroutine(treasureListCoroutine);
        }
        treasureListCoroutine = StartCoroutine(AddTreasureList(Y, dicData));
    }

    /// <summary>
    /// Adds treasure cells from index 4 on at 0.1 second intervals, continuing Y from where
    /// RefreshAddTreasureList left it.
    /// </summary>
    private IEnumerator AddTreasureList(float Y, List<TreasureItemData> dicData)
    {
        yield return new WaitForSeconds(0.1f);

        int index = 0;
        for (int i = 0; i < dicData.Count; i++)
        {
            if (index >= 4)
            {
                GameObject item = NGUITools.AddChild(panel_TreasureList.gameObject, objTreasureCell);
                BagTreasureSellCellUI bagTreasureSellCellUI = item.GetComponent<BagTreasureSellCellUI>();
                switch (meltType)
                {
                    case EnumMeltType.meltList:
                        bagTreasureSellCellUI.SetTreasureSellData(TreasureSellEnum.TreasureSell_Melt, dicData[i]);
                        break;
                    case EnumMeltType.rebirthList:
                        bagTreasureSellCellUI.SetTreasureSellData(TreasureSellEnum.TreasureSell_Rebirt, dicData[i]);
                        break;
                }
                item.transform.localPosition = new Vector3(0f, Y, 0f);
                Y += -100f;

                if (bagModule.addTreasureMeltList.Contains(dicData[i].ItemId))
                {
                    bagTreasureSellCellUI.SetShowCheck();
                }

                yield return new WaitForSeconds(0.1f);
            }

            index++;
        }
    }

    private void ClearTreasureListItem()
    {
        // Looks up cells by BagTreasureSellCellUI, so only children that carry that component are
        // removed; as with the other clear methods, an inactive panel yields nothing.
        BagTreasureSellCellUI[] listItem = panel_TreasureList.GetComponentsInChildren<BagTreasureSellCellUI>();
        for (int i = 0; i < listItem.Length; i++)
        {
            DestroyImmediate(listItem[i].gameObject);
        }
    }
    #endregion
}
