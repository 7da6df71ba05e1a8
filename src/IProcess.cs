/// <summary>
/// 执行流程（Process）；流程完成时以 ProcessCompletedHandler 通知。
/// </summary>
public interface IProcess
{
}
