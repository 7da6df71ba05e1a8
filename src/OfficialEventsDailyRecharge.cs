/*
 * Screen for the daily recharge event. It follows the same flow as the daily spending screen, but
 * uses officialDailyRechargeData and the EventPayEveryDay messages. OnLoad registers the init and
 * get-reward handlers and requests the list. The init response stores the data, shows the start
 * and end times, and a coroutine adds one row per ItemList entry. A get-reward response stores the
 * new data and refreshes every row. OfficialEventsDailyRechargeItemData parses one entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfficialEventsDailyRecharge : BaseUI
{

    public UILabel LblStartTime;
    public UILabel LblEndTime;
    public UIGrid Grid;
    public UIButton BtnRecharge;
    GameObject objCell;
    OfficialEventsModule eventsModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsDailyRecharge;
    }

    protected override void OnLoad()
    {
      
        // The handlers are registered before getList sends the request, so the init response is
        // delivered to this screen.
        MessageController.Instance.AddNotification("EventPayEveryDayInit", ResponseGetList);
        MessageController.Instance.AddNotification("EventPayEveryDayGetReward", ResponseRefreshList);
        UIManager.SetButtonEventHandler(BtnRecharge.gameObject, EnumButtonEvent.OnClick, BtnRecharge_Click);
        objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheMeiRiChongZhiUICell") as GameObject;
        eventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        getList();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        // These removals match the registrations in OnLoad, so the released screen stops receiving
        // both messages.
        MessageController.Instance.RemoveNotification("EventPayEveryDayInit", ResponseGetList);
        MessageController.Instance.RemoveNotification("EventPayEveryDayGetReward", ResponseRefreshList);
        base.OnRelease();
    }
 
    void getList()
    {
        Notification n = new Notification("EventPayEveryDayInit", this);
        n["notification_connect_ui"] = true;
        n.Send(true);
    }

    void ResponseGetList(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        
        eventsModule.officialDailyRechargeData.SetData(content);
        show();
    }


    void ResponseRefreshList(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        // New data goes into the module before the rows refresh, since each
        // OfficialEventsDailyRechargeItem reads its state from there.
        eventsModule.officialDailyRechargeData.SetData(content);
       
        foreach (Transform trans in Grid.transform)
        {
            trans.GetComponent<OfficialEventsDailyRechargeItem>().Refresh();
        }
    }

    void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2)
    {
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        // The recharge button makes the same RechargeModule call as the other event screens here.
        rechargeModule.SendRechargeInfoDataMessage(true, false);
    }

    void show()
    {
        OfficialEventsDailyRechargeData rechargeData = eventsModule.officialDailyRechargeData;
        System.DateTime startDateTime = GameTimeManager.Instance.getDateTime(rechargeData.StartTime);
        System.DateTime endDateTime = GameTimeManager.Instance.getDateTime(rechargeData.EndTime);
        // Times are converted through GameTimeManager and formatted as year/month/day
        // hours:minutes.
        LblStartTime.text = string.Format("{0:yyyy/MM/dd HH:mm}", startDateTime);
        LblEndTime.text = string.Format("{0:yyyy/MM/dd HH:mm}", endDateTime);
        // This call starts the overload taking data, which builds the rows; it is not the
        // parameterless request sender.
        StartCoroutine(getList(rechargeData));
    }
    IEnumerator getList(OfficialEventsDailyRechargeData dailyData)
    {
        foreach(OfficialEventsDailyRechargeItemData item in dailyData.ItemList)
        {
            GameObject go = NGUITools.AddChild(Grid.gameObject, objCell);
            go.GetComponent<OfficialEventsDailyRechargeItem>().InitData(item);
        }
        // Reposition runs after one fixed-update step, so the grid positions the rows just added.
        yield return new WaitForFixedUpdate();
        Grid.Reposition();
    }
}

/// <summary>
/// Row data parsed from a server dictionary. A missing "gold", "name", "pid" or "reward" key leaves
/// the matching property at 0 or null.
/// </summary>
public class OfficialEventsDailyRechargeItemData
{
    public OfficialEventsDailyRechargeItemData(Dictionary<string, object> dic)
    {
        if (dic.ContainsKey("gold"))
        {
            Gold = int.Parse(dic["gold"].ToString());
        }
        if (dic.ContainsKey("name"))
        {
            Name = dic["name"].ToString();
        }
        if (dic.ContainsKey("pid"))
        {
            Id = int.Parse(dic["pid"].ToString());
        }
        if (dic.ContainsKey("reward"))
        {
            RewardDict = new Dictionary<int, int>();
            // "reward" holds comma-separated "id=count" pairs; for example, "2001=10" gives {2001:
            // 10}. A repeated id throws from Dictionary.Add, and a non-numeric part throws from
            // int.Parse.
            string[] temp1 = dic["reward"].ToString().Split(',');
            foreach (string s in temp1)
            {
                string[] temp2 = s.Split('=');
                RewardDict.Add(int.Parse(temp2[0]), int.Parse(temp2[1]));
            }
        }
    }
    public int  Id //礼包编号
    {get;set;}
    public string Name
    {get;set;}
    public Dictionary<int, int> RewardDict  //奖励
    {get;set;}
    public int Gold //限定金额
    { get; set; }
}
