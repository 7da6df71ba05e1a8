/// <summary>
/// 命令（Action 是一种命令）。
/// </summary>
public interface ICommand
{
}
