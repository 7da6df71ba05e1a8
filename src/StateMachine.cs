/// <summary>
/// A sprite's state machine: each update runs the current State for its owner. A sprite starts
/// without a state, and then an update does nothing.
/// </summary>
public class StateMachine
{
    private BaseSprite owner;
    private State currentState;

    public StateMachine(BaseSprite owner)
    {
        this.owner = owner;
    }

    public void SMUpdate(float ElapsedSeconds)
    {
        if (currentState != null)
        {
            currentState.Execute(owner, ElapsedSeconds);
        }
    }
}
