/*
 * Keeps the player's welfare-gift state. A "welfareAll" notification brings server data that is
 * parsed into the list of open gift types and into the login, level, online, monthly sign-in and
 * rescue sections, and each section sets or clears its red-dot notice. The online gift runs a
 * countdown backed by PlayerPrefs: the day key resets the saved time on a new day, and the time
 * key holds 0 for a fresh timer, the remaining seconds (saved every ten one-second ticks) while it
 * runs, or -1 once it has finished. A request goes out through SendGetOfficialWelfareDataMessage,
 * and the response may open the login or sign-in panel depending on the type sent with it.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class OfficialWelfareModule : BaseObject,ILoadServerSourceData
{
	/// <summary>
	/// Open gift types, filled from the "welfare" array without duplicates; login is dropped once
	/// every login reward is claimed. It is created in OnLoad and set to null in OnRelease, so data
	/// must load between the two.
	/// </summary>
	public List<EnumOfficialWelfareType> allOfficialWelfareList;

	/// <summary>
	/// Id of the running online-gift countdown, or -1 when none runs; saving the remaining time
	/// only happens while it isn't -1.
	/// </summary>
	public int officialWelfareOnLineCountDownId = -1;
	public string officialWelfareOnLineTimeKey = "officialWelfareOnLineTime";
	public string officialWelfareOnLineDayKey = "officialWelfareOnLineDay";

	//登陆礼包数据
	public OfficialWelfareLoginData officialWelfareLoginData;

	//等级礼包数据
	public OfficialWelfareLevelData officialWelfareLevelData;

	//在线礼包数据
	public OfficialWelfareOnLineData officialWelfareOnLineData;

	//月签到礼包数据
	public OfficialWelfareMonthData officialWelfareMonthData;


	/// <summary>
	/// Prototype id of the next online reward being waited for; 0 means there is none left.
	/// </summary>
	public int officialWelfareOnLineNextId;
	public bool isMajorHeroUpLevel;

	/// <summary>
	/// Counts one-second ticks from 0 to 10 between PlayerPrefs writes.
	/// </summary>
	private int saveOnlineTimeCount;

	public OfficialWelfareModule()
	{
		AutoRegisterToModuleManager = true;
	}

	protected override void OnLoad ()
	{
		allOfficialWelfareList = new List<EnumOfficialWelfareType> ();

		// The response to the request sent in SendGetOfficialWelfareDataMessage comes back under
		// this same name.
		MessageController.Instance.AddNotification ("welfareAll", ResponseGetOfficialWelfareData);
		MessageController.Instance.AddNotification ("GameTimerCount_OneSecond", SaveOfficialWelfareOnLineTime);

		base.OnLoad ();
	}

	protected override void OnRelease ()
	{
		MessageController.Instance.RemoveNotification ("welfareAll", ResponseGetOfficialWelfareData);
		MessageController.Instance.RemoveNotification ("GameTimerCount_OneSecond", SaveOfficialWelfareOnLineTime);

		allOfficialWelfareList = null;
		base.OnRelease ();
	}

	public void LoadServerSource(Dictionary<string,object> jsonData) {}
	public void ResetServerSource() {}

	/// <summary>
	/// The open list is filled first because the login step may remove the login type from it.
	/// </summary>
	public void LoadAllOfficialWelfareData(Dictionary<string,object> jd)
	{
		//开放的礼包列表最先解析
		LoadOfficialWelfareData(jd);

		LoadOfficialWelfareLoginData (jd);
		LoadOfficialWelfareLevelData (jd);
		LoadOfficialWelfareOnLineData (jd);
		LoadOfficialWelfareMonthData (jd);

		LoadOfficialWelfareMonkeyData(jd);
	}

	public void LoadOfficialWelfareData(Dictionary<string,object> jd)
	{
		// The "welfare" key must be present; Enum.Parse ignores case and throws on a name that
		// isn't an enum member.
		List<object> welfareList = jd ["welfare"] as List<object>;
		foreach (var item in welfareList) {
			EnumOfficialWelfareType enumItem = (EnumOfficialWelfareType)Enum.Parse (typeof(EnumOfficialWelfareType), item.ToString(), true);
			if (!allOfficialWelfareList.Contains (enumItem)) {
				allOfficialWelfareList.Add (enumItem);
			}
		}
	}

	public void LoadOfficialWelfareLoginData(Dictionary<string,object> jd)
	{
		// When "login" is absent, the data from the previous load is kept.
		if (jd.ContainsKey ("login")) {
			Dictionary<string, object> d = jd ["login"] as Dictionary<string, object>;
			officialWelfareLoginData = OfficialWelfareLoginData.GetOfficialWelfareLoginData (d);
		}

		if (officialWelfareLoginData == null) {
			UINoticeCentre.Instance.AddNoticeUI (EnumNoticeUI.Notice_LoginGift, -1200L, 1); //红点提醒
		} else if (officialWelfareLoginData.RewardList.Count < officialWelfareLoginData.LoginNum) {
			bool isCanReceive = true;
			Dictionary<int,LoginRewardPrototype> totalDic = PrototypeManager.Instance.GetPrototypeTable<LoginRewardPrototype> (1067);
			foreach (KeyValuePair<int,LoginRewardPrototype> kvp in totalDic) {
				if (!officialWelfareLoginData.RewardList.Contains (kvp.Key)) {
					isCanReceive = false;
					break;
				}
			}

			if (!isCanReceive) {
				UINoticeCentre.Instance.AddNoticeUI (EnumNoticeUI.Notice_LoginGift, -1200L, 1); //红点提醒
			} else {
				allOfficialWelfareList.Remove (EnumOfficialWelfareType.login);
				MainUI mainUI = UIManager.Instance.GetUI<MainUI> (EnumUIType.theMainUI);
				if (mainUI != null) {
					mainUI.SetOfficialEventsButton ();
				}
			}
		} else {
			UINoticeCentre.Instance.RemoveNoticeUI (EnumNoticeUI.Notice_LoginGift);
		}
	}

	public void LoadOfficialWelfareLevelData(Dictionary<string,object> jd)
	{
		if (jd.ContainsKey ("level")) {
			Dictionary<string, object> d = jd ["level"] as Dictionary<string, object>;
			officialWelfareLevelData = OfficialWelfareLevelData.GetOfficialWelfareLevelData (d);
		}

		int currentMajorHeroLevel = int.Parse (PlayerPropertyData.Instance.GetPropertyData (EnumBaseProperties.MajorLevel));
		Dictionary<int, LevelRewardPrototype> levelRewardDic = PrototypeManager.Instance.GetPrototypeTable<LevelRewardPrototype> (1069);
		bool isShowLevelGift = false;
		// The loop stops at the first entry whose Level is above the hero's, so only entries
		// before it are checked. Example: hero level 15 and levels 10, 20, 30: level 10 unclaimed
		// shows the dot; if it is claimed, the loop breaks at 20.
		foreach (KeyValuePair<int, LevelRewardPrototype> kvp in levelRewardDic) {
			if (currentMajorHeroLevel >= kvp.Value.Level) {
				if ((officialWelfareLevelData == null) || !officialWelfareLevelData.RewardList.Contains (kvp.Value.PrototypeId)) {
					isShowLevelGift = true;
					break;
				}
			} else {
				break;
			}
		}

		if (isShowLevelGift) {
			UINoticeCentre.Instance.AddNoticeUI (EnumNoticeUI.Notice_LevelGift, -1300L, 1); //红点提醒
		} else {
			UINoticeCentre.Instance.RemoveNoticeUI (EnumNoticeUI.Notice_LevelGift);
		}
	}

	public void LoadOfficialWelfareMonthData(Dictionary<string,object> jd)
	{
		if (jd.ContainsKey ("month")) {
			Dictionary<string, object> d = jd ["month"] as Dictionary<string, object>;
			officialWelfareMonthData = OfficialWelfareMonthData.GetOfficialWelfareMonthData (d);
		}

		// The sign-in dot shows with no data or while fewer rewards are claimed than the month's
		// total.
		if (officialWelfareMonthData == null) {
			UINoticeCentre.Instance.AddNoticeUI (EnumNoticeUI.Notice_SignIn, -1400L, 1); //红点提醒
		} else if (officialWelfareMonthData.CurrentMonthRewardNum < officialWelfareMonthData.CurrentMothTotalNum) {
			UINoticeCentre.Instance.AddNoticeUI (EnumNoticeUI.Notice_SignIn, -1400L, 1); //红点提醒
		} else {
			UINoticeCentre.Instance.RemoveNoticeUI (EnumNoticeUI.Notice_SignIn);
		}
	}

	public void LoadOfficialWelfareOnLineData(Dictionary<string,object> jd)
	{
		if (jd.ContainsKey ("online")) {
			Dictionary<string, object> d = jd ["online"] as Dictionary<string, object>;
			officialWelfareOnLineData = OfficialWelfareOnLineData.GetOfficialWelfareOnLineData (d);

			GameDebug.Log (officialWelfareOnLineData);
		}

		// No online data, or RewardID 0, means the chain starts over at 10701; on a new day or an
		// empty stored day, the saved time resets to 0 so a full countdown starts.
		if (officialWelfareOnLineData == null || (officialWelfareOnLineData.RewardID == 0)) {
			string oldOnLineDay = PlayerPrefs.GetString (officialWelfareOnLineDayKey);
			string currentDay = GameTimeManager.Instance.getDateTime ();
			if ((oldOnLineDay == null) || oldOnLineDay.Equals (string.Empty) || !oldOnLineDay.Equals (currentDay)) {
				PlayerPrefs.SetString (officialWelfareOnLineDayKey, currentDay);
				PlayerPrefs.SetInt (officialWelfareOnLineTimeKey, 0);
			}

			officialWelfareOnLineNextId = 10701;
		} else {
			OnlineTimeRewardPrototype onLinePrototype = PrototypeManager.Instance.GetPrototype<OnlineTimeRewardPrototype> (officialWelfareOnLineData.RewardID);
			// Next of 0 marks the last reward as claimed, so no timer is kept and the saved time
			// is deleted.
			if (onLinePrototype.Next == 0) {
				officialWelfareOnLineNextId = 0;
				PlayerPrefs.DeleteKey (officialWelfareOnLineTimeKey);
			} else {
				officialWelfareOnLineNextId = onLinePrototype.Next;
			}
		}

		// The dot is cleared first and only put back below when the reward is ready.
		UINoticeCentre.Instance.RemoveNoticeUI (EnumNoticeUI.Notice_OnLineGift);

		if (officialWelfareOnLineNextId != 0) {
			OnlineTimeRewardPrototype onLinePrototype = PrototypeManager.Instance.GetPrototype<OnlineTimeRewardPrototype> (officialWelfareOnLineNextId);
			if (onLinePrototype == null) {
				officialWelfareOnLineNextId = 0;
			} else {
				int oldOnLineTime = PlayerPrefs.GetInt (officialWelfareOnLineTimeKey);
				// A missing time key reads as 0, which starts the full prototype Seconds; -1 means
				// the timer already finished, so the dot shows without a new timer; any other
				// value resumes from the saved remaining time, capped at Seconds (for example 420
				// saved with Seconds 300 resumes at 300).
				if (oldOnLineTime == 0) {
					officialWelfareOnLineCountDownId = CountDownTimeModule.Instance.RegisterCountDownTime (EnumCountDownTimeType.CountDown_Second, onLinePrototype.Seconds, OfficialWelfareOnLineCountDownComplete);
				} else if(oldOnLineTime == -1){  //该奖励已领取，但因网络原因礼包数据没有及时更新；
					officialWelfareOnLineCountDownId = -1;
					UINoticeCentre.Instance.AddNoticeUI (EnumNoticeUI.Notice_OnLineGift, -1100L, 1); //红点提醒

				}else{
					if(oldOnLineTime >= onLinePrototype.Seconds){
						GameDebug.Log("在线奖励时间出错啦！！！！！！！！！！！！！！！！！！！！！！！！！！");
						oldOnLineTime = onLinePrototype.Seconds;
					}
					officialWelfareOnLineCountDownId = CountDownTimeModule.Instance.RegisterCountDownTime (EnumCountDownTimeType.CountDown_Second, oldOnLineTime, OfficialWelfareOnLineCountDownComplete);
				}
			}
		} 
	}

	public void LoadOfficialWelfareMonkeyData(Dictionary<string,object> jd)
	{
		// The rescue section is handed as a whole to WuxingshanModule to refresh its entity.
		if (jd.ContainsKey ("rescueSun")) {
			Dictionary<string, object> d = jd ["rescueSun"] as Dictionary<string, object>;
			WuxingshanModule wuxingshanModule = ModuleManager.Instance.GetModule<WuxingshanModule>();

			wuxingshanModule.RefreshRescueSunEntity(d);
		}
	}

	/// <summary>
	/// Writing -1 to both the field and PlayerPrefs stops further saves and lets the next load show
	/// the dot without restarting the timer.
	/// </summary>
	private void OfficialWelfareOnLineCountDownComplete(object obj, CountDownTimeEventArgs args)
	{
		UINoticeCentre.Instance.AddNoticeUI (EnumNoticeUI.Notice_OnLineGift, -1100L, 1); //红点提醒
		officialWelfareOnLineCountDownId = -1;
		PlayerPrefs.SetInt (officialWelfareOnLineTimeKey, -1);
	}

	public void SaveOfficialWelfareOnLineTime(Notification notify)
	{
		// Driven by the one-second game timer, so PlayerPrefs is written about every ten seconds
		// while a countdown runs.
		if (officialWelfareOnLineCountDownId != -1) {
			saveOnlineTimeCount++;
			if(saveOnlineTimeCount >= 10)
			{
				saveOnlineTimeCount = 0;
				SaveOfficialWelfareOnLineTime ();
			}
		}
	}

	public void SaveOfficialWelfareOnLineTime()
	{
		if (officialWelfareOnLineCountDownId != -1) {
			// The remaining time is cast to whole seconds, the same unit used when resuming the
			// countdown in LoadOfficialWelfareOnLineData.
			PlayerPrefs.SetInt (officialWelfareOnLineTimeKey,(int)(CountDownTimeModule.Instance.GetRemainingTime (officialWelfareOnLineCountDownId))); //TimeSpan类型的计时器获取剩余时间方法；
		}
	}

	/// <summary>
	/// Sent with the request and read back in the response to decide which panel, if any, to open.
	/// </summary>
	public enum WelfareDataType{
		all = 0,
		login = 1,
		month = 2
	}

	public void SendGetAllOfficialWelfareDataMessage()
	{
		SendGetOfficialWelfareDataMessage (WelfareDataType.all);
	}

	public void SendGetOfficialWelfareDataMessage(WelfareDataType type)
	{
		Notification notify = new Notification ("welfareAll", this);
		notify ["notification_connect_ui"] = true;
		// The type rides on the notification so that ResponseGetOfficialWelfareData can read it
		// back.
		notify ["notification_context_parameter"] = type;

		notify.Send ();
	}

	//官方活动数据技词完毕后，通知管理类做一些处理；
	private void ResponseGetOfficialWelfareData(Notification notify)
	{
		// The content is expected to be the full dictionary that LoadAllOfficialWelfareData
		// parses.
		Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
		LoadAllOfficialWelfareData (dic);

		// The button is rebuilt after every load, since the list of open gift types may have
		// changed.
		MainUI mainUI = UIManager.Instance.GetUI<MainUI> (EnumUIType.theMainUI);
		if (mainUI != null) {
			mainUI.SetOfficialEventsButton ();
		}

		WelfareDataType type = (WelfareDataType)notify ["notification_context_parameter"];
		switch (type) {
		case WelfareDataType.login: //打开登陆礼包
			UIManager.Instance.OpenMutexUI (true, EnumUIType.theOfficialWelfareLoginUI); //打开官方活动面板
			break;
		case WelfareDataType.month: //打开签到（月）
			UIManager.Instance.OpenMutexUI (true, EnumUIType.theOfficialWelfareSignUI); //打开官方活动面板
			break;
		case WelfareDataType.all:
			break;
		}
	}
}
