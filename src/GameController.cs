/*
 * Keeps per-device usage counters in memory: online seconds, how often each screen opened,
 * purchase counts per item and per hero-buy type, and every button tap in order. The singleton
 * loads them from one PlayerPrefs JSON string when first built. They are written back only when
 * GameControllerCount(true) runs, which EnterBackground does before flushing PlayerPrefs and
 * scheduling local notifications. It also compares the stored day with the server date each second
 * to re-request all module data, and reports device details as a clientAnalyInfo notification.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏控制：简档统计（在线时间、界面打开次数、按钮点击顺序、购买次数，存在 PlayerPrefs），
/// 跨零点刷新数据，切后台时的本地推送
/// </summary>
public class GameController
{
	//统计数据的 PlayerPrefs 键
	private const string saveCountDataKey = "GameControllerCountData";

	//在线秒数
	private long onlineTime = 0;
	/// <summary>
	/// Counters are keyed by an enum name or an item id as text. Values read back from JSON are not
	/// assumed to be long, so AddCount converts them with Convert.ToInt64 instead of casting.
	/// </summary>
	private Dictionary<string, object> dicOpenUICount;
	private Dictionary<string, object> dicBuyPropsCount;
	private Dictionary<string, object> dicBuyHeroCount;
	/// <summary>
	/// Taps are appended in order with no size limit, and the whole list is saved each time.
	/// </summary>
	private List<object> listUIButtonSequence;

	/// <summary>
	/// The constructor is private so only Instance builds the object, and building it reads the
	/// saved counters from PlayerPrefs.
	/// </summary>
	private GameController()
	{
		LoadCountData();
	}

	private static GameController instance;
	public static GameController Instance
	{
		get
		{
			if (instance == null)
				instance = new GameController();
			return instance;
		}
	}

	/// <summary>
	/// The next Instance access reloads counters from PlayerPrefs, so anything counted since the
	/// last save is dropped.
	/// </summary>
	public static void Release()
	{
		instance = null;
	}

	/// <summary>
	/// 记录当天是几号的 PlayerPrefs 键（LoginModule 拉完全部数据后写入）
	/// </summary>
	public string RefreshZeroHourDataKey
	{
		get
		{
			return "RefreshZeroHourData";
		}
	}

	#region 设备信息
	/// <summary>
	/// 启动时上报设备信息（客户端统计，同新手引导的 clientAnalyInfo，clientType = device）
	/// </summary>
	public void SendDeviceInfo()
	{
		Dictionary<string, object> paras = new Dictionary<string, object>();
		paras.Add("platform", Application.platform.ToString());
		paras.Add("deviceId", DeviceUtil.Instance.CallGetDeviceId());
		paras.Add("model", DeviceUtil.Instance.CallGetDeviceModel());
		paras.Add("os", DeviceUtil.Instance.CallGetOSVersion());
		paras.Add("version", DeviceUtil.Instance.CallGetVersionName());
		paras.Add("channel", Utilities.GetPlatformType());
		GameDebug.Log("设备信息：" + MiniJson.Json.Serialize(paras));

		Notification notify = new Notification("clientAnalyInfo", this, null);
		notify["clientType"] = "device";
		notify["params"] = paras;
		notify.Send();
	}
	#endregion

	#region 跨零点刷新
	/// <summary>
	/// 每秒检查：服务器时间过了零点（日期和记下的不同）就重新拉一次全部数据
	/// </summary>
	public void RefreshZeroHourData()
	{
		// Does nothing until the day key has been written once, and while UniqueKey is "0".
		if (!PlayerPrefs.HasKey(RefreshZeroHourDataKey) || LoginData.Instance.UniqueKey == "0")
			return;

		DateTime datetime = GameTimeManager.Instance.getDateTime(GameTimeManager.Instance.getServerTimeMilliSecond());
		// Only the day of the month is stored and compared: stored 14 with a server date on the
		// 15th goes on to refresh.
		if (PlayerPrefs.GetInt(RefreshZeroHourDataKey) == datetime.Day)
			return;

		GameDebug.Log("跨零点，刷新数据！");
		// The day is written before the request, so the next per-second call returns early instead
		// of sending again.
		PlayerPrefs.SetInt(RefreshZeroHourDataKey, datetime.Day);
		LoginModule loginModule = ModuleManager.Instance.GetModule<LoginModule>();
		if (loginModule != null)
			loginModule.SendAllModulesDataMsg(true);
	}
	#endregion

	#region 简档统计
	/// <summary>
	/// Game 每秒调用（isSave = false）累计在线时间；退出时 isSave = true 保存统计
	/// </summary>
	public void GameControllerCount(bool isSave)
	{
		if (isSave)
		{
			SaveCountData();
			return;
		}
		// Adds one per call; because the caller runs once a second, this counts seconds.
		onlineTime++;
	}

	public void AddUIButtonSequence(string buttonSign)
	{
		listUIButtonSequence.Add(buttonSign);
	}

	public void AddOpenUICount(EnumUIType uiType)
	{
		AddCount(dicOpenUICount, uiType.ToString());
	}

	public void AddBuyPropsCount(int itemId)
	{
		AddCount(dicBuyPropsCount, itemId.ToString());
	}

	public void AddBuyHeroCount(EnumBuyHeroType buyType)
	{
		AddCount(dicBuyHeroCount, buyType.ToString());
	}

	private void AddCount(Dictionary<string, object> dic, string key)
	{
		object count;
		// Example: the first purchase of item 1001 stores 1L, and the next turns it into 2.
		if (dic.TryGetValue(key, out count))
			dic[key] = Convert.ToInt64(count) + 1;
		else
			dic.Add(key, 1L);
	}

	private void LoadCountData()
	{
		Dictionary<string, object> data = null;
		// A missing key, an unparsable string or JSON that is not an object all end in an empty
		// dictionary, so every field below takes its default.
		if (PlayerPrefs.HasKey(saveCountDataKey))
			data = MiniJson.Json.Deserialize(PlayerPrefs.GetString(saveCountDataKey)) as Dictionary<string, object>;
		if (data == null)
			data = new Dictionary<string, object>();

		onlineTime = data.ContainsKey("onlineTime") ? Convert.ToInt64(data["onlineTime"]) : 0;
		// A section that is absent or of another type becomes a fresh empty container, so the Add
		// methods never see null.
		dicOpenUICount = (data.ContainsKey("openUI") ? data["openUI"] : null) as Dictionary<string, object> ?? new Dictionary<string, object>();
		dicBuyPropsCount = (data.ContainsKey("buyProps") ? data["buyProps"] : null) as Dictionary<string, object> ?? new Dictionary<string, object>();
		dicBuyHeroCount = (data.ContainsKey("buyHero") ? data["buyHero"] : null) as Dictionary<string, object> ?? new Dictionary<string, object>();
		listUIButtonSequence = (data.ContainsKey("buttonSequence") ? data["buttonSequence"] : null) as List<object> ?? new List<object>();
	}

	private void SaveCountData()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("onlineTime", onlineTime);
		data.Add("openUI", dicOpenUICount);
		data.Add("buyProps", dicBuyPropsCount);
		data.Add("buyHero", dicBuyHeroCount);
		data.Add("buttonSequence", listUIButtonSequence);
		// Only sets the string; it reaches disk when PlayerPrefs.Save runs, as EnterBackground
		// calls next.
		PlayerPrefs.SetString(saveCountDataKey, MiniJson.Json.Serialize(data));
	}
	#endregion

	#region 前后台与本地推送
	public void EnterBackground()
	{
		// The order matters: counters go into PlayerPrefs, Save flushes them, and then
		// notifications are scheduled.
		GameControllerCount(true);
		PlayerPrefs.Save();
		PushLocalNotifications();
	}

	public void EnterForeground()
	{
		ClearPushLocalNotifications();
	}

	/// <summary>
	/// 体力、精力恢复满的时间推送本地通知
	/// </summary>
	public void PushLocalNotifications()
	{
		PlayerModule playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
		if (playerModule == null)
			return;
		// Only a positive countdown schedules a notification, and the countdown is passed as its
		// delay.
		if (playerModule.countDownVitatlyMaxTime > 0)
			DeviceUtil.Instance.AddLocalNotification(playerModule.countDownVitatlyMaxTime, "体力已经恢复满了，快回来继续冒险吧！");
		if (playerModule.countDownEnergyMaxTime > 0)
			DeviceUtil.Instance.AddLocalNotification(playerModule.countDownEnergyMaxTime, "精力已经恢复满了，快回来继续冒险吧！");
	}

	public void ClearPushLocalNotifications()
	{
		// Runs on returning to the foreground, so the notifications scheduled when going to the
		// background do not fire during play.
		DeviceUtil.Instance.ClearAllLocalNotificaiton();
	}
	#endregion
}
