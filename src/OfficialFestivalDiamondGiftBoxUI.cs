/*
 * Shows progress toward a gold reward during qingrenjie. The display covers accumulated payment,
 * progress within the current block of getMaxReward, how many rewards can be claimed now, and how
 * much more payment reaches the next block. RefreshUI runs once on load with no notification and
 * again on every FESTIVAL_EXCHANGEDIAMOND notification. It hands that notification to the module
 * first, so the module's data is updated before the labels are recomputed. The claim and preview
 * buttons act only during qingrenjie; otherwise they open a message box that closes this panel and
 * the festival events panel.
 */
using UnityEngine;

/// <summary>
/// 钻石礼盒活动UI。
/// </summary>
public class OfficialFestivalDiamondGiftBoxUI : BaseUI
{
	public UILabel lable_ActivityStartTime;
	public UILabel lable_ActivityEndTime;
	public UILabel lable_ActivityDesc;
	
	public UIButton button_GetReward;
	public UIButton button_RewardPreview;
	
	public UILabel lable_AgainPayGold;			// 再充数量
	public UILabel lable_AgainGetNum;				// 再充可领取数量
	
	public UILabel lable_slider;
	public UISlider slider_Pay;					// 当前进度
	public UILabel lable_GetRewardNum;	// 可领取
	public UILabel lable_AccumulatePay;	// 累计数量
	
	private OfficialFestivalModule festivalModule;
	/// <summary>
	/// Size of one reward block; each full block of GoldNum is worth 25 in the claimable count.
	/// </summary>
	private int getMaxReward = 1314;
	
	public override EnumUIType GetUIType ()
	{
		return EnumUIType.theOfficialFestivalZuanShigLiHeUI;
	}
	
	protected override void OnLoad ()
	{
		festivalModule = ModuleManager.Instance.GetModule <OfficialFestivalModule> ();

		UIManager.SetButtonEventHandler (button_GetReward.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GetReward);
		UIManager.SetButtonEventHandler (button_RewardPreview.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_RewardPreview);

		MessageController.Instance.AddNotification ("FESTIVAL_EXCHANGEDIAMOND", RefreshUI);
		base.OnLoad ();
	}
	
	protected override void SetUI (params object[] uiParams)
	{
		base.SetUI (uiParams);
	}
	
	protected override void OnLoadData ()
	{
		RefreshUI(null);
		base.OnLoadData ();
	}
	
	protected override void OnRelease ()
	{
		MessageController.Instance.RemoveNotification ("FESTIVAL_EXCHANGEDIAMOND", RefreshUI);
		base.OnRelease ();
	}
	
	private void RefreshUI (Notification notify)
	{
		// A null notify means a plain redraw from the current module data.
		if (notify != null) {
			festivalModule.ResponseZuanShiLihe (notify);
		}
		
		if (festivalModule.GetCurrFestivalType () == EnumOfficialFestivalType.qingrenjie) {
			FestivalActiveDetailPrototype prototype = PrototypeManager.Instance.GetPrototype <FestivalActiveDetailPrototype> (1106006);
			if (prototype != null) {
				lable_ActivityDesc.text = prototype.Desc;
			}
			
			FestivalActivePrototype festival = PrototypeManager.Instance.GetPrototype <FestivalActivePrototype> (1105002);
			if (festival != null) {
				lable_ActivityStartTime.text = festival.StartTime;
				lable_ActivityEndTime.text = festival.EndTime;
			}
			
			// Disabled up front and enabled only when at least one whole block has been reached.
			button_GetReward.isEnabled = false;
			if (festivalModule.festivalQingRenJieData != null) {
				lable_AccumulatePay.text = "" + festivalModule.festivalQingRenJieData.AllGoldNum;
				
				// Integer division drops the partial block: GoldNum 3000 gives 3000 / 1314 = 2
				// blocks, so 50.
				long num = festivalModule.festivalQingRenJieData.GoldNum / getMaxReward * 25;
				
				lable_slider.text = festivalModule.festivalQingRenJieData.GoldNum + "/" + getMaxReward;
				
				// The float cast keeps the fraction, e.g. 3000 / 1314 ≈ 2.28.
				slider_Pay.sliderValue = (float)festivalModule.festivalQingRenJieData.GoldNum / getMaxReward;
				
				lable_GetRewardNum.text = "" + num;
				
				if (num > 0) {
					button_GetReward.isEnabled = true;
					// Gold still needed to finish the current block is 1314 - 3000 % 1314 = 942,
					// after which the count becomes 3942 / 1314 * 25 = 75. When GoldNum is an
					// exact multiple of 1314 this is a full 1314.
					long agetPay = getMaxReward - festivalModule.festivalQingRenJieData.GoldNum % getMaxReward;
					
					lable_AgainPayGold.text = "" + agetPay;
					
					num = (festivalModule.festivalQingRenJieData.GoldNum + agetPay) / getMaxReward * 25;
					lable_AgainGetNum.text = "" + num;
				}
				else {
					
					
					// Same calculation as the branch above; here the claim button stays disabled.
					long agetPay = getMaxReward - festivalModule.festivalQingRenJieData.GoldNum % getMaxReward;
					lable_AgainPayGold.text = "" + agetPay;
					
					num = (festivalModule.festivalQingRenJieData.GoldNum + agetPay) / getMaxReward * 25;
					lable_AgainGetNum.text = "" + num;
				}
			}
			else {
				// Without data the panel shows a zero total and one full block, worth 25, still to
				// pay.
				lable_AccumulatePay.text ="0";
				lable_slider.text = "0" + "/" + getMaxReward;
				slider_Pay.sliderValue = 0f;
				lable_GetRewardNum.text = "0";

				lable_AgainPayGold.text = "" + getMaxReward;
				lable_AgainGetNum.text = "25";
			}
		}
	}
	
	private void ButtonOnClick_GetReward (ButtonScript obj, object args, object param1, object param2)
	{
		if (festivalModule.GetCurrFestivalType () != EnumOfficialFestivalType.qingrenjie) {
			UIManager.Instance.OpenMessageBox (LanguageManager.Instance.GetText (30198), ButtonFestivalOver, ButtonFestivalOver);
			return;
		}
		
		festivalModule.SendGetZuanShiLiheMsg ();
	}
	
	private void ButtonOnClick_RewardPreview (ButtonScript obj, object args, object param1, object param2)
	{
		if (festivalModule.GetCurrFestivalType () != EnumOfficialFestivalType.qingrenjie) {
			UIManager.Instance.OpenMessageBox (LanguageManager.Instance.GetText (30198), ButtonFestivalOver, ButtonFestivalOver);
			return;
		}
		
		// Opens theHuangLingTanBaoUI with RewardPreview_ZuanShiLiHe as its parameter and false as
		// the first argument, where the other panels here pass true.
		UIManager.Instance.OpenMutexUI (false, EnumUIType.theHuangLingTanBaoUI, HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZuanShiLiHe);
	}
	
	private void ButtonFestivalOver (ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI (GetUIType ());
		UIManager.Instance.CloseMutexUI (EnumUIType.theOfficialFestivalEventsUI);
	}
}
