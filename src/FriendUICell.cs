/*
 * Displays one entry of the friends window and handles its buttons. setData stores a FriendData
 * and show draws it, with friendData.Type choosing the layout. Type 0 is a friend with online
 * state and a give-energy button, 1 a recommended player with an invite button, and 2 a received
 * energy gift with a claim button and day text. FriendUI calls show again when a friend changes,
 * so show must redraw entirely from friendData.
 */
using UnityEngine;
using System;

public class FriendUICell : MonoBehaviour   
{
	public UILabel Label_LV;
	public UILabel Label_Name;
	public UILabel Label_On;
	public UILabel Label_Down;
	public UILabel Label_Tian;
	public UILabel Label_ZhanDouLi;

	public UIButton Button_JiaoLiu;
	public UIButton Button_LingQu;
	public UIButton Button_SongNai;
	public UIButton Button_YaoQing;
	public UIButton Button_YiSongNai;
	public UIButton Button_GengDuo;

	private FriendModule friendModule;


	/// <summary>
	/// Public so FriendUI can match cells by PlayerID. It stays null until setData is called, and
	/// show does nothing while it is null.
	/// </summary>
	public FriendData friendData;

	private void Awake()
	{
		friendModule = ModuleManager.Instance.GetModule<FriendModule>();

		// Each handler is attached only if its button is assigned, so one script serves prefabs
		// that lack some buttons.
		if(Button_JiaoLiu != null)
			UIManager.SetButtonEventHandler (Button_JiaoLiu.gameObject,
			                                 EnumButtonEvent.OnClick,
			                                 ButtonOnClick_JiaoLiu, null, null);

		if(Button_LingQu != null)
			UIManager.SetButtonEventHandler (Button_LingQu.gameObject,
			                                 EnumButtonEvent.OnClick,
			                                 ButtonOnClick_LingQu, null, null);

		if(Button_SongNai != null)
			UIManager.SetButtonEventHandler (Button_SongNai.gameObject,
			                                 EnumButtonEvent.OnClick,
			                                 ButtonOnClick_SongNai, null, null);

		if(Button_YaoQing != null)
			UIManager.SetButtonEventHandler (Button_YaoQing.gameObject,
			                                 EnumButtonEvent.OnClick,
			                                 ButtonOnClick_YaoQing, null, null);

		if(Button_GengDuo != null)
			UIManager.SetButtonEventHandler (Button_GengDuo.gameObject,
			                                 EnumButtonEvent.OnClick,
			                                 ButtonOnClick_GengDuo, null, null);

	}

	public void setData(FriendData friendData){
		this.friendData = friendData;
		show();
	}
		
	public void show() {
		if(friendData == null)
			return;
		///基本信息
		Label_LV.text = "" +friendData.Level;
		Label_Name.text = friendData.PlayerName;
		Label_ZhanDouLi.text = "" +friendData.FightValue;
		// The day text is computed for every type but made visible only for type 2.
		Label_Tian.text = ""+GameTimeManager.Instance.GetDiffDayToChinese(friendData.SendTime);
		///类型判断
		//好友
		if (friendData.Type == 0) {
			Button_JiaoLiu.gameObject.SetActive (true);
			Button_LingQu.gameObject.SetActive (false);
			Button_YaoQing.gameObject.SetActive (false);
			Label_Tian.gameObject.SetActive (false);
			// Online == 1 shows the online label; any other value shows the offline label.
			if(friendData.Online == 1){
				Label_On.gameObject.SetActive (true);
				Label_Down.gameObject.SetActive (false);
			}else{
				Label_On.gameObject.SetActive (false);
				Label_Down.gameObject.SetActive (true);
			}
			//能量
			if (friendData.Present == 1) {
				Button_SongNai.gameObject.SetActive (false);
				Button_YiSongNai.gameObject.SetActive (true);
			} else {
				Button_SongNai.gameObject.SetActive (true);
				Button_YiSongNai.gameObject.SetActive (false);
			}
		//推荐 查看信息
		} else if (friendData.Type == 1) {
			if(Button_JiaoLiu != null){
				Button_JiaoLiu.gameObject.SetActive (false);
			}
			if(Button_LingQu != null){
				Button_LingQu.gameObject.SetActive (false);
			}
			if(Button_SongNai != null){
				Button_SongNai.gameObject.SetActive (false);
			}
			if(Button_YiSongNai != null){
				Button_YiSongNai.gameObject.SetActive (false);
			}
			if(Button_YaoQing != null){
				Button_YaoQing.gameObject.SetActive (true);
			}
			Label_Tian.gameObject.SetActive (false);
			if(Label_On != null){
				Label_On.gameObject.SetActive (false);
			}
			if(Label_Down != null){
				Label_Down.gameObject.SetActive (false);
			}
		//能量
		} else if (friendData.Type == 2) {
			Button_JiaoLiu.gameObject.SetActive (false);
			Button_LingQu.gameObject.SetActive (true);
			Button_SongNai.gameObject.SetActive (false);
			Button_YiSongNai.gameObject.SetActive (false);
			Button_YaoQing.gameObject.SetActive (false);
			Label_Tian.gameObject.SetActive (true);
			Label_On.gameObject.SetActive (false);
			Label_Down.gameObject.SetActive (false);
		}
	}




	private void ButtonOnClick_JiaoLiu(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.OpenMutexUI(false, EnumUIType.theFriendJiaoLiuUI,new object[]{friendData});
	}
	private void ButtonOnClick_LingQu(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// Same rule as the claim-all button: at or above maximum energy, the tip is shown and
		// nothing is requested. Claiming uses the gift's Index, while giving energy uses PlayerID.
		if(float.Parse (PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy)) >= float.Parse (PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.EnergyMax))){
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30092));
			return;
		}
		friendModule.SendGetFriendEnergyMessage (friendData.Index);
	}
	private void ButtonOnClick_SongNai(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		friendModule.SendGiveFriendEnergyMessage (friendData.PlayerID);
	}
	private void ButtonOnClick_YaoQing(ButtonScript obj, System.Object args, System.Object param1, System.Object param2){
		// Players cannot invite themselves; their own ID shows tip 30096 instead.
		if(LoginData.Instance.PlayerID == friendData.PlayerID){
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30096));
			return;
		}
		UIManager.Instance.OpenMutexUI(false,EnumUIType.theFriendJiaoLiuYaoQingUI,new object[]{friendData});
	}

	private void ButtonOnClick_GengDuo(ButtonScript obj, System.Object args, System.Object param1, System.Object param2){
		// Sends this cell's game object along so FriendUI.MoreFriendList can destroy the "more"
		// cell before appending the next page.
		MessageController.Instance.SendNotification("ui_More_Friend_List", this, this.gameObject, false);
	}

	
}
