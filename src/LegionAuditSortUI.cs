/*
 * A sort picker for the application list. Each sort button writes its type into
 * legionModule.currSortType at once and moves the single visible marker. Confirm then sends
 * "SetLegionAuditSortType" so the list is rebuilt in the new order, while Close and Cancel only
 * close the window. Because the setting lives in the module, the window reopens with the last
 * chosen type marked.
 */
using UnityEngine;

public class LegionAuditSortUI : BaseUI {

	private LegionModule legionModule;
	
	public UIButton button_Close;
	public UIButton button_Confire;
	public UIButton button_Cancle;
	public UIButton button_TimeSort,button_LevelSort,button_AttackSort,button_RankSort;
	public UISprite[] sprite_SortSign;
	
	public override EnumUIType GetUIType(){
		return EnumUIType.theLegionAuditSortUI;
	}
	
	protected override void OnLoad(){
		legionModule = ModuleManager.Instance.GetModule<LegionModule>();
		UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
		UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
		UIManager.SetButtonEventHandler(button_Cancle.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Cancle, null, null);
		UIManager.SetButtonEventHandler(button_TimeSort.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_TimeSort, null, null);
		UIManager.SetButtonEventHandler(button_LevelSort.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LevelSort, null, null);
		UIManager.SetButtonEventHandler(button_AttackSort.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AttackSort, null, null);
		UIManager.SetButtonEventHandler(button_RankSort.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_RankSort, null, null);

		// All markers start hidden, then the module's current type is marked.
		for( int i = 0; i < sprite_SortSign.Length; i++ )
		{
			sprite_SortSign[i].gameObject.SetActive( false );
		}
		SetSortSign( legionModule.currSortType );
		
		base.OnLoad ();
	}
	
	protected override void SetUI(params object[] uiParams){
		base.SetUI (uiParams);
	}
	
	protected override void OnLoadData(){
		base.OnLoadData ();
	}
	
	protected override void OnRelease(){
		base.OnRelease ();
	}
	
	void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{	

		UIManager.Instance.CloseMutexUI( GetUIType() ); 
	}

	void ButtonOnClick_Confire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// Subscribers get this window as the sender. The audit list ignores the payload and reads
		// currSortType from the module.
		MessageController.Instance.SendNotification("SetLegionAuditSortType", this );

		UIManager.Instance.CloseMutexUI( GetUIType() );
	}

	/// <summary>
	/// Cancel only closes the window; the sort type stays whatever SetSortSign last stored.
	/// </summary>
	void ButtonOnClick_Cancle(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.CloseMutexUI( GetUIType() );
	}

	void ButtonOnClick_TimeSort(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		SetSortSign( EnumLegionApplySortType.time );
	}

	void ButtonOnClick_LevelSort(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		SetSortSign( EnumLegionApplySortType.level );
	}

	void ButtonOnClick_AttackSort(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		SetSortSign( EnumLegionApplySortType.attackPower );
	}

	void ButtonOnClick_RankSort(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		SetSortSign( EnumLegionApplySortType.rank  );
	}

	void SetSortSign( EnumLegionApplySortType sortType )
	{
		// Stored before any confirm, so the module already holds the new type when Confirm fires.
		legionModule.currSortType = sortType;

		for( int i = 0; i < sprite_SortSign.Length; i++ )
		{
			sprite_SortSign[i].gameObject.SetActive( false );
		}

		// sprite_SortSign is indexed by the enum's integer value. It needs an entry at every index
		// the enum uses, in the same order; for example, rank lights the marker at (int)rank.
		sprite_SortSign[(int)sortType].gameObject.SetActive( true );
	}



	
}
