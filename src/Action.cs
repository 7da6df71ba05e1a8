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
		OnExecute();
		// Set after OnExecute, so Start is raised only once the action's work has run.
		State = EnumActionState.Start;
	}

	protected virtual void OnExecute() { }

	protected void Finish()
	{
		State = EnumActionState.Completed;
		DoFinish();
	}
	#endregion
}
