/*
 * Requests daily task information and task reward chests from the server through notifications and
 * stores the replies in DayTaskEntity. Each reply is handled only when its "code" is 0. After
 * storing the reply, the module tells the UI to refresh, and for rewards it opens the item display
 * with the decoded goods. The handlers are subscribed in OnLoad and removed in OnRelease.
 */
using System.Collections.Generic;

/// <summary>
/// Task模块类实现
/// </summary>
public class TaskModule : BaseObject, IUpdate
{
    public DayTaskEntity DayTaskEntity;

    public TaskModule()
    {
        // Created in the constructor so DayTaskEntity can be read before any server reply arrives.
        DayTaskEntity = new DayTaskEntity();
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        MessageController.Instance.AddNotification("getDayTaskInfo", ResponseGetDayTaskInfoData);
        MessageController.Instance.AddNotification("getDayTaskReward", ResponseGetDayTaskRewardData);
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getDayTaskInfo", ResponseGetDayTaskInfoData);
        MessageController.Instance.RemoveNotification("getDayTaskReward", ResponseGetDayTaskRewardData);
        base.OnRelease();
    }

    public void OnUpdate(float ElapsedSeconds)
    {
    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    public void OnLateUpdate(float ElapsedSeconds)
    {
    }

    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    #region 发

    /// <summary>
    /// 发送
    /// </summary>
    public void SendGetDayTaskInfoMessage()
    {
        // The request is only sent while the main scene is active. In other scenes the call does
        // nothing.
        if (Game.Instance.ChangeSceneId == (int) ENUM_GAME_STATE.MAIN)
        {
            Notification notify = new Notification("getDayTaskInfo", this);
            notify.Send();
        }
    }

    #endregion

    #region 收

    /// <summary>
    /// 接收
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseGetDayTaskInfoData(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;

        // A non-zero code makes the whole reply be ignored, and the UI is not notified.
        if (int.Parse(jsonData["code"].ToString()) == 0)
        {
            if (jsonData.ContainsKey("entity"))
            {
                Dictionary<string, object> entityJsonData =
                    jsonData["entity"] as Dictionary<string, object>;
                // A successful reply without "entity" leaves the stored data as it was, but still
                // triggers the task-list refresh below.
                DayTaskEntity.setData(entityJsonData);
            }

            MessageController.Instance.SendNotification("ui_Load_Task_List", this);
        }
    }

    #region 领取任务奖励

    /// <summary>
    /// 发送 领取任务奖励
    /// </summary>
    /// <param name="rewardPid">指定领取奖励宝箱ID</param>
    public void SendGetDayTaskRewardMessage(int rewardPid)
    {
        var notify = new Notification("getDayTaskReward", this);
        // Along with the chest ID, this puts the "notification_connect_ui" flag on the request.
        notify["notification_connect_ui"] = true;
        notify["pid"] = rewardPid;
        notify.Send();
    }

    /// <summary>
    /// 领取任务奖励反馈信息
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseGetDayTaskRewardData(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        if (int.Parse(jsonData["code"].ToString()) == 0)
        {
            // The reward data is stored before the chest UI is notified, so the refresh reads the
            // updated state.
            DayTaskEntity.setRewardListData(jsonData);
            MessageController.Instance.SendNotification("ui_Fresh_Task_baoxiang", this);
            //获得物品显示
            List<GoodsBean> goodData = Utilities.DecodeShowItemList(jsonData);
            // The item display only opens when DecodeShowItemList returns a list.
            if (goodData != null)
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, new object[] { goodData });
            }
        }
    }
    #endregion

    #endregion
}
