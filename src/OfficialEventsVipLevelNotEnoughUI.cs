/*
 * A popup for a VIP level that is too low: close and cancel both just close it, while recharge
 * first requests recharge info from RechargeModule and then closes it.
 */
using UnityEngine;

public class OfficialEventsVipLevelNotEnoughUI : BaseUI {
	public UIButton BtnClose;
	public UIButton BtnCancel;
	public UIButton BtnRecharge;

	public override EnumUIType GetUIType() {
		return EnumUIType.theOfficialEventsVipDiscountShopNotEnoughLevel;
	}

	protected override void OnLoad() {
		UIManager.SetButtonEventHandler(BtnClose.gameObject, EnumButtonEvent.OnClick, BtnClose_Click);
		// Cancel shares the close handler, so both buttons behave the same.
		UIManager.SetButtonEventHandler(BtnCancel.gameObject, EnumButtonEvent.OnClick, BtnClose_Click);
		UIManager.SetButtonEventHandler(BtnRecharge.gameObject, EnumButtonEvent.OnClick, BtnRecharge_Click);

		base.OnLoad();
	}

	void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2) {
		RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
		rechargeModule.SendRechargeInfoDataMessage(true, false);
		UIManager.Instance.CloseMutexUI(GetUIType());
	}

	void BtnClose_Click(ButtonScript obj, object args, object param1, object param2) {
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
}
