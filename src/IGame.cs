/// <summary>
/// 游戏入口（Game 及其测试入口）。
/// </summary>
public interface IGame
{
}
