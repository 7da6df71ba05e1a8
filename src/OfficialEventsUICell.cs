/*
 * One button in the event strip. Assigning Source loads its icon and label from the event's
 * ActivePrototype, with festival detail art for the chicken type. It also shows a tips sprite
 * while the notice centre has tips for that event. A click checks gates, broadcasts
 * "OfficialEventsUIOnClick" with its type, and makes itself purple and its siblings gold.
 */
using UnityEngine;

public class OfficialEventsUICell : MonoBehaviour {

	public UIButton button_Self;
	public UISprite sprite_Icon;
	public UISprite Sprite_Background;
	public UILabel label_Name;

    public UISprite sprite_Tips;

	private EnumOfficialEventsType source;
	private ActivePrototype activePrototype;
	public EnumOfficialEventsType Source {
		get { return source; }
		// Show runs first because it loads activePrototype, whose PrototypeId becomes the button's
		// handler sign.
		set {
			source = value;
			Show();
			UIManager.SetButtonEventHandlerSign(string.Empty + activePrototype.PrototypeId, button_Self.gameObject);
		}
	}

	#region 系统函数
	private void Awake() {
		// The parent destroys and recreates cells on every refresh, so these listeners are removed
		// in OnDestroy.
		UIManager.SetButtonEventHandler(button_Self.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Self, null, null);
        MessageController.Instance.AddNotification("OfficialEventsUIOnClick", ResponseOfficialEventsUICell);
        MessageController.Instance.AddNotification("ui_newItem_acquire", NewItemAcquire);
	}
    private void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("OfficialEventsUIOnClick", ResponseOfficialEventsUICell);
        MessageController.Instance.RemoveNotification("ui_newItem_acquire", NewItemAcquire);
    }
	#endregion

	#region 按钮事件
	void ButtonOnClick_Self(ButtonScript obj, object args, object param1, object param2) {
        switch (Source)
        {
            case EnumOfficialEventsType.shop:
            case EnumOfficialEventsType.trader:
                // Shop and trader stay locked until MajorLevel reaches 16. Below that a localized
                // message appears, and no selection is broadcast, so the highlight does not
                // change.
                if (int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel)) < 16) {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000801));
                    return;
                }
                break;
            case EnumOfficialEventsType.chicken:
            case EnumOfficialEventsType.exchange:
                // Selecting chicken or exchange clears its pending tips before the selection is
                // sent.
                UINoticeCentre.Instance.RemoveActiveTips(Source);
                break;
        }

		MessageController.Instance.SendNotification("OfficialEventsUIOnClick", this, Source);

		// The clicked cell turns purple and then resets every sibling to gold.
		AtlasManager.SetSpriteName(Sprite_Background, "purple");
		setOtherButtonNormal();
	}
	#endregion

	private void Show() {
		activePrototype = PrototypeManager.Instance.GetPrototype<ActivePrototype>((int)source);
		if (activePrototype != null) {
			AtlasManager.SetSpriteName(sprite_Icon, activePrototype.Icon);
			label_Name.text = activePrototype.Desc;
		}
        // For the chicken event, the current festival picks a detail prototype whose icon and name
        // override the ActivePrototype ones. Other festival types keep the ActivePrototype look.
        if (source == EnumOfficialEventsType.chicken) {
            OfficialFestivalModule module = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
            FestivalActiveDetailPrototype detailPrototype = null;
            if (module.GetCurrFestivalType() == EnumOfficialFestivalType.yuanxiaojie) {
                detailPrototype = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106008);
            } else if (module.GetCurrFestivalType() == EnumOfficialFestivalType.ertongjie) {
                detailPrototype = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106015);
            }
            if (detailPrototype != null) {
                AtlasManager.SetSpriteName(sprite_Icon, detailPrototype.Icon);
                label_Name.text = detailPrototype.Name;
            }
        }
        // The tips sprite is refreshed the same way by NewItemAcquire whenever a new-item notice
        // arrives.
        Utilities.SetObjIsActive(sprite_Tips.gameObject, UINoticeCentre.Instance.IsHaveActiveTips(source));
	}
	private void ResponseOfficialEventsUICell(Notification notify) {
		EnumOfficialEventsType currEventsType = (EnumOfficialEventsType)notify.Content;
		// Only the matching cell changes here; turning the others gold happens in
		// setOtherButtonNormal on click.
		if (Source == currEventsType) {
			AtlasManager.SetSpriteName(Sprite_Background, "purple");
		} else {
		}
	}

    private void NewItemAcquire(Notification notify) {
        Utilities.SetObjIsActive(sprite_Tips.gameObject, UINoticeCentre.Instance.IsHaveActiveTips(source));
    }

	private void setOtherButtonNormal() {
		// Walks every child of the shared parent; children without this component, and this cell
		// itself, are skipped.
		foreach (Transform child in this.transform.parent) {
			OfficialEventsUICell view = child.GetComponent<OfficialEventsUICell>();
			if (view != null && view != this) {
				AtlasManager.SetSpriteName(view.Sprite_Background, "gold");
			}
		}//end foreach
	}
}
