/*
 * Shows the daily VIP reward for the player's current VIP level and lets the player claim it.
 * OnLoad picks the matching VIPDailyRewardPrototype and subscribes to the "vipDaily" notification.
 * OnLoadData disables the claim button if the reward was already claimed and lays out one goods
 * cell per reward entry. Claiming sends a "vipDaily" notification; the response updates
 * OfficialEventsModule, refreshes the button and opens the reward view with the chosen prototype.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfficialEventsVipRewardUI : BaseUI {
	public UIButton button_View;
	public UIButton button_Get;
	public UILabel label_Get;
	public UISprite sprite_Vip;
	public UIPanel panel_List;

	GameObject objGoodsCell;

	OfficialEventsModule officialEventsModule = null;
	public VIPDailyRewardPrototype vipDailyRewardPrototype;

	public override EnumUIType GetUIType() {
		return EnumUIType.theOfficialEventsVipRewardUI;
	}

	protected override void OnLoad() {
		officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
		objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
		
		UIManager.SetButtonEventHandler(button_View.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_View);
		UIManager.SetButtonEventHandler(button_Get.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Get);
		
		MessageController.Instance.AddNotification("vipDaily", ResponseOfficialEventsVipRewardData);
		// Takes the first entry in table 1078 whose Level equals the player's VIP level, or
		// prototype 10781 if none matches, so vipDailyRewardPrototype is set before OnLoadData
		// lays out the goods.
		Dictionary<int, VIPDailyRewardPrototype> dict = PrototypeManager.Instance.GetPrototypeTable<VIPDailyRewardPrototype>(1078);
		int vipLv = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
		foreach (KeyValuePair<int, VIPDailyRewardPrototype> p in dict) {
			if (p.Value.Level == vipLv) {
				vipDailyRewardPrototype = p.Value;
				break;
			}
		}
		if (vipDailyRewardPrototype == null) {
			vipDailyRewardPrototype = PrototypeManager.Instance.GetPrototype<VIPDailyRewardPrototype>(10781);
		}
		base.OnLoad();
	}

	protected override void SetUI(params object[] uiParams) {
		base.SetUI(uiParams);
	}

	protected override void OnLoadData() {
		Show();
		RefreshGoodsListData(null);
		base.OnLoadData();
	}

	protected override void OnRelease() {
		// Removes the same handler added in OnLoad, so the subscription ends with this UI.
		MessageController.Instance.RemoveNotification("vipDaily", ResponseOfficialEventsVipRewardData);
		base.OnRelease();
	}

	void Show() {
		if (officialEventsModule.officialEventsVipRewardData != null) {
			// This only disables the button; nothing here enables it again, so it otherwise keeps
			// its prefab state.
			if (officialEventsModule.officialEventsVipRewardData.IsReward) {
				button_Get.isEnabled = false;
			}
		}
	}

	void ButtonOnClick_View(ButtonScript obj, object args, object param1, object param2) {
		UIManager.Instance.OpenMutexUI(false, EnumUIType.theVIPRewardViewUI);
	}

	void ButtonOnClick_Get(ButtonScript obj, object args, object param1, object param2) {
		SendOfficialEventsVipRewardDataMessage();
	}

	void RefreshGoodsListData(Notification notify) {
		// Scrolls the list back to its start before cells are added.
		panel_List.GetComponent<UIDraggablePanel>().SetDragAmount(0f, 0f, false);
		// Cells sit 50 units apart starting at -105, so three rewards land at x = -105, -55 and
		// -5.
		float xOffset = -105f;
		foreach (KeyValuePair<int, int> p in vipDailyRewardPrototype.dicReward) {
			GameObject goodsCellObj = NGUITools.AddChild(panel_List.gameObject, objGoodsCell);
			GoodsCell goodsCell = goodsCellObj.GetComponent<GoodsCell>();
			GoodsBean goodsBean = new GoodsBean(p.Key, p.Value);
			goodsCell.SetGoodsCellData(goodsBean.basePrototype.PrototypeId, goodsBean.basePrototype.BackIcon1, goodsBean.basePrototype.Icon,
				"" + goodsBean.Num, Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name, EnumGoodsCellNumPos.Right, false, false, -1, true);
			goodsCellObj.transform.localPosition = new Vector3(xOffset, 0f, 0f);
			xOffset += 50f;
		}
	}

	void ClearGoodsListItem() {
		GoodsCell[] removegoods = panel_List.GetComponentsInChildren<GoodsCell>();
		for (int i = 0; i < removegoods.Length; i++) {
			DestroyImmediate(removegoods[i].gameObject);
		}
	}

	#region message

	public void SendOfficialEventsVipRewardDataMessage() {
		Notification notification = new Notification("vipDaily", this, null);
		// Sets the notification_connect_ui flag before sending; the notification itself carries no
		// content.
		notification["notification_connect_ui"] = true;
		notification.Send(true, true);
	}

	void ResponseOfficialEventsVipRewardData(Notification notify) {
		Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
		officialEventsModule.LoadOfficialEventsVipRewardData(dict);
		Show();
		// Opens the reward view with the prototype picked in OnLoad, after the button state has
		// been refreshed.
		UIManager.Instance.OpenMutexUI(false, EnumUIType.theVIPBagRewardView, vipDailyRewardPrototype);
	}

	#endregion
}
