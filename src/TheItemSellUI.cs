/*
 * Lets the player pick items of one kind (equipment, equipment shards, heroes, props or treasures)
 * to sell for silver, and shows a running count and silver total. SetUI reads the kind from the
 * first UI parameter, and OnLoadData then runs the matching Refresh method. Each Refresh clears
 * the module's selection list, rebuilds the cells in panel_SellList and recomputes the totals with
 * CalcSellList. Only the first four cells are created at once, with an iTween slide-in; a
 * coroutine adds the rest one per wait. The notifications registered in OnLoad call the same
 * Refresh methods with a payload, which also shows a silver tip, and a star-select notification
 * re-marks the cells and the selection lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TheItemSellUI : BaseUI
{
    /// <summary>
    /// Local Y of the first row. Each further row sits 98 units lower, so rows run 100, 2, -96,
    /// -194 and so on.
    /// </summary>
    private const float CellInitPosY = 100f;
    private EquipsModule equipsModule;
    private HeroModule heroModule;
    private BagModule bagModule;
    #region public component
    public UIButton button_Back;
    public UIButton button_Sell;
    public UIButton button_Select;
    public UILabel label_Num;
    public UILabel label_Silver;
    public UIPanel panel_SellList;

    /// <summary>
    /// Prefab templates loaded once in OnLoad and cloned with NGUITools.AddChild for every cell.
    /// </summary>
    GameObject objEquipSellCell;
    GameObject objEquipShardSellCell;
    GameObject objHeroSellCell;
    GameObject objPropsSellCell;
    GameObject objTreasureCell;
    #endregion
    /// <summary>
    /// Set by SetUI. It picks which list, module, prefab, back target and sell message the screen
    /// uses.
    /// </summary>
    EnumItemSellType itemSellType;
    /// <summary>
    /// Bumped on every equipment refresh. AddSellEquipList compares it with the value it captured
    /// and stops adding cells that belong to an older refresh.
    /// </summary>
    int equipListVersion;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theItemSellUI;
    }

    protected override void OnLoad()
    {
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();

        // The "as GameObject" cast gives null if the loaded asset is not a GameObject.
        objEquipSellCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheEquipSellUICell") as GameObject;
        objEquipShardSellCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheEquipShardSellUICell") as GameObject;
        objHeroSellCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheWuJiangSellUICell") as GameObject;
        objPropsSellCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBagSellCell") as GameObject;
        objTreasureCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBaoWuSellUICell") as GameObject;

        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back);
        UIManager.SetButtonEventHandler(button_Sell.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Sell);
        UIManager.SetButtonEventHandler(button_Select.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Select);

        // Every handler added here is removed with the same name and delegate in OnRelease, so the
        // two lists must be kept in step.
        MessageController.Instance.AddNotification("SellEquipment", RefreshSellEquipList);
        MessageController.Instance.AddNotification("SellEquipmentShard", RefreshSellEquipShardList);
        MessageController.Instance.AddNotification("SellHero", RefreshSellHeroList);
        MessageController.Instance.AddNotification("ItemSell", RefreshSellPropsList);
        MessageController.Instance.AddNotification("SellTalisman", RefreshSellTreasureList);

        MessageController.Instance.AddNotification("SelectStarComplete", ResponseSellByStarComplete);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // With no parameters, itemSellType keeps its previous or default value and base.SetUI is
        // skipped as well.
        if (null == uiParams || uiParams.Length == 0)
        {
            return;
        }

        // The first parameter must unbox to EnumItemSellType; the whole array still goes on to the
        // base.
        itemSellType = (EnumItemSellType)uiParams[0];
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        SetTheItemSellUIData();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("SellEquipment", RefreshSellEquipList);
        MessageController.Instance.RemoveNotification("SellEquipmentShard", RefreshSellEquipShardList);
        MessageController.Instance.RemoveNotification("SellHero", RefreshSellHeroList);
        MessageController.Instance.RemoveNotification("ItemSell", RefreshSellPropsList);
        MessageController.Instance.RemoveNotification("SellTalisman", RefreshSellTreasureList);

        MessageController.Instance.RemoveNotification("SelectStarComplete", ResponseSellByStarComplete);
        base.OnRelease();
    }

    #region 设置物品出售数据
    /// <summary>
    /// 设置物品出售界面的数据
    /// </summary>
    void SetTheItemSellUIData()
    {
        // Star selection is offered only for equipment and heroes, which matches the two cases
        // ButtonOnClick_Select handles. The other kinds hide the button below.
        button_Select.gameObject.SetActive(true);
        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                RefreshSellEquipList(null);
                break;
            case EnumItemSellType.equipShard:
                button_Select.gameObject.SetActive(false);
                RefreshSellEquipShardList(null);
                break;
            case EnumItemSellType.hero:
                RefreshSellHeroList(null);
                break;
            case EnumItemSellType.prop:
                button_Select.gameObject.SetActive(false);
                RefreshSellPropsList(null);
                break;
            case EnumItemSellType.Treasure:
                button_Select.gameObject.SetActive(false);
                RefreshSellTreasureList(null);
                break;
        }
        // This overwrites what CalcSellList just wrote. Since every refresh clears its selection
        // list first, both give 0.
        label_Num.text = "0";
        label_Silver.text = "0";
    }
    #region 刷新装备出售列表
    /// <summary>
    /// 刷新玩家装备出售列表
    /// </summary>
    void RefreshSellEquipList(Notification notify)
    {
        // With a null notification (the first load) no tip is shown. After a sell reply, the
        // silver tip is shown before the list is rebuilt.
        ResponseSellShowMap(notify);
        // The selection is emptied because the rebuilt cells start unchecked, and the version bump
        // cancels any cell-adding coroutine still running.
        equipsModule.sellEquipList.Clear();
        equipListVersion++;
        ClearSellEquipListItem();

        var draggablePanel = panel_SellList.GetComponent<UIDraggablePanel>();
        // Scrolls the list back to the top before the rows are laid out again from CellInitPosY.
        draggablePanel.SetDragAmount(0, 0, false);
        float y = CellInitPosY;
        int index = 0;

        List<EquipItemData> equipList = equipsModule.GetEquipSellList();
        for (int i = 0; i < equipList.Count; i++)
        {
            // Only four cells are built here. Each slides from x=300 to x=0 over 0.5 s, with
            // delays of 0.1, 0.2, 0.3 and 0.4 s; AddSellEquipList adds the rest.
            if (index >= 4)
            {
                break;
            }
            GameObject item = NGUITools.AddChild(panel_SellList.gameObject, objEquipSellCell);
            EquipSellUICell equipUICell = item.GetComponent<EquipSellUICell>();
            equipUICell.SetEquipSellUICellType(equipList[i], EnumEquipSellUICellType.equipSell);
            item.transform.localPosition = new Vector3(300f, y, 0f);
            iTween.MoveTo(item.gameObject, iTween.Hash("position", new Vector3(0f, item.transform.localPosition.y, 0f), "islocal", true, "delay", 0.1f + index * 0.1f, "time", 0.5f));
            // After four rows y is 100 - 4*98 = -292, which the coroutine uses for the fifth row.
            y -= 98f;
            index++;
        }
        // The coroutine runs later, so CalcSellList works only on the selection list, not on the
        // cells.
        StartCoroutine(AddSellEquipList(y, equipList));
        CalcSellList();
    }

    IEnumerator AddSellEquipList(float Y, List<EquipItemData> equipList)
    {
        // The version is captured before the wait. A refresh during the wait, or between cells,
        // changes equipListVersion and ends this run, and that refresh's clear destroys the cells
        // this run had already added.
        int version = equipListVersion;
        yield return new WaitForSeconds(0.1f);
        int index = 0;
        for (int i = 0; i < equipList.Count; i++)
        {
            // The first four indices are skipped because they were built above. Later cells go
            // straight to x=0 with no animation, one every 0.1 s; with six items, cells 4 and 5
            // land at -292 and -390.
            if (index >= 4)
            {
                if (version != equipListVersion)
                {
                    yield break;
                }
                GameObject item = NGUITools.AddChild(panel_SellList.gameObject, objEquipSellCell);
                EquipSellUICell equipUICell = item.GetComponent<EquipSellUICell>();
                equipUICell.SetEquipSellUICellType(equipList[i], EnumEquipSellUICellType.equipSell);
                item.transform.localPosition = new Vector3(0, Y, 0);
                Y -= 98f;
                yield return new WaitForSeconds(0.1f);
            }
            index++;
        }
    }

    void ClearSellEquipListItem()
    {
        EquipSellUICell[] UIItems = panel_SellList.GetComponentsInChildren<EquipSellUICell>();
        for (int i = 0; i < UIItems.Length; i++)
        {
            // DestroyImmediate removes the cells at once rather than at the end of the frame, so
            // later GetComponentsInChildren lookups find only the new cells.
            DestroyImmediate(UIItems[i].gameObject);
        }
    }
    #endregion

    #region 刷新装备进阶石出售列表
    /// <summary>
    /// 刷新玩家装备进阶材料出售列表
    /// </summary>
    void RefreshSellEquipShardList(Notification notify)
    {
        ResponseSellShowMap(notify);
        // The wait overlay opened here is closed at the end of AddSellEquipShardList, once every
        // remaining cell has been added.
        UIManager.Instance.OpenInterfaceWaitUI();
        equipsModule.sellEquipShardList.Clear();
        ClearSellEquipShardListItem();

        var draggablePanel = panel_SellList.GetComponent<UIDraggablePanel>();
        draggablePanel.SetDragAmount(0, 0, false);
        float y = CellInitPosY;
        int index = 0;

        List<EquipShardItemData> dicList = equipsModule.GetEquipShardSellList();
        for (int i = 0; i < dicList.Count; i++)
        {
            if (index >= 4)
            {
                break;
            }
            GameObject item = NGUITools.AddChild(panel_SellList.gameObject, objEquipShardSellCell);
            EquipShardSellUICell equipShardSellUICell = item.GetComponent<EquipShardSellUICell>();
            equipShardSellUICell.Source = dicList[i];
            item.transform.localPosition = new Vector3(300f, y, 0f);
            iTween.MoveTo(item.gameObject, iTween.Hash("position", new Vector3(0f, item.transform.localPosition.y, 0f), "islocal", true, "delay", 0.1f + index * 0.1f, "time", 0.5f));
            y -= 98f;
            index++;
        }
        CalcSellList();
        // Here the totals are computed before the coroutine starts; neither step depends on the
        // other.
        StartCoroutine(AddSellEquipShardList(y, dicList));
    }

    IEnumerator AddSellEquipShardList(float Y, List<EquipShardItemData> dicList)
    {
        int index = 0;
        for (int i = 0; i < dicList.Count; i++)
        {
            if (index >= 4)
            {
                GameObject item = NGUITools.AddChild(panel_SellList.gameObject, objEquipShardSellCell);
                EquipShardSellUICell equipShardSellUICell = item.GetComponent<EquipShardSellUICell>();
                equipShardSellUICell.Source = dicList[i];
                item.transform.localPosition = new Vector3(0f, Y, 0f);
                Y -= 98f;
                // Yields after each extra cell, so long lists are spread over several frames.
                yield return new WaitForSeconds(0f);
            }
            index++;
        }

        // Reached only when the loop finishes, which closes the overlay opened by
        // RefreshSellEquipShardList.
        UIManager.Instance.CloseInterfaceWaitUI();
    }

    void ClearSellEquipShardListItem()
    {
        EquipShardSellUICell[] UIItems = panel_SellList.GetComponentsInChildren<EquipShardSellUICell>();
        for (int i = 0; i < UIItems.Length; i++)
        {
            DestroyImmediate(UIItems[i].gameObject);
        }
    }
    #endregion

    #region 刷新武将出售列表
    /// <summary>
    /// 刷新选择武将出售列表
    /// </summary>
    void RefreshSellHeroList(Notification notify)
    {
        ResponseSellShowMap(notify);
        UIManager.Instance.OpenInterfaceWaitUI();
        heroModule.sellHeroList.Clear();
        ClearSellHeroListItem();

        var draggablePanel = panel_SellList.GetComponent<UIDraggablePanel>();
        draggablePanel.SetDragAmount(0, 0, false);
        float y = CellInitPosY;
        

        List<HeroItemData> sellHeroList = heroModule.GetHeroSellList();
        for (int i = 0; i < sellHeroList.Count; i++)
        {
            // The hero list uses i directly for both the four-cell cutoff and the animation delay.
            if (i >= 4)
            {
                break;
            }
            GameObject item = NGUITools.AddChild(panel_SellList.gameObject, objHeroSellCell);
            HeroSellUICell heroSellUICell = item.GetComponent<HeroSellUICell>();
            heroSellUICell.SetHeroSellUICellType(sellHeroList[i], EnumHeroSellUICellType.heroSell);
            item.transform.localPosition = new Vector3(300f, y, 0f);
            iTween.MoveTo(item.gameObject, iTween.Hash("position", new Vector3(0f, item.transform.localPosition.y, 0f), "islocal", true, "delay", 0.1f + i * 0.1f, "time", 0.5f));
            y -= 98f;
        }
        StartCoroutine(AddSellHeroList(y, sellHeroList));
        CalcSellList();
    }

    IEnumerator AddSellHeroList(float Y, List<HeroItemData> sellHeroList)
    {
        // Y starts below the fourth row and is lowered only for the cells added here.
        for (int i = 0; i < sellHeroList.Count; i++)
        {
            if (i >= 4)
            {
                GameObject item = NGUITools.AddChild(panel_SellList.gameObject, objHeroSellCell);
                HeroSellUICell heroSellUICell = item.GetComponent<HeroSellUICell>();
                heroSellUICell.SetHeroSellUICellType(sellHeroList[i], EnumHeroSellUICellType.heroSell);
                item.transform.localPosition = new Vector3(0, Y, 0);
                Y -= 98f;
                yield return new WaitForSeconds(0f);
            }
        }

        // Closes the overlay opened by RefreshSellHeroList.
        UIManager.Instance.CloseInterfaceWaitUI();
    }

    void ClearSellHeroListItem()
    {
        HeroSellUICell[] UIItems = panel_SellList.GetComponentsInChildren<HeroSellUICell>();
        for (int i = 0; i < UIItems.Length; i++)
        {
            DestroyImmediate(UIItems[i].gameObject);
        }
    }
    #endregion

    #region 刷新宝物 搬运综合 2014-05-20
    void RefreshSellTreasureList(Notification notify)
    {
        ResponseSellShowMap(notify);
        UIManager.Instance.OpenInterfaceWaitUI();
        bagModule.sellTreasureList.Clear();
        ClearSellTreasureListItem();

        var draggablePanel = panel_SellList.GetComponent<UIDraggablePanel>();
        draggablePanel.SetDragAmount(0, 0, false);
        float y = CellInitPosY;


        List<TreasureItemData> tempTreasureList = bagModule.GetTreasureSellList();
        for (int i = 0; i < tempTreasureList.Count; i++)
        {
            if (i >= 4)
            {
                break;
            }
            GameObject item = NGUITools.AddChild(panel_SellList.gameObject, objTreasureCell);
            BagTreasureSellCellUI equipUICell = item.GetComponent<BagTreasureSellCellUI>();
            equipUICell.SetTreasureSellData(TreasureSellEnum.TreasureSell_Silver, tempTreasureList[i]);
            item.transform.localPosition = new Vector3(300f, y, 0f);
            iTween.MoveTo(item.gameObject, iTween.Hash("position", new Vector3(0f, item.transform.localPosition.y, 0f), "islocal", true, "delay", 0.1f + i * 0.1f, "time", 0.5f));
            y -= 98f;
        }

        // y is reset to 100 because AddSellTreasureList lowers Y for every index, skipped ones
        // included. Index 4 therefore lands at 100 - 4*98 = -292, the same spot as in the
        // equipment layout.
        y = CellInitPosY;
        StartCoroutine(AddSellTreasureList(y, tempTreasureList));
        CalcSellList();
    }

    /// <summary>
    /// Adds treasure cells from index 4 on, one per yield, then closes the wait overlay.
    /// </summary>
    IEnumerator AddSellTreasureList(float Y, List<TreasureItemData> tempTreasureList)
    {
        for (int i = 0; i < tempTreasureList.Count; i++)
        {
            if (i >= 4)
            {
                GameObject item = NGUITools.AddChild(panel_SellList.gameObject, objTreasureCell);
                BagTreasureSellCellUI equipUICell = item.GetComponent<BagTreasureSellCellUI>();
                equipUICell.SetTreasureSellData(TreasureSellEnum.TreasureSell_Silver, tempTreasureList[i]);

                item.transform.localPosition = new Vector3(0, Y, 0);
                yield return new WaitForSeconds(0f);
            }
            // Y is lowered outside the if, so it also steps past the four rows already built
            // above.
            Y -= 98f;
        }

        UIManager.Instance.CloseInterfaceWaitUI();
    }
    void ClearSellTreasureListItem()
    {
        BagTreasureSellCellUI[] UIItems = panel_SellList.GetComponentsInChildren<BagTreasureSellCellUI>();
        for (int i = 0; i < UIItems.Length; i++)
        {
            DestroyImmediate(UIItems[i].gameObject);
        }
    }
    #endregion

    #region 刷新物品出售列表
    /// <summary>
    /// 刷新玩家物品出售列表
    /// </summary>
    void RefreshSellPropsList(Notification notify)
    {
        // Only the props refresh passes the payload to bagModule.ResponsePropsSell before showing
        // the tip. On the first load notify is null and both steps are skipped.
        if (notify != null)
        {
            Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
            bagModule.ResponsePropsSell(data);
            ResponseSellShowMap(notify);
        }

        UIManager.Instance.OpenInterfaceWaitUI();
        bagModule.sellPropList.Clear();
        ClearSellPropsListItem();
        var draggablePanel = panel_SellList.GetComponent<UIDraggablePanel>();
        draggablePanel.SetDragAmount(0, 0, false);
        float y = CellInitPosY;


        List<PropsItemData> propsList = bagModule.GetPropsSellList();
        for (int i = 0; i < propsList.Count; i++)
        {
            if (i >= 4)
            {
                break;
            }
            GameObject item = NGUITools.AddChild(panel_SellList.gameObject, objPropsSellCell);
            BagPropsSellCellUI propUICell = item.GetComponent<BagPropsSellCellUI>();
            propUICell.PropsSource = propsList[i];
            item.transform.localPosition = new Vector3(300f, y, 0f);
            iTween.MoveTo(item.gameObject, iTween.Hash("position", new Vector3(0f, item.transform.localPosition.y, 0f), "islocal", true, "delay", 0.1f + i * 0.1f, "time", 0.5f));
            y -= 98f;
        }
        // Reset for the same reason as in the treasure refresh: AddSellPropsList lowers Y for
        // every index.
        y = CellInitPosY;
        StartCoroutine(AddSellPropsList(y, propsList));
        CalcSellList();
    }

    IEnumerator AddSellPropsList(float Y, List<PropsItemData> tempTreasureList)
    {
        for (int i = 0; i < tempTreasureList.Count; i++)
        {
            if (i >= 4)
            {
                GameObject item = NGUITools.AddChild(panel_SellList.gameObject, objPropsSellCell);
                BagPropsSellCellUI propUICell = item.GetComponent<BagPropsSellCellUI>();
                propUICell.PropsSource = tempTreasureList[i];
                item.transform.localPosition = new Vector3(0, Y, 0);
                yield return new WaitForSeconds(0f);
            }
            // Lowered for each index, so the cell at index i sits at 100 - 98*i.
            Y -= 98f;
        }

        UIManager.Instance.CloseInterfaceWaitUI();
    }
    void ClearSellPropsListItem()
    {
        BagPropsSellCellUI[] UIItems = panel_SellList.GetComponentsInChildren<BagPropsSellCellUI>();
        for (int i = 0; i < UIItems.Length; i++)
        {
            DestroyImmediate(UIItems[i].gameObject);
        }
    }
    #endregion
    #endregion

    #region 按钮点击后的响应事件
    /// <summary>
    /// 关闭当前界面返回到原来的界面
    /// </summary>
    void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // Reopens the screen the sale was started from. Shards open the equipment screen on its
        // soul list, and treasures open the bag on its treasure list.
        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                UIManager.Instance.OpenMutexUI(true,EnumUIType.theEquipUI);
                break;
            case EnumItemSellType.equipShard:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI,EnumEquipUIListType.equipSoulList);
                break;
            case EnumItemSellType.hero:
                UIManager.Instance.OpenMutexUI(true,EnumUIType.theHeroUI);               
                break;
            case EnumItemSellType.prop:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theBagUI);                
                break;
            case EnumItemSellType.Treasure:
                UIManager.Instance.OpenMutexUI(true,EnumUIType.theBagUI,EnumBagUIListType.Bag_TreasureList);          
                break;
        }
    }

    /// <summary>
    /// 打开UI交易提示界面
    /// </summary>
    void ButtonOnClick_Sell(ButtonScript obj, object args, object param1, object param2)
    {
        // The module sends its own selection list. This screen does not check for an empty
        // selection before sending.
        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                {
                    equipsModule.SendSellEquipMessage();
                }
                break;
            case EnumItemSellType.equipShard:
                {
                    equipsModule.SendSellEquipShardMessage();
                }
                break;
            case EnumItemSellType.hero:
                {
                    heroModule.SendSellHeroMessage();
                }
                break;
            case EnumItemSellType.prop:
                {
                    bagModule.SendPropsSellMessage();
                }
                break;
            case EnumItemSellType.Treasure:
                {
                    bagModule.SendTreasureSellMessage();
                }
                break;
        }
    }

    /// <summary>
    /// Count is the length of the selection list. Silver adds only sale-price entries keyed by the
    /// Silver property. Shards and props are multiplied by their stack size, while equipment,
    /// heroes and treasures count once. Example: two props priced 50 silver with stacks of 3 and 1
    /// give count 2 and silver 200.
    /// </summary>
    public void CalcSellList()
    {
        int silver = 0;
        int cellCount = 0;

        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                cellCount = equipsModule.sellEquipList.Count;
                for (int i = 0; i < cellCount; i++)
                {
                    // Each selected ID is looked up in the module to reach its prototype's sale
                    // prices.
                    EquipItemData equipItemData = equipsModule.GetEquipItemData(equipsModule.sellEquipList[i]);
                    foreach (KeyValuePair<int, int> kvp in equipItemData.equipmentPrototype.dicSalePrice)
                    {
                        if (kvp.Key == (int)EnumBaseProperties.Silver)
                            silver += kvp.Value;
                    }
                }
                break;
            case EnumItemSellType.equipShard:
                cellCount = equipsModule.sellEquipShardList.Count;
                for (int i = 0; i < cellCount; i++)
                {
                    EquipShardItemData equipShardItemData = equipsModule.GetEquipShardItemData(equipsModule.sellEquipShardList[i]);
                    foreach (KeyValuePair<int, int> kvp in equipShardItemData.equipmentComposePrototype.dicSalePrice)
                    {
                        if (kvp.Key == (int)EnumBaseProperties.Silver)
                            silver += kvp.Value * equipShardItemData.Num;
                    }
                }
                break;
            case EnumItemSellType.hero:
                cellCount = heroModule.sellHeroList.Count;
                for (int i = 0; i < cellCount; i++)
                {
                    HeroItemData heroItemData = heroModule.GetHeroItemData(heroModule.sellHeroList[i]);
                    foreach (KeyValuePair<int, int> kvp in heroItemData.heroPrototype.dicSalePrice)
                    {
                        if (kvp.Key == (int)EnumBaseProperties.Silver)
                            silver += kvp.Value;
                    }
                }
                break;
            case EnumItemSellType.prop:
                cellCount = bagModule.sellPropList.Count;
                for (int i = 0; i < cellCount; i++)
                {
                    PropsItemData propsItemData = bagModule.GetPropsData(bagModule.sellPropList[i]);
                    foreach (KeyValuePair<int, int> kvp in propsItemData.propsItemPrototype.dicSalePrice)
                    {
                        if (kvp.Key == (int)EnumBaseProperties.Silver)
                            silver += kvp.Value * propsItemData.ItemNum;
                    }
                }
                break;
            case EnumItemSellType.Treasure:
                cellCount = bagModule.sellTreasureList.Count;
                for (int i = 0; i < cellCount; i++)
                {
                    TreasureItemData treadureItemData = bagModule.GetTreasureData(bagModule.sellTreasureList[i]);
                    foreach (KeyValuePair<int, int> kvp in treadureItemData.talismanPrototype.dicSalePrice)
                    {
                        if (kvp.Key == (int)EnumBaseProperties.Silver)
                            silver += kvp.Value;
                    }
                }
                break;
        }

        // An unmatched sell type leaves both labels at 0.
        label_Num.text = "" + cellCount;
        label_Silver.text = "" + silver;
    }

    /// <summary>
    /// 通过星级选择
    /// </summary>
    void ButtonOnClick_Select(ButtonScript obj, object args, object param1, object param2)
    {
        // Other kinds do nothing here; SetTheItemSellUIData hides this button for them.
        if (itemSellType == EnumItemSellType.equip)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theStarSellUI, StarSellEnum.StarSell_Equip);
        }
        else if (itemSellType == EnumItemSellType.hero)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theStarSellUI, StarSellEnum.StarSell_Hero);
        }
    }

    /// <summary>
    /// 按照星级出售的返回处理
    /// </summary>
    void ResponseSellByStarComplete(Notification notify)
    {
        // When "sellType" is absent, only the totals are recomputed.
        if (notify["sellType"] != null)
        {
            StarSellEnum type = (StarSellEnum)notify["sellType"];
            List<int> starData = notify["selectStar"] as List<int>;

            int starNumberWhich = 0;

            EquipSellUICell[] equipUIItems;
            HeroSellUICell[] heroUIItems;
            
            switch (type)
            {
                // Every hero cell is unchecked and the selection cleared. Each cell is then tried
                // against the chosen stars in order, and the first match adds its UID and breaks,
                // so each hero is added at most once.
                case StarSellEnum.StarSell_Hero:
                    heroUIItems = panel_SellList.GetComponentsInChildren<HeroSellUICell>();
                    for (int i = 0; i < heroUIItems.Length; i++)
                    {
                        heroUIItems[i].SetDisableCheck();
                    }

                    long heroUID = 0;
                    heroModule.sellHeroList.Clear();

                    for (int j = 0; j < heroUIItems.Length; j++)
                    {
                        for (int i = 0; i < starData.Count; i++)
                        {
                            starNumberWhich = starData[i];
                            if (heroUIItems[j].SetStarCheck(starNumberWhich, out heroUID))
                            {
                                heroModule.sellHeroList.Add(heroUID);
                                break;
                            }
                        }
                    }
                    break;
                case StarSellEnum.StarSell_Equip:
                    // Only cells already in the panel are matched, so equipment cells that
                    // AddSellEquipList has not created yet stay out of the selection.
                    equipUIItems = panel_SellList.GetComponentsInChildren<EquipSellUICell>();
                    for (int i = 0; i < equipUIItems.Length; i++)
                    {
                        equipUIItems[i].SetDisableCheck();
                    }

                    long equipUID = 0;
                    equipsModule.sellEquipList.Clear();

                    // Unlike the hero case, stars form the outer loop and there is no break. Every
                    // SetStarCheck call that returns true appends that cell's UID.
                    for (int i = 0; i < starData.Count; i++)
                    {
                        starNumberWhich = starData[i];
                        for (int j = 0; j < equipUIItems.Length; j++)
                        {
                            if (equipUIItems[j].SetStarCheck(starData[i], out equipUID))
                            {
                                equipsModule.sellEquipList.Add(equipUID);
                            }
                        }
                    }
                    break;
            }
        }

        // Runs in every case, so the labels always reflect the current selection lists.
        CalcSellList();
    }
    #endregion


    /// <summary>
    /// Shows a tip only when the payload holds a non-empty "showMap". The first entry is parsed as
    /// a GoodsBean and its num is put into localized text 1000303; any further entries are ignored.
    /// </summary>
    void ResponseSellShowMap(Notification notify)
    {
        if (notify != null && notify.Content != null)
        {
            Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
            if (data.ContainsKey("showMap"))
            {
                List<object> showMap = data["showMap"] as List<object>;

                if (showMap.Count > 0)
                {
                    Dictionary<string, object> silverJsonData = showMap[0] as Dictionary<string, object>;
                    GoodsBean silverBean = GoodsBean.GetGoodsBean(silverJsonData);

                    string formateText = string.Format(LanguageManager.Instance.GetText(1000303), silverBean.num);
                    UIManager.Instance.OpenMessageTips(formateText);
                }
            }
        }
    }
}
