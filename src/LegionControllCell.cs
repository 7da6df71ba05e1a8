/*
 * The guild's bottom navigation bar, built in four layouts (main, main_manager, hall,
 * hall_manager). Each layout is a panel with its own copy of the buttons and a tip sprite for
 * pending applications. Awake binds every copy of a button to one shared handler and subscribes to
 * "ui_legion_fresh", and OnDestroy unsubscribes. SetControllType turns on a layout's panel and its
 * tip, and a refresh applies the layout again, so the tip follows the current application count.
 * The buttons either switch windows or ask legionModule for member or history data.
 */
using UnityEngine;

public class LegionControllCell : MonoBehaviour {
	
	public UIPanel panel_Main;
	public UIPanel panel_MainManager;
	public UIPanel panel_Hall;
	public UIPanel panel_HallManager;

	/// <summary>
	/// These are arrays because each layout panel has its own copy of a button, and every entry
	/// shares one handler.
	/// </summary>
	public UIButton[] button_MainPage;
	public UIButton[] button_Members;
	public UIButton[] button_Chat;
	public UIButton[] button_Dynamic;
	public UIButton[] button_Set;

	public UISprite sprite_MainMembersTips;
	public UISprite sprite_MainManagerMembersTips;
	public UISprite sprite_HallMembersTips;
	public UISprite sprite_HallManegerMembersTips;

	LegionModule legionModule;

	void Awake ()
	{
		legionModule = ModuleManager.Instance.GetModule<LegionModule>();
		for( int i = 0; i < button_MainPage.Length; i++ ){
			UIManager.SetButtonEventHandler(button_MainPage[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MainPage, null, null);
		}
		for( int i = 0; i < button_Members.Length; i++ ){
			UIManager.SetButtonEventHandler(button_Members[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Members, null, null);
		}
		for( int i = 0; i < button_Chat.Length; i++ ){
			UIManager.SetButtonEventHandler(button_Chat[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Chat, null, null);
		}
		for( int i = 0; i < button_Dynamic.Length; i++ ){
			UIManager.SetButtonEventHandler(button_Dynamic[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Dynamic, null, null);
		}
		for( int i = 0; i < button_Set.Length; i++ ){
			UIManager.SetButtonEventHandler(button_Set[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Set, null, null);
		}
		MessageController.Instance.AddNotification( "ui_legion_fresh", ResponseGetLegionMembersListData );
	}
	
	void OnDestroy ()
	{
		MessageController.Instance.RemoveNotification("ui_legion_fresh",  ResponseGetLegionMembersListData);
	}

	public void SetControllType( EnumLegionControllType type )
	{
		// The tip is wanted whenever at least one application is pending.
		bool isTips = false;
		System.Collections.Generic.List<LegionApplyItemData> list = legionModule.GetLegionApplyList();
		if( list.Count > 0 ){
			isTips = true;
		}

		// Each case turns its own panel on and does not turn the others off.
		switch( type )
		{
		case EnumLegionControllType.main:

			// In the main, main_manager and hall layouts the tip shows only for legatus or
			// viceLegatus. hall_manager shows it from the count alone.
			if( legionModule.legionData.MyLegionState == EnumLegionState.legatus || legionModule.legionData.MyLegionState == EnumLegionState.viceLegatus )
			{
				sprite_MainMembersTips.gameObject.SetActive( isTips );
			}else{
				sprite_MainMembersTips.gameObject.SetActive( false );
			}

			panel_Main.gameObject.SetActive( true );
			break;
		case EnumLegionControllType.main_manager:

			if( legionModule.legionData.MyLegionState == EnumLegionState.legatus || legionModule.legionData.MyLegionState == EnumLegionState.viceLegatus )
			{
				sprite_MainManagerMembersTips.gameObject.SetActive( isTips );
			}else{
				sprite_MainManagerMembersTips.gameObject.SetActive( false );
			}
			
			panel_MainManager.gameObject.SetActive( true );
			break;
		case EnumLegionControllType.hall:

			if( legionModule.legionData.MyLegionState == EnumLegionState.legatus || legionModule.legionData.MyLegionState == EnumLegionState.viceLegatus )
			{
				sprite_HallMembersTips.gameObject.SetActive( isTips );
			}else{
				sprite_HallMembersTips.gameObject.SetActive( false );
			}
			
			panel_Hall.gameObject.SetActive( true );
			break;
		case EnumLegionControllType.hall_manager:
			sprite_HallManegerMembersTips.gameObject.SetActive( isTips );
			panel_HallManager.gameObject.SetActive( true );
			break;
		}
	}



	/// <summary>
	/// A guild refresh switches the bar to a main layout, unless it sits on a hall layout, which is kept.
	/// </summary>
	void ResponseGetLegionMembersListData( Notification notify )
	{
		// Hall is tested before hall_manager, and both before the player's state. Outside the
		// hall, a normal member gets main and any other state gets main_manager.
		if( panel_Hall.gameObject.activeSelf )
		{
			SetControllType( EnumLegionControllType.hall );
		}
		else if( panel_HallManager.gameObject.activeSelf )
		{
			SetControllType( EnumLegionControllType.hall_manager );
		}
		else if( legionModule.legionData.MyLegionState == EnumLegionState.normal )
		{
			SetControllType( EnumLegionControllType.main );
		}
		else
		{
			SetControllType( EnumLegionControllType.main_manager );
		}
	}




	void ButtonOnClick_MainPage(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.CloseMutexUI(EnumUIType.theLegionUI);
	}
	
	void ButtonOnClick_Members(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		legionModule.SendGetLegionMembersListMessage( EnumLegionAuditListType.members );
	}

	void ButtonOnClick_Chat(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// The chat window is opened first. Its openType is then set on the instance UIManager
		// returns, so it points back at the legion window.
		UIManager.Instance.OpenMutexUI(true, EnumUIType.theChatUI, EnumChannelType.Hide);
		ChatUI chatUI=UIManager.Instance.GetUI<ChatUI>(EnumUIType.theChatUI);
		chatUI.openType=EnumUIType.theLegionUI;
	}
	
	void ButtonOnClick_Dynamic(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		legionModule.SendGetLegionHistoryMessage();
	}

	void ButtonOnClick_Set(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.OpenMutexUI( false, EnumUIType.theLegionManagerSetUI );
	}
}
