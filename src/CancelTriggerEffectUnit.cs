/*
 * When executed, cancels every trigger whose prototype ID equals the triggerID attribute, then
 * lets the base unit complete. Init only reads that ID, which stays 0 if the attribute is absent.
 */
using System.Collections.Generic;

public class CancelTriggerEffectUnit : EffectUnit
{
	private int triggerID;
	private List<ITrigger> triggers;
	public CancelTriggerEffectUnit()
	{
		
	}
	
	public override void Init( System.Xml.XmlNode data )
	{
		base.Init(data);
		
		if ( data.Attributes["triggerID"] != null )
		{
			triggerID = int.Parse( data.Attributes["triggerID"].Value );
		}
	}
	
	public override void OnUpdate( float ElapsedSeconds )
	{
		
	}
	
	public EnumUpdateOrder Order
	{
		get
		{
			//第一个驱动
			return EnumUpdateOrder.First;
		}
	}
	
	override protected void OnCancel()
	{
		base.OnCancel();
	}
	
	override protected void OnExecute()
	{
		// The lookup happens at execution time, so it matches triggers registered after Init.
		triggers = TriggerManager.Instance.GetTriggerByPrototypeID(triggerID);
		for(int i=0;i<triggers.Count;++i )
		{
			triggers[i].Cancel();
		}
		
		base.OnExecute();
	}
}
