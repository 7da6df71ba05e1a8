/*
 * Displays the heroes from prototype table 1002 in three tabs: high, middle and low. A hero goes
 * into a tab when the matching slot of its buySignList is nonzero. OnLoad builds all six tab lists
 * once, and OnLoadData then opens the high tab. A tab click goes through CheckOnFrameCheckbox to
 * SetCheckOnTabState, which records currListType and passes the matching GoodsBean list to
 * RefreshHerosList. RefreshHerosList destroys the existing GoodsCell children and lays the new
 * cells out in a four-column grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class BuyHeroViewUI : BaseUI
{
    public UIButton button_Close = null;
    public UIPanel panel_List = null;

    private GameObject objGoodsCell = null;

    public UICheckbox checkbox_HeroHighList = null;
    public UICheckbox checkbox_HeroMiddleList = null;
    public UICheckbox checkbox_HeroLowList = null;

    /// <summary>
    /// The tab now on screen. CheckOnFrameCheckbox ignores clicks on this tab, and OnLoadData sets
    /// it back to the high list.
    /// </summary>
    private BuyHeroViewUIListType currListType = BuyHeroViewUIListType.heroHighList;

    private Dictionary<int, HeroPrototype> dicHeroList;

    /// <summary>
    /// Heroes for each tab, each list kept in descending Quality order. A hero with several nonzero
    /// buySignList slots appears in several lists.
    /// </summary>
    private List<HeroPrototype> showHeroHighList;
    private List<HeroPrototype> showHeroMiddleList;
    private List<HeroPrototype> showHeroLowList;

    /// <summary>
    /// GoodsBeans built in the same order as the hero lists, each with a count of 0.
    /// RefreshHerosList renders these lists, not the hero lists.
    /// </summary>
    private List<GoodsBean> showHeroGoodsHighList;
    private List<GoodsBean> showHeroGoodsMiddleList;
    private List<GoodsBean> showHeroGoodsLowList;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBuyHeroViewUI;
    }

    protected override void OnLoad()
    {
        objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);

        UIManager.SetButtonEventHandler(checkbox_HeroHighList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, BuyHeroViewUIListType.heroHighList);
        UIManager.SetButtonEventHandler(checkbox_HeroMiddleList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, BuyHeroViewUIListType.heroMiddleList);
        UIManager.SetButtonEventHandler(checkbox_HeroLowList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, BuyHeroViewUIListType.heroLowList);

        dicHeroList = PrototypeManager.Instance.GetPrototypeTable<HeroPrototype>(1002);

        showHeroHighList = new List<HeroPrototype>();
        showHeroMiddleList = new List<HeroPrototype>();
        showHeroLowList = new List<HeroPrototype>();

        showHeroGoodsHighList = new List<GoodsBean>();
        showHeroGoodsMiddleList = new List<GoodsBean>();
        showHeroGoodsLowList = new List<GoodsBean>();

        // Must run after the six lists above are created, because it fills them.
        InitShowHeroListData();

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // Always opens on the high tab, whatever currListType held before.
        SetCheckOnTabState(BuyHeroViewUIListType.heroHighList);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    #region Event

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    #endregion

    #region Data

    /// <summary>
    /// Slot index maps to tab: slot 0 goes to low, slot 1 to middle and slot 2 to high. Zero slots
    /// and slots past index 2 are skipped. Example: buySignList [0, 1, 1] puts the hero in the
    /// middle and high lists but not in low.
    /// </summary>
    private void InitShowHeroListData()
    {
        foreach (var VARIABLE in dicHeroList)
        {
            for (int i = 0; i < VARIABLE.Value.buySignList.Count; i++)
            {
                int paramSign = VARIABLE.Value.buySignList[i];
                if (paramSign == 0)
                {
                    continue;
                }

                if (i == 0)
                {
                    showHeroLowList.Add(VARIABLE.Value);
                    // Re-sorting after each add keeps the list in descending Quality order, since
                    // comparing y to x reverses the default order. List.Sort is not stable, so
                    // heroes of equal quality have no fixed order.
                    showHeroLowList.Sort((x, y) => { return y.Quality.CompareTo(x.Quality); });
                }
                else if (i == 1)
                {
                    showHeroMiddleList.Add(VARIABLE.Value);
                    showHeroMiddleList.Sort((x, y) => { return y.Quality.CompareTo(x.Quality); });
                }
                else if (i == 2)
                {
                    showHeroHighList.Add(VARIABLE.Value);
                    showHeroHighList.Sort((x, y) => { return y.Quality.CompareTo(x.Quality); });
                }
            }
        }

        // Runs after all sorting is done, so each goods list follows the final quality order of
        // its hero list.
        foreach (HeroPrototype VARIABLE in showHeroHighList)
        {
            showHeroGoodsHighList.Add(new GoodsBean(VARIABLE.PrototypeId, 0));
        }

        foreach (HeroPrototype VARIABLE in showHeroMiddleList)
        {
            showHeroGoodsMiddleList.Add(new GoodsBean(VARIABLE.PrototypeId, 0));
        }

        foreach (HeroPrototype VARIABLE in showHeroLowList)
        {
            showHeroGoodsLowList.Add(new GoodsBean(VARIABLE.PrototypeId, 0));
        }
    }
    #endregion

    #region QC

    /// <summary>
    /// param1 is the tab value bound in OnLoad. Clicking the active tab returns early, so the list
    /// is not rebuilt.
    /// </summary>
    void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        if (currListType == (BuyHeroViewUIListType) param1)
        {
            return;
        }
        SetCheckOnTabState((BuyHeroViewUIListType) param1);
    }

    private void SetCheckOnTabState(BuyHeroViewUIListType param)
    {
        currListType = param;
        switch (currListType)
        {
            case BuyHeroViewUIListType.heroHighList:
                RefreshHerosList(showHeroGoodsHighList);
                break;

            case BuyHeroViewUIListType.heroMiddleList:
                RefreshHerosList(showHeroGoodsMiddleList);
                break;

            case BuyHeroViewUIListType.heroLowList:
                RefreshHerosList(showHeroGoodsLowList);
                break;
        }
    }

    /// <summary>
    /// Clears the old cells, scrolls the panel back to the start, then places one GoodsCell per
    /// bean. Cells sit 60 units apart from x=-90, and rows go down 60 units from y=100. Trace:
    /// cells 1 to 4 land at x=-90, -30, 30 and 90 on y=100, and cell 5 wraps to (-90, 40).
    /// </summary>
    private void RefreshHerosList(List<GoodsBean> heroList)
    {
        ClearHeroListItem();

        var dragPanel = panel_List.GetComponent<UIDraggablePanel>();
        dragPanel.SetDragAmount(0, 0, false);
        float tmpPosX = -90;
        float tmpPosY = 100;
        int index = 1;
        foreach (GoodsBean VARIABLE in heroList)
        {
            var item = NGUITools.AddChild(panel_List.gameObject, objGoodsCell);
            GoodsCell itemScript = item.GetComponent<GoodsCell>();
            itemScript.SetGoodsCellData(VARIABLE.basePrototype.PrototypeId, VARIABLE.basePrototype.BackIcon1, VARIABLE.basePrototype.Icon, string.Empty, Utilities.GetQualityColorStr(VARIABLE.basePrototype.Quality) + VARIABLE.basePrototype.Name, EnumGoodsCellNumPos.Right, false);
            item.transform.localPosition = new Vector3(tmpPosX, tmpPosY, 0);

            // After every fourth cell (index 4, 8, …) the cursor moves down a row and back to the
            // left edge instead of moving right.
            if (index%4 != 0)
            {
                tmpPosX += 60;
            }
            else
            {
                tmpPosY += -60;
                tmpPosX = -90;
            }
            index++;
        }
    }

    /// <summary>
    /// DestroyImmediate removes the cells at once. Destroy would keep them until the end of the
    /// frame, and they would mix with the cells RefreshHerosList adds next.
    /// </summary>
    private void ClearHeroListItem()
    {
        var itemSet = panel_List.GetComponentsInChildren<GoodsCell>();

        for (int i = 0; i < itemSet.Length; i++)
        {
            Object.DestroyImmediate(itemSet[i].gameObject);
        }
    }

    #endregion

}
