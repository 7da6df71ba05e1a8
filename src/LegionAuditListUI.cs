/*
 * Shows a guild's member list and its pending applications as two tabs, with a control bar at the
 * bottom, and lets managers sort or reject applications. OnLoad loads the two row prefabs, builds
 * the bar and wires the buttons. It also subscribes the audit list, the member list and the bar to
 * "RefreshAuditMembersList", and the audit list to "SetLegionAuditSortType", which the sort window
 * sends; OnRelease removes all four subscriptions. Both lists are rebuilt from scratch out of
 * legionModule on each refresh. currListType records the tab on show, so clicking that tab again
 * does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegionAuditListUI : BaseUI {

	private LegionModule legionModule;
	
	public UIButton button_Close;
	public UICheckbox checkBox_Members;
	public UICheckbox checkBox_Audit;

	public UIPanel panel_Down;

	public UIPanel panel_Members;
	public UIPanel panel_MembersList;
	/// <summary>
	/// Loaded once in OnLoad and cloned once per member row by RefreshMembersList.
	/// </summary>
	GameObject objMembersCell;

	public UIPanel panel_Audit;
	public UIPanel panel_AuditList;
	/// <summary>
	/// Loaded once in OnLoad and cloned once per application row by RefreshAuditList.
	/// </summary>
	GameObject objAuditCell;
	public UIButton button_SortTime;
	public UIButton button_RefusedAll;
	public UISprite sprite_AuditNotice;
	public UILabel lable_AuditCout;

	/// <summary>
	/// Holds the bar prefab and is null until the first RefresAddControllCell; once set, later
	/// calls look for old bars under panel_Down and remove them.
	/// </summary>
	GameObject controllCell;

	/// <summary>
	/// Starting tab unless SetUI passes another. CheckOnFrameCheckbox also compares clicks against
	/// it to skip re-clicks.
	/// </summary>
	EnumLegionAuditListType currListType = EnumLegionAuditListType.members;

	#region 初始化UI
	public override EnumUIType GetUIType(){
		return EnumUIType.theLegionAuditListUI;
	}
	protected override void OnLoad(){
		legionModule = ModuleManager.Instance.GetModule<LegionModule>();
		objMembersCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiShenQingUICell_ChenYuan") as GameObject;
		objAuditCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiShenQingUICell_ShenHe") as GameObject;

		// Runs before controllCell is set, so no old bar is looked for. The same method also runs
		// on every RefreshAuditMembersList notification.
		RefresAddControllCell(null);

		UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
		UIManager.SetButtonEventHandler(button_SortTime.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_SortTime, null, null);
		UIManager.SetButtonEventHandler(button_RefusedAll.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_RefusedAll, null, null);


		// param1 carries the tab this checkbox selects; CheckOnFrameCheckbox casts it back to
		// EnumLegionAuditListType.
		UIManager.SetButtonEventHandler(checkBox_Members.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumLegionAuditListType.members, null );
		UIManager.SetButtonEventHandler(checkBox_Audit.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumLegionAuditListType.audit, null );

		MessageController.Instance.AddNotification("RefreshAuditMembersList", RefreshAuditList);
		MessageController.Instance.AddNotification("RefreshAuditMembersList", RefreshMembersList);
		MessageController.Instance.AddNotification("RefreshAuditMembersList", RefresAddControllCell);

		MessageController.Instance.AddNotification("SetLegionAuditSortType", RefreshAuditList);

		if( legionModule.legionData.MyLegionState == EnumLegionState.normal )//如果没有权限，就只能看查手协会信息
		{
			panel_Members.gameObject.SetActive( false );
			checkBox_Audit.gameObject.SetActive( false );
			sprite_AuditNotice.gameObject.SetActive( false );
			lable_AuditCout.gameObject.SetActive( false );
		}
		RefreshNoticeUI();

		base.OnLoad ();
	}
	protected override void SetUI(params object[] uiParams)
	{
		if (uiParams != null && uiParams.Length > 0)
		{
			// When present, the first parameter must be an EnumLegionAuditListType, and it picks
			// the tab OnLoadData opens.
			currListType = (EnumLegionAuditListType)uiParams[0];
		}

		base.SetUI (uiParams);
	}

	protected override void OnLoadData(){
		// Calls SetCheckOnTabState directly rather than CheckOnFrameCheckbox, whose same-tab check
		// would skip the first build of the default tab.
		SetCheckOnTabState( currListType );

		base.OnLoadData ();
	}

	protected override void OnRelease(){
		MessageController.Instance.RemoveNotification("RefreshAuditMembersList", RefreshAuditList);
		MessageController.Instance.RemoveNotification("RefreshAuditMembersList", RefreshMembersList);
		MessageController.Instance.RemoveNotification("RefreshAuditMembersList", RefresAddControllCell);
		MessageController.Instance.RemoveNotification("SetLegionAuditSortType", RefreshAuditList);
		base.OnRelease ();
	}
	#endregion

	#region 界面显示
	void RefresAddControllCell( Notification notify )
	{
		// Skipped on the first call, when no bar has been loaded yet.
		if( controllCell != null )
		{
			// Every LegionControllCell under panel_Down is destroyed at once, so only the bar
			// added below remains.
			LegionControllCell[] cells = panel_Down.GetComponentsInChildren<LegionControllCell>();
			for( int i = 0; i < cells.Length; i++ )
			{
				DestroyImmediate( cells[i].gameObject );
			}
		}

		// The prefab is loaded again on each call and then cloned under panel_Down.
		controllCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiControllCell") as GameObject;
		GameObject obj = NGUITools.AddChild(panel_Down.gameObject,controllCell);

		LegionControllCell cell = obj.GetComponent<LegionControllCell>();

		// Normal members get the hall layout, and any other state gets hall_manager.
		if( legionModule.legionData.MyLegionState == EnumLegionState.normal )
		{
			cell.SetControllType( EnumLegionControllType.hall );
		}else{
			cell.SetControllType( EnumLegionControllType.hall_manager );
		}


	}
	void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{	
		UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionUI );
	}

	void ButtonOnClick_SortTime(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// With no applications there is nothing to sort, so a tip is shown and the sort window
		// stays closed.
		if( legionModule.GetLegionApplyList().Count == 0 )
		{
			UIManager.Instance.OpenMessageTips( LanguageManager.Instance.GetText( 30101 ) ); 
			return;
		}

		UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionAuditSortUI );
	}

	void ButtonOnClick_RefusedAll(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		if( legionModule.GetLegionApplyList().Count == 0 )
		{
			UIManager.Instance.OpenMessageTips( LanguageManager.Instance.GetText( 30101 ) ); 
			return;
		}
		// The reject request is sent only from the confirm callback of this two-button box.
		UIManager.Instance.OpenDoubleMessageBox( LanguageManager.Instance.GetText( 30102 ), ButtonOnClieck_RefuseAllConfire, null );
	}

	void ButtonOnClieck_RefuseAllConfire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// refuseAll targets no single player, so both id arguments are empty.
		legionModule.SendManagerMembersMessage( LegionModule.EnumManagerMembersType.refuseAll, string.Empty, string.Empty );
	}

	void CheckOnFrameCheckbox( ButtonScript obj, System.Object args, System.Object param1, System.Object param2 )
	{
		// Clicking the tab already on show returns without rebuilding its list.
		if( currListType == (EnumLegionAuditListType)param1 )
			return;
		SetCheckOnTabState( (EnumLegionAuditListType)param1 );
	}

	void SetCheckOnTabState( EnumLegionAuditListType param )
	{
		// Stored first, so the next checkbox click compares against the new tab.
		currListType = param;

		// Each case checks one box and unchecks the other. It then shows only its own panel and
		// rebuilds only that panel's list.
		switch( param )
		{
		case EnumLegionAuditListType.members:
			checkBox_Audit.isChecked = false;
			checkBox_Members.isChecked = true;

			panel_Members.gameObject.SetActive(true);
			panel_Audit.gameObject.SetActive(false);

			RefreshMembersList( null );
			break;
		case EnumLegionAuditListType.audit:


			checkBox_Audit.isChecked = true;
			checkBox_Members.isChecked = false;

			panel_Audit.gameObject.SetActive(true);
			panel_Members.gameObject.SetActive(false);

			RefreshAuditList( null );
			break;
		}
	}
	#endregion

	#region 刷新界面
	void RefreshMembersList(Notification notify)
	{
		// Old rows are removed first, then the scroll view is reset to drag amount 0,0, so the new
		// rows are seen from the start.
		ClearMembersListItem();
		UIDraggablePanel dragPanel = panel_MembersList.GetComponent<UIDraggablePanel>();
		dragPanel.SetDragAmount(0, 0, false);
		// Rows are placed 105 units apart going down from y = 65, so the first is at 65, the
		// second at -40 and the third at -145.
		float moveDis = 65;
		foreach( KeyValuePair<string,LegionMembersItemData> list in legionModule.GetLegionMembersList() )
		{
			GameObject obj = NGUITools.AddChild( panel_MembersList.gameObject, objMembersCell );
			LegionAuditListUIMembersCell cell = obj.GetComponent<LegionAuditListUIMembersCell>();
			cell.Source = list.Value;

			obj.transform.localPosition = new Vector3( 0, moveDis, 0 );
			moveDis += -105;
		}
	}

	//清空成员列表
	void ClearMembersListItem()
	{
		LegionAuditListUIMembersCell[] listItem = panel_MembersList.GetComponentsInChildren<LegionAuditListUIMembersCell>();
		for( int i = 0; i < listItem.Length; i++ )
		{
			DestroyImmediate( listItem[i].gameObject );
		}
	}

	void RefreshAuditList(Notification notify)
	{
		// The notice count is updated before the rows, so it matches the list built below.
		RefreshNoticeUI();

		ClearAuditListItem();
		UIDraggablePanel dragPanel = panel_AuditList.GetComponent<UIDraggablePanel>();
		dragPanel.SetDragAmount(0, 0, false);
		// Uses the same 105-unit spacing as the member list, starting at 26: rows sit at 26, -79,
		// -184.
		float moveDis = 26;
		
		// Rows follow the order GetLegionApplySortList returns for legionModule.currSortType,
		// which the sort window writes.
		foreach( LegionApplyItemData data in legionModule.GetLegionApplySortList( legionModule.currSortType ) )
		{
			GameObject obj = NGUITools.AddChild( panel_AuditList.gameObject, objAuditCell );
			LegionAuditListUIAuditCell cell = obj.GetComponent<LegionAuditListUIAuditCell>();
			cell.Source = data;

			obj.transform.localPosition = new Vector3( 0, moveDis, 0 );
			moveDis += -105;
		}
	}
	
	//清空申请列表
	void ClearAuditListItem()
	{
		LegionAuditListUIAuditCell[] listItem = panel_AuditList.GetComponentsInChildren<LegionAuditListUIAuditCell>();
		for( int i = 0; i < listItem.Length; i++ )
		{
			DestroyImmediate( listItem[i].gameObject );
		}
	}

	void RefreshNoticeUI()
	{
		List<LegionApplyItemData> list = legionModule.GetLegionApplyList();
		// A count of 3 shows the notice sprite and sets the label to "3"; a count of zero hides
		// both.
		if( list.Count > 0 ){
			sprite_AuditNotice.gameObject.SetActive( true );
			lable_AuditCout.gameObject.SetActive( true );
			lable_AuditCout.text = string.Empty + list.Count;
		}else{
			sprite_AuditNotice.gameObject.SetActive( false );
			lable_AuditCout.gameObject.SetActive( false );
		}
	}
	#endregion
}
