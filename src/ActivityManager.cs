/// <summary>
/// 活动副本里用 PVEActivityScene 的两个（活动副本表 1051 的编号）
/// </summary>
public class ActivityManager
{
	/// <summary>
	/// Boss 活动副本
	/// </summary>
	public const int BossSmallId = 10514;

	/// <summary>
	/// 夜间狂欢活动副本
	/// </summary>
	public const int NightMerrySmallId = 10515;
}
