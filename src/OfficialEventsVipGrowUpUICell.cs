/*
 * Drives one reward row of the VIP growth event. Assigning Source redraws the two level labels,
 * the gold amount, and which of the claim, claimed and unavailable buttons is visible. That choice
 * depends on the event data in OfficialEventsModule and on the player's VIP and major level. Only
 * the claim button has a click handler; it asks OfficialEventsVipGrowUpUI to send a claim for this
 * prototype id, or shows a tip when the event isn't bought.
 */
using UnityEngine;

public class OfficialEventsVipGrowUpUICell : MonoBehaviour {
	public UIButton button_Get;
	public UIButton button_AlreadyGet;
	public UIButton button_CantGet;
	public UISprite sprite_Get;
	public UISprite sprite_NotGet;
	public UILabel label_Lv1;
	public UILabel label_Lv2;
	public UILabel label_Money;

	OfficialEventsModule officialEventsModule = null;

	VIPGrowthPrototype source;
	/// <summary>
	/// Setting this triggers Show, which reads officialEventsModule, so assign it only after Awake
	/// has run.
	/// </summary>
	public VIPGrowthPrototype Source {
		get {
			return source;
		}
		set {
			source = value;
			Show();
		}
	}

	void Awake() {
		officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
		UIManager.SetButtonEventHandler(button_Get.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Get);
	}

	void Show() {
		label_Lv1.text = "" + Source.Level;
		label_Lv2.text = "" + Source.Level;
		label_Money.text = "" + Source.dicReward[(int)EnumBaseProperties.Gold];
		// With no event data, every row except prototype id 10791 shows the unavailable button;
		// that row keeps its current buttons.
		if (officialEventsModule.officialEventsVipGrowUpData != null) {
			if (officialEventsModule.officialEventsVipGrowUpData.IsBuy) {
				if (officialEventsModule.officialEventsVipGrowUpData.RewardList.Contains(Source.PrototypeId)) {
					button_Get.gameObject.SetActive(false);
					button_AlreadyGet.gameObject.SetActive(true);
					button_CantGet.gameObject.SetActive(false);
				} else {
					// Bought and unclaimed: too low a VIP level, or too low a major level, shows
					// the unavailable button. When both meet the limits nothing here changes, so
					// the buttons keep their prior state.
					int vipLv = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
					if (vipLv < Source.VipLimit) {
						button_Get.gameObject.SetActive(false);
						button_AlreadyGet.gameObject.SetActive(false);
						button_CantGet.gameObject.SetActive(true);
					} else {
						int lv = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
						if (lv < Source.Level) {
							button_Get.gameObject.SetActive(false);
							button_AlreadyGet.gameObject.SetActive(false);
							button_CantGet.gameObject.SetActive(true);
						}
					}
				}
			} else {
				// Not bought: the row defaults to unavailable, then switches to claim once major
				// level reaches Source.Level, e.g. level 30 against 25. Clicking it still only
				// shows the tip, since IsBuy is false.
				button_Get.gameObject.SetActive(false);
				button_AlreadyGet.gameObject.SetActive(false);
				button_CantGet.gameObject.SetActive(true);
				int lv = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
				if (lv >= Source.Level) {
					button_Get.gameObject.SetActive(true);
					button_AlreadyGet.gameObject.SetActive(false);
					button_CantGet.gameObject.SetActive(false);
				}
			}
		} else {
			if (Source.PrototypeId != 10791) {
				button_Get.gameObject.SetActive(false);
				button_AlreadyGet.gameObject.SetActive(false);
				button_CantGet.gameObject.SetActive(true);
			}
		}
	}

	void ButtonOnClick_Get(ButtonScript obj, object args, object param1, object param2) {
		if (officialEventsModule.officialEventsVipGrowUpData != null && officialEventsModule.officialEventsVipGrowUpData.IsBuy) {
			OfficialEventsVipGrowUpUI ui = UIManager.Instance.GetUI<OfficialEventsVipGrowUpUI>(EnumUIType.theOfficialEventsVipGrowUpUI);
			ui.SendOfficialEventsVipGrowDataMessage(OfficialEventsVipGrowUpUI.EnumOfficialEventsVipGrowDataType.get, "" + Source.PrototypeId);
		} else {
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30131));
		}
	}
}
