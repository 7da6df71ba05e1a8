/*
 * Tracks an idle farm run on one stage. Requests to start, cancel, query state and claim rewards
 * go out as notifications, and the server's replies come back through handlers registered in
 * OnLoad. Each reply is parsed into a FarmEntity. Starting registers a millisecond countdown to
 * endTime, while cancel and state-query replies end the run, keep any pending rewards and drop the
 * countdown. When the countdown fires, the module flags completion and notifies the UI. At load,
 * GetHangData rebuilds the same state from the server snapshot, treating a past endTime as a
 * finished run.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// 挂机关卡实体类
/// </summary>
public class FarmEntity
{
    //挂机结束时间
    public long endTime;
    //挂机时间
    public long farmTime;
    //已经挂机时间
    public long farmedTime;
    //挂机 PID
    public int stageID;
    //奖励 
    public List<GoodsBean> goodsList;

    /// <summary>
    /// Without a farmEntity key every field keeps its default (0 and a null goodsList), which
    /// GetHangData reads as a finished run with no rewards. Inside that key, the four time and
    /// stage fields are required.
    /// </summary>
    public FarmEntity(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("farmEntity"))
        {
            Dictionary<string, object> data = jd["farmEntity"] as Dictionary<string, object>;
            endTime = long.Parse(data["endTime"].ToString());
            farmTime = long.Parse(data["farmTime"].ToString());
            farmedTime = long.Parse(data["farmedTime"].ToString());
            stageID = int.Parse(data["stageID"].ToString());
            if (data.ContainsKey("baseList"))
            {
                goodsList = new List<GoodsBean>();
                List<object> baseList = data["baseList"] as List<object>;
                for (int i = 0; i < baseList.Count; i++)
                {
                    Dictionary<string, object> individualData = baseList[i] as Dictionary<string, object>;
                    GoodsBean goods = GoodsBean.GetGoodsBean(individualData);
                    goodsList.Add(goods);
                }
            }

            if(data.ContainsKey("splList"))
            {
                // Base rewards come first and special rewards are appended after them; goodsList
                // stays null only when both lists are absent.
                if(goodsList == null) goodsList = new List<GoodsBean>();
                List<object> splList = data["splList"] as List<object>;
                for (int i = 0; i < splList.Count; i++)
                {
                    Dictionary<string, object> individualData = splList[i] as Dictionary<string, object>;
                    GoodsBean goods = GoodsBean.GetGoodsBean(individualData);
                    goodsList.Add(goods);
                }
            }
        }
    }
}

public class HangModule : BaseObject, ILoadServerSourceData
{
    /// <summary>
    /// Assigned directly by GetHangData and the countdown callback, which bypasses the property
    /// setter, so those paths send no request.
    /// </summary>
    private bool isHang;
    /// <summary>
    /// -1 means no countdown is registered; GetHangTimeString returns an empty string in that
    /// state.
    /// </summary>
    private int countDowntimeID = -1;
    //挂机关卡
    public int HangDungeonPid = -1;

    /// <summary>
    /// Pending rewards of a finished run, paired with farmedTime; null when nothing is waiting to
    /// be claimed.
    /// </summary>
    public List<GoodsBean> goodsList;
    //单挂机时间
    public long farmedTime;
    //展示挂机奖励
    public List<GoodsBean> showHangRewardList;
    //挂机实体类
    public FarmEntity FarmEntity;
 
    //挂机倒计时完成
    public bool isTimeComplete;

    public HangModule()
    {
        AutoRegisterToModuleManager = true;
    }

    public bool IsHang
    { 
        get {
			return isHang;
		} 

		// Sends the request before any reply and sets the flag at once. Starting uses
		// HangDungeonPid, which is -1 until GetHangData has run.
		set {
			if(value)
            {
                StartFarmHandler(HangDungeonPid);
			}
            else
            {
                CancelFarmHandler();
			}
            isHang = value;
		}
    }

    protected override void OnLoad()
    {
        // Each name and delegate pair here is removed with the same pair in OnRelease.
        MessageController.Instance.AddNotification("startFarmHandler", ResponseStartFarmHandler);
        MessageController.Instance.AddNotification("cancelFarmHandler", ResponseCancelFarmHandler);
        MessageController.Instance.AddNotification("getFarmReward", ResponseGetFarmReward);
        MessageController.Instance.AddNotification("getFarmHandler", ResponseGetFarmState);
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("startFarmHandler", ResponseStartFarmHandler);
        MessageController.Instance.RemoveNotification("cancelFarmHandler", ResponseCancelFarmHandler);
        MessageController.Instance.RemoveNotification("getFarmReward", ResponseGetFarmReward);
        MessageController.Instance.RemoveNotification("getFarmHandler", ResponseGetFarmState);
        base.OnRelease();
    }

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        GetHangData(jsonData);
    }

    public void ResetServerSource()
    {
        
    }

    /// <summary>
    /// The "hang" notification goes out before the reply is parsed. The new entity replaces
    /// FarmEntity and gets its own countdown.
    /// </summary>
    private void BeginHang(Notification notify)
    {
        //发送开始挂机推送
        Notification notification = new Notification("hang", this);
        notification.Send();
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;
        FarmEntity farmEntity = new FarmEntity(jd);
        FarmEntity = farmEntity;
        RegisterCountDownTime(farmEntity);
    }

    /// <summary>
    /// Rewards are stored and announced only when the reply carries goods. The run is always closed
    /// afterwards by dropping the countdown and entity.
    /// </summary>
    private void EndHang(Notification notify)
    {
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;
        FarmEntity farmEntity = new FarmEntity(jd);
        if(farmEntity.goodsList != null)
        {
            goodsList = farmEntity.goodsList;
            farmedTime = farmEntity.farmedTime;
            Notification notificationReward = new Notification("receiveHangReward", this);
            notificationReward.Send();
        }
        //发送结束挂机推送
        Notification notification = new Notification("hang", this);
        notification.Send();

        isTimeComplete = false;
        CountDownTimeModule.Instance.RemoveCountDownTime(countDowntimeID);
        countDowntimeID = -1;
        FarmEntity = null;
    }

    /// <summary>
    /// 获取挂机剩余时间
    /// </summary>
    /// <returns></returns>
    public string GetHangTimeString()
    {
        if(countDowntimeID != -1)
        {
            return getRemainTimeString();
        }
        return string.Empty;
    }

    /// <summary>
    /// 转换剩余时间
    /// </summary>
    /// <returns></returns>
    private string getRemainTimeString()
    {
        if(FarmEntity != null)
        {
            // The start is endTime minus farmTime, so the span is time elapsed since the run
            // began. Example: farmTime 3600000 ms and endTime ten minutes from now give
            // "00:50:00". TimeSpan.Hours drops whole days.
            DateTime start = GameTimeManager.Instance.getDateTime(FarmEntity.endTime - FarmEntity.farmTime);
            DateTime end = GameTimeManager.Instance.getDateTime(GameTimeManager.Instance.getServerTimeMilliSecond());
            TimeSpan span = end - start;
            return string.Format("{0}:{1}:{2}", getTimeString(span.Hours), getTimeString(span.Minutes), getTimeString(span.Seconds));
        }
        return "00:00:00";
    }

    /// <summary>
    /// 时间格式化修改
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private string getTimeString(int time)
    {
        // Pads only 0 to 9; negative values come back unpadded, for example "-5".
        if (time < 10 && time >= 0)
        {
            return "0" + time;
        }
        return string.Empty + time;
    }

    /// <summary>
    /// 开始挂机发送消息
    /// </summary>
    private void StartFarmHandler(int stageID)
    {
        Notification notification = new Notification("startFarmHandler", this);
        notification["notification_connect_ui"] = true;
        notification["stageID"] = stageID;
        notification.Send(true, true);
    }

    /// <summary>
    /// 取消挂机发送消息
    /// </summary>
    private void CancelFarmHandler()
    {
        Notification notification = new Notification("cancelFarmHandler", this);
        notification["notification_connect_ui"] = true;
        notification.Send(true, true);
    }

    /// <summary>
    /// type 2 快速领取  3 立即领取
    /// </summary>
    public void GetFarmReward(int rewardType)
    {
        Notification notification = new Notification("getFarmReward", this);
        notification["getType"] = rewardType;
        notification["notification_connect_ui"] = true;
        notification.Send(true, true);
    }

    /// <summary>
    /// 挂机模式响应
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseStartFarmHandler(Notification notify)
    {
        BeginHang(notify);
    }

    /// <summary>
    /// 取消挂机响应
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseCancelFarmHandler(Notification notify)
    {
        EndHang(notify);
    }

    /// <summary>
    /// 获取挂机奖励响应
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseGetFarmReward(Notification notify)
    {
        GameDebug.LogWarning("ResponseGetFarmReward");
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;
        FarmEntity farmEntity = new FarmEntity(jd);
        // showMap is read from the top level of the reply, not from farmEntity.
        if(jd.ContainsKey("showMap"))
        {
            showHangRewardList = new List<GoodsBean>();
            List<object> baseList = jd["showMap"] as List<object>;
            for (int i = 0; i < baseList.Count; i++)
            {
                GoodsBean goods = GoodsBean.GetGoodsBean(baseList[i] as Dictionary<string, object>);
                showHangRewardList.Add(goods);
            }
        }
        // Pending rewards are cleared whether or not showMap was present.
        goodsList = null;
        farmedTime = 0;

        Notification notification = new Notification("showHangRewardList", this);
        notification.Send();
    }

    private void GetHangData(Dictionary<string, object> jd)
    {
        FarmEntity farmEntity = new FarmEntity(jd);
        HangDungeonPid = farmEntity.stageID;
        // Both sides are server time in milliseconds.
        if (farmEntity.endTime < GameTimeManager.Instance.getServerTimeMilliSecond())
        {
            //挂机时间等于0 有奖励
            if(farmEntity.goodsList != null)
            {
                goodsList = farmEntity.goodsList;
                farmedTime = farmEntity.farmedTime;
                countDowntimeID = -1;
                isHang = false;
            }
            else//挂机时间等于0 无奖励
            {
                countDowntimeID = -1;
                //恢复到初始状态
                goodsList = null;
                farmedTime = 0;
                isHang = false;
            }
        }
        else
        {
            //挂机时间倒计时还没结束
            if (countDowntimeID == -1)
            {
                RegisterCountDownTime(farmEntity);
                FarmEntity = farmEntity;
            }
            else
            {
                CountDownTimeModule.Instance.RemoveCountDownTime(countDowntimeID);
                RegisterCountDownTime(farmEntity);
                FarmEntity = farmEntity;
            }
            // Sets the backing field directly, so no start request is sent for a run the server
            // already reports.
            isHang = true;
        }
    }

    /// <summary>
    /// The reply is routed to ResponseGetFarmState, which closes the run through EndHang.
    /// </summary>
    public void SendGetHangStateMsg()
    {
        Notification notification = new Notification("getFarmHandler", this);
        notification["notification_connect_ui"] = true;
        notification.Send(true, true);
    }

    private void ResponseGetFarmState(Notification notify)
    {
        EndHang(notify);
    }
    
    /// <summary>
    /// Runs when the countdown ends. countDowntimeID is not reset here, so GetHangTimeString keeps
    /// returning a time until EndHang runs.
    /// </summary>
    private void HangCountDownComplete(object obj, CountDownTimeEventArgs args)
    {
        isHang = false;
        isTimeComplete = true;
        Notification notify = new Notification("showHangRewardButton", this);
        notify.Send();
        Notification timeNotify = new Notification("guajiUIComplate", this);
        timeNotify.Send();
    }
    
    private void RegisterCountDownTime(FarmEntity farmEntity)
    {
        isTimeComplete = false;
        // Remaining time is endTime minus server time now, in milliseconds, matching the
        // CountDown_MSecond type.
        long remainTime = farmEntity.endTime - GameTimeManager.Instance.getServerTimeMilliSecond();
        countDowntimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, remainTime, HangCountDownComplete);
    }
}
