/*
 * One row of the application list. Setting Source fills the labels and head sprites, and the two
 * buttons send a pass or refuse request through legionModule for that applicant's PlayerID.
 */
using UnityEngine;

public class LegionAuditListUIAuditCell : MonoBehaviour {

	LegionModule legionModule;
	
	public UIButton button_Agreed,button_Refused;
	public UILabel label_Name,label_Level,label_FightValue,label_Rank;
	public UISprite sprite_Head,sprite_BackHead;
	
	private LegionApplyItemData source;
	
	/// <summary>
	/// Each assignment redraws the row at once, so the labels and both buttons refer to the latest
	/// value.
	/// </summary>
	public LegionApplyItemData Source {
		get {
			return source;
		}
		set {
			source = value;
			Show();
		}
	}
	
	void Awake() {
		legionModule = ModuleManager.Instance.GetModule<LegionModule>();
		UIManager.SetButtonEventHandler(button_Agreed.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Agreed, null, null);
		UIManager.SetButtonEventHandler(button_Refused.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Refused, null, null);
	}
	
	void Show() {
		label_Name.text = Source.NickName;
		label_Level.text = string.Empty + Source.Level;
		label_FightValue.text = string.Empty + Source.FightValue;
		label_Rank.text = string.Empty + Source.ArenaRank;
		
		// The head and frame sprites change only when PhotoID resolves to a prototype; otherwise
		// they are left unchanged.
		BasePrototype chatPhotoPrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(source.PhotoID);
		if (chatPhotoPrototype != null) {
			AtlasManager.SetSpriteName(sprite_Head, chatPhotoPrototype.Icon);
			AtlasManager.SetSpriteName(sprite_BackHead, chatPhotoPrototype.BackIcon1);
		}
		
	}

	void ButtonOnClick_Agreed(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// Only the request is sent here, and the row itself is not removed by this handler.
		legionModule.SendManagerMembersMessage( LegionModule.EnumManagerMembersType.pass, Source.PlayerID, string.Empty );
	}

	void ButtonOnClick_Refused(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		legionModule.SendManagerMembersMessage( LegionModule.EnumManagerMembersType.refuse, Source.PlayerID, string.Empty );
	}

}
