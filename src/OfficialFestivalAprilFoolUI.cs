/*
 * Shows the dates and description of a festival activity and links to the snatch and arena
 * screens, but only while the current festival type is yurenjie. OnLoad takes the shared
 * OfficialFestivalModule and binds both buttons, and OnLoadData fills the labels once. It reads
 * the same activity prototype (1105004) as the ten-times lottery panel, with a different detail
 * id, so both panels show the same start and end dates. Each button re-checks the festival type on
 * click and otherwise falls back to a message box that closes this panel and the festival events
 * panel.
 */
using UnityEngine;

/// <summary>
/// 愚人节节日活动。
/// </summary>
public class OfficialFestivalAprilFoolUI : BaseUI
{
	public UILabel lable_ActivityStartTime;
	public UILabel lable_ActivityEndTime;
	public UILabel lable_ActivityDesc;
	
	public UIButton button_Santch;
	public UIButton button_Arena;
	
	private OfficialFestivalModule festivalModule;
	
	public override EnumUIType GetUIType ()
	{
		return EnumUIType.theOfficialFestivalYuRenLiHeUI;
	}
	
	protected override void OnLoad ()
	{
		festivalModule = ModuleManager.Instance.GetModule <OfficialFestivalModule> ();
		
		UIManager.SetButtonEventHandler (button_Santch.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Santch);
		UIManager.SetButtonEventHandler (button_Arena.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Arena);
		
		base.OnLoad ();
	}
	
	protected override void SetUI (params object[] uiParams)
	{
		base.SetUI (uiParams);
	}
	
	protected override void OnLoadData ()
	{
		ShowUI ();
		
		base.OnLoadData ();
	}
	
	protected override void OnRelease ()
	{

		base.OnRelease ();
	}

	/// <summary>
	/// 更新UI。
	/// </summary>
	private void ShowUI ()
	{
		// Text is only written during yurenjie; a missing prototype leaves its labels as they are.
		if (festivalModule.GetCurrFestivalType () == EnumOfficialFestivalType.yurenjie) {
			FestivalActiveDetailPrototype prototype = PrototypeManager.Instance.GetPrototype <FestivalActiveDetailPrototype> (1106011);
			if (prototype != null) {
				lable_ActivityDesc.text = prototype.Desc;
			}
			
			FestivalActivePrototype festival = PrototypeManager.Instance.GetPrototype <FestivalActivePrototype> (1105004);
			if (festival != null) {
				lable_ActivityStartTime.text = festival.StartTime;
				lable_ActivityEndTime.text = festival.EndTime;
			}
		}
	}
	
	/// <summary>
	/// 打开夺宝。
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="args">Arguments.</param>
	/// <param name="param1">Param1.</param>
	/// <param name="param2">Param2.</param>
	private void ButtonOnClick_Santch (ButtonScript obj, object args, object param1, object param2)
	{
		if (festivalModule.GetCurrFestivalType () != EnumOfficialFestivalType.yurenjie) {
			UIManager.Instance.OpenMessageBox (LanguageManager.Instance.GetText (30198), ButtonFestivalOver, ButtonFestivalOver);
			return;
		}
		// A failed level check opens nothing; otherwise the snatch screen opens with
		// theOfficialFestivalEventsUI passed as its extra parameter.
		if (LevelLimitManager.Instance.CheckOpenSnatchLevel ()) {
				UIManager.Instance.OpenMutexUI (true, EnumUIType.theSnatchUI, EnumUIType.theOfficialFestivalEventsUI);
			}
	}
	
	/// <summary>
	/// 打开竞技场。
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="args">Arguments.</param>
	/// <param name="param1">Param1.</param>
	/// <param name="param2">Param2.</param>
	private void ButtonOnClick_Arena (ButtonScript obj, object args, object param1, object param2)
	{
		if (festivalModule.GetCurrFestivalType () != EnumOfficialFestivalType.yurenjie) {
			UIManager.Instance.OpenMessageBox (LanguageManager.Instance.GetText (30198), ButtonFestivalOver, ButtonFestivalOver);
			return;
		}
		// Same flow as the snatch button, gated by CheckOpenAreanLevel instead.
		if (LevelLimitManager.Instance.CheckOpenAreanLevel ()) {
				UIManager.Instance.OpenMutexUI (true, EnumUIType.theArenaUI, EnumUIType.theOfficialFestivalEventsUI);
			}
	}
	
	/// <summary>
	/// Both choices of the expired-festival message box route here, so either answer closes this
	/// panel and the festival events panel.
	/// </summary>
	private void ButtonFestivalOver (ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI (GetUIType ());
		UIManager.Instance.CloseMutexUI (EnumUIType.theOfficialFestivalEventsUI);
	}
}
