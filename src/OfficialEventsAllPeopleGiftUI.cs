/*
 * Screen for the all-people gift event. OnLoad registers two notification handlers and sends the
 * load request. The load response stores the data in OfficialEventsModule, and a coroutine builds
 * two rows from it, one normal and one VIP, then lays out the grid. The claim response, sent from
 * a row, stores the new data, shows any reward items and refreshes every row. OnRelease removes
 * the same two handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfficialEventsAllPeopleGiftUI : BaseUI
{
    public UIButton BtnRecharge;
    public UIGrid Grid;
    public UILabel LblStartTime;
    public UILabel LblEndTime;
    public UISprite SpVipLevel;
    GameObject objCell;
    OfficialEventsModule eventsModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsAllPeopleGiftUI;
    }

    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(BtnRecharge.gameObject, EnumButtonEvent.OnClick, BtnRecharge_Click);
        eventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheQuanMinFuLiUICell") as GameObject;

        // The handlers are added before getList sends the request, so the response has a handler
        // waiting for it.
        MessageController.Instance.AddNotification("eventGetUniversalVerfareData", ResponseLoadList);
        MessageController.Instance.AddNotification("eventUniversalVerfare", ResponseRefreshList);

        getList();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        // These removals must match the handlers added in OnLoad, so a released screen gets no
        // further callbacks.
        MessageController.Instance.RemoveNotification("eventGetUniversalVerfareData",
            ResponseLoadList);
        MessageController.Instance.RemoveNotification("eventUniversalVerfare", ResponseRefreshList);
        base.OnRelease();
    }


    void ResponseLoadList(Notification notify)
    {
        Dictionary<string,object> content = notify.Content as Dictionary<string, object>;
        
        eventsModule.officialAllPeopleGiftData.SetData(content);
        StartCoroutine(loadList(eventsModule.officialAllPeopleGiftData));
    }


    void ResponseRefreshList(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        eventsModule.officialAllPeopleGiftData.SetData(content);

        //弹出奖励列表框
        List<GoodsBean> itemList = Utilities.DecodeShowItemList( content);
        if(itemList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, itemList);        
        }
        // Each row reads the shared officialAllPeopleGiftData when it redraws, so that data must
        // be stored before Refresh is called.
        foreach (Transform trans in Grid.transform)
        {
            trans.GetComponent<OfficialEventsAllPeopleGiftItem>().Refresh();
        }
    }
    void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2)
    {
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        rechargeModule.SendRechargeInfoDataMessage(true, false);
    }

    void getList()
    {
        Notification n = new Notification("eventGetUniversalVerfareData", this);
        n["notification_connect_ui"] = true;
        n.Send(true);
    }

    IEnumerator loadList(OfficialEventsAllPeopleGiftData data)
    {
        System.DateTime startDateTime = GameTimeManager.Instance.getDateTime(data.StartTime);
        System.DateTime endDateTime = GameTimeManager.Instance.getDateTime(data.EndTime); 
        // Both times are converted through GameTimeManager and shown as year/month/day followed by
        // hours:minutes.
        LblStartTime.text = string.Format("{0:yyyy/MM/dd HH:mm}",startDateTime);
        LblEndTime.text = string.Format("{0:yyyy/MM/dd HH:mm}", endDateTime);

        int vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        // The sprite name is built from the player's VIP level; for example, level 3 gives
        // "VIP_3".
        AtlasManager.SetSpriteName(SpVipLevel, "VIP_" + vipLevel);

        OfficialEventsAllPeopleGiftItemData normalData = new OfficialEventsAllPeopleGiftItemData();
        OfficialEventsAllPeopleGiftItemData vipData = new OfficialEventsAllPeopleGiftItemData();

        normalData.IsVipReward = false;
        vipData.IsVipReward = true;

        // Both rows carry the same event Id. The normal row checks NormalRewardList and the VIP
        // row checks VipRewardList, which keeps their claimed states apart.
        normalData.Id = data.Id;
        vipData.Id = data.Id;

        normalData.RewardDict = data.NormalRewardDict;
        vipData.RewardDict = data.VipRewardDict;
        vipData.RequiredVipLevel = data.VipLevel;

      


        GameObject normalGo = NGUITools.AddChild(Grid.gameObject, objCell);
        normalGo.GetComponent<OfficialEventsAllPeopleGiftItem>().InitData(normalData);

        GameObject vipGo = NGUITools.AddChild(Grid.gameObject, objCell);
        vipGo.GetComponent<OfficialEventsAllPeopleGiftItem>().InitData(vipData);

        // The coroutine waits until the end of the frame before calling Reposition, so the grid
        // lays out the two children just added.
        yield return new WaitForEndOfFrame();
        Grid.Reposition();
    }
}
