/// <summary>
/// 好友切磋结束界面切换的场景编号（SceneManager 注册的场景）
/// </summary>
public class SceneName
{
	/// <summary>
	/// 主城
	/// </summary>
	public const int MainScene = (int)SceneID.Main;

	/// <summary>
	/// 锦标赛回放
	/// </summary>
	public const int TournamentScene = (int)SceneID.TournamentPlayBack;

	/// <summary>
	/// 切磋（2V2）战斗回放
	/// </summary>
	public const int BattleScene = (int)SceneID.PvpCombatPlayBack;
}
