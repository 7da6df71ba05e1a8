/// <summary>
/// Base unit of work that reports its state through ActionStateChanged: Execute sets Start and runs
/// OnExecute, then a subclass's Finish or an outside Cancel raises the event with Completed or
/// Canceled.
/// </summary>
public abstract class Action : IAction, ICommand
{

	private EnumActionState state;
	public event ActionHandler ActionStateChanged;

	bool waitingForCompleted;

	protected Action()
	{


	}
	public void Cancel()
	{
		state = EnumActionState.Canceled;
		OnCancel();
		DoFinish();
	}
	/// <summary>
	/// Raises the event even when the state did not change, unlike the State setter, so repeated
	/// Finish or Cancel calls report again.
	/// </summary>
	private void DoFinish()
	{
		if (ActionStateChanged != null)
		{
			ActionStateChanged(this, state);
		}
	}
	protected virtual void OnCancel() { }

	#region IAction Members
	public bool WaitingToCompleted
	{
		get
		{
			return waitingForCompleted;
		}
		set
		{
			waitingForCompleted = value;
		}
	}
	public EnumActionState State
	{
		get { return state; }
		private set
		{
			if (state != value)
			{
				state = value;
				if (ActionStateChanged != null)
				{
					ActionStateChanged(this, value);
				}
			}
		}
	}

	public void Execute()
	{
		// Set before OnExecute, so a Completed state raised by the action's work is not overwritten.
		State = EnumActionState.Start;
		OnExecute();
	}

	protected virtual void OnExecute() { }

	protected void Finish()
	{
		state = EnumActionState.Completed;
		DoFinish();
	}
	#endregion
}
