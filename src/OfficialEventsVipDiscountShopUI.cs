/*
 * Screen for the VIP discount shop plus the parser for its row data. OnLoad subscribes to two
 * notifications and sends request type 0. A "loadVipDiscountList" reply rebuilds the grid of rows
 * from the module's item list. "refreshVipDiscountList" only redraws each existing row's bought
 * state. OnLoadData fills the event time span and the player's VIP badge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialEventsVipDiscountShopUI : BaseUI {
    public UILabel LblStartTime;
    public UILabel LblEndTime;
    public UIGrid Grid;
    public UIButton BtnRecharge;
    public UISprite SpVipLevel;

    GameObject objCell;
    OfficialEventsModule eventsModule;

    #region 系统函数

    public override EnumUIType GetUIType() {
        return EnumUIType.theOfficialEventsVipDiscountShop;
    }

    protected override void OnLoad() {
        objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheVIP_SelfUICell") as GameObject;

        UIManager.SetButtonEventHandler(BtnRecharge.gameObject, EnumButtonEvent.OnClick, BtnRecharge_Click, null, null);

        eventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        MessageController.Instance.AddNotification("loadVipDiscountList", responseLoadList);
        MessageController.Instance.AddNotification("refreshVipDiscountList", responseRefreshList);
        // Subscribing before sending puts the handlers in place whenever the reply is delivered;
        // type 0 with id 0 requests the list.
        eventsModule.SendGetVipDiscountShopInfo(0, 0);

        base.OnLoad();
    }


    protected override void OnLoadData() {
        setTheContent();
        base.OnLoadData();
    }

    protected override void OnRelease() {
        MessageController.Instance.RemoveNotification("loadVipDiscountList", responseLoadList);
        MessageController.Instance.RemoveNotification("refreshVipDiscountList", responseRefreshList);
        base.OnRelease();
    }
    #endregion

    #region 按钮

    // 跳转充值UI
    private void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2) {
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        rechargeModule.SendRechargeInfoDataMessage(true, false);
    }


    // 响应刷新列表数据，显示购买还是已买
    private void responseRefreshList(Notification notify) {
        OfficialEventsVipDiscountShopData data = eventsModule.officialEventsVipDiscountShopData;
        // Without module data the rows are left as drawn.
        if (data == null) { return; }
        // 遍历，执行显示
        foreach (Transform t in Grid.transform) {
            // Every grid child is expected to carry the row component.
            t.GetComponent<OfficialEventsVipDiscountShopItem>().Refresh();
        }
    }

    // 响应列表数据加载
    private void responseLoadList(Notification notify) {
        StartCoroutine(loadList());
    }

    private void setTheContent() {
        OfficialEventsVipDiscountShopData data = eventsModule.officialEventsVipDiscountShopData;
        DateTime st = GameTimeManager.Instance.getDateTime(data.StartTime);
        DateTime et = GameTimeManager.Instance.getDateTime(data.EndTime);
        // Dates show as zero-padded year/month/day and a 24-hour hour:minute.
        LblStartTime.text = string.Format("{0:yyyy/MM/dd HH:mm}", st);
        LblEndTime.text = string.Format("{0:yyyy/MM/dd HH:mm}", et);
        int vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        // The badge sprite name is "VIP_" plus the level, so level 3 uses "VIP_3".
        AtlasManager.SetSpriteName(SpVipLevel, "VIP_" + vipLevel);
    }

    IEnumerator loadList() {
        OfficialEventsVipDiscountShopData data = eventsModule.officialEventsVipDiscountShopData;
        // Yielding one fixed update moves the rebuild out of the notification callback.
        yield return new WaitForFixedUpdate();
        foreach (Transform t in Grid.transform) {
            // Destroy removes old rows at the end of the frame rather than at once.
            Destroy(t.gameObject);
        }
        foreach (OfficialEventsVipDiscountShopItemData item in data.ItemList) {
            GameObject go = NGUITools.AddChild(Grid.gameObject, objCell);
            // Data is set right after creation, so it is in place before the row's Start draws it.
            go.GetComponent<OfficialEventsVipDiscountShopItem>().InitData(item);
        }
        Grid.Reposition();
    }
    #endregion
}

public class OfficialEventsVipDiscountShopItemData {
    /// <summary>
    /// Expects a Dictionary&lt;string, object&gt;; each field is parsed only if its key is present
    /// and otherwise stays 0.
    /// </summary>
    public OfficialEventsVipDiscountShopItemData(object obj) {
        Dictionary<string, object> notifyData = obj as Dictionary<string, object>;
        if (notifyData.ContainsKey("pid")) {
            Id = int.Parse(notifyData["pid"].ToString());
        }
        if (notifyData.ContainsKey("itemID")) {
            // itemID holds id and count joined by '=': "101=5" gives ItemId 101 and ItemNum 5.
            string[] itemStr = notifyData["itemID"].ToString().Split('=');
            ItemId = int.Parse(itemStr[0]);
            ItemNum = int.Parse(itemStr[1]);
        }
        if (notifyData.ContainsKey("cost")) {
            // The price is the part after the first '=': for "a=120", NowPrice is 120.
            NowPrice = int.Parse(notifyData["cost"].ToString().Split('=')[1]);
        }
        if (notifyData.ContainsKey("recost")) {
            OldPrice = int.Parse(notifyData["recost"].ToString().Split('=')[1]);
        }
        if (notifyData.ContainsKey("vipLimit")) {
            // vipLimit is a VIPPrototype id; the required level is read from that prototype.
            int vipId = int.Parse(notifyData["vipLimit"].ToString());
            VIPPrototype vipProto = PrototypeManager.Instance.GetPrototype<VIPPrototype>(vipId);
            VipLevel = vipProto.level;
        }
    }

    public int Id { get; set; }
    public int ItemId { get; set; }
    public int ItemNum { get; set; }
    public int NowPrice { get; set; }
    public int OldPrice { get; set; }
    public int VipLevel { get; set; }
}
