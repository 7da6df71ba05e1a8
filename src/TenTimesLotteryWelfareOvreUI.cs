/*
 * Shows the gold value held in the festival module's ValentineGold, with confirm and close buttons
 * that both just close this page.
 */
using UnityEngine;

public class TenTimesLotteryWelfareOvreUI : BaseUI
{
	public UILabel lable_GoldNum;
	public UIButton button_Confirm;
	public UIButton button_Close;
	
	
	private OfficialFestivalModule festivalModule;
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theOfficialFestivalTenTimesLotteryOverUI;	
	}
	#region phaseUpdate
	protected override void OnLoad()
	{
		festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
		UIManager.SetButtonEventHandler(button_Confirm.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Close);
		UIManager.SetButtonEventHandler(button_Close.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Close);
		// The label is set only at load, so a later change to ValentineGold shows only after the
		// page is loaded again.
		lable_GoldNum.text = string.Empty + festivalModule.ValentineGold;
		
		base.OnLoad();
	}
	
	protected override void OnRelease()
	{
		base.OnRelease();
	}
	
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	#endregion
	
	#region buttonEvent
	private void ButtonOnClick_Close(ButtonScript obj,object args,object param1,object param2)
	{
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
	#endregion
}
