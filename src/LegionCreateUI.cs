/*
 * A window for founding a guild with either gold or silver. Each create button checks the currency
 * and validates the typed name through InputLimitManager. Only then does it send a "LegionCreate"
 * notification carrying the name and payment type. A reply on the same notification name feeds the
 * returned dictionary into six legionModule loaders, then closes this window and opens the guild
 * window. The reply subscription exists only between OnLoad and OnRelease.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegionCreateUI : BaseUI {

	private LegionModule legionModule;

	public UIButton button_Close;
	public UIButton button_CreateGold;
	public UIButton button_CreateSilver;
	public UIInput input_LegionName;

	/// <summary>
	/// Copied from the input when a create button is clicked, then read by SendCreateLegionMessage.
	/// </summary>
	private string legionName = string.Empty;

	public override EnumUIType GetUIType(){
		return EnumUIType.theLegionCreateUI;
	}
	
	protected override void OnLoad(){
		legionModule = ModuleManager.Instance.GetModule<LegionModule>();
		UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
		UIManager.SetButtonEventHandler(button_CreateGold.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_CreateGold, null, null);
		UIManager.SetButtonEventHandler(button_CreateSilver.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_CreateSilver, null, null);

		MessageController.Instance.AddNotification("LegionCreate", ResponseCreateLegionData );

		base.OnLoad ();
	}
	
	protected override void SetUI(params object[] uiParams){
		base.SetUI (uiParams);
	}
	
	protected override void OnLoadData(){
		base.OnLoadData ();
	}
	
	protected override void OnRelease(){
		MessageController.Instance.RemoveNotification("LegionCreate", ResponseCreateLegionData );
		base.OnRelease ();
	}
	

	void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{	
		UIManager.Instance.CloseMutexUI( EnumUIType.theLegionCreateUI );
	}

	void ButtonOnClick_CreateGold(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// The Gold property text is parsed as a long. Under 500, the recharge window opens
		// instead: 499 stops here, while 500 continues.
		long goldBase=long.Parse( PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold) );
		if ( goldBase<500 )
		{
			RechargeModule.OpenRechargeUI();
			return;
		}
		legionName = input_LegionName.text;
		// The request goes out only if the name passes the WorldLimit_SocietyCreate check.
		if ( InputLimitManager.Instance.CheckInputLegal(legionName,WordLimitEnum.WorldLimit_SocietyCreate,0) ) {
			SendCreateLegionMessage( EnumCreateLegionType.gold );
		}
	}

	void ButtonOnClick_CreateSilver(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		long silverBase=long.Parse( PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver) );
		// Silver below 500000 shows a red tip using NGUI color tags and sends nothing.
		if ( silverBase<500000 )
		{
			UIManager.Instance.OpenMessageTips("[ff0000]" + LanguageManager.Instance.GetText(20004) + "[-]");
			return;
		}
		
		legionName = input_LegionName.text;
		if ( InputLimitManager.Instance.CheckInputLegal(legionName,WordLimitEnum.WorldLimit_SocietyCreate,0) ) {
			SendCreateLegionMessage( EnumCreateLegionType.silver );
		}
	}

	
	/// <summary>
	/// The values are explicit, but SendCreateLegionMessage sends the member name via ToString,
	/// such as "gold", not 1.
	/// </summary>
	public enum EnumCreateLegionType
	{
		silver = 0,
		gold = 1,
	}

	/// <summary>
	/// Public, and it sends legionName as stored, so a direct call uses the last name a create
	/// button read.
	/// </summary>
	public void SendCreateLegionMessage( EnumCreateLegionType type )
	{
		Notification notify = new Notification("LegionCreate", this);
		notify["notification_connect_ui"] = true;
		notify["legionName"] = legionName;
		notify["legionType"] = type.ToString();
		notify.Send(true, true);
	}


	void ResponseCreateLegionData( Notification notify)
	{
		// Content is cast with as, so any other type passes null to every loader.
		Dictionary<string,object> legionCreateMessageReturn=notify.Content as Dictionary<string,object>;


		legionModule.LoadLegionData( legionCreateMessageReturn );
		legionModule.LoadLegionMembersListData( legionCreateMessageReturn );
		legionModule.LoadLegionHallData( legionCreateMessageReturn );
		legionModule.LoadLegionShopData( legionCreateMessageReturn );
		legionModule.LoadLegionVisiterData( legionCreateMessageReturn );
		legionModule.LoadLegionHistoryListData( legionCreateMessageReturn );


		// The data is loaded before the guild window opens, so that window shows the new guild.
		UIManager.Instance.CloseMutexUI( EnumUIType.theLegionCreateUI );
		UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionUI );

	}


}
