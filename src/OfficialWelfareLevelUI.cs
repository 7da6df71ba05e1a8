/*
 * Lists level-reward gift packs, one row cell per LevelRewardPrototype, and scrolls the list
 * toward the first row that is still open. OnLoad builds the rows and subscribes to eventLevel,
 * and OnLoadData then offsets the draggable panel. A row's claim button calls
 * SendGetOfficialWelfareLevelDataMessage, which sends an eventLevel request with the group id and
 * reward id. The eventLevel response reloads the module's claimed-reward data, rebuilds every row
 * and shows a tip.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfficialWelfareLevelUI : BaseUI
{
	public UIButton button_Close;
	public UIPanel panel_List;
	
	private GameObject objLevelCell;
	private UIDraggablePanel dragPanel;
	
	private OfficialWelfareModule officialWelfareModule;
	private Dictionary<int,LevelRewardPrototype> levelRewardPrototypeDic;
	
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theOfficialWelfareLevelUI;	
	}
	#region phaseUpdate
	protected override void OnLoad()
	{
		dragPanel = panel_List.GetComponent<UIDraggablePanel>();
		officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
		objLevelCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheDengJiLiBaoUICell") as GameObject;
		levelRewardPrototypeDic = PrototypeManager.Instance.GetPrototypeTable<LevelRewardPrototype>((int)PrototypeType.LevelRewardPrototype);
		
		UIManager.SetButtonEventHandler(button_Close.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Close);
		MessageController.Instance.AddNotification("eventLevel",ResponseGetOfficialWelfareLevelData);
		// Rows are built here, before OnLoadData, so they already exist when LevelUIOffset moves
		// the panel.
		RefreshEventLevelList(null);
		base.OnLoad();
	}
	
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	
	protected override void OnLoadData()
	{
		LevelUIOffset();
		base.OnLoadData();
	}

	protected override void OnRelease()
	{
		MessageController.Instance.RemoveNotification("eventLevel",ResponseGetOfficialWelfareLevelData);
		base.OnRelease();
	}
	#endregion
	
	#region button
	private void ButtonOnClick_Close(ButtonScript obj,object args,object param1,object param2)
	{
		UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialWelfareLevelUI);
	}
	#endregion
	
	#region Show
	/// <summary>
	/// Refreshs the event level list.刷新等级礼包列表
	/// </summary>
	private void RefreshEventLevelList(Notification notify)
	{
		// Rows start at y 130 and step down 100 each in the table's enumeration order: 130, 30,
		// -70 and so on.
		float posY = 130f;
		// Old rows are removed first so that a rebuild after a response does not stack duplicates.
		ClearEventLevelListItem();
		foreach(KeyValuePair<int,LevelRewardPrototype> item in levelRewardPrototypeDic)
		{
			GameObject go  = NGUITools.AddChild (panel_List.gameObject, objLevelCell);
			OfficialWelfareLevelUICell script = go.GetComponent<OfficialWelfareLevelUICell>();
			script.Source = item.Value;
			go.transform.localPosition = new Vector3(0,posY,0);
			posY += -100f;
		}
	}
	
	/// <summary>
	/// Clears the event level list item.
	/// </summary>
	private void ClearEventLevelListItem()
	{
		OfficialWelfareLevelUICell[] cells = panel_List.GetComponentsInChildren<OfficialWelfareLevelUICell>();
		for(int i = 0; i < cells.Length; i++)
		{
			// Destroyed immediately rather than at the end of the frame, so the panel holds only
			// the new rows once the rebuild finishes.
			DestroyImmediate(cells[i].gameObject);
		}
	}
	#endregion
	
	#region response
	/// <summary>
	/// Sends the get official welfare level data message.发送领取等级礼包数据信息
	/// </summary>
	public void SendGetOfficialWelfareLevelDataMessage(string rewardId)
	{
		Notification notice = new Notification("eventLevel",this, null);
		// The request carries the player's group id under legionID and the reward id; this page
		// handles the eventLevel notification it subscribed to.
		notice["notification_connect_ui"] = true;
		notice["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
		notice["rewardID"] = rewardId;
    	notice.Send(true, true, null);
		
		Notification tipsNotice = new Notification("ui_buttonRespond_Result",this, GuidMaskButtonRespond.GuidMaskButton_GiftGetSucc);
		tipsNotice.Send(false);

		MainUI mainUI = UIManager.Instance.GetUI<MainUI>(EnumUIType.theMainUI);
		if(mainUI != null)
		{
			mainUI.SetOfficialEventsButton();
		}
	}
	
	/// <summary>
	/// Responses the get official welfare level data.响应获取等级礼包数据
	/// </summary>
	private void ResponseGetOfficialWelfareLevelData(Notification notify)
	{
		// The response content goes to the module as a dictionary; LevelUIOffset, IsReceive and
		// the cells later read the result through officialWelfareLevelData.
		Dictionary<string, object> array = notify.Content as Dictionary<string, object>;
		officialWelfareModule.LoadOfficialWelfareLevelData(array);
		RefreshEventLevelList(null);
		UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30139));
	}
	#endregion
	
	/// <summary>
	/// Walks the rows, adding 100 for each row after the first, and stops after the first claimable
	/// row or the first row above the player's level, counting that row too. The panel then moves
	/// up by the sum. For example, with levels 10, 20 and 30, player level 25 and only 10 claimed:
	/// row 10 adds 0, and row 20 is claimable and adds 100, so the panel shifts 100. Nothing moves
	/// when every row is claimed.
	/// </summary>
	private void LevelUIOffset()
	{
		int i = 0;
		bool hasCanGet = false;
		float offectValue = 0;
		bool isHaveReward = false;
		int isHaveRewardNum = 0;
		int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
		foreach(KeyValuePair<int,LevelRewardPrototype> ienum in levelRewardPrototypeDic)
		{
			isHaveReward = false;
			if(!hasCanGet)
			{
				hasCanGet = IsReceive(ienum.Value.PrototypeId,majorLevel,ienum.Value.Level,out isHaveReward);
				if(i != 0)
				{
					offectValue += 100f;
				}
				
				if(majorLevel < ienum.Value.Level)
				{
					break;
				}
			}
			
			if(isHaveReward)
			{
				isHaveRewardNum++;
			}
			i++;
		}
		
		if(isHaveRewardNum == levelRewardPrototypeDic.Count)
		{
			return;
		}
		
		if(offectValue > 0)
		{
			Vector3 pos = dragPanel.transform.localPosition;
			Vector3 endPos = new Vector3(pos.x,pos.y + offectValue,pos.z);
			dragPanel.SetDragPanelPos(endPos);
		}
	}
	
	/// <summary>
	/// Determines whether the specified reward can be received.判断是否可领取
	/// </summary>
	private bool IsReceive(int proId,int majorLevel,int rewardLevel,out bool isHaveReward)
	{
		isHaveReward = false;
		bool hasResule = true;
		if(majorLevel >= rewardLevel)
		{
			if(officialWelfareModule.officialWelfareLevelData != null)
			{
				if(officialWelfareModule.officialWelfareLevelData.RewardList.Contains(proId))
				{
					hasResule = false;
					isHaveReward = true;
				}
			}
		}
		else 
		{
			hasResule = false;
		}
		return hasResule;
	}
}
