/*
 * One row of the member list. Setting Source writes the member's stats and a title, chosen by
 * comparing PlayerID with the guild's legatus and vice list. It also sets the head sprites and how
 * long it has been since the member last built. The manager button opens the member-manager window
 * with this row's data, but on the player's own row it is hidden when the player is the legatus.
 */
using UnityEngine;
using System;

public class LegionAuditListUIMembersCell : MonoBehaviour {

	LegionModule legionModule;
	
	public UIButton button_Manager;
	public UILabel label_Name,label_Level,label_FightValue,label_Devote,label_Rank,label_ZhiWu;
	public UISprite sprite_Head,sprite_BackHead;
	public UILabel label_BuildTime;

	public GameObject panel_RemainingDevote;
	public UILabel label_RemainingDevote;
	
	private LegionMembersItemData source;
	
	public LegionMembersItemData Source {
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
		UIManager.SetButtonEventHandler(button_Manager.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Manager, null, null);
	}
	
	/// <summary>
	/// Reads legionModule, which Awake sets, so Source must be assigned only after Awake has run.
	/// </summary>
	void Show() {
		label_Name.text = Source.NickName;
		label_Level.text = string.Empty + Source.Level;
		label_FightValue.text = string.Empty + Source.FightValue;
		label_Devote.text = string.Empty + Source.DevoteMax;
		label_Rank.text = string.Empty + Source.ArenaRank;

		// The legatus row fills the remaining-devote label with Devote. Every other row hides that
		// panel.
		if( legionModule.legionData.LegionLegatus.Equals( Source.PlayerID ) )
		{
			label_ZhiWu.text = "会长";
			label_RemainingDevote.text = string.Empty + Source.Devote;
		}
		else
		{
			panel_RemainingDevote.SetActive( false );
			// Rows that match neither the legatus nor anyone in the vice list get the third title.
			if( legionModule.legionData.LegionViceLegatusList.Contains( Source.PlayerID ) )
			{
				label_ZhiWu.text = "副会长";
			}
			else
			{
				label_ZhiWu.text = "成员";
			}
		}
		
		BasePrototype chatPhotoPrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(source.ChatPhotoID);
		if (chatPhotoPrototype != null) {
			AtlasManager.SetSpriteName(sprite_Head, chatPhotoPrototype.Icon);
			AtlasManager.SetSpriteName(sprite_BackHead, chatPhotoPrototype.BackIcon1);
		}

		if( Source.isMySelf )
		{
			switch( legionModule.legionData.MyLegionState )
			{
			case EnumLegionState.legatus://如果自己是会长，就不给自己显示管理的按钮
				button_Manager.gameObject.SetActive( false );
				break;
			}
		}

		// A BuildTime of 0 has its own text. Otherwise the text depends on the whole days between
		// BuildTime and server time: 30 hours gives Days = 1 and the label "1" plus the suffix,
		// while under 24 hours gives the built text.
		if( Source.BuildTime == 0 ){
			label_BuildTime.text = "未建设";
		}else{
			DateTime buildDate = GameTimeManager.Instance.getDateTime(Source.BuildTime);
			DateTime serverDate = GameTimeManager.Instance.getDateTime(GameTimeManager.Instance.getServerTimeMilliSecond());
			TimeSpan time = serverDate - buildDate;
			if( time.Days == 0 ){
				label_BuildTime.text = "已建设";
			}else{
				label_BuildTime.text = time.Days + "天未建设";
			}
		}
	}

	void ButtonOnClick_Manager(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// Passes the whole Source object as the only UI parameter.
		UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionMembersManagerUI, new object[]{Source} );
	}


	
}
