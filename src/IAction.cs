/// <summary>
/// 流程（Process）里的一个操作。
/// </summary>
public interface IAction
{
	/// <summary>
	/// 操作状态改变（开始、完成、取消）
	/// </summary>
	event ActionHandler ActionStateChanged;

	/// <summary>
	/// 是否要等它完成，流程才往下走
	/// </summary>
	bool WaitingToCompleted { get; }

	EnumActionState State { get; }

	void Execute();

	void Cancel();
}
