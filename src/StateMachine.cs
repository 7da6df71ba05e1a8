/// <summary>
/// A sprite's state machine. No caller gives it a state, so an update does nothing.
/// </summary>
public class StateMachine
{
    public StateMachine(BaseSprite owner)
    {
    }

    public void SMUpdate(float ElapsedSeconds)
    {
    }
}
