/*
 * Holds the state of a timed rescue event and its countdown. RescueSunEntity is parsed from a
 * server dictionary holding an end time and two claimed flags. The "resuceMonkey" request sends a
 * rescue type. Its response rebuilds the entity and starts a millisecond countdown to OverTime
 * while the rescue is active, then broadcasts a refresh and a guide-button notification. A
 * one-second timer handler unsubscribes itself once the reward is claimed, or once the rescue is
 * active and PayTotal reaches 6480. In the second case it also stops the countdown.
 * countDownTimeID is -1 whenever no countdown is tracked.
 */
using UnityEngine;
using System.Collections.Generic;

public class RescueSunEntity
{
    public RescueSunEntity(long overTime, bool isGet, bool isGetCloud)
    {
        OverTime = overTime;
        IsGet = isGet;
        IsGetCloud = isGetCloud;
    }

    public long OverTime
    {
        get;
        set;
    }

    public bool IsGet
    {
        get;
        private set;
    }

    public bool IsGetCloud
    {
        get;
        private set;
    }

    public static RescueSunEntity GetRescueSunEntity(Dictionary<string, object> dicData)
    {
        // The keys overTime, get and getCloud must all be present and parseable, or this throws.
        long overTime = long.Parse(dicData["overTime"].ToString());
        bool isGet = bool.Parse(dicData["get"].ToString());
        bool isGetCloud = bool.Parse(dicData["getCloud"].ToString());

        RescueSunEntity entity = new RescueSunEntity(overTime, isGet, isGetCloud);

        return entity;
    }
}

public class WuxingshanModule : BaseObject, ILoadServerSourceData
{
    public RescueSunEntity rescueSunEntity;
    private RechargeModule rechargeModule;

    /// <summary>
    /// -1 means no countdown is tracked; GetTimeString returns empty in that case.
    /// </summary>
    public int countDownTimeID = -1;

    public WuxingshanModule()
    {
        base.AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        MessageController.Instance.AddNotification("resuceMonkey", RefreshRescueSunEntityNotification);
        MessageController.Instance.AddNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);

        rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();

        countDownTimeID = -1;

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("resuceMonkey", RefreshRescueSunEntityNotification);
        MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);

        base.OnRelease();
    }

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {

    }

    public void ResetServerSource()
    {

    }

    private void CountDownComplete(object obj, CountDownTimeEventArgs args)
    {
        // With no entity the stored id is left as it is.
        if (rescueSunEntity == null)
        {
            return;
        }

        countDownTimeID = -1;
    }

    public void SendResuceMonkeyMessage(int type)
    {
        Notification notification = new Notification("resuceMonkey", this);
        notification["notification_connect_ui"] = true;

        notification["rescueType"] = type;

        notification.Send(true, true, null);
    }

    public void RefreshRescueSunEntity(Dictionary<string, object> jd)
    {
        rescueSunEntity = RescueSunEntity.GetRescueSunEntity(jd);
        // A countdown is registered only while the rescue is active.
        if (IsRescue())
        {
            // For example, OverTime 1,000,000 with server time 940,000 leaves 60,000 ms. A zero or
            // negative remainder registers nothing.
            long countDownTime = rescueSunEntity.OverTime - GameTimeManager.Instance.getServerTimeMilliSecond();

            if (countDownTime > 0)
            {
                countDownTimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, countDownTime,
                    CountDownComplete, null);
            }
        }
    }

    public void RefreshRescueSunEntityNotification(Notification notify)
    {
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;

        // The response nests the entity under "rescueSunEntity".
        RefreshRescueSunEntity(jd["rescueSunEntity"] as Dictionary<string, object>);

        // Listeners are notified only after the entity and the countdown have been refreshed.
        Notification refreshNotification = new Notification("RefreshRescueMonkey", this);
        refreshNotification.Send(false);

        Notification guidNotification = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_UntieSeal);
        guidNotification.Send(false);
    }

    public bool IsRescue()
    {
        // Active means an entity exists, it is not yet claimed, and OverTime is positive.
        if (rescueSunEntity != null && !rescueSunEntity.IsGet && rescueSunEntity.OverTime > 0)
        {
            return true;
        }

        return false;
    }

    public bool IsGet()
    {
        if (rescueSunEntity != null)
        {
            return rescueSunEntity.IsGet;
        }

        return false;
    }

    public bool IsGetCloud()
    {
        if (rescueSunEntity != null)
        {
            return rescueSunEntity.IsGetCloud;
        }

        return false;
    }

    public string GetTimeString()
    {
        if (countDownTimeID != -1)
        {
            return CountDownTimeModule.Instance.GetRemainingTimeClockText(countDownTimeID);
        }

        return string.Empty;
    }

    private void TimeCountOneSecondBack(Notification notify)
    {
        // Once claimed, the module stops listening for ticks until OnLoad adds the handler again.
        if (rescueSunEntity != null && IsGet())
        {
            MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);
            return;
        }
        else if (rescueSunEntity != null && IsRescue() && rechargeModule.PayTotal >= 6480)
        {
            // Reached when the rescue is active and PayTotal is at least 6480; any running
            // countdown is stopped and the id reset to -1.
            if (countDownTimeID != -1)
            {
                CountDownTimeModule.Instance.StopCountDownTime(countDownTimeID);
                countDownTimeID = -1;
            }

            MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);
        }
    }
}
