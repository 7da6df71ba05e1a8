/*
 * Shows the first-charge rewards as a row of goods cells, plus a recharge button. OnLoad fetches
 * ChargePrototype 10801 and the GoodsCell prefab, and RefreshGoodsListData needs both, so
 * OnLoadData must run after OnLoad. Each FirstItemDic entry becomes one cell under panel_List, and
 * the button hands off to RechargeModule.
 */
using System;
using UnityEngine;

public class OfficialEventsFirstChargeUI : BaseUI
{
    #region UI
    public UIButton button_Recharge;
    public UIPanel panel_List;
    #endregion


    GameObject objGoodsCell;

    ChargePrototype chargePrototype;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsFirstChargeUI;
    }


    protected override void OnLoad()
    {
        chargePrototype = PrototypeManager.Instance.GetPrototype<ChargePrototype>(10801);

        objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;

        UIManager.SetButtonEventHandler(button_Recharge.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Recharge);

        base.OnLoad();
    }


    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }


    protected override void OnLoadData()
    {
        // The notify argument is never read, so null is enough.
        RefreshGoodsListData(null);

        base.OnLoadData();
    }


    protected override void OnRelease()
    {
        base.OnRelease();
    }


    private void ButtonOnClick_Recharge(ButtonScript obj, object args, object param1, object param2)
    {
        var rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        rechargeModule.SendRechargeInfoDataMessage(true, false);
    }




    private void RefreshGoodsListData(Notification notify)
    {
        // Scrolls the draggable panel back to its start before any cells are placed.
        panel_List.GetComponent<UIDraggablePanel>().SetDragAmount(0, 0, false);

        // The cells form one row: x starts at -105 and grows by 50 per entry while y stays 0, so
        // four items land at -105, -55, -5 and 45.
        float shuzi_W = -105;
        float offsetY = 0.0f;

        foreach (var data in chargePrototype.FirstItemDic)
        {
            GameObject objGAct = NGUITools.AddChild(panel_List.gameObject, objGoodsCell);
            GoodsCell cell = objGAct.GetComponent<GoodsCell>();

            // Key is the item id and Value is the count; basePrototype supplies the icon,
            // background, quality and name.
            GoodsBean goodsData = new GoodsBean(data.Key, data.Value);

            cell.SetGoodsCellData(goodsData.basePrototype.PrototypeId,
                                                          goodsData.basePrototype.BackIcon1,
                                                          goodsData.basePrototype.Icon,
                                                          string.Empty + goodsData.Num,
                                                          Utilities.GetQualityColorStr(goodsData.basePrototype.Quality) + goodsData.basePrototype.Name,
                                                          EnumGoodsCellNumPos.Center,
                                                          false, false);

            objGAct.transform.localPosition = new Vector3(shuzi_W, offsetY, 0f);

            shuzi_W += 50f;
        }
    }


    /// <summary>
    /// 清除物品列表UI
    /// </summary>
    private void ClearGoodsListItem()
    {
        // DestroyImmediate removes each cell at once rather than at the end of the frame, so the
        // panel is empty as soon as this returns.
        GoodsCell[] cells = panel_List.GetComponentsInChildren<GoodsCell>();
        for (int i = 0; i < cells.Length; i++)
        {
            UnityEngine.Object.DestroyImmediate(cells[i].gameObject);
        }
    }
}
