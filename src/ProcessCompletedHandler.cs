/// <summary>
/// 流程完成：stoped 为 true 表示流程被强制停止。
/// </summary>
public delegate void ProcessCompletedHandler(IProcess sender, bool stoped);
