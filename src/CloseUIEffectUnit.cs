/// <summary>
/// When executed, closes the mutex UI whose EnumUIType value equals the uiId attribute. A uiId of
/// 0, which includes a missing attribute, closes nothing.
/// </summary>
public class CloseUIEffectUnit : EffectUnit
{
	private int uiId;
	public CloseUIEffectUnit()
	{

	}
	
	public override void Init( System.Xml.XmlNode data )
	{
		if(data.Attributes["uiId"] != null)
		{
			uiId = int.Parse(data.Attributes["uiId"].Value);
		}
	}
	
	public override void OnUpdate( float ElapsedSeconds )
	{
		 
	}
	

	override protected void OnExecute()
	{
		if(uiId != 0)
		{
			UIManager.Instance.CloseMutexUI((EnumUIType)uiId);
		}
	}

	private void FinishEffect()
	{
		Destroy();
		Finish();
	}
}
