/*
 * Shows the details of a fixed festival activity and offers a shortcut into the hero shop, but
 * only while the current festival type is yurenjie. OnLoad fetches the shared
 * OfficialFestivalModule and wires the button. OnLoadData then fills the labels from two
 * prototypes read by fixed ids and from the module's festivalQingRenJieData. The button handler
 * checks the festival type again at click time, so a panel left open after the festival shows a
 * message box whose both choices close this panel and the festival events panel.
 */
using UnityEngine;

public class AprilFoolTenTimesLotteryWelfareUI : BaseUI
{
	public UILabel lable_ActivityStartTime;
	public UILabel lable_ActivityEndTime;
	public UILabel lable_ActivityDesc;
	
	public UIButton button_BuyHeroShop;
	public UILabel lable_AccumulatePay;
	
	private OfficialFestivalModule festivalModule;
	
	public override EnumUIType GetUIType ()
	{
		return EnumUIType.theOfficialFestivalYuRenTenTimesLotteryUI;
	}
	
	protected override void OnLoad ()
	{
		festivalModule = ModuleManager.Instance.GetModule <OfficialFestivalModule> ();
		
		UIManager.SetButtonEventHandler (button_BuyHeroShop.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_BuyHeroShop);
		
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
	
	private void ShowUI ()
	{
		// Outside yurenjie nothing is written, so the labels keep whatever text they had.
		if (festivalModule.GetCurrFestivalType () == EnumOfficialFestivalType.yurenjie) {
			FestivalActiveDetailPrototype prototype = PrototypeManager.Instance.GetPrototype <FestivalActiveDetailPrototype> (1106012);
			if (prototype != null) {
				lable_ActivityDesc.text = prototype.Desc;
			}
			
			FestivalActivePrototype festival = PrototypeManager.Instance.GetPrototype <FestivalActivePrototype> (1105004);
			if (festival != null) {
				lable_ActivityStartTime.text = festival.StartTime;
				lable_ActivityEndTime.text = festival.EndTime;
			}
			
			// Without that data the total label is left untouched; with it, DrawGoldNum is shown
			// as plain text.
			if (festivalModule.festivalQingRenJieData != null) {
				lable_AccumulatePay.text = "" + festivalModule.festivalQingRenJieData.DrawGoldNum;
				
			}
		}
	}
	
	/// <summary>
	/// 英雄商店。
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="args">Arguments.</param>
	/// <param name="param1">Param1.</param>
	/// <param name="param2">Param2.</param>
	private void ButtonOnClick_BuyHeroShop (ButtonScript obj, object args, object param1, object param2)
	{
		if (festivalModule.GetCurrFestivalType () != EnumOfficialFestivalType.yurenjie) {
			UIManager.Instance.OpenMessageBox (LanguageManager.Instance.GetText (30198), ButtonFestivalOver, ButtonFestivalOver);
			return;
		}
		// If the level check fails nothing opens; otherwise the shop opens with
		// EnumShopUIListType.buyHeroList as its parameter.
		if (LevelLimitManager.Instance.CheckOpenShopLevel ()) {
			UIManager.Instance.OpenMutexUI (true, EnumUIType.theShopUI, EnumShopUIListType.buyHeroList);
		}
	}
	
	private void ButtonFestivalOver (ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI (GetUIType ());
		UIManager.Instance.CloseMutexUI (EnumUIType.theOfficialFestivalEventsUI);
	}
}
