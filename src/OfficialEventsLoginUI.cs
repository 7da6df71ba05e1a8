/*
 * Hosts the daily-login screen. On load it subscribes to three notifications and sends
 * DailyLoginPayInit. The reply is stored in the module's officialLoginRewardData, and show then
 * adds two OfficialEventsLoginItem rows for the entry whose Id equals CurrentId: a login row above
 * and a recharge row below. Claim replies (GetLoginReward and GetPayReward) update the same data
 * and ask each existing row to redraw, without rebuilding it.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfficialEventsLoginUI : BaseUI
{
    public UILabel LblStartTime;
    public UILabel LblEndTime;
    public UIButton BtnRecharge;
    public GameObject ListParent;

    private GameObject objCell;

    private OfficialEventsModule eventsModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsLoginUI;
    }

    protected override void OnLoad()
    {
        objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheDengLuJiangLiUICell") as GameObject;

        eventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();

        // These are registered before getList sends the request, so the handlers are in place when
        // the reply comes back; OnRelease removes all three.
        MessageController.Instance.AddNotification("DailyLoginPayInit", ResponseGetList);
        MessageController.Instance.AddNotification("GetLoginReward", ResponseRefresh);
        MessageController.Instance.AddNotification("GetPayReward", ResponseRefresh);


        UIManager.SetButtonEventHandler(BtnRecharge.gameObject, EnumButtonEvent.OnClick, BtnRecharge_Click);

        getList();

        base.OnLoad();
    }


    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("DailyLoginPayInit", ResponseGetList);
        MessageController.Instance.RemoveNotification("GetLoginReward", ResponseRefresh);
        MessageController.Instance.RemoveNotification("GetPayReward", ResponseRefresh);

        base.OnRelease();
    }

    private void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2)
    {
        var rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        rechargeModule.SendRechargeInfoDataMessage(true, false);
    }

    private void getList()
    {
        Notification notification = new Notification("DailyLoginPayInit", this, null);

        //代表连接界面
        notification["notification_connect_ui"] = true;
        notification.Send();

    }

    private void ResponseGetList(Notification notify)
    {
        var _dic = notify.Content as Dictionary<string, object>;
        eventsModule.officialLoginRewardData.SetData(_dic);

        show();
    }

    private void ResponseRefresh(Notification notify)
    {
        var _dic = notify.Content as Dictionary<string, object>;
        eventsModule.officialLoginRewardData.SetData(_dic);
        // Rows are not rebuilt. Each child of ListParent is expected to be an
        // OfficialEventsLoginItem and redraws from the updated data.
        foreach (Transform item in ListParent.transform)
        {
            item.GetComponent<OfficialEventsLoginItem>().Refresh();
        }
    }


    private void show()
    {
        var _dataList = eventsModule.officialLoginRewardData;
        // Both rows show the single entry whose Id equals CurrentId.
        var _itemData = _dataList.ItemList.Find(p => p.Id == _dataList.CurrentId);

        var _item = NGUITools.AddChild(ListParent, objCell);
        var _item2 = NGUITools.AddChild(ListParent, objCell);
        // The login row sits at y 90, and the recharge row sits 100 units below at y -10.
        _item.transform.localPosition = new Vector3(0, 90);
        _item2.transform.localPosition = new Vector3(0, -10);
        // false makes the login row and true makes the recharge row; each row draws itself in its
        // own Start, after this data is set.
        _item.GetComponent<OfficialEventsLoginItem>().IntiData(_itemData, false);
        _item2.GetComponent<OfficialEventsLoginItem>().IntiData(_itemData, true);
    }
}
