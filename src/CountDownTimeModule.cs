/*
 * Runs countdown timers against server time and fires a callback when each one expires.
 * RegisterCountDownTime stores a CountDownTimeData under a new positive id; every OnUpdate
 * recomputes each unpaused timer's passTime from the current server time and, once that time
 * reaches endTime, invokes its handler and drops it. The other public methods read or change a
 * registered timer by id and treat an unknown id as a no-op or a zero or default result. Times are
 * in seconds, or in milliseconds for CountDown_MSecond, and a timer's start and end must use its
 * own unit.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 鍊掕鏃舵鍑芥暟閫氱敤鏁版嵁
/// </summary>
public class CountDownTimeEventArgs : EventArgs
{
    /// <summary>
    /// The object given at registration, passed back unchanged to the handler when the timer fires.
    /// </summary>
    public object paramObject;
    public CountDownTimeEventArgs(object param)
    {
        paramObject = param;
    }
}

/// <summary>
/// 鍊掕鏃舵暟鎹?
/// </summary>
public class CountDownTimeData
{
    public int countDownId;             //鍊掕鏃禝D
    public EnumCountDownTimeType type;  //鍊掕鏃剁被鍨?
    public Int64 startTime;             //鍊掕鏃跺紑濮嬫椂闂达紙宸惧悞浜猴級
    public Int64 endTime;               //鍊掕鏃剁粨鏉熸椂闂达紙宸惧悞浜猴級
    /// <summary>
    /// Elapsed time since startTime as of the last update or registration, in startTime's unit; it
    /// stops changing while the timer is paused.
    /// </summary>
    public Int64 passTime;              //鍊掕鏃惰繃鍘绘椂闂?
    public EventHandler<CountDownTimeEventArgs> eventHandler;
    public object paramObject;

    /// <summary>
    /// While set, OnUpdate skips this timer, so passTime stays put and the handler cannot fire.
    /// </summary>
    private bool isPause;

    public CountDownTimeData()
    {
        isPause = false;
    }

    /// <summary>
    /// Sends this CountDownTimeData as the sender; does nothing when no handler was given.
    /// </summary>
    public void GotEventHandler()
    {
        if (eventHandler != null)
        {
            eventHandler(this, new CountDownTimeEventArgs(paramObject));
        }
    }

    public void SetCountDownTimePause(bool isPause)
    {
        this.isPause = isPause;
    }

    public bool GetCountDownTimePause()
    {
        return this.isPause;
    }

    /// <summary>
    /// Moves the end back to the start, so the next OnUpdate of an unpaused timer finds the time at
    /// or past endTime and fires it; a paused timer waits until it is resumed.
    /// </summary>
    public void FinishNow()
    {
        endTime = startTime;
    }

    /// <summary>
    /// Example: start 1000, end 1060 and passTime 20 give 1060 - 1000 - 20 = 40 left.
    /// </summary>
    public Int64 GetRemainingTime()
    {
        return endTime - startTime - passTime;
    }
}
/// <summary>
/// 鍊掕鏃舵ā鍧?
/// </summary>
public class CountDownTimeModule : BaseObject, IUpdate
{
    /// <summary>
    /// Set by the constructor, so it refers to the most recently constructed module.
    /// </summary>
    public static CountDownTimeModule Instance = null;

    private Dictionary<int, CountDownTimeData> dicCountDownTimes;
    /// <summary>
    /// Last id handed out; ids start at 1 and are not reused, so 0 can stand for no timer.
    /// </summary>
    private int tempCountDownId = 0;

    public CountDownTimeModule()
    {
        AutoRegisterToModuleManager = true;
        Instance = this;
        dicCountDownTimes = new Dictionary<int, CountDownTimeData>();
    }

    protected override void OnLoad()
    {
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    #region IUpdate 鎴愬憳

    public void OnUpdate(float ElapsedSeconds)
    {
        // With no timers, the server time is not read and no key list is allocated.
        if (dicCountDownTimes.Count <= 0)
            return;
        Int64 serverTime = GameTimeManager.Instance.getServerTimeSecond();
        Int64 tempPassTime = serverTime;
        // The keys are copied so that timers can be removed from the dictionary inside the loop
        // without breaking enumeration.
        List<int> timerIds = new List<int>(dicCountDownTimes.Keys);

        for (int i = 0; i < timerIds.Count; ++i)
        {
            int timerId = timerIds[i];
            CountDownTimeData countDownTimeData;
            if (!dicCountDownTimes.TryGetValue(timerId, out countDownTimeData))
                continue;
            if (countDownTimeData.GetCountDownTimePause())
                continue;
            // The server clock is read in seconds, so millisecond timers see it times 1000: at
            // 1005 s the time is 1005000, with no sub-second part.
            if (countDownTimeData.type == EnumCountDownTimeType.CountDown_MSecond)
                tempPassTime = serverTime * 1000;
            else
                tempPassTime = serverTime;

            countDownTimeData.passTime = tempPassTime - countDownTimeData.startTime;
            // The handler runs before removal, so during the callback the timer can still be
            // looked up, and calling RemoveCountDownTime on it there is harmless.
            if (tempPassTime >= countDownTimeData.endTime)
            {//鍊掕鏃舵椂闂村埌锛屽彂閫佹秷鎭€氱煡
                if (dicCountDownTimes.ContainsKey(timerId))
                {
                    countDownTimeData.GotEventHandler();
                    dicCountDownTimes.Remove(timerId);
                }
            }
        }
    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {

    }

    public void OnLateUpdate(float ElapsedSeconds)
    {

    }

    public EnumUpdateOrder Order { get { return EnumUpdateOrder.First; } }
    #endregion

    #region "灞炴€ф帴鍙?

    /// <summary>
    /// 娉ㄥ唽鍊掕鏃跺紑濮嬫椂闂存椂闂?
    /// </summary>
    /// 杩斿洖鍊掕鏃禝D
    public int RegisterCountDownTime(EnumCountDownTimeType type, Int64 startTime, Int64 endTime, EventHandler<CountDownTimeEventArgs> eventHandler, object param)
    {
        CountDownTimeData countDownTimeData = new CountDownTimeData();
        countDownTimeData.type = type;
        countDownTimeData.eventHandler = eventHandler;
        countDownTimeData.paramObject = param;
        countDownTimeData.startTime = startTime;
        countDownTimeData.endTime = endTime;
        // passTime is set at once, so GetPassTime and GetRemainingTime give values before the
        // first update.
        Int64 timeTemp = GameTimeManager.Instance.getServerTimeSecond();
        if (countDownTimeData.type == EnumCountDownTimeType.CountDown_MSecond)
            timeTemp = (timeTemp * 1000);
        countDownTimeData.passTime = timeTemp - startTime;//绔嬪埢璁＄畻宸茬粡杩囧幓鐨勬椂闂?

        return AddCountDownTime(countDownTimeData);
    }

    /// <summary>
    /// 娉ㄥ唽鍊掕鏃剁粨鏉熸椂闂?
    /// </summary>
    /// 杩斿洖鍊掕鏃禝D
    public int RegisterCountDownTime(EnumCountDownTimeType type, Int64 countDownTime, EventHandler<CountDownTimeEventArgs> eventHandler = null, object param = null)
    {
        // Callers that only show the time left pass no handler; the handler and param default to null.
        // Example: server time 1000 s with CountDown_MSecond and a countdown of 5000 gives start
        // 1000000 and end 1005000.
        Int64 st = GameTimeManager.Instance.getServerTimeSecond();
        if (type == EnumCountDownTimeType.CountDown_MSecond)
            st = (st * 1000);
        return RegisterCountDownTime(type, st, st + countDownTime, eventHandler, param);
    }

    private int AddCountDownTime(CountDownTimeData countDownTimeData)
    {
        // A null entry gets id 0 and is not stored.
        if (countDownTimeData == null)
            return 0;
        countDownTimeData.countDownId = ++tempCountDownId;
        dicCountDownTimes.Add(countDownTimeData.countDownId, countDownTimeData);
        return countDownTimeData.countDownId;
    }

    /// <summary>
    /// An unknown id is ignored.
    /// </summary>
    public void RemoveCountDownTime(int countDownTimeID)
    {
        if(dicCountDownTimes.ContainsKey(countDownTimeID))
            dicCountDownTimes.Remove(countDownTimeID);
    }

    private CountDownTimeData GetCountDownTimeData(int countDownTimeID)
    {
        CountDownTimeData countDownTimeData = null;
        dicCountDownTimes.TryGetValue(countDownTimeID, out countDownTimeData);
        return countDownTimeData;
    }

    /// <summary>
    /// 鍋滄/鐘舵€佸€掕鏃?
    /// </summary>
    /// <param name="countDownTimeID"></param>
    public void PauseCountDownTime(int countDownTimeID, bool isPause)
    {
        // Pausing does not move startTime or endTime, so after a resume passTime jumps by the
        // whole paused span, and a timer that ran out meanwhile fires on the next update.
        CountDownTimeData countDownTimeData = GetCountDownTimeData(countDownTimeID);
        if (countDownTimeData == null)
            return;
        countDownTimeData.SetCountDownTimePause(isPause);
    }

    /// <summary>
    /// 绔嬪埢缁堟鍊掕鏃?
    /// </summary>
    /// <param name="countDownTimeID"></param>
    public void StopCountDownTime(int countDownTimeID)
    {
        CountDownTimeData countDownTimeData = GetCountDownTimeData(countDownTimeID);
        if (countDownTimeData == null)
            return;
        countDownTimeData.FinishNow();
    }

    /// <summary>
    /// 鑾峰彇宸茬粡鍊掕鏃剁殑鏃堕棿
    /// </summary>
    /// <param name="countDownTimeID"></param>
    /// <returns></returns>
    public Int64 GetPassTime(int countDownTimeID)
    {
        // Returns the value stored at the last update, not a fresh reading; an unknown id gives 0,
        // the same as a timer that has just started.
        CountDownTimeData countDownTimeData = GetCountDownTimeData(countDownTimeID);
        if (countDownTimeData == null)
            return 0;
        return countDownTimeData.passTime;
    }

    /// <summary>
    /// 鑾峰彇杩樼敓涓嬪浣欑殑鍊掕鏃舵椂闂?
    /// </summary>
    /// <param name="countDownTimeID"></param>
    /// <returns></returns>
    public Int64 GetRemainingTime(int countDownTimeID)
    {
        CountDownTimeData countDownTimeData = GetCountDownTimeData(countDownTimeID);
        if (countDownTimeData == null)
            return 0;
        return countDownTimeData.GetRemainingTime();
    }
    #endregion

    #region "鎺ュ彛"

    /// <summary>
    /// 鑾峰彇杩樼敓涓嬪*鏃躲€?*鍒唡绉掋€勬椂闂存枃鏈?
    /// </summary>
    /// <param name="countDownTimeID"></param>
    /// <returns></returns>
    public string GetRemainingTimeClockText(int countDownTimeID)
    {
        // An unknown id yields "00:00:00".
        CountDownTimeData countDownTimeData = GetCountDownTimeData(countDownTimeID);
        if (countDownTimeData == null)
            return "00:00:00";
        Int64 remainTime = countDownTimeData.GetRemainingTime();
        // Milliseconds become whole seconds by integer division, so 5999 ms is shown as 5 s.
        if(countDownTimeData.type == EnumCountDownTimeType.CountDown_MSecond)
            remainTime = remainTime / 1000;
        return GameTimeManager.Instance.getTimeClockText(remainTime);
    }

    #endregion

    public void SetSyncCountDownTimeData(float subTime)
    {
    }

}
