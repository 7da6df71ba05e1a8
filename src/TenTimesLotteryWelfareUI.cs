/*
 * Shows a festival event page with start and end times, a description and an accumulated gold
 * figure. ShowUI fills these only while the current festival type is qingrenjie. The single button
 * opens the shop's hero list when the festival is still running and the shop level check passes;
 * otherwise it offers to close this page and the festival events page.
 */
using UnityEngine;

public class TenTimesLotteryWelfareUI : BaseUI
{
	public UILabel lable_ActivityStartTime;
	public UILabel lable_ActivityEndTime;
	public UILabel lable_ActivityDesc;
	public UIButton button_BuyHeroShop;
	public UILabel lable_AccumulatePay;
	
	
	private OfficialFestivalModule festivalModule;
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theOfficialFestivalTenTimesLotteryUI;	
	}
	#region phaseUpdate
	protected override void OnLoad()
	{
		festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
		UIManager.SetButtonEventHandler(button_BuyHeroShop.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_BuyHeroShop);
		
		base.OnLoad();
	}
	
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	
	protected override void OnLoadData()
	{
		ShowUI();
		base.OnLoadData();
	}

	protected override void OnRelease()
	{
		base.OnRelease();
	}
	#endregion
	
	#region showUI
	private void ShowUI()
	{
		// For any other festival type, the labels keep whatever text the prefab had.
		if(festivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.qingrenjie)
		{
			FestivalActiveDetailPrototype festivalActiveDetailPrototype = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106005); 
			// Each lookup is null-checked, so a missing prototype or missing festival data leaves
			// its labels untouched.
			if(festivalActiveDetailPrototype != null)
			{
				lable_ActivityDesc.text = festivalActiveDetailPrototype.Desc;
			}
			
			FestivalActivePrototype festivalActivePrototype = PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>(1105002); 
			if(festivalActivePrototype != null)
			{
				lable_ActivityStartTime.text = festivalActivePrototype.StartTime;
				lable_ActivityEndTime.text = festivalActivePrototype.EndTime;
			}
			
			if(festivalModule.festivalQingRenJieData != null)
			{
				lable_AccumulatePay.text = string.Empty + festivalModule.festivalQingRenJieData.DrawGoldNum;
			}
		}
	}
	#endregion
	
	#region buttonEvent
	private void ButtonOnClick_BuyHeroShop(ButtonScript obj, object args, object param1, object param2)
		{
			if(festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.qingrenjie)
			{
				UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198),ButtonFestivalOver,ButtonFestivalOver);
				return;
			}
			
			// When CheckOpenShopLevel returns false, this method opens nothing.
			if (LevelLimitManager.Instance.CheckOpenShopLevel())
			{
				UIManager.Instance.OpenMutexUI(true,EnumUIType.theShopUI,EnumShopUIListType.buyHeroList);
			}
		}
	
	private void ButtonFestivalOver(ButtonScript obj, object args, object param1, object param2)
		{	
		UIManager.Instance.CloseMutexUI(GetUIType());
		UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialFestivalEventsUI);
	}
	#endregion
}
