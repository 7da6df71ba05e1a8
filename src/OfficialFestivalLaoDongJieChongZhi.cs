/*
 * Shows the recharge reward tiers for the laodongjie festival, one cell per SpringCharge prototype
 * under Grid. OnLoad caches the festival module, the festival prototype, the cell prefab and the
 * tier list, and it subscribes to ui_fresh_explore; OnRelease removes that subscription. The show
 * coroutine rebuilds every cell from the module's festivalCongZhiData, both on OnLoadData and on
 * each ui_fresh_explore. Once the cells are laid out, the list scrolls to the first claimable,
 * unclaimed tier, but only when that tier is not the first row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfficialFestivalLaoDongJieChongZhi : BaseUI
{
	public UIButton Btn_Recharge;

	public UILabel Lbl_TotalRecharge;
    public UILabel Lbl_StartTime;
    public UILabel Lbl_EndTime;

	public UIDraggablePanel PanelList;
	public UIGrid Grid;

	private OfficialFestivalModule festivalModule;
	private FestivalActivePrototype festivalPrototype;
    private List<SpringChargePrototype> chargeList;
	private GameObject goCell;
	
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theOfficialFestivalLaoDongJieChongZhiUI;
	}

	protected override void OnLoad ()
	{
		festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule> ();
        festivalPrototype = PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>((int)EnumOfficialFestival.officialFestival_laodongjie);
        goCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheChongZhiSongYuanBaoUICell") as GameObject;
		chargeList = PrototypeManager.Instance.GetPrototypeList<SpringChargePrototype> ((int)EnumSystemConfigurePrototypeId.SpringCharge);

		UIManager.SetButtonEventHandler (Btn_Recharge.gameObject, EnumButtonEvent.OnClick,Btn_Recharge_Click, null,null);
		
		MessageController.Instance.AddNotification(NotificationId.ui_fresh_explore, FreshExplore);

		base.OnLoad ();
	}
	
	protected override void OnRelease()
	{
		MessageController.Instance.RemoveNotification(NotificationId.ui_fresh_explore, FreshExplore);

		base.OnRelease();
	}

	protected override void OnLoadData()
	{
        StartCoroutine(show());

		base.OnLoadData();
	}
	
	private void Btn_Recharge_Click(ButtonScript obj, object args, object param1, object param2)
    {
        // Clicks are refused once the module reports another festival, and both buttons of the
        // expiry message box close this view and the events view.
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.laodongjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198)/*活动已过期,请刷新界面*/, ButtonFestivalOver, ButtonFestivalOver);
            return;
        }
		RechargeModule module = ModuleManager.Instance.GetModule<RechargeModule>();
		module.SendRechargeInfoDataMessage(true, false);
	}

    private void ButtonFestivalOver(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
        UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialFestivalEventsUI);
    }

	private IEnumerator show()
	{
		foreach (Transform v in Grid.transform)
		{
			Destroy(v.gameObject);
		}

		int i = 0;
		int index = -1;
		bool isSetBuy = true;

        Lbl_StartTime.text = festivalPrototype.StartTime;
        Lbl_EndTime.text = festivalPrototype.EndTime;
        Lbl_TotalRecharge.text = festivalModule.festivalCongZhiData.PayTotal.ToString();

		foreach (SpringChargePrototype prototype in chargeList)
		{
			GameObject go = Instantiate(goCell) as GameObject;
			go.gameObject.transform.parent = Grid.transform;
			go.gameObject.transform.localPosition = Vector3.zero;
			go.gameObject.transform.localScale = Vector3.one;

			OfficialFestivalChongZhiItem cellItem = go.GetComponent<OfficialFestivalChongZhiItem>();

			OfficialFestivalChongZhiItemInfo info = new OfficialFestivalChongZhiItemInfo();
			info.ChargePrototype = prototype;
			
			// Each tier gets a BuyState: 2 if it has already been claimed, 0 if PayTotal reaches
			// its Charge but it is unclaimed, and 1 if PayTotal is short. Charge is parsed from
			// text, so a non-numeric value throws and ends the coroutine.
			if (festivalModule.festivalCongZhiData.PayTotal >= int.Parse(prototype.Charge))
			{
				if (festivalModule.festivalCongZhiData.AlreadyReceiveList.Contains(prototype.PrototypeId))
				{
					// 已领取奖励
					info.BuyState = 2;
				}
				else
				{
					//可购买但是没有购买
					info.BuyState = 0;
					
					// isSetBuy flips on the first state-0 tier, so index keeps the earliest
					// claimable row.
					if (isSetBuy)
					{
						index = i;
						isSetBuy = false;
					}
				}
			}
			else
			{
				//不够购买
				info.BuyState = 1;
			}

			cellItem.ItemInfo = info;
			
			i++;
		}

		// Unity defers Destroy to the end of the frame, so the old cells stay under Grid until
		// this yield. Reposition runs after it so that only the new cells are laid out.
		yield return new WaitForFixedUpdate();
		
		Grid.Reposition();
		
		// There is no scroll when nothing is claimable or when the claimable row is row 0. Rows
		// are 92 apart: for index 2 the panel moves up to y 180.4 and the clip centre moves down
		// to -180.4, so the window stays fixed on screen while it shows the third row.
		if (!isSetBuy && index > 0)
		{
			Vector3 tempPos = PanelList.transform.localPosition;
			
			float dy = -3.6f + 92f * index;
			float fy = 3.6f - 92f * index;
			
			PanelList.panel.clipRange = new Vector4(-1f, fy, 290f, 220f);
			
			PanelList.transform.localPosition = new Vector3(tempPos.x, dy, tempPos.z);
		}
	}

	private void FreshExplore(Notification notify)
	{
		StartCoroutine(show());
	}
}
