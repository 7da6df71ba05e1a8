/// <summary>
/// Base state whose Enter, Execute and Exit hooks do nothing, while Load stores a parameter string
/// for subclasses.
/// </summary>
public class State
{
		protected string strParameter;

		public State ()
		{
		}

		public virtual void Load (string parameter)
		{
				strParameter = parameter;
		}

		public virtual void Enter (BaseSprite sprite)
		{
		}

		public virtual void Execute (BaseSprite sprite, float ElapsedSeconds)
		{
		}

		public virtual void Exit (BaseSprite sprite)
		{
		}
}
