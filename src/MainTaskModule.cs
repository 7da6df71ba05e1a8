/*
 * Keeps the player's main task list in sync with the server through two message channels that are
 * registered on load and removed on release. A task list request carries a refresh mode as its
 * context. The reply rebuilds TaskList and ComplateTaskList from the nested "mainTask" data. It
 * then uses the mode to log, broadcast "refreshTaskList" or open the main task window, and finally
 * checks whether the task icon should close. Claiming a reward shows any granted goods and then
 * re-requests the list in reload mode, so the list view is refreshed after each claim.
 */
using System.Collections.Generic;

public class MainTaskModule : BaseObject, ILoadServerSourceData
{
    /// <summary>
    /// 当前主线任务列表
    /// </summary>
    public List<MainTaskInfo> TaskList { get; private set; }
    /// <summary>
    /// Ids of finished tasks. Stays null until a reply containing "mainTask" arrives, and each such
    /// reply replaces it with a new list.
    /// </summary>
    public List<int> ComplateTaskList { get; private set; }
    public MainTaskModule()
    {
        AutoRegisterToModuleManager = true;
    }

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        
    }

    public void ResetServerSource()
    {
        
    }

    protected override void OnLoad()
    {
        // Each AddNotification here is matched by a RemoveNotification in OnRelease with the same
        // message name and handler.
        MessageController.Instance.AddNotification("getTaskEntity", ResponseGetMainTask);
        MessageController.Instance.AddNotification("getTaskReward", ResponseGetTaskReward);
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getTaskEntity", ResponseGetMainTask);
        MessageController.Instance.RemoveNotification("getTaskReward", ResponseGetTaskReward);
        base.OnRelease();
    }
    #region 领取奖励
    public void SendGetTaskReward(int taskId)
    {
        Notification notify = new Notification("getTaskReward", this, null);
        notify["notification_connect_ui"] = true;
        notify["taskID"] = taskId;
        // The task id is also stored as the context parameter, but ResponseGetTaskReward does not
        // read it.
        notify["notification_context_parameter"] = taskId;
        notify.Send();
    }

    private void ResponseGetTaskReward(Notification notify)
    {
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        // goods is null when the reply holds no items. No window opens then, but the list is still
        // re-requested below.
        List<GoodsBean> goods = Utilities.DecodeShowItemList(dic);
        if (goods != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, goods);
        }

        SendGetMainTaskList(EnumMainTaskRefreshType.ReloadList);
    }

    #endregion

    #region 消息通信接口
    public void SendGetMainTaskList(EnumMainTaskRefreshType refreshType)
    {
        Notification notify = new Notification("getTaskEntity", this, null);
        // The refresh type travels as context and is read back from the reply notification in
        // ResponseGetMainTask, which uses it to choose what to do after the data is rebuilt.
        notify["notification_context_parameter"] = refreshType;
        notify["notification_connect_ui"] = true;
        notify.Send();
    }
    public void SendGetMainTaskListJustRefreshData()
    {
        SendGetMainTaskList(EnumMainTaskRefreshType.RefreshData);
    }
    #endregion
    
    private void ResponseGetMainTask(Notification notify)
    {
        // TaskList is replaced, not cleared, so a list reference a caller took earlier keeps the
        // old tasks. If the reply lacks "mainTask", the new list stays empty.
        TaskList = new List<MainTaskInfo>();
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        if (dic.ContainsKey("mainTask"))
        {
            Dictionary<string, object> temp = dic["mainTask"] as Dictionary<string, object>;
            if (temp.ContainsKey("taskList"))
            {
                List<object> taskArray = temp["taskList"] as List<object>;
                for (int i = 0; i < taskArray.Count; i++)
                {
                    Dictionary<string, object> taskDic = taskArray[i] as Dictionary<string, object>;
                    MainTaskInfo task = new MainTaskInfo(taskDic);
                    TaskList.Add(task);
                }
            }

            if (temp.ContainsKey("completeList"))
            {
                ComplateTaskList = new List<int>();
                List<object> complateTaskArray = temp["completeList"] as List<object>;
                for (int j = 0; j < complateTaskArray.Count; j++)
                {
                    // Entries are parsed from their string form, so both 1005 and "1005" become
                    // 1005.
                    ComplateTaskList.Add(int.Parse(complateTaskArray[j].ToString()));
                }
            }
            else {
                ComplateTaskList = new List<int>();
            }
        }


        // The stored value is the enum that SendGetMainTaskList put there, so the unboxing cast
        // matches.
        EnumMainTaskRefreshType refreshType = (EnumMainTaskRefreshType)notify["notification_context_parameter"];
        switch (refreshType)
        {
            case EnumMainTaskRefreshType.RefreshData:
                //刷新数据，告诉玩家可领取的奖励
                GameDebug.Log("======================刷新了任务数据=========================");
                GameDebug.Log(ComplateTaskList == null ? 0 : ComplateTaskList.Count);
                break;
            case EnumMainTaskRefreshType.ReloadList:
                //重新加载界面，刷数据
                Notification newNotify = new Notification("refreshTaskList",this,null);
                newNotify.Send(false);//这里刷任务列表
                break;
            // OpenMainTaskUI and any value not handled above open the main task window.
            case EnumMainTaskRefreshType.OpenMainTaskUI:
            default:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theMainTaskUI);
                break;
        }
         
        // If the first reply had no "mainTask", ComplateTaskList is still null here and the check
        // is skipped.
        CheckIsTaskComplate();
    }


    public int GetCurrentTaskNum()
    {
        // Returns 0 before the first reply arrives.
        if (TaskList == null)
        {
            return 0;
        }
        else
        {
            return TaskList.Count;
        }
       
    }
    public int GetCurrentTaskNotComplate()
    {
        if (TaskList == null)
        {
            return 0;
        }


        int count = 0;
        foreach (MainTaskInfo mainTask in TaskList)
        {
            // For this quest id the comparison is reversed. With EndPoint 5, a CurrentPoint of 6
            // counts here, while for other tasks a CurrentPoint of 4 counts. A task at exactly
            // EndPoint counts in neither case.
            if (mainTask.TaskPrototype.Quest[0] == "103935")//连续登陆，需要大于
            {
                if (mainTask.CurrentPoint > mainTask.TaskPrototype.EndPoint)
                {
                    count++;
                }
            }
            else if (mainTask.CurrentPoint < mainTask.TaskPrototype.EndPoint)
            {
                count++;
            }


        }
        return count;
    }

    public void CheckIsTaskComplate() {
        // closeMainTaskIcon is sent once the completed ids number at least as many as the quest
        // prototypes fetched with 1113, for example 12 completed against 12 prototypes. Duplicate
        // ids in the completed list also count toward the total.
        List<QuestPrototype> questList = PrototypeManager.Instance.GetPrototypeList<QuestPrototype>(1113);
        if (ComplateTaskList != null && ComplateTaskList.Count >= questList.Count)
        {
            Notification notify = new Notification("closeMainTaskIcon", this, null);
            notify.Send(false);
        }
    }
}
