/*
 * Previews the rewards inside one VIP package. SetUI stores the VIPPackagePrototype passed as the
 * first parameter. OnLoadData then builds one ShopGiftBagViewUICell per entry of its dicReward, in
 * a single column. The close button closes the view through UIManager.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

public class ShopGiftBagViewUI : BaseUI
{
    public UIButton button_Close = null;
    public UIPanel panel_List = null;

    private GameObject objCell = null;

    /// <summary>
    /// Set only by SetUI. It must hold a package before OnLoadData runs, because
    /// RefreshShopGiftBagViewList reads its dicReward.
    /// </summary>
    private VIPPackagePrototype vipPackagePrototype;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theShopGiftBagViewUI;
    }

    protected override void OnLoad()
    {
        objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheLiBaoYuLanCell") as GameObject;
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // The first parameter must be a VIPPackagePrototype, or the cast throws
            // InvalidCastException.
            vipPackagePrototype = (VIPPackagePrototype)uiParams[0];
        }

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // Passes null because the refresh never reads the notification.
        RefreshShopGiftBagViewList(null);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    #region Event

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theShopGiftBagViewUI);
    }

    #endregion

    #region GiftBag

    /// <summary>
    /// Each dicReward pair becomes a GoodsBean of (prototype id, count). Rows step down 88 units
    /// from y=88, so the third reward sits at y=-88.
    /// </summary>
    private void RefreshShopGiftBagViewList(Notification notify)
    {
        ClearShopGiftBagViewListItem();

        var dragPanel = panel_List.GetComponent<UIDraggablePanel>();
        dragPanel.SetDragAmount(0, 0, false);
        float tmpPosY = 88f;
        foreach (KeyValuePair<int, int> VARIABLE in vipPackagePrototype.dicReward)
        {
            GameObject gameObject = NGUITools.AddChild(panel_List.gameObject, objCell);
            ShopGiftBagViewUICell itemScript = gameObject.GetComponent<ShopGiftBagViewUICell>();

            GoodsBean goodsBean = new GoodsBean(VARIABLE.Key, VARIABLE.Value);
            itemScript.Source = goodsBean;

            gameObject.transform.localPosition = new Vector3(0, tmpPosY, 0);
            tmpPosY += -88f;
        }
    }

    private void ClearShopGiftBagViewListItem()
    {
        var itemSet = panel_List.GetComponentsInChildren<ShopGiftBagViewUICell>();

        for (int i = 0; i < itemSet.Length; i++)
        {
            // DestroyImmediate removes old rows before the rebuild in the same frame places new
            // ones.
            Object.DestroyImmediate(itemSet[i].gameObject);
        }
    }

    #endregion
}
