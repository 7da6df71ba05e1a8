/*
 * Shows a row of reward goods in a popup and, for idle-farm rewards, offers normal, double or
 * triple collection. SetUI decodes the goods list and options from its parameters, and OnLoadData
 * lays out one GoodsCell per item. SetHangRewardInfo swaps the OK button for the multi-reward
 * panel, with costs scaled by the hours farmed. The close and OK handlers can chain into the
 * upgrade window when the popup was opened from the ten-time snatch preview, and VIP gates on
 * double and triple rewards redirect to recharge.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowItemUI : BaseUI
{
	public UIButton button_Close;

	public UIButton button_QueDing;

	public UIDraggablePanel listPanel;

	public UISprite sprite_subtitle;

	public UIPanel panel_multiReward;

	public UIButton button_Reward;

	public UIButton button_doubleReward;

	public UIButton button_tripleReward;

	public UISprite sprite_doubleIcon;

	public UILabel lable_doubleCost;

	public UISprite sprite_tripleIcon;

	public UILabel lable_tripleCost;

	private List<GoodsBean> goodsBeanList;

	private GameObject goodsCellPrefab;

	private bool isHideSubtitle;

	private FarmPrototype farmPrototype;

	/// <summary>
	/// Passed to every GoodsCell as ClickSelf; SetUI's third parameter can turn it off.
	/// </summary>
	private bool isGoodsClick = true;

	/// <summary>
	/// The window that opened this popup, taken from SetUI's fourth parameter; none otherwise.
	/// </summary>
	private EnumUIType openuiType = EnumUIType.none;

	public override EnumUIType GetUIType()
	{
		return EnumUIType.theShowItemUI;
	}

	protected override void OnLoad()
	{
		this.goodsCellPrefab = (ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject);
		UIManager.SetButtonEventHandler(this.button_Close.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Close), null, null);
		UIManager.SetButtonEventHandler(this.button_QueDing.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_QueDing), null, null);
		base.OnLoad();
	}

	protected override void SetUI(params object[] uiParams)
	{
		// Parameter order: [0] is the goods as a Notification, a string-keyed dictionary or a
		// ready List<GoodsBean>; [1] is subtitle visibility, where true shows the sprite; [2] is
		// whether goods cells react to clicks; [3] is the opener's UI type as an int. Any other
		// type in [0] leaves goodsBeanList unchanged, and OnLoadData throws if it is still null.
		if (uiParams != null && uiParams.Length > 0)
		{
			if (uiParams[0] is Notification)
			{
				this.goodsBeanList = Utilities.DecodeShowItemList(uiParams[0] as Notification);
			}
			else if (uiParams[0] is Dictionary<string, object>)
			{
				this.goodsBeanList = Utilities.DecodeShowItemList(uiParams[0] as Dictionary<string, object>);
			}
			else if (uiParams[0] is List<GoodsBean>)
			{
				this.goodsBeanList = (uiParams[0] as List<GoodsBean>);
			}
			if (uiParams.Length > 1)
			{
				this.isHideSubtitle = (bool)uiParams[1];
				this.sprite_subtitle.gameObject.SetActive(this.isHideSubtitle);
			}
			if (uiParams.Length > 2)
			{
				this.isGoodsClick = (bool)uiParams[2];
			}
			if (uiParams.Length > 3)
			{
				this.openuiType = (EnumUIType)((int)uiParams[3]);
			}
		}
		base.SetUI(uiParams);
	}

	protected override void OnLoadData()
	{
		base.OnLoadData();
		int posX = -108;
		GoodsBean goodsBean = null;
		// Cells sit 60 units apart starting at x = -108, placed by list index, so indices 0, 1 and
		// 2 land at -108, -48 and 12. A null entry is skipped, but its slot stays empty.
		for (int i = 0; i < this.goodsBeanList.Count; i++)
		{
			goodsBean = this.goodsBeanList[i];
			if (goodsBean != null)
			{
				posX = -108 + 60 * i;
				GameObject gameObject = NGUITools.AddChild(this.listPanel.gameObject, this.goodsCellPrefab);
				GoodsCell component = gameObject.GetComponent<GoodsCell>();
				component.ClickSelf = this.isGoodsClick;
				component.SetGoodsCellData(goodsBean.pid, goodsBean.basePrototype.BackIcon1, goodsBean.basePrototype.Icon, string.Empty + goodsBean.num, Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name, EnumGoodsCellNumPos.Center, false, false, -1, true);
				gameObject.transform.localPosition = new Vector3((float)posX, 0f, 0f);
			}
		}
	}

	public void SetHangRewardInfo(int hangDungeonPid)
	{
		HangModule module = ModuleManager.Instance.GetModule<HangModule>();
		// Finds the farm prototype whose StageID matches the hang module's current dungeon id,
		// stopping at the first match. With no match, farmPrototype keeps its previous value and
		// the panel is left untouched.
		Dictionary<int, FarmPrototype> prototypeTable = PrototypeManager.Instance.GetPrototypeTable<FarmPrototype>(1103);
		foreach (KeyValuePair<int, FarmPrototype> entry in prototypeTable)
		{
			if (entry.Value.StageID == module.HangDungeonPid)
			{
				this.farmPrototype = entry.Value;
				break;
			}
		}
		if (this.farmPrototype != null)
		{
			Utilities.SetObjIsActive(this.button_QueDing.gameObject, false);
			Utilities.SetObjIsActive(this.panel_multiReward.gameObject, true);
			// farmedTime is converted from milliseconds to hours and rounded up, so any part hour
			// counts in full: 5,400,000 ms is 1.5 h, billed as 2.
			float hours = module.farmedTime / 1000f / 60f / 60f;
			hours = Mathf.CeilToInt(hours);
			int doubleCost = 0;
			BasePrototype basePrototype = null;
			// Only the first entry of each price dictionary is used. Its key names the currency
			// prototype for the icon and its value is the per-hour price, so a per-hour 30 over 2
			// hours shows 60.
			foreach (KeyValuePair<int, int> doubleEntry in this.farmPrototype.DoublePrice)
			{
				basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(doubleEntry.Key);
				doubleCost = doubleEntry.Value;
				break;
			}
			if (basePrototype != null)
			{
				AtlasManager.SetSpriteName(this.sprite_doubleIcon, basePrototype.Icon);
				this.lable_doubleCost.text = string.Empty + doubleCost * hours;
			}
			int tripleCost = 0;
			// basePrototype is reused here, so with an empty TriplePrice the triple row keeps the
			// double currency icon and shows 0.
			foreach (KeyValuePair<int, int> tripleEntry in this.farmPrototype.TriplePrice)
			{
				basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(tripleEntry.Key);
				tripleCost = tripleEntry.Value;
				break;
			}
			if (basePrototype != null)
			{
				AtlasManager.SetSpriteName(this.sprite_tripleIcon, basePrototype.Icon);
				this.lable_tripleCost.text = string.Empty + tripleCost * hours;
			}
			// The three buttons share one handler and differ only by param1: 0 is normal, 1 is
			// double and 2 is triple.
			UIManager.SetButtonEventHandler(this.button_Reward.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_GetReward), 0, null);
			UIManager.SetButtonEventHandler(this.button_doubleReward.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_GetReward), 1, null);
			UIManager.SetButtonEventHandler(this.button_tripleReward.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_GetReward), 2, null);
		}
	}

	private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
		// After closing, a popup opened from the ten-time snatch preview opens the upgrade window,
		// passing that origin. This happens only when no guide UI is up, the guide is not in its
		// start state, and the hero module reports a major hero level-up.
		if (this.openuiType == EnumUIType.theSnatchTenTimePreviewUI)
		{
			NewbieGuideModule module = ModuleManager.Instance.GetModule<NewbieGuideModule>();
			if (!Game.Instance.GuideScene.isOpenGuideUI && !module.isNewGuideOpenUI && Game.Instance.GuideScene.guidState != NewbieGuideState.NewbieGuide_Start)
			{
				HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
				if (heroModule != null && heroModule.isMajorHeroUpLevel)
				{
					UIManager.Instance.OpenMutexUI(false, EnumUIType.theUpgradeUI, new object[]
					{
						EnumUIType.theSnatchTenTimePreviewUI
					});
				}
			}
		}
	}

	private void ButtonOnClick_QueDing(ButtonScript obj, object args, object param1, object param2)
	{
		// The guide-mask notification is sent before the popup closes; the rest matches the close
		// button.
		Notification notify = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_RewardEnsure);
		notify.Send(false);
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
		if (this.openuiType == EnumUIType.theSnatchTenTimePreviewUI)
		{
			NewbieGuideModule module = ModuleManager.Instance.GetModule<NewbieGuideModule>();
			if (!Game.Instance.GuideScene.isOpenGuideUI && !module.isNewGuideOpenUI && Game.Instance.GuideScene.guidState != NewbieGuideState.NewbieGuide_Start)
			{
				HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
				if (heroModule != null && heroModule.isMajorHeroUpLevel)
				{
					UIManager.Instance.OpenMutexUI(false, EnumUIType.theUpgradeUI, new object[]
					{
						EnumUIType.theSnatchTenTimePreviewUI
					});
				}
			}
		}
	}

	public void ButtonOnClick_GetReward(ButtonScript obj, object args, object param1, object param2)
	{
		int rewardType = (int)param1;
		// The VIP gates apply only when farm data was loaded. A player below the double or triple
		// level gets a confirm box whose OK leads to recharge, and no reward is requested. Normal
		// collection (0) is never gated.
		if (this.farmPrototype != null)
		{
			string message = string.Empty;
			int vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
			if (rewardType == 1 && vipLevel < this.farmPrototype.DoubleVipLimit)
			{
				message = string.Format(LanguageManager.Instance.GetText(30222), this.farmPrototype.DoubleVipLimit);
				UIManager.Instance.OpenDoubleMessageBox(message, new OnTouchButtonHandler(this.ButtonConfirmPay), null);
				return;
			}
			if (rewardType == 2 && vipLevel < this.farmPrototype.TripleVipLimit)
			{
				message = string.Format(LanguageManager.Instance.GetText(30222), this.farmPrototype.TripleVipLimit);
				UIManager.Instance.OpenDoubleMessageBox(message, new OnTouchButtonHandler(this.ButtonConfirmPay), null);
				return;
			}
		}
		HangModule module = ModuleManager.Instance.GetModule<HangModule>();
		module.GetFarmReward(rewardType);
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
	}

	private void ButtonConfirmPay(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
		UIManager.Instance.OpenMutexUI(false, EnumUIType.theRechargeUI, new object[0]);
	}
}
