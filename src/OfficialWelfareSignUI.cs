/*
 * Shows the monthly sign-in rewards. The month table is filtered to the module's current month,
 * one cell per entry is stacked 100 units apart, and OnLoadData scrolls to the first open row.
 * SendGetOfficialWelfareMonthDataMessage sends an "eventMonth" request plus a guide-mask
 * notification for the sign-in button. The "eventMonth" handler stores the reply in
 * OfficialWelfareModule, rebuilds every cell from it and shows a tip. The scroll and claim rules
 * match the login window, except that the month data is read here with no fallback when loading
 * and scrolling.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfficialWelfareSignUI : BaseUI
{
    public UIButton button_Close;
    public UIPanel panel_List;

    private GameObject objSignCell = null;
    private UIDraggablePanel dragPanel = null;
    private OfficialWelfareModule officialWelfareModule = null;
    //key (id)
    private Dictionary<int, MonthRewardPrototype> currMonthRewardPrototype;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialWelfareSignUI;
    }
    protected override void OnLoad()
    {
        dragPanel = panel_List.GetComponent<UIDraggablePanel>();
        officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
        objSignCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheMeiRiQianDaoUICell") as GameObject;
        // officialWelfareMonthData must be loaded before this window opens, because its Month is
        // read below without a null check.
        Dictionary<int, MonthRewardPrototype> allMonthRewardPrototype = PrototypeManager.Instance.GetPrototypeTable<MonthRewardPrototype>(1101);
        // Holds only entries whose Month equals the module's current month, keyed by the same ids
        // as the full table. Its order sets row order and scroll offset.
        currMonthRewardPrototype = new Dictionary<int, MonthRewardPrototype>();
        foreach (var item in allMonthRewardPrototype)
        {
            if (officialWelfareModule.officialWelfareMonthData.Month == item.Value.Month)
            {
                currMonthRewardPrototype.Add(item.Key, item.Value);
            }
        }

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        MessageController.Instance.AddNotification("eventMonth", ResponseGetOfficialWelfareMonthData);

        RefreshEventSignList(null);
        base.OnLoad();
    }
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
    protected override void OnLoadData()
    {
        SignUIOffset();
        base.OnLoadData();
    }
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("eventMonth", ResponseGetOfficialWelfareMonthData);
        base.OnRelease();
    }
    #region Button触发
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialWelfareSignUI);
    }
    #endregion

    #region/////////////////////     InputRespond     //////////////////////

    #endregion

    #region/////////////////////    MessageHandler    //////////////////////
    private void RefreshEventSignList(Notification notify)
    {
        // Rows start at y = 130 and step down by 100, the spacing SignUIOffset assumes when it
        // adds 100 per row.
        float positionY = 130;

        //清空列表
        ClearEventSignListItem();
        //设置每个cell
        foreach (KeyValuePair<int, MonthRewardPrototype> pair in currMonthRewardPrototype)
        {
            GameObject objItem = NGUITools.AddChild(panel_List.gameObject, objSignCell);
            OfficialWelfareSignUICell cell = objItem.GetComponent<OfficialWelfareSignUICell>();
            cell.Source = pair.Value;
            objItem.transform.localPosition = new Vector3(0, positionY, 0);
            positionY += -100;
        }
    }

    private void ClearEventSignListItem()
    {
        // DestroyImmediate clears the old rows now, so only the rebuilt cells remain under
        // panel_List in this frame.
        OfficialWelfareSignUICell[] trans = panel_List.GetComponentsInChildren<OfficialWelfareSignUICell>();
        for (int i = 0; i < trans.Length; i++)
        {
            DestroyImmediate(trans[i].gameObject);
        }
    }

    public void SendGetOfficialWelfareMonthDataMessage(string rewardId)
    {
        // The reward id goes out under "eventMonth"; ResponseGetOfficialWelfareMonthData handles
        // the notification of that name.
        Notification notify = new Notification("eventMonth", this);
        notify["notification_connect_ui"] = true;
        notify["rewardID"] = rewardId;
        notify.Send();

        //--- 前端表现用通知
        Notification notification = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_SignIn);
        // Sent right after the request, without waiting for its reply.
        notification.Send(false);
    }

    private void ResponseGetOfficialWelfareMonthData(Notification notify)
    {
        Dictionary<string, object> session = notify.Content as Dictionary<string, object>;
        // The module is updated before the rebuild, so the new cells see the updated claimed list.
        officialWelfareModule.LoadOfficialWelfareMonthData(session);
        RefreshEventSignList(null);
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30140));
    }

    private void SignUIOffset()
    {
        // Finds the first claimable row, or the first row whose day is past the login count,
        // adding 100 for each row passed after the first. Example: days 1–5, count 1, nothing
        // claimed: row 1 is claimable at loop 0, so value stays 0 and the list does not move. With
        // days 1 and 2 claimed and a count of 3, rows 2 and 3 add 100 each and the panel rises
        // 200.
        int loop = 0;
        bool isFirst = false;
        float value = 0;
        bool isHaveReward = false;
        int numHighlight = 0;

        foreach (KeyValuePair<int, MonthRewardPrototype> pair in currMonthRewardPrototype)
        {
            isHaveReward = false;

            if (!isFirst)
            {
                isFirst = IsReceive(pair.Value.PrototypeId, pair.Value.Days, out isHaveReward);
                if (loop != 0)
                {
                    value += 100f;
                }
                //如果当前登录次数 小于 Recieve中Day 则不刷新
                if (officialWelfareModule.officialWelfareMonthData.LoginNum < pair.Value.Days)
                {
                    break;
                }
            }
            if (isHaveReward)
            {
                numHighlight++;
            }
            loop++;
        }

        // A fully claimed month keeps the list at its start.
        if (numHighlight == currMonthRewardPrototype.Count)
        {
            return;
        }

        if (value > 0)
        {
            Vector3 position = dragPanel.transform.localPosition;
            Vector3 value1 = new Vector3(position.x, position.y + value, position.z);
            dragPanel.SetDragPanelPos(value1);
        }
    }
    /// <summary>
    /// 判定物品是否领取过
    /// </summary>
    /// <param name="proId">判定物品Id</param>
    /// <param name="days">物品在第多少天可领取</param>
    /// <param name="isHaveReward">是否被领取过</param>
    /// <returns></returns>
    private bool IsReceive(int proId, int days, out bool isHaveReward)
    {
        // Returns true only for a claimable reward: the day is reached and the id is absent from
        // RewardList, or, with no month data, days is 1. A claimed reward sets isHaveReward and
        // returns false.
        isHaveReward = false;
        bool isFirst = true;
        if (officialWelfareModule.officialWelfareMonthData != null)
        {
            if (officialWelfareModule.officialWelfareMonthData.LoginNum >= days)
            {
                if (officialWelfareModule.officialWelfareMonthData.RewardList.Contains(proId))
                {
                    //已经领取
                    isFirst = false;
                    isHaveReward = true;
                }
            }
            else
            {
                isFirst = false;
            }
        }
        else
        {
            if (days != 1)
            {
                isFirst = false;
            }
        }
        return isFirst;
    }
    #endregion
}
