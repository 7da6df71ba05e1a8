/// <summary>
/// 消息名和消息参数名（值与成员名相同）
/// </summary>
public class MessageControllerString
{
	/// <summary>
	/// The constants are in ordinal order (upper case before lower), not grouped by use. Each value
	/// has to stay exactly the text that is sent and listened for, because callers such as
	/// OfficialFestivalModule mix these constants with literal strings for the same names.
	/// </summary>
	public const string GetServerList = "GetServerList";
	public const string PlatFormID = "PlatFormID";
	public const string UserLogin = "UserLogin";
	public const string analyInfo = "analyInfo";
	public const string changePassword = "changePassword";
	public const string code = "code";
	public const string email = "email";
	/// <summary>
	/// OfficialFestivalModule both registers its listener and sends its request under this name, so
	/// the two always agree.
	/// </summary>
	public const string festivalActive = "festivalActive";
	public const string getBossInfo = "getBossInfo";
	public const string getHeroSkin = "getHeroSkin";
	public const string getNotice = "getNotice";
	public const string getPlayerStatus = "getPlayerStatus";
	public const string getTaskEntity = "getTaskEntity";
	public const string getTowerEntity = "getTowerEntity";
	public const string getVipInfo = "getVipInfo";
	public const string legionIsJoin = "legionIsJoin";
	public const string loginServer = "loginServer";
	public const string minu_session = "minu_session";
	public const string minu_uid = "minu_uid";
	public const string newPassword = "newPassword";
	/// <summary>
	/// These three are entry keys on a Notification rather than message names.
	/// OfficialFestivalModule writes notification_connect_ui and notification_context_parameter as
	/// literal strings, so their spelling here must match.
	/// </summary>
	public const string notification_connect_ui = "notification_connect_ui";
	public const string notification_context_parameter = "notification_context_parameter";
	public const string notification_message_error = "notification_message_error";
	public const string oldPassword = "oldPassword";
	public const string password = "password";
	public const string payInfo = "payInfo";
	public const string phoneID = "phoneID";
	public const string platform = "platform";
	public const string platformkuaiyong = "platformkuaiyong";
	public const string playerName = "playerName";
	public const string registerUser = "registerUser";
	public const string serverID = "serverID";
	public const string session = "session";
	public const string storeInfo = "storeInfo";
	public const string uid = "uid";
	public const string verifyMiuiSession = "verifyMiuiSession";
	public const string visitorLogin = "visitorLogin";
	public const string visitorRegister = "visitorRegister";
	public const string welfareAll = "welfareAll";
}
