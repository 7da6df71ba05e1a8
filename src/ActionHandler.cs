/// <summary>
/// 操作状态改变。
/// </summary>
public delegate void ActionHandler(IAction sender, EnumActionState state);
