/// <summary>
/// Event arguments that carry one arbitrary object in the public body field, set at construction.
/// </summary>
public class CustomEventArgs  : System.EventArgs
{
	public CustomEventArgs(object obj)
	{
		body = obj;
	}
	public object body;
}
