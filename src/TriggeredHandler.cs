/// <summary>
/// 触发器的条件满足。
/// </summary>
public delegate void TriggeredHandler(ITrigger trigger);
