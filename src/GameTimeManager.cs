using System;

/// <summary>
/// 服务器时间和游戏计时。服务器时间为 1970-01-01 UTC 起的毫秒数；
/// CheckServerTime 记下服务器与本机的时间差，之后按本机时钟推算服务器时间。
/// </summary>
public class GameTimeManager
{
	private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	//服务器时间 - 本机时间（毫秒）
	private long serverTimeOffset = 0;

	//游戏运行的秒数（Game 每秒加一）
	private long gameTimerCount = 0;

	private GameTimeManager()
	{
	}

	private static GameTimeManager instance;
	public static GameTimeManager Instance
	{
		get
		{
			if (instance == null)
				instance = new GameTimeManager();
			return instance;
		}
	}

	public static void Release()
	{
		instance = null;
	}

	private static long GetLocalTimeMilliSecond()
	{
		return (long)(DateTime.UtcNow - epoch).TotalMilliseconds;
	}

	/// <summary>
	/// 用服务器返回的时间（毫秒）校准
	/// </summary>
	public void CheckServerTime(long serverTime)
	{
		serverTimeOffset = serverTime - GetLocalTimeMilliSecond();
	}

	/// <summary>
	/// 当前服务器时间（毫秒）
	/// </summary>
	public long getServerTimeMilliSecond()
	{
		return GetLocalTimeMilliSecond() + serverTimeOffset;
	}

	/// <summary>
	/// 当前服务器时间（秒）
	/// </summary>
	public long getServerTimeSecond()
	{
		return getServerTimeMilliSecond() / 1000;
	}

	/// <summary>
	/// 毫秒时间转为本地时间
	/// </summary>
	public DateTime getDateTime(long milliSecond)
	{
		return epoch.AddMilliseconds(milliSecond).ToLocalTime();
	}

	/// <summary>
	/// 服务器时间的今天：年-月-日
	/// </summary>
	public string getDateTime()
	{
		return getDateTime(getServerTimeMilliSecond()).ToString("yyyy-MM-dd");
	}

	/// <summary>
	/// 本地时间转为毫秒时间
	/// </summary>
	public long GetTimeStamp(DateTime dateTime)
	{
		return (long)(dateTime.ToUniversalTime() - epoch).TotalMilliseconds;
	}

	/// <summary>
	/// 秒数显示为 时:分:秒
	/// </summary>
	public string getTimeClockText(long second)
	{
		if (second < 0)
			second = 0;
		return string.Format("{0:D2}:{1:D2}:{2:D2}", second / 3600, second % 3600 / 60, second % 60);
	}

	/// <summary>
	/// 到服务器时间的下一个零点还有多少秒
	/// </summary>
	public long GetNextZeroTime()
	{
		DateTime now = getDateTime(getServerTimeMilliSecond());
		DateTime nextZero = now.Date.AddDays(1);
		return (long)(nextZero - now).TotalSeconds;
	}

	/// <summary>
	/// 毫秒时间距今的天数：今天 / 昨天 / N天前
	/// </summary>
	public string GetDiffDayToChinese(long milliSecond)
	{
		DateTime today = getDateTime(getServerTimeMilliSecond()).Date;
		int days = (int)(today - getDateTime(milliSecond).Date).TotalDays;
		if (days <= 0)
			return "今天";
		if (days == 1)
			return "昨天";
		return days + "天前";
	}

	/// <summary>
	/// 毫秒时间显示为 年-月-日 时:分
	/// </summary>
	public string GetTimeDataText(long milliSecond)
	{
		return getDateTime(milliSecond).ToString("yyyy-MM-dd HH:mm");
	}

	/// <summary>
	/// 秒时间显示为 年-月-日 时:分
	/// </summary>
	public string GetTimeSecondDataText(long second)
	{
		return GetTimeDataText(second * 1000);
	}

	/// <summary>
	/// 游戏计时：Game 每秒调用一次
	/// </summary>
	public void AddGameTimerCount()
	{
		gameTimerCount++;
	}
}
