/*
 * Runs the lucky-draw event screen. OnLoad subscribes to eventGetLuckyDrawData and eventLuckyDraw
 * and immediately requests the draw data. That reply fills officialLuckRewardData, updates the
 * labels through show and starts a coroutine that lists the possible rewards in Table. The draw
 * button sends eventLuckyDraw with useType 0 for a free draw or 1 for a gold draw. Its reply may
 * carry updated data under "109539" and items to display, which open the show-item screen before
 * the labels are redrawn. OnRelease removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class OfficialEventsLuckRewardUI : BaseUI
{
    public UILabel LblEndTime;
    public UILabel LblCurrentCount;
    public UILabel LblFreeName;
    public UILabel LblPrice;
    public UISprite SpGold;
    public UIButton BtnRecharge;
    public UIButton BtnGetReward;
    public UITable Table;

    private GameObject goodsCellPrefab;
    private OfficialEventsModule eventsModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsLuckReward;
    }

    protected override void OnLoad()
    {
        eventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;

        UIManager.SetButtonEventHandler(BtnRecharge.gameObject, EnumButtonEvent.OnClick, BtnRecharge_Click);
        UIManager.SetButtonEventHandler(BtnGetReward.gameObject, EnumButtonEvent.OnClick, BtnGetReward_Click);

        MessageController.Instance.AddNotification("eventGetLuckyDrawData", ResponseLoadList);
        MessageController.Instance.AddNotification("eventLuckyDraw", ResponseRefresh);

        getlist();

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("eventGetLuckyDrawData", ResponseLoadList);
        MessageController.Instance.RemoveNotification("eventLuckyDraw", ResponseRefresh);

        base.OnRelease();
    }


    private void ResponseLoadList(Notification notify)
    {
        var _dic = notify.Content as Dictionary<string, object>;
        eventsModule.officialLuckRewardData.SetData(_dic);

        show();
        StartCoroutine(loadrewardList());
    }

    private void ResponseRefresh(Notification notify)
    {
        var _dic = notify.Content as Dictionary<string, object>;
        // Stored data is refreshed only when the reply nests it under this key; otherwise show
        // redraws the old values.
        if (_dic.ContainsKey("109539"))
        {
            var _data109539 = _dic["109539"] as Dictionary<string, object>;
            eventsModule.officialLuckRewardData.SetData(_data109539);
        }

        //开宝箱界面
        var itemList = Utilities.DecodeShowItemList(_dic);
        // A null list skips the item screen.
        if (itemList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, itemList);
        }

        show();
    }

    private void getlist()
    {
        Notification notification = new Notification("eventGetLuckyDrawData", this, null);

        //代表连接界面
        notification["notification_connect_ui"] = true;
        notification.Send();

    }

    private void BtnGetReward_Click(ButtonScript obj, object args, object param1, object param2)
    {
        var _data = eventsModule.officialLuckRewardData;
        int useType = -1;
        // Free draws come first, so FreeRemainCount 2 gives useType 0. With no free draws left,
        // GoldCount 5 of GoldMaxCount 5 stops with a tip and sends nothing, while GoldCount 3 of 5
        // gives useType 1.
        if (_data.FreeRemainCount > 0)
        {
            useType = 0;
        }
        else
        {
            if (_data.GoldCount >= _data.GoldMaxCount)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000826));
                return;
            }
            else
            {
                useType = 1;
            }
        }


        Notification notification = new Notification("eventLuckyDraw", this, null);

        // Unlike the data request, this one does not set notification_connect_ui.
        notification["useType"] = useType;

        notification.Send();
    }

    private void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2)
    {
        var rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        rechargeModule.SendRechargeInfoDataMessage(true, false);
    }
    IEnumerator loadrewardList()
    {
        var data = eventsModule.officialLuckRewardData;
        foreach (var item in data.ItemList)
        {
            // ItemList holds prototype ids. Each id becomes a cell with no count text and a
            // quality-coloured name.
            var bp = PrototypeManager.Instance.GetPrototype<BasePrototype>(item);
            var cell = NGUITools.AddChild(Table.gameObject, goodsCellPrefab);
            cell.GetComponent<GoodsCell>().SetGoodsCellData(bp.PrototypeId, bp.BackIcon1, bp.Icon, string.Empty, Utilities.GetQualityColorStr(bp.Quality) + bp.Name,EnumGoodsCellNumPos.Right, false,false);
        }
        // Waits for the next fixed update so the cells just added are in place as children before
        // Table lays them out.
        yield return new WaitForFixedUpdate();
        Table.Reposition();
    }

    private void show()
    {
        var data = eventsModule.officialLuckRewardData;
        DateTime dt_EndTime = GameTimeManager.Instance.getDateTime(data.EndTime);
        LblEndTime.text = string.Format("{0:yyyy/MM/dd HH:mm}", dt_EndTime);

        // With no free draws left the screen switches to paid mode: the gold icon and price show,
        // and the count reads used/max, such as "3/10". Otherwise only the free count remains. The
        // count label moves between x -70 and x -60 for the two layouts.
        if (data.FreeRemainCount <= 0)
        {
            LblFreeName.gameObject.SetActive(false);
            SpGold.gameObject.SetActive(true);
            LblPrice.gameObject.SetActive(true);
            LblPrice.text = data.GoldPrice.ToString();
            LblCurrentCount.text = data.GoldCount.ToString() + "/" + data.GoldMaxCount.ToString();
            LblCurrentCount.transform.localPosition = new Vector3(-70, -153);
        }
        else
        {
            LblFreeName.gameObject.SetActive(true);
            SpGold.gameObject.SetActive(false);
            LblPrice.gameObject.SetActive(false);
            LblCurrentCount.text = data.FreeRemainCount.ToString();
            LblCurrentCount.transform.localPosition = new Vector3(-60, -153);
        }

    }
}
