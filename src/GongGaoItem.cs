/// <summary>
/// Holds one announcement's ID, title, body text and a stop-server flag as settable properties.
/// </summary>
public class GongGaoItem  
{
	public GongGaoItem() 
	{
	}

	public string ID { get; set; }

	public string Title { get; set; }

	public string Content { get; set; }
	
	public bool IsStopServer { get; set; }
}
