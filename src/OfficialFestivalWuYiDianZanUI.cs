/*
 * Drives the WuYiDianZan view for the laodongjie festival. It shows the player's gold and silver,
 * the per-kind remaining and free counts from the module's fangBianPaoData, and a live countdown
 * to the prototype's CountDownEndTime. Four buttons share one handler and pass their
 * EnumOfficialFestivalFirecracker kind as param1, and the module sends that kind through
 * SendDianZan. When ui_fresh_explore is posted, the labels are redrawn; if the notification
 * carries a kind, the matching sound and particle effect also play.
 */
using UnityEngine;

public class OfficialFestivalWuYiDianZanUI : BaseUI
{
	public UILabel Lbl_CurrentYuanBao;
	public UILabel Lbl_CurrentTongBan;

	public UILabel Lbl_StartTime;
	public UILabel Lbl_EndTime;
	public UILabel Lbl_RemainTime;
	public UILabel Lbl_RemainCopperTime;
	public UILabel Lbl_RemainGoldTime;
	
	public UILabel Lbl_FreeCopper;
	public UILabel Lbl_FreeGold;
	public UILabel Lbl_CopperPrice;
	public UILabel Lbl_GoldPrice;

	public UIButton Btn_ViewReward;
	public UIButton Btn_Copper;
	public UIButton Btn_Copper10;
	public UIButton Btn_Gold;
	public UIButton Btn_Gold10;

	public GameObject Go_Copper;
	public GameObject Go_Gold;
	public GameObject Go_FreeCopper;
	public GameObject Go_FreeGold;

	/// <summary>
	/// Added as a component on load; a true result from its CheckBagFull stops a click before
	/// anything is sent.
	/// </summary>
	private BagCheckFull bagCheckFull;
	private OfficialFestivalModule festivalModule;
	private FestivalActivePrototype festivalPrototype;
	/// <summary>
	/// Countdown target, parsed once on load and compared against server milliseconds in OnUpdate.
	/// </summary>
	private long endTime;

	public override EnumUIType GetUIType()
	{
		return EnumUIType.theOfficialFestivalWuYiDianZanUI;
	}

	protected override void OnLoad ()
	{
		bagCheckFull = gameObject.AddComponent<BagCheckFull>();
		festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule> ();
		festivalPrototype = PrototypeManager.Instance.GetPrototype<FestivalActivePrototype> ((int)EnumOfficialFestival.officialFestival_laodongjie);
		// DateTime.Parse throws if CountDownEndTime is not a date string, which aborts OnLoad
		// before any handler is bound.
		endTime = GameTimeManager.Instance.GetTimeStamp (System.DateTime.Parse (festivalPrototype.CountDownEndTime));
		GameDebug.Log (endTime);

		UIManager.SetButtonEventHandler (Btn_Copper.gameObject, EnumButtonEvent.OnClick, Btn_FangBianPao_Click, EnumOfficialFestivalFirecracker.Copper, null);
		UIManager.SetButtonEventHandler (Btn_Copper10.gameObject, EnumButtonEvent.OnClick, Btn_FangBianPao_Click, EnumOfficialFestivalFirecracker.Copper10, null);
		UIManager.SetButtonEventHandler (Btn_Gold.gameObject, EnumButtonEvent.OnClick, Btn_FangBianPao_Click, EnumOfficialFestivalFirecracker.Gold, null);
		UIManager.SetButtonEventHandler (Btn_Gold10.gameObject, EnumButtonEvent.OnClick, Btn_FangBianPao_Click, EnumOfficialFestivalFirecracker.Gold10, null);

		UIManager.SetButtonEventHandler (Btn_ViewReward.gameObject, EnumButtonEvent.OnClick, Btn_ViewReward_Click, null, null);

		MessageController.Instance.AddNotification(NotificationId.ui_fresh_explore, FreshExplore);

		base.OnLoad ();
	}

	protected override void OnLoadData()
	{
		show();

		base.OnLoadData();
	}

	protected override void OnUpdate (float deltaTime)
	{
		// Recomputed every frame. The millisecond difference is divided by 1000 for the clock
		// text, and once it reaches zero or below the label is pinned to 00:00:00.
		long diffValue = endTime - GameTimeManager.Instance.getServerTimeMilliSecond();

		if(diffValue > 0)
		{
			Lbl_RemainTime.text = GameTimeManager.Instance.getTimeClockText(diffValue / 1000);
		}
		else 
		{
			Lbl_RemainTime.text = "00:00:00";
		}

		base.OnUpdate (deltaTime);
	}
	
	protected override void OnRelease()
	{
		MessageController.Instance.RemoveNotification(NotificationId.ui_fresh_explore, FreshExplore);

		base.OnRelease();
	}

	private void show()
	{
		Lbl_CurrentYuanBao.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
		Lbl_CurrentTongBan.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);

		// The Red counts drive the copper side and the Gold counts drive the gold side.
		Lbl_RemainCopperTime.text = festivalModule.fangBianPaoData.RedMaxCount.ToString ();
		Lbl_RemainGoldTime.text = festivalModule.fangBianPaoData.GoldMaxCount.ToString ();

        Lbl_StartTime.text = festivalPrototype.StartTime;
        Lbl_EndTime.text = festivalPrototype.EndTime;
		
		// With free uses left, the price and cost icon hide and the free counter shows; at zero
		// the paid layout returns. The gold block below follows the same rule.
		if (festivalModule.fangBianPaoData.RedFreeCount > 0)
		{
			Go_Copper.SetActive(false);
			Lbl_CopperPrice.gameObject.SetActive(false);
			Go_FreeCopper.gameObject.SetActive(true);
			Lbl_FreeCopper.text = festivalModule.fangBianPaoData.RedFreeCount.ToString();
		}
		else
		{
			Go_Copper.SetActive(true);
			Lbl_CopperPrice.gameObject.SetActive(true);
			Go_FreeCopper.gameObject.SetActive(false);
		}
		
		
		if (festivalModule.fangBianPaoData.GoldFreeCount > 0)
		{
			Go_Gold.SetActive(false);
			Lbl_GoldPrice.gameObject.SetActive(false);
			Go_FreeGold.gameObject.SetActive(true);
			Lbl_FreeGold.text = festivalModule.fangBianPaoData.GoldFreeCount.ToString();
		}
		else
		{
			Go_Gold.SetActive(true);
			Lbl_GoldPrice.gameObject.SetActive(true);
			Go_FreeGold.gameObject.SetActive(false);
		}
	}

	private void Btn_FangBianPao_Click(ButtonScript obj, object args, object param1, object param2)
	{
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.laodongjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198)/*活动已过期,请刷新界面*/, ButtonFestivalOver, ButtonFestivalOver);
            return;
        }

		// A true result ends the click here without sending.
		if(bagCheckFull.CheckBagFull(BagType.BagType_Props, BagType.BagType_Equip, BagType.BagType_Treasure, BagType.BagType_Generals))
		{
			return;
		}

		// param1 is the kind bound in OnLoad, so a null value sends nothing.
		if(param1 != null)
		{
			festivalModule.SendDianZan((EnumOfficialFestivalFirecracker)param1);
		}
	}

	private void Btn_ViewReward_Click(ButtonScript obj, object args, object param1, object param2)
	{
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.laodongjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198)/*活动已过期,请刷新界面*/, ButtonFestivalOver, ButtonFestivalOver);
            return;
        }
		// Opens the shared reward preview in its 51DianZan mode.
		UIManager.Instance. OpenMutexUI (false, EnumUIType.theHuangLingTanBaoUI,HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_51DianZan);
	}

    /// <summary>
    /// Both callbacks of the expiry box close this view and the parent events view.
    /// </summary>
    private void ButtonFestivalOver(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
        UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialFestivalEventsUI);
    }

	private void FreshExplore(Notification notify)
	{
		show();
		// The labels are redrawn on every notification. The effect plays only when Content is set,
		// and Content must then be a boxed int or the cast throws.
		if (notify.Content != null)
		{
			EnumOfficialFestivalFirecracker enumfirecracker = (EnumOfficialFestivalFirecracker)(int)notify.Content;
			playEffect (enumfirecracker);
		}
	}

	// 播放音效和特效
	private void playEffect(EnumOfficialFestivalFirecracker fireType)
	{
		// Copper and Copper10 share one sound and effect, and Gold and Gold10 share another; any
		// other value plays nothing.
		switch(fireType)
		{
		case EnumOfficialFestivalFirecracker.Copper:
		case EnumOfficialFestivalFirecracker.Copper10:
			AudioManager.Instance.PlayGameAudio(AudioPrototypeId.Festival_BaiBooming);
			UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_CoinseFirecracker);
			break;
		case EnumOfficialFestivalFirecracker.Gold:
		case EnumOfficialFestivalFirecracker.Gold10:
			AudioManager.Instance.PlayGameAudio(AudioPrototypeId.Festival_HongBooming);
			UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_SyceeFirecracker);
			break;
		}
	}
}
