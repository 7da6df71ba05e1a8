/*
 * Shows the recharge welfare event read from OfficialEventsModule: title, content, welfare text,
 * and start and end times. Its recharge button requests recharge info from RechargeModule.
 */
using UnityEngine;
using System;

public class OfficialEventsWealRechargeUI : BaseUI {
	public UILabel LblStartTime;
	public UILabel LblEndTime;
	public UILabel LblTitle;
	public UILabel LblContent;
	public UILabel LblWeal;
	public UIButton BtnRecharge;
    OfficialEventsModule officialEventsModule;
	
	public override EnumUIType GetUIType() {
		return EnumUIType.theOfficialEventsWelfareRecharge;
	}

	protected override void OnLoad() {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
		UIManager.SetButtonEventHandler(BtnRecharge.gameObject, EnumButtonEvent.OnClick, BtnRecharge_Click);
		
		base.OnLoad();
	}

	void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2) {
		RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
		// Unlike the not-enough-level popup, this screen stays open after the request.
		rechargeModule.SendRechargeInfoDataMessage(true, false);
	}
	
	
	protected override void OnLoadData() {
		
		setTheContent();
		
		base.OnLoadData();
	}
	
	
	private void setTheContent() {
		
		// The module's data must already be loaded when the UI opens; its timestamps are converted
		// by GameTimeManager before formatting.
		OfficialEventsWealRechargeData wealData = officialEventsModule.officialEventsWealRechargeData;
		System.DateTime t = GameTimeManager.Instance.getDateTime(wealData.StartTime);
		System.DateTime t2 = GameTimeManager.Instance.getDateTime(wealData.EndTime);
		
		
		LblTitle.text = wealData.Title;
		LblContent.text = wealData.Content;
		LblWeal.text = wealData.Weal;
		
		// Formats as two-digit month/day followed by 24-hour time.
		LblStartTime.text = string.Format("{0:MM/dd HH:mm}", t);
		LblEndTime.text = string.Format("{0:MM/dd HH:mm}", t2);
		
	}
}
