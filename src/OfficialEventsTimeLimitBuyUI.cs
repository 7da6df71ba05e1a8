/*
 * Builds the limited-time purchase window and keeps its item grid in step with server data. OnLoad
 * loads the cell prefab, subscribes to two notifications and immediately sends a
 * LimitShopGoodsList request. The loadTimeLimitList response rebuilds the whole grid, while
 * refreshTimeLimitList only updates each existing cell's bought state. OnLoadData writes the event
 * start and end times, and every step reads the same module data object. TimeLimitBuyItemData
 * parses one server entry from a string-keyed dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 限时抢购UI
/// </summary>
public class OfficialEventsTimeLimitBuyUI : BaseUI
{
    public UILabel LblStartTime;
    public UILabel LblEndTime;
    public UIButton BtnRecharge;
    public UIGrid Grid;

    private OfficialEventsModule officialEventsModule;
    private GameObject objCell;

    protected override void OnLoad()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheXianShiQiangGouUICell") as GameObject;
        UIManager.SetButtonEventHandler(BtnRecharge.gameObject, EnumButtonEvent.OnClick, BtnRecharge_Click);

        MessageController.Instance.AddNotification("refreshTimeLimitList", ResponseRefreshList);
        MessageController.Instance.AddNotification("loadTimeLimitList", ResponseLoadList);

        getList();

        base.OnLoad();
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsTimeLimitBuy;
    }

    protected override void OnLoadData()
    {
        setTheContent();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        // Both subscriptions are removed with the same names and handlers they were added with, so
        // no callback reaches this window after release.
        MessageController.Instance.RemoveNotification("refreshTimeLimitList", ResponseRefreshList);
        MessageController.Instance.RemoveNotification("loadTimeLimitList", ResponseLoadList);

        base.OnRelease();
    }

    private void ResponseRefreshList(Notification notify)
    {
        refreshList();
    }

    private void ResponseLoadList(Notification notify)
    {
        // The rebuild runs as a coroutine so that the grid can wait before laying out its
        // children.
        StartCoroutine(loadList());
    }

    private void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2)
    {
        RechargeModule module = ModuleManager.Instance.GetModule<RechargeModule>();
        module.SendRechargeInfoDataMessage(true, false);
    }

    private void setTheContent()
    {
        OfficialEventsTimeLimitBuyData data = officialEventsModule.officialEventsTimeLimitBuy;
        DateTime startDateTime = GameTimeManager.Instance.getDateTime(data.StartTime);
        DateTime endDateTime = GameTimeManager.Instance.getDateTime(data.EndTime);

        // Both times are converted by GameTimeManager from the module's raw values and shown as
        // year/month/day hour:minute.
        LblStartTime.text = string.Format("{0:yyyy/MM/dd HH:mm}", startDateTime);
        LblEndTime.text = string.Format("{0:yyyy/MM/dd HH:mm}", endDateTime);
    }

    /// <summary>
    /// 加载列表
    /// </summary>
    /// <returns></returns>
    private IEnumerator loadList()
    {
        OfficialEventsTimeLimitBuyData data = officialEventsModule.officialEventsTimeLimitBuy;

        foreach (Transform t in Grid.transform)
        {
            // Destroy is deferred to the end of the frame, so the old cells remain children of the
            // grid until then.
            GameObject.Destroy(t.gameObject);
        }

        foreach (TimeLimitBuyItemData item in data.ItemList)
        {
            GameObject go = NGUITools.AddChild(Grid.gameObject, objCell);
            go.GetComponent<OfficialEventsTimeLimitBuyItem>().InitData(item);
        }
        // Waiting for a fixed update lets the deferred destroys finish, so Reposition lays out
        // only the new cells instead of leaving room for the old ones.
        yield return new WaitForFixedUpdate();
        Grid.Reposition();
    }

    private void refreshList()
    {
        foreach (Transform child in Grid.transform)
        {
            // Every grid child is expected to carry an OfficialEventsTimeLimitBuyItem, as loadList
            // creates them.
            child.GetComponent<OfficialEventsTimeLimitBuyItem>().Refresh();
        }
    }

    private void getList()
    {
        Notification notification = new Notification("LimitShopGoodsList", this);
        notification["notification_connect_ui"] = true;
        notification.Send(true);
    }
}

/// <summary>
/// 限时抢购单项数据
/// </summary>
public class TimeLimitBuyItemData
{
    public TimeLimitBuyItemData(Dictionary<string, object> dic)
    {
        // A missing key leaves the matching property at 0.
        if (dic.ContainsKey("pid"))
        {
            Id = int.Parse(dic["pid"].ToString());
        }

        if (dic.ContainsKey("itemID"))
        {
            // itemID holds two numbers joined by '=': for "1001=5" ItemId becomes 1001 and Num
            // becomes 5; a value without '=' makes the itemId[1] read throw.
            string[] itemId = dic["itemID"].ToString().Split('=');
            ItemId = int.Parse(itemId[0]);
            Num = int.Parse(itemId[1]);
        }

        if (dic.ContainsKey("price"))
        {
            // Only the text after the first '=' is used, so "2=300" gives a Price of 300 and the
            // part before it is ignored.
            Price = int.Parse(dic["price"].ToString().Split('=')[1]);
        }
    }

    /// <summary>
    /// ID
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// 物品ID
    /// </summary>
    public int ItemId { get; set; }

    /// <summary>
    /// 物品数量
    /// </summary>
    public int Num { get; set; }

    /// <summary>
    /// 钻石价格
    /// </summary>
    public int Price { get; set; }
}
