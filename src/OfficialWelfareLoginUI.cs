/*
 * Shows the login-reward list: one cell per login-reward prototype, stacked 100 units apart, plus
 * a label with the current login count. OnLoad builds the rows and subscribes to "eventLogin".
 * OnLoadData then scrolls the drag panel so the first claimable or not-yet-reached row sits at the
 * top. SendGetOfficialWelfareLoginDataMessage sends a claim under "eventLogin". The handler for
 * that name stores the reply in the shared OfficialWelfareModule, rebuilds every cell from it and
 * asks the VIP module to refresh. Missing login data counts as login day 1 here, in IsReceive and
 * in the cells.
 */
using UnityEngine;
using System.Collections.Generic;
public class OfficialWelfareLoginUI : BaseUI
{
    public UIButton button_Close;

    public UILabel label_Days;
    public UIPanel panel_List;

    private GameObject objLoginCell = null;
    private UIDraggablePanel dragPanel = null;
    private OfficialWelfareModule officialWelfareModule = null;
    //key (id)
    private Dictionary<int, LoginRewardPrototype> loginRewardPrototypeDic = new Dictionary<int, LoginRewardPrototype>();

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialWelfareLoginUI;
    }
    protected override void OnLoad()
    {
        dragPanel = panel_List.GetComponent<UIDraggablePanel>();
        officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
        objLoginCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheKaiFuLiBaoUICell") as GameObject;
        // Replaces the empty dictionary created at the field. Its enumeration order sets both the
        // row order in RefreshEventLoginList and the scroll offset in LoginUIOffset, since both
        // walk this same dictionary.
        loginRewardPrototypeDic = PrototypeManager.Instance.GetPrototypeTable<LoginRewardPrototype>((int)PrototypeType.LoginRewardPrototype);

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        // ResponseGetOfficialWelfareLoginData treats every notification under this name as a claim
        // result, so it is removed again in OnRelease.
        MessageController.Instance.AddNotification("eventLogin", ResponseGetOfficialWelfareLoginData);

        // Builds the rows now. The scroll to the first open row happens later, in OnLoadData.
        RefreshEventLoginList(null);
        Show();
        base.OnLoad();
    }
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
    protected override void OnLoadData()
    {
        LoginUIOffset();
        base.OnLoadData();
    }
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("eventLogin", ResponseGetOfficialWelfareLoginData);
        base.OnRelease();
    }
    #region Button触发
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialWelfareLoginUI);
    }
    #endregion
    #region/////////////////////     InputRespond     //////////////////////

    #endregion
    #region/////////////////////    MessageHandler    //////////////////////
    private void Show()
    {
        // Without login data the label shows 1, the same fallback LoginUIOffset uses for its break
        // test.
        if (officialWelfareModule.officialWelfareLoginData != null)
        {
            label_Days.text = "" + officialWelfareModule.officialWelfareLoginData.LoginNum;
        }
        else
        {
            label_Days.text = "1";
        }
    }

    private void RefreshEventLoginList(Notification notify)
    {
        // Rows start at y = 130 and step down by 100, so the third row sits at y = -70.
        // LoginUIOffset relies on this 100-unit spacing when it adds 100 per row.
        float positionY = 130;

        //清空列表
        ClearEventLoginListItem();
        //设置每个cell
        foreach (KeyValuePair<int, LoginRewardPrototype> pair in loginRewardPrototypeDic)
        {
            GameObject objItem = NGUITools.AddChild(panel_List.gameObject, objLoginCell);
            OfficialWelfareLoginUICell cell = objItem.GetComponent<OfficialWelfareLoginUICell>();
            cell.Source = pair.Value;
            objItem.transform.localPosition = new Vector3(0, positionY, 0);
            positionY += -100;
        }
    }

    private void ClearEventLoginListItem()
    {
        // DestroyImmediate removes the old cells at once, so only the rows rebuilt right after
        // remain under panel_List in this frame. A deferred Destroy would keep them until the
        // frame ends.
        OfficialWelfareLoginUICell[] trans = panel_List.GetComponentsInChildren<OfficialWelfareLoginUICell>();
        for (int i = 0; i < trans.Length; i++)
        {
            DestroyImmediate(trans[i].gameObject);
        }
    }

    public void SendGetOfficialWelfareLoginDataMessage(string rewardId)
    {
        // Only the reward id is sent. The result is handled by ResponseGetOfficialWelfareLoginData
        // when an "eventLogin" notification with dictionary content arrives.
        Notification notify = new Notification("eventLogin", this);
        notify["notification_connect_ui"] = true;
        notify["rewardID"] = rewardId;
        notify.Send();
    }

    private void ResponseGetOfficialWelfareLoginData(Notification notify)
    {
        Dictionary<string, object> session = notify.Content as Dictionary<string, object>;
        // The module must be updated before the rebuild, because each cell reads the claimed list
        // and login count from it when its Source is set.
        officialWelfareModule.LoadOfficialWelfareLoginData(session);
        RefreshEventLoginList(null);

        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30223));
        VipModule vipModule = ModuleManager.Instance.GetModule<VipModule>();
        vipModule.SendGetVipInfoMessage();
    }
    private void LoginUIOffset()
    {
        // Walks the rows in table order until IsReceive reports one as claimable, or until a row's
        // day exceeds the login count, adding 100 for each row after the first. Example: days 1–4,
        // login count 2, days 1 and 2 claimed. Row 1 adds nothing, row 2 adds 100, and row 3
        // brings the total to 200 and breaks. The panel rises 200, so the day-3 row moves from y =
        // -70 to 130.
        int loop = 0;
        bool isFirst = false;
        float value = 0;
        bool isHaveReward = false;
        int numHighlight = 0;

        foreach (KeyValuePair<int, LoginRewardPrototype> pair in loginRewardPrototypeDic)
        {
            isHaveReward = false;

            // Once a claimable row is found, the scan stops adding offset but keeps counting
            // claimed rows for the check below.
            if (!isFirst)
            {
                isFirst = IsReceive(pair.Value.PrototypeId, pair.Value.Days, out isHaveReward);
                if (loop != 0)
                {
                    value += 100f;
                }

                //如果当前登录次数 小于 Recieve中Day 则不刷新
                if ((officialWelfareModule.officialWelfareLoginData != null ? officialWelfareModule.officialWelfareLoginData.LoginNum : 1) < pair.Value.Days)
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

        // If every row is claimed, the list keeps its starting position.
        if (numHighlight == loginRewardPrototypeDic.Count)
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
        // Returns true only for a claimable reward: the login count has reached days and the id is
        // absent from RewardList, or, with no login data, days is 1. A claimed reward returns
        // false and sets isHaveReward. A day not yet reached returns false with isHaveReward left
        // false.
        isHaveReward = false;
        bool isFirst = true;
        if (officialWelfareModule.officialWelfareLoginData != null)
        {
            if (officialWelfareModule.officialWelfareLoginData.LoginNum >= days)
            {
                if (officialWelfareModule.officialWelfareLoginData.RewardList.Contains(proId))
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
