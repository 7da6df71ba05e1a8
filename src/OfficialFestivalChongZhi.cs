/*
 * Lists recharge reward tiers for the chunjie festival and marks each tier as claimable, claimed
 * or not yet reached from the player's total payment. It then scrolls to the first claimable tier.
 * OnLoad caches the module, the activity prototype, the cell prefab and the tier list once.
 * OnLoadData and every ui_fresh_explore notification rerun the show coroutine, which rebuilds all
 * cells from scratch. The recharge button only acts during chunjie.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfficialFestivalChongZhi : BaseUI
{
	public UIButton Btn_Recharge;
	public UILabel Lbl_TotalRecharge;
	public UILabel Lbl_StartTime;
	public UILabel Lbl_EndTime;
	public UIDraggablePanel PanelList;
	public UIGrid Grid;
	
	private OfficialFestivalModule festivalModule ;
	private FestivalActivePrototype festivalPrototype ;
	private List<SpringChargePrototype> chargeList ;
	private GameObject goCell ;
	
	public override EnumUIType GetUIType ()
	{
		return EnumUIType.theOfficialFestivalChongZhiUI ;
	}
	
	protected override void OnLoad ()
	{
		festivalModule = ModuleManager.Instance.GetModule <OfficialFestivalModule> ();
		festivalPrototype = PrototypeManager.Instance.GetPrototype <FestivalActivePrototype> (1105001);
		goCell = ResourcesManager.Instance.ResourcesLoad ("Prefabs/UI/Control/TheChongZhiSongYuanBaoUICell") as GameObject;
		chargeList = PrototypeManager.Instance.GetPrototypeList <SpringChargePrototype> (1107);
		
		UIManager.SetButtonEventHandler (Btn_Recharge.gameObject, EnumButtonEvent.OnClick, Btn_Recharge_Click);
		
		// Removed again in OnRelease, so refreshes stop once the panel is released.
		MessageController.Instance.AddNotification ("ui_fresh_explore", FreshExplore);
		
		base.OnLoad ();
	}
	
	protected override void OnRelease ()
	{
		MessageController.Instance.RemoveNotification ("ui_fresh_explore", FreshExplore);
		base.OnRelease ();
	}
	
	protected override void OnLoadData ()
	{
		StartCoroutine (show ());
		
		base.OnLoadData ();
	}
	
	/// <summary>
	/// 充值
	/// </summary>
	private void Btn_Recharge_Click (ButtonScript obj, object args, object param1, object param2)
	{
		if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.chunjie) {
			UIManager.Instance.OpenMessageBox (LanguageManager.Instance.GetText (30198), ButtonFestivalOver, ButtonFestivalOver);
			return;
		}
		RechargeModule rModule = ModuleManager.Instance.GetModule<RechargeModule>();
		rModule.SendRechargeInfoDataMessage(true,false);
	}
	
	private void ButtonFestivalOver (ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI (GetUIType ());
		UIManager.Instance.CloseMutexUI (EnumUIType.theOfficialFestivalEventsUI);
	}
	
	private IEnumerator show ()
	{
		// Old cells are destroyed first so each run builds the list anew instead of appending to
		// it.
		foreach (Transform item in Grid.transform) {
			GameObject.Destroy (item.gameObject);
		}
		
		int i = 0 ;
		int index = -1 ;
		bool isSetBuy = true ;
		Lbl_StartTime.text = festivalPrototype.StartTime ;
		Lbl_EndTime.text = festivalPrototype.EndTime;
		Lbl_TotalRecharge.text = festivalModule.festivalCongZhiData.PayTotal.ToString ();
		foreach (SpringChargePrototype item in chargeList) {
			GameObject go = Instantiate (goCell) as GameObject;
			go.transform.parent = Grid.transform ;
			go.transform.localPosition = Vector3.zero ;
			go.transform.localScale = Vector3.one ;
			OfficialFestivalChongZhiItem cellItem = go.GetComponent<OfficialFestivalChongZhiItem>();
			OfficialFestivalChongZhiItemInfo info = new OfficialFestivalChongZhiItemInfo ();
			info.ChargePrototype = item ;
			// Charge is text and is parsed on every pass. A tier counts as reached once PayTotal
			// is at least that amount: PayTotal 500 reaches a tier of 300 but not one of 800.
			if (festivalModule.festivalCongZhiData.PayTotal >= int.Parse (item.Charge)) {
				if (festivalModule.festivalCongZhiData.AlreadyReceiveList.Contains (item.PrototypeId)) {
					info.BuyState = 2 ;//已领取
				} else {
					info.BuyState = 0 ;//可领取
					// isSetBuy flips only on the first claimable tier, so index keeps the earliest
					// one in list order.
					if (isSetBuy)
					{
						index = i ;
						isSetBuy = false ;
					}
				}
			} else {
				info.BuyState = 1 ;//不可领取
			}
			cellItem.ItemInfo = info ;
			i ++ ;
		}
		
		// The layout is redone one fixed-update step later, not in the same frame where the old
		// cells were only queued for removal by Destroy.
		yield return new WaitForFixedUpdate() ;
		Grid.Reposition() ;
		// Index 0 needs no scroll. For index 2 the panel moves up to y = 180.4 while the clip
		// centre moves to y = -180.4, so the visible window shifts by two 92-unit rows.
		if (!isSetBuy && index > 0)
		{
			Vector3 tempPos = PanelList.transform.localPosition ;
			float dy = -3.6f + 92f * index ;
			float fy = 3.6f - 92f * index ;
			PanelList.panel.clipRange = new Vector4(-1.0f, fy, 290.0f, 220.0f);
			PanelList.transform.localPosition = new Vector3(tempPos.x,dy,tempPos.z) ;
		}
	}
	
	private void FreshExplore (Notification notify)
	{
		StartCoroutine (show ());
	}
}
