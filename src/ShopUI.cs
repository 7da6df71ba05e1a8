/*
 * Main shop screen with three tabs, hero draws, props and VIP gift bags, each in its own draggable
 * panel. OnLoad caches the panels and their start positions, adds a BagCheckFull component and
 * loads four cell prefabs. It also wires the top-up button and tab checkboxes and subscribes to
 * six notifications, which OnRelease removes again. OnLoadData updates the first-recharge badge,
 * requests recharge info and opens the tab named by currListType. Every tab switch recomputes the
 * VIP and countdown badges in NewItemAcquire. Buy results rebuild the props and gift lists.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

public class ShopUI : BaseUI
{
    public UIPanel panel_BuyList;
    private GameObject objBuyCell;
    private GameObject objBuyViewCell;

    public UIPanel panel_PropsList;
    private GameObject objPropsCell;

    public UIPanel panel_GiftBagList;
    private GameObject objGiftBagCell;

    public UICheckbox checkbox_BuyHeroList = null;
    public UICheckbox checkbox_PropsList = null;
    public UICheckbox checkbox_GiftBagList = null;

    public UIButton button_TopUp = null;

    /// <summary>
    /// SetUI may replace this from its first parameter, and SetCheckOnTabState updates it on every
    /// switch.
    /// </summary>
    private EnumShopUIListType currListType = EnumShopUIListType.buyHeroList;

    //首冲状态
    public UISprite sprite_FirstTopUpBack;
    private ShopModule shopModule = null;

    /// <summary>
    /// Added to this view's GameObject in OnLoad. It is shared by every props cell and by
    /// ResponseBuyPropsNumberComplete to check bag space before a buy.
    /// </summary>
    private BagCheckFull checkFull = null;

    private UIDraggablePanel dragHeroPanel;
    private UIDraggablePanel dragPropsPanel;
    private UIDraggablePanel dragGiftPanel;

    /// <summary>
    /// Recorded in OnLoad. Each refresh moves its panel back here, so a rebuilt list starts at the
    /// top.
    /// </summary>
    private Vector3 dragHeroSrcPos = Vector3.zero;
    private Vector3 dragPropsSrcPos = Vector3.zero;
    private Vector3 dragGiftSrcPos = Vector3.zero;

    public UISprite sprite_Sign;
    public UILabel lable_Num;
    public UISprite sprite_VipTip;

    private float cellPosY = -80f;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theShopUI;
    }

    protected override void OnLoad()
    {
        dragHeroPanel = panel_BuyList.GetComponent<UIDraggablePanel>();
        dragPropsPanel = panel_PropsList.GetComponent<UIDraggablePanel>();
        dragGiftPanel = panel_GiftBagList.GetComponent<UIDraggablePanel>();

        dragHeroSrcPos = dragHeroPanel.transform.localPosition;
        dragPropsSrcPos = dragPropsPanel.transform.localPosition;
        // The gift UIDraggablePanel sits on panel_GiftBagList itself, so this reads the same
        // transform as dragGiftPanel.transform.
        dragGiftSrcPos = panel_GiftBagList.transform.localPosition;

        checkFull = gameObject.AddComponent<BagCheckFull>();

        shopModule = ModuleManager.Instance.GetModule<ShopModule>();

        objBuyCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChouWuJiangUICell") as GameObject;
        objBuyViewCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChouWuJiangUICell_View") as GameObject;
        objPropsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheShopCell_Props") as GameObject;
        objGiftBagCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheShopCell_GiftBag") as GameObject;

        UIManager.SetButtonEventHandler(button_TopUp.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_TopUp);

        UIManager.SetButtonEventHandler(
            checkbox_BuyHeroList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumShopUIListType.buyHeroList);
        UIManager.SetButtonEventHandler(
            checkbox_PropsList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumShopUIListType.propsList);
        UIManager.SetButtonEventHandler(
            checkbox_GiftBagList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumShopUIListType.giftBagList);

        // Each AddNotification here has a matching RemoveNotification in OnRelease. A new
        // subscription needs its removal there too, or it outlives the view.
        MessageController.Instance.AddNotification("SendShopBuyMessageComplete", ResponseShopBuyData);
        MessageController.Instance.AddNotification("buyPropsNumberComplete", ResponseBuyPropsNumberComplete);
        // When a hero countdown ends, the hero list is rebuilt even if another tab is showing.
        MessageController.Instance.AddNotification("BuyHeroCountDownComplete", RefreshBuyHerosList);

        MessageController.Instance.AddNotification("payInfo", RefreshFirstTopU);
        MessageController.Instance.AddNotification("recharge_reward_refresh", RefreshFirstTopU);
        MessageController.Instance.AddNotification("ui_newItem_acquire", NewItemAcquire);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // When a parameter is given, the first one must be an EnumShopUIListType. It selects the
        // opening tab.
        if (uiParams.Length > 0)
        {
            currListType = (EnumShopUIListType) uiParams[0];
        }

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        RefreshFirstTopU(null);

        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        // The top-up button sends the same request with true instead of false.
        rechargeModule.SendRechargeInfoDataMessage(false);

        // Called directly rather than through CheckOnFrameCheckbox, so the tab is rebuilt even
        // when it already equals currListType.
        SetCheckOnTabState(currListType);
        IosOffSet();

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("SendShopBuyMessageComplete", ResponseShopBuyData);
        MessageController.Instance.RemoveNotification("buyPropsNumberComplete", ResponseBuyPropsNumberComplete);
        MessageController.Instance.RemoveNotification("BuyHeroCountDownComplete", RefreshBuyHerosList);

        MessageController.Instance.RemoveNotification("payInfo", RefreshFirstTopU);
        MessageController.Instance.RemoveNotification("recharge_reward_refresh", RefreshFirstTopU);
        MessageController.Instance.RemoveNotification("ui_newItem_acquire", NewItemAcquire);

        base.OnRelease();
    }

    #region QC

    /// <summary>
    /// param1 is the tab bound in OnLoad. Clicking the active tab returns without rebuilding.
    /// </summary>
    void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        if (currListType == (EnumShopUIListType) param1)
        {
            return;
        }

        SetCheckOnTabState((EnumShopUIListType) param1);
    }

    /// <summary>
    /// 首冲状态兼容活动
    /// </summary>
    /// <param name="notify"></param>
    private void RefreshFirstTopU(Notification notify)
    {
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        // The first-recharge background shows only while the recharge module's IsStartBuy is
        // false.
        Utilities.SetObjIsActive(sprite_FirstTopUpBack.gameObject, !rechargeModule.IsStartBuy);
    }

    /// <summary>
    /// Ignores the notification and recomputes two badges from ShopModule state. The VIP tip shows
    /// if any package is unbought and has a VipLevel at or below the player's VIP level. The
    /// counter adds one for each of the middle and high countdown ids that equals -1, so it runs
    /// from 0 to 2. When both are -1 the label reads "2".
    /// </summary>
    private void NewItemAcquire(Notification notify)
    {
        bool tmpRedPoint = false;
        // int.Parse throws if the Vip property is not a numeric string.
        int vipGradeInt = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        foreach (var VARIABLE in shopModule.vipPackagePrototypeDic)
        {
            if (!shopModule.buyVipGiftList.Contains(VARIABLE.Value.PrototypeId) && vipGradeInt >= VARIABLE.Value.VipLevel)
            {
                tmpRedPoint = true;
                break;
            }
        }

        Utilities.SetObjIsActive(sprite_VipTip.gameObject, tmpRedPoint);

        int tmpSum = 0;

        if (shopModule.cdTimeheroMiddleCountDownId == -1)
        {
            tmpSum++;
        }
        if (shopModule.cdTimeheroHighCountDownId == -1)
        {
            tmpSum++;
        }
        // Both badge parts are hidden first and shown again only when the count is above zero.
        Utilities.SetObjIsActive(sprite_Sign.gameObject, false);
        Utilities.SetObjIsActive(lable_Num.gameObject, false);
        if (tmpSum > 0)
        {
            lable_Num.text = string.Empty + tmpSum;
            Utilities.SetObjIsActive(sprite_Sign.gameObject, true);
            Utilities.SetObjIsActive(lable_Num.gameObject, true);
        }
    }

    /// <summary>
    /// Activates only the chosen panel and checkbox, rebuilds that panel's list, then refreshes the
    /// badges. For a value outside the three cases, currListType and the badges still update but no
    /// panel changes.
    /// </summary>
    void SetCheckOnTabState(EnumShopUIListType param)
    {
        currListType = param;
        switch (param)
        {
            case EnumShopUIListType.buyHeroList:
                panel_BuyList.gameObject.SetActive(true);
                panel_GiftBagList.gameObject.SetActive(false);
                panel_PropsList.gameObject.SetActive(false);

                checkbox_BuyHeroList.isChecked = true;
                checkbox_PropsList.isChecked = false;
                checkbox_GiftBagList.isChecked = false;
                RefreshBuyHerosList(null);
                break;
            case EnumShopUIListType.propsList:
                panel_PropsList.gameObject.SetActive(true);
                panel_GiftBagList.gameObject.SetActive(false);
                panel_BuyList.gameObject.SetActive(false);

                checkbox_BuyHeroList.isChecked = false;
                checkbox_PropsList.isChecked = true;
                checkbox_GiftBagList.isChecked = false;
                RefreshShopPropsList(null);
                break;

            case EnumShopUIListType.giftBagList:
                panel_GiftBagList.gameObject.SetActive(true);
                panel_BuyList.gameObject.SetActive(false);
                panel_PropsList.gameObject.SetActive(false);

                checkbox_BuyHeroList.isChecked = false;
                checkbox_PropsList.isChecked = false;
                checkbox_GiftBagList.isChecked = true;
                RefreshShopGiftBagList(null);
                break;
        }

        NewItemAcquire(null);
    }
    #endregion

    #region Event

    private void ButtonOnClick_TopUp(ButtonScript obj, object args, object param1, object param2)
    {
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        rechargeModule.SendRechargeInfoDataMessage(true);
    }
    #endregion

    #region BuyHeros

    /// <summary>
    /// Hero cells step down 90 units from y=105.6, and one view cell is added in the next free
    /// slot. With three heroes the view cell lands at 105.6-270=-164.4. The first four cells slide
    /// from x=300 to x=0 over 0.5s, starting 0.1s, 0.2s, 0.3s and 0.4s after creation.
    /// </summary>
    void RefreshBuyHerosList(Notification notify)
    {
        ClearBuyHeroListItem();
        dragHeroPanel.SetDragPanelPos(dragHeroSrcPos);

        float tmpPosY = 105.6f;

        int index = 0;

        Vector3 newPosition = Vector3.zero;
        foreach (var VARIABLE in shopModule.dicBuyHeroData)
        {
            GameObject gameObject = NGUITools.AddChild(panel_BuyList.gameObject, objBuyCell);
            ShopUIBuyHeroCell itemScript = gameObject.GetComponent<ShopUIBuyHeroCell>();
            itemScript.Source = VARIABLE.Value;
            newPosition.x = 0f;
            newPosition.y = tmpPosY;
            gameObject.transform.localPosition = newPosition;

            // Later cells stay where they were placed at x=0 with no animation.
            if (index < 4)
            {
                newPosition.x = 300f;
                gameObject.transform.localPosition = newPosition;
                iTween.MoveTo(gameObject.gameObject,
                    iTween.Hash("position", new Vector3(0f, gameObject.transform.localPosition.y, 0f), "islocal", true, "delay", .1f + index*.1f, "time", .5f));
            }

            tmpPosY += -90f;
            index++;
        }

        GameObject viewgameObject = NGUITools.AddChild(panel_BuyList.gameObject, objBuyViewCell);
        newPosition.x = 0f;
        newPosition.y = tmpPosY;
        viewgameObject.transform.localPosition = newPosition;
    }

    private void ClearBuyHeroListItem()
    {
        // Both hero cells and view cells are removed, so the view cell from the last rebuild does
        // not remain next to the new one.
        var itemSet = panel_BuyList.GetComponentsInChildren<ShopUIBuyHeroCell>();
        for (int i = 0; i < itemSet.Length; i++)
        {
            Object.DestroyImmediate(itemSet[i].gameObject);
        }
        var itemViewSet = panel_BuyList.GetComponentsInChildren<ShopUIBuyHeroViewCell>();
        for (int i = 0; i < itemViewSet.Length; i++)
        {
            Object.DestroyImmediate(itemViewSet[i].gameObject);
        }
    }

    #endregion

    #region Props

    /// <summary>
    /// Lists the items from GetShopItemProps in rows 98 units apart from y=105.6, so the fourth row
    /// sits at -188.4. Each cell gets the shared checkFull, and the first four cells get the same
    /// slide-in.
    /// </summary>
    void RefreshShopPropsList(Notification notify)
    {
        ClearShopPropsListItem();
        dragPropsPanel.SetDragPanelPos(dragPropsSrcPos);

        float tmpPosY = 105.6f;

        int index = 0;

        Vector3 newPosition = Vector3.zero;
        foreach (KeyValuePair<int, ItemShopPrototype> kv in shopModule.GetShopItemProps())
        {
            GameObject gameObject = NGUITools.AddChild(panel_PropsList.gameObject, objPropsCell);
            ShopUIPropsCell itemScript = gameObject.GetComponent<ShopUIPropsCell>();
            itemScript.SetPropsCellData(kv.Value, checkFull);

            newPosition.y = tmpPosY;
            newPosition.x = 0f;
            gameObject.transform.localPosition = newPosition;

            if (index < 4)
            {
                newPosition.x = 300f;
                gameObject.transform.localPosition = newPosition;
                iTween.MoveTo(gameObject.gameObject,
                    iTween.Hash("position", new Vector3(0f, gameObject.transform.localPosition.y, 0f), "islocal", true, "delay", .1f + index*.1f, "time", .5f));
            }

            index++;
            tmpPosY += -98f;
        }
    }

    private void ClearShopPropsListItem()
    {
        var itemSet = panel_PropsList.GetComponentsInChildren<ShopUIPropsCell>();

        for (int i = 0; i < itemSet.Length; i++)
        {
            Object.DestroyImmediate(itemSet[i].gameObject);
        }
    }

    #endregion

    #region GiftBag

    /// <summary>
    /// Lists every entry of vipPackagePrototypeDic, whatever its purchase state or VIP level, with
    /// the same 98-unit spacing and slide-in as the props list.
    /// </summary>
    private void RefreshShopGiftBagList(Notification notify)
    {
        ClearShopGiftBagListItem();
        dragGiftPanel.SetDragPanelPos(dragGiftSrcPos);

        float tmpPosY = 105.6f;

        int index = 0;

        Vector3 newPosition = Vector3.zero;
        foreach (KeyValuePair<int, VIPPackagePrototype> kv in shopModule.vipPackagePrototypeDic)
        {
            GameObject gameObject = NGUITools.AddChild(panel_GiftBagList.gameObject, objGiftBagCell);
            ShopUIGiftBagCell itemScript = gameObject.GetComponent<ShopUIGiftBagCell>();
            itemScript.Source = kv.Value;

            newPosition.y = tmpPosY;
            newPosition.x = 0f;
            gameObject.transform.localPosition = newPosition;

            if (index < 4)
            {
                newPosition.x = 300f;
                gameObject.transform.localPosition = newPosition;
                iTween.MoveTo(gameObject.gameObject,
                    iTween.Hash("position", new Vector3(0f, gameObject.transform.localPosition.y, 0f), "islocal", true, "delay", .1f + index*.1f, "time", .5f));
            }

            index++;
            tmpPosY += -98f;
        }
    }

    private void ClearShopGiftBagListItem()
    {
        var itemSet = panel_GiftBagList.GetComponentsInChildren<ShopUIGiftBagCell>();

        for (int i = 0; i < itemSet.Length; i++)
        {
            Object.DestroyImmediate(itemSet[i].gameObject);
        }
    }
    #endregion

    /// <summary>
    /// Expects "id" and "number" entries in the notification. The id is parsed to an int only for
    /// the prototype lookup. If the bag is full nothing is sent; otherwise an item buy goes out
    /// with the original id and number strings.
    /// </summary>
    void ResponseBuyPropsNumberComplete(Notification notify)
    {
        string id = notify["id"].ToString();
        string num = notify["number"].ToString();

        BasePrototype baseProto = PrototypeManager.Instance.GetPrototype<BasePrototype>(int.Parse(id));
        if (checkFull.CheckBagFull(baseProto))
        {
            // 背包满了
            return;
        }
        else
        {
            shopModule.SendShopBuyMessage(ShopModule.EnumShopBuyType.item, id, num);
        }
    }

    /// <summary>
    /// Rebuilds both the props and gift lists after any buy, whichever tab is visible. Each rebuild
    /// also scrolls its panel back to the start position.
    /// </summary>
    void ResponseShopBuyData(Notification notify)
    {
        RefreshShopPropsList(null);
        RefreshShopGiftBagList(null);
    }

    void IosOffSet()
    {
    }
}
