/*
 * Screen for the daily spending event. OnLoad registers the init and get-reward handlers and
 * requests the list. The init response stores the data in
 * OfficialEventsModule.officialDailyCostData, shows the event's time span, and starts a coroutine
 * that adds one row per ItemList entry. A get-reward response, triggered by a row's button, stores
 * the new data and calls Refresh on each row, which re-reads the shared data.
 * OfficialEventsDailyCostItemData parses one list entry from a server dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfficialEventsDailyCost : BaseUI
{

    public UILabel LblStartTime;
    public UILabel LblEndTime;
    public UIGrid Grid;
    public UIButton BtnRecharge;
    GameObject objCell;
    OfficialEventsModule eventsModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsDailyCost;
    }

    protected override void OnLoad()
    {
      
        // Both handlers are added before getList sends the request, so the init response finds its
        // handler.
        MessageController.Instance.AddNotification("EventDailyExpenseInit", ResponseGetList);
        MessageController.Instance.AddNotification("EventDailyExpenseGetReward", ResponseRefreshList);
        UIManager.SetButtonEventHandler(BtnRecharge.gameObject, EnumButtonEvent.OnClick, BtnRecharge_Click);
        objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheMeiRiXiaoFeiUICell") as GameObject;
        eventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        getList();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        // These removals mirror the additions in OnLoad, which stops callbacks to a released
        // screen.
        MessageController.Instance.RemoveNotification("EventDailyExpenseInit", ResponseGetList);
        MessageController.Instance.RemoveNotification("EventDailyExpenseGetReward", ResponseRefreshList);
        base.OnRelease();
    }
 
    void getList()
    {
        Notification n = new Notification("EventDailyExpenseInit", this);
        n["notification_connect_ui"] = true;
        n.Send(true);
    }


    void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2)
    {
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        rechargeModule.SendRechargeInfoDataMessage(true, false);
    }

    void ResponseGetList(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        
        eventsModule.officialDailyCostData.SetData(content);
        show();
    }


    void ResponseRefreshList(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        // The data is stored before the rows refresh, because each row's show reads
        // officialDailyCostData for TotalCost and RewardList.
        eventsModule.officialDailyCostData.SetData(content);
       
        foreach (Transform trans in Grid.transform)
        {
            trans.GetComponent<OfficialEventsDailyCostItem>().Refresh();
        }
    }

    void show()
    {

         OfficialEventsDailyCostData rechargeData = eventsModule.officialDailyCostData;
           System.DateTime startDateTime = GameTimeManager.Instance.getDateTime(rechargeData.StartTime);
         System.DateTime endDateTime = GameTimeManager.Instance.getDateTime(rechargeData.EndTime);
         LblStartTime.text = string.Format("{0:yyyy/MM/dd HH:mm}", startDateTime);
         LblEndTime.text = string.Format("{0:yyyy/MM/dd HH:mm}", endDateTime);
         // This getList overload, the one taking data, is the coroutine that builds rows; the
         // parameterless getList only sends the request.
         StartCoroutine(getList(rechargeData));
    }


    IEnumerator getList(OfficialEventsDailyCostData dailyData)
    {
        foreach (OfficialEventsDailyCostItemData item in dailyData.ItemList)
        {
            GameObject go = NGUITools.AddChild(Grid.gameObject, objCell);
            go.GetComponent<OfficialEventsDailyCostItem>().InitData(item);
        }
        // Reposition waits one fixed-update step so the grid includes the newly added rows.
        yield return new WaitForFixedUpdate();
        Grid.Reposition();
    }
}


/// <summary>
/// Builds one row's data from a server dictionary. Any missing key leaves its property at the
/// default value: 0 for the numbers and null for Name and RewardDict.
/// </summary>
public class OfficialEventsDailyCostItemData
{
    public OfficialEventsDailyCostItemData(Dictionary<string, object> dic)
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
            // The reward string is parsed as comma-separated "id=count" pairs; for example,
            // "1001=5,1002=2" gives {1001: 5, 1002: 2}. A repeated id makes Dictionary.Add throw,
            // and a pair without '=' throws when temp2[1] is read.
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
