/// <summary>
/// 通知名（值与成员名相同）
/// </summary>
public class NotificationId
{
	/// <summary>
	/// OfficialFestivalModule sends this after firecracker and recharge answers so the screens
	/// refresh.
	/// </summary>
	public const string ui_fresh_explore = "ui_fresh_explore";
	public const string FESTIVAL_EXCHANGEFOOLDAYMAGICBOX = "FESTIVAL_EXCHANGEFOOLDAYMAGICBOX";
}
