/*
 * Shows the achievement window: a row of card checkboxes picks a card number, and the module's
 * entity supplies that card's finished count and AchievementInfo list, from which one prefab cell
 * per entry is built in a scrolling panel. OnLoad wires the buttons and two message notifications,
 * and OnLoadData asks the module for achievement info. The list notification rebuilds the current
 * card's cells, while the cell notification refreshes only the matching cell in place. The panel's
 * starting position and clip range are saved at load so every rebuild can scroll back to the top.
 */
using UnityEngine;
using DataCenter;
using System;
using System.Collections.Generic;
public class AchievementUI : BaseUI {

	public	UIButton		Button_Close;
	public	UICheckbox[]	checkbox_Card;
	public	UIDraggablePanel	draggablePanel_Cell;
	public	UILabel			Label_YiWanCheng;
	public	UILabel			Label_ZongShu;
	
	/// <summary>
	/// 1-based card number; it starts at 1 in OnLoad and is reused when the list notification asks
	/// for a rebuild.
	/// </summary>
	private	int				curCard;
	
	private AchievementModule	achievementModule;	
	private GameObject	cellPrefab;
	
	/// <summary>
	/// Saved in OnLoad and restored by ClearCellPanelChild to undo any scrolling.
	/// </summary>
	private Vector3	offsetDraggablePanelPosition;
	private Vector4	offsetDraggablePanelClipRange;
	//初始化数据状态 ////////////////////////////////////////////////	
	public override EnumUIType GetUIType ()
	{
		return EnumUIType.theAchievementUI;
	}	
	//界面初始化
	protected override void OnLoad ()
	{
		curCard = 1;
		achievementModule = ModuleManager.Instance.GetModule<AchievementModule>();
		UIManager.SetButtonEventHandler(Button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null);
		// Cards are numbered from 1, so checkbox i-1 reports card i as param1 to
		// ButtonOnClick_Card.
		for(int i = 1; i <= checkbox_Card.Length; i++)
		{
			UIManager.SetButtonEventHandler(checkbox_Card[i-1].gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Card,i);
		}				
		// Each of these is removed in OnRelease with the same name and handler.
		MessageController.Instance.AddNotification("ui_Fresh_Achievement_list", FreshAchievementList);
		MessageController.Instance.AddNotification("ui_Fresh_Achievement_cell", FreshAchievementCell);
		cellPrefab	= ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheChengJiuUICell") as GameObject;
		
		offsetDraggablePanelPosition = draggablePanel_Cell.transform.localPosition;
		offsetDraggablePanelClipRange = draggablePanel_Cell.transform.GetComponent<UIPanel>().clipRange;				
		base.OnLoad ();
	}
	
	protected override void SetUI (params object[] uiParams)
	{
		base.SetUI (uiParams);
	}
	//获取数据初始化
	protected override void OnLoadData ()
	{
		achievementModule.SendGetAchievementInfoMessage();
		base.OnLoadData ();
	}
	//ui卸载 
	protected override void OnRelease ()
	{
		MessageController.Instance.RemoveNotification("ui_Fresh_Achievement_list", FreshAchievementList);
		MessageController.Instance.RemoveNotification("ui_Fresh_Achievement_cell", FreshAchievementCell);
		base.OnRelease ();
	}
	//BUTTON响应////////////////////////////////////////////////////
	void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
	void ButtonOnClick_Card(ButtonScript obj, object args, object param1, object param2)
	{		
		clickCard((int)param1);
	}
	//Notification响应//////////////////////////////////////////////////////////////////////////////////
	void FreshAchievementList(Notification notify)
	{
		clickCard(curCard);
	}
	void FreshAchievementCell(Notification notify)
	{
		// The notification content is cast directly, so it must carry an AchievementInfo or null;
		// updateCell ignores null.
		AchievementInfo achievementInfo = (AchievementInfo)notify.Content;
		updateCell(achievementInfo);
	}	
	/////////////////////////////////////////////////////////
	private void clickCard(int card)
	{
		openCardUI(card);	
	}
	/////////////////////////////////////////////////////////
	public void openCardUI(int card)
	{
		curCard	= card;
		for(int i = 1; i <= checkbox_Card.Length; i++)
		{
			if(i == card)
			{							
				checkbox_Card[i-1].isChecked	= true;
			}
			else
			{				
				checkbox_Card[i-1].isChecked	= false;
			}
		}
		// The finished count comes from the entity, while ShowList sets the total from the
		// module's prototype list for the same card.
		Label_YiWanCheng.text	= ""+achievementModule.AchievementEntity.getFinishNum(card);
		
		ShowList(card, true);	
	}
	
	private void ShowList(int card, bool isClear)
	{	
		UIDraggablePanel draggablePanel		= draggablePanel_Cell;
		
		if(isClear)
		{
			ClearCellPanelChild();	
		}		
		List<AchievementInfo> listAchievementInfo	= achievementModule.AchievementEntity.getAchievementInfoList(card);

		if(listAchievementInfo != null && listAchievementInfo.Count > 0)
		{
			// Cells are stacked downwards 85 units apart from y = 150, so entries 0, 1 and 2 land
			// at 150, 65 and -20.
			float height	= 150f;
			for(int i = 0; i < listAchievementInfo.Count; i++)
			{
				height	= 150f - 85f*i;
				GameObject tempObject = NGUITools.AddChild(draggablePanel.gameObject, cellPrefab);	
				tempObject.GetComponent<AchievementUICell>().setData(listAchievementInfo[i]);				
				tempObject.transform.localPosition = new Vector3(0f, height, 0.3f);
			}		
		}
		// The total label keeps its old text when the module returns no prototype list for the
		// card.
		List<AchievementPrototype> listAchievementPrototype	= achievementModule.getAchievementPrototypeList(card);
		if(listAchievementPrototype != null)
		{
			Label_ZongShu.text	= ""+achievementModule.getAchievementPrototypeList(card).Count;
		}
	}
	
	private void ClearCellPanelChild()
	{
		// Nothing is reset when the panel has no children, so an empty panel keeps its current
		// scroll position.
		if(draggablePanel_Cell != null && draggablePanel_Cell.transform.childCount > 0)
		{
			foreach(Transform child in draggablePanel_Cell.transform)
			{
				// Unity destroys objects at the end of the frame, so the old cells remain children
				// until then.
				UnityEngine.Object.Destroy(child.gameObject);
			}
			// Clears the drag amount and restores the saved position and clip range so the new
			// list starts at the top.
			draggablePanel_Cell.SetDragAmount(0,0,false);
			draggablePanel_Cell.transform.localPosition	= offsetDraggablePanelPosition;
			draggablePanel_Cell.transform.GetComponent<UIPanel>().clipRange = offsetDraggablePanelClipRange;
		}			
	}
	
	private void updateCell(AchievementInfo achievementInfo)
	{
		if(achievementInfo == null)
		{
			return;
		}
		// Only the first child whose cell id matches the info's Pid is updated; children without
		// an AchievementUICell are passed over.
		foreach(Transform child in draggablePanel_Cell.transform)
		{			
			AchievementUICell cell	= child.GetComponent<AchievementUICell>();
			if(cell != null && cell.getAchievementId() == achievementInfo.Pid)
			{
				cell.setData(achievementInfo);
				break;
			}
		}	
	}
}
