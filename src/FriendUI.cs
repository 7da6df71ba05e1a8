/*
 * Drives the friends window with three tabs: friends (card 0), recommended players (card 1) and
 * received energy gifts (card 2). OnLoad registers five notifications and requests the friend
 * list. Replies arrive as notifications that reset paging and the per-tab opened flags, then
 * reopen a tab through clickCard. clickCard rebuilds a tab only on its first open since the last
 * reset. ShowList instantiates friend and gift cells at fixed 65-unit steps, while recommendations
 * reuse the cells already under their panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FriendUI : BaseUI
{
	public  UIButton button_Back;
	public  UIButton button_Lingqu;
	public  UIButton button_Search;
	public  UIButton button_MoreRecommend;

	public UIDraggablePanel draggablePanel_Friend;
	public UIDraggablePanel draggablePanel_Recommend;
	public UIDraggablePanel draggablePanel_Naili;

	public UIPanel panel_Friend;
	public UIPanel panel_Recommend;
	public UIPanel panel_Naili;

	public UICheckbox checkbox_Friend;
	public UICheckbox checkbox_Recommend;
	public UICheckbox checkbox_Naili;

	public UILabel label_CurFriendNum;
	public UILabel label_FriendUpLimit;

	public UIInput input_SearchName;

	public UILabel label_LingquTimes;



	/// <summary>
	/// Prefab 01 is the list cell; prefab 02 is the "more" cell placed after a friends page when
	/// another page exists.
	/// </summary>
	private UnityEngine.GameObject friendUICellPrefab;
	private UnityEngine.GameObject friendGengduoPrefab;


	private FriendModule friendModule;

	/// <summary>
	/// Index of the tab last opened through openCardUI; the notifications use it to decide which
	/// tab to refresh.
	/// </summary>
	private int curCard;
	/// <summary>
	/// Pages are 1-based, and both current pages reset to 1 when their list is refreshed.
	/// </summary>
	private int friendPageSize = 10;
	private int friendCurPage = 1;

	private int recommendPageSize = 10;
	private int recommendCurPage = 1;

	/// <summary>
	/// One flag per card index, set the first time clickCard opens that card. The refresh
	/// notifications clear these flags so the next open rebuilds the list.
	/// </summary>
	bool[] isOpenCard = new bool[4];
	
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theFriendUI;
	}

	protected override void OnLoad()
	{
		friendModule = ModuleManager.Instance.GetModule<FriendModule>();
		friendUICellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFriendUICell_01") as UnityEngine.GameObject;
		friendGengduoPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFriendUICell_02") as UnityEngine.GameObject;

		UIManager.SetButtonEventHandler (button_Search.gameObject,
		                               EnumButtonEvent.OnClick,
		                               ButtonOnClick_Search, null, null);

		UIManager.SetButtonEventHandler (button_Back.gameObject,
		                               EnumButtonEvent.OnClick,
		                               ButtonOnClick_Back, null, null);
		UIManager.SetButtonEventHandler (button_MoreRecommend.gameObject,
		                               EnumButtonEvent.OnClick,
		                               ButtonOnClick_MoreRecommend, null, null);
		UIManager.SetButtonEventHandler (button_Lingqu.gameObject,
		                               EnumButtonEvent.OnClick,
		                               ButtonOnClick_Lingqu, null, null);
		
		UIManager.SetButtonEventHandler (checkbox_Friend.gameObject,
		                               EnumButtonEvent.OnClick,
		                               ButtonOnClick_Friend, null, null);

		UIManager.SetButtonEventHandler (checkbox_Recommend.gameObject,
		                               EnumButtonEvent.OnClick,
		                               ButtonOnClick_Recommend, null, null);

		UIManager.SetButtonEventHandler (checkbox_Naili.gameObject,
		                               EnumButtonEvent.OnClick,
		                               ButtonOnClick_Naili, null, null);

		// Both the initial friend list and later refreshes go to FreshFriendList. These five
		// registrations must stay matched with the removals in OnRelease.
		MessageController.Instance.AddNotification("ui_Get_Friend_List", FreshFriendList);
		MessageController.Instance.AddNotification("ui_Fresh_Friend_List", FreshFriendList);
		MessageController.Instance.AddNotification("ui_Fresh_Friend_Cell", FreshFriendCell);
		MessageController.Instance.AddNotification("ui_Fresh_Recommend_Friend_Cell", FreshReCommendFriendList);
		MessageController.Instance.AddNotification("ui_More_Friend_List", MoreFriendList);

		// No list is drawn here; content appears once a reply notification reaches
		// FreshFriendList.
		friendModule.SendGetFriendListMessage ();
		friendCurPage = 1;
		recommendCurPage = 1;
		base.OnLoad();
	}



	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}

	protected override void OnLoadData()
	{
		base.OnLoadData();
	}
	
	protected override void OnRelease()
	{
		MessageController.Instance.RemoveNotification("ui_Get_Friend_List", FreshFriendList);
		MessageController.Instance.RemoveNotification("ui_Fresh_Friend_List", FreshFriendList);
		MessageController.Instance.RemoveNotification("ui_Fresh_Friend_Cell", FreshFriendCell);
		MessageController.Instance.RemoveNotification("ui_Fresh_Recommend_Friend_Cell", FreshReCommendFriendList);
		MessageController.Instance.RemoveNotification("ui_More_Friend_List", MoreFriendList);
		base.OnRelease();
	}

	private void ButtonOnClick_Back(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
	private void ButtonOnClick_Lingqu(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// Both properties are stored as text and parsed as floats. When energy is at or above its
		// maximum, the tip is shown and no request is sent.
		if(float.Parse (PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy)) >= float.Parse (PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.EnergyMax))){
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30092));
			return;
		}
		friendModule.SendGetAllFriendEnergyMessage ();
	}
	private void ButtonOnClick_Search(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// The name is trimmed first, so whitespace-only input is refused with tip 30093.
		string name = input_SearchName.text.Trim ();
		if(name == null || "".Equals(name)){
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30093));
			return;
		}
		friendModule.SendFindPlayerByNameMessage (name);
	}
	private void ButtonOnClick_MoreRecommend(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// The next recommend page replaces the contents of the existing recommend cells rather
		// than adding cells, because ShowList never clears or instantiates for card 1.
		if(friendModule.hasNextPageForAllFriendList(friendModule.recommendFriendList, recommendCurPage, recommendPageSize )){
			recommendCurPage ++;
			ShowList(1, false);
		}else{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30094));
		}
	}

	private void ButtonOnClick_Friend(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		clickCard (0);
	}
	private void ButtonOnClick_Recommend(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// This does not switch to the recommend tab; the switch happens when the reply
		// notification reaches FreshReCommendFriendList.
		friendModule.SendGetRecommendFriendListMessage();
	}
	private void ButtonOnClick_Naili(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		clickCard (2);
	}

	private void clickCard(int card){
		// Example: the first click on the gift tab passes isFreshList true and builds the list.
		// Later clicks only switch panels until a refresh notification clears the flag.
		openCardUI (card, !isOpenCard[card]);
		if(!isOpenCard [card]){
			isOpenCard [card] = true;
		}
	}


	/// <summary>
	/// 打开某个UI面板,
	/// </summary>
	/// <param name="card">卡片</param>
	/// <param name="isFreshList">是否刷新List</param>
	public void openCardUI(int card, bool isFreshList){
		// curCard is recorded even for an index the switch does not handle; in that case no panel
		// changes.
		curCard = card;
		switch(card){
		case 0:
			panel_Friend.gameObject.SetActive(true);
			panel_Recommend.gameObject.SetActive(false);
			panel_Naili.gameObject.SetActive(false);
			checkbox_Friend.isChecked = true;
			checkbox_Recommend.isChecked = false;
			checkbox_Naili.isChecked = false;

			break;
		case 1:
			panel_Friend.gameObject.SetActive(false);
			panel_Recommend.gameObject.SetActive(true);
			panel_Naili.gameObject.SetActive(false);
			checkbox_Friend.isChecked = false;
			checkbox_Recommend.isChecked = true;
			checkbox_Naili.isChecked = false;
			break;
		case 2:
			panel_Friend.gameObject.SetActive(false);
			panel_Recommend.gameObject.SetActive(false);
			panel_Naili.gameObject.SetActive(true);
			checkbox_Friend.isChecked = false;
			checkbox_Recommend.isChecked = false;
			checkbox_Naili.isChecked = true;
			break;
		}
		// Without a refresh, the panel keeps whatever cells it already holds.
		if(isFreshList){
			ShowList(card, true);
			SetCardOtherInfo (card);
		}
	}
	/// <summary>
	/// 设置一些卡片UI相关计算
	/// </summary>
	/// <param name="card"></param>
	private void SetCardOtherInfo(int card){
		switch(card){
		case 0:
			
			// Card 0 shows the size of the whole friendModule.friendList, not the count on the
			// current page. Card 1 has no extra labels.
			label_CurFriendNum.text = "" + friendModule.friendList.Count;
			label_FriendUpLimit.text = ""+friendModule.FriendUpLimitNum;

			break;
		case 1:
			break;
		case 2:
			label_LingquTimes.text = ""+friendModule.MaxPresentNum;
			break;
		}
	}

	/// <summary>
	/// 得到指定卡片 UIDraggablePanel
	/// </summary>
	/// <returns>The UID raggable panel card.</returns>
	/// <param name="card">Card.</param>
	private UIDraggablePanel getUIDraggablePanelCard(int card){
		switch(card){
		case 0:
			return draggablePanel_Friend;
		case 1:
			return draggablePanel_Recommend;
		case 2:
			return draggablePanel_Naili;
		// Any other card yields null, and the callers that check for null then do nothing.
		default:
			return null;
		}
	}
	/// <summary>
	/// 清空显示列表
	/// </summary>
	/// <param name="card">Card.</param>
	private void ClearCellPanelChild(int card){
		UIDraggablePanel draggablePanel = getUIDraggablePanelCard (card);
		if(draggablePanel != null && draggablePanel.transform.childCount > 0){
			// Unity destroys these objects at the end of the frame, so they still count as
			// children until then. The drag amount is reset so the emptied list scrolls back to
			// its start.
			foreach (Transform tra in draggablePanel.transform) {  
				UnityEngine.Object.Destroy(tra.gameObject);  
			}
			draggablePanel.SetDragAmount (0, 0, false);
		}
	}
	private void FreshPanelCell(int card, FriendData friendData){
		UIDraggablePanel draggablePanel = getUIDraggablePanelCard (card);
		FriendUICell cellScripte = null;
		if(draggablePanel != null && draggablePanel.transform.childCount > 0){
			// Cells are matched by PlayerID and each is redrawn from its own friendData through
			// show. The notified object is used only for the ID.
			foreach (Transform tra in draggablePanel.transform) {  
				cellScripte = tra.GetComponent<FriendUICell>();
				if(cellScripte.friendData.PlayerID.Equals(friendData.PlayerID)){
					cellScripte.show();
				}
			}
		}
	}


	/// <summary>
	/// 显示列表
	/// </summary>
	private void ShowList(int card, bool isClear){
		UIDraggablePanel draggablePanel = getUIDraggablePanelCard (card);
		// The recommend tab is never cleared because its cells are reused.
		if(isClear && card != 1){
			ClearCellPanelChild(card);
		}
		List<FriendData> list = null;
		switch(card){
		case 0:
			list = friendModule.getFriendList(friendCurPage, friendPageSize);
			break;
		case 1:
			list = friendModule.getFriendList(friendModule.recommendFriendList, recommendCurPage, recommendPageSize);
			break;
		case 2:
			list =friendModule.giftList;
			break;
		}
		// Example: with six existing child cells and four entries, cells 0 to 3 get data and are
		// shown, while cells 4 and 5 are hidden. Entries beyond the child count are not displayed.
		if(card == 1){
			int childCount = draggablePanel.transform.childCount;
			int listNum = 0;
			if(list != null)
				listNum = list.Count;
			for(int i = 0; i < childCount; i++){
				Transform childn = draggablePanel.transform.GetChild(i);
				if(i < listNum){
					childn.gameObject.SetActive(true);
					FriendUICell fcell = childn.GetComponent<FriendUICell>();
					if(fcell != null)
						fcell.setData(list[i]);
				}else{
					childn.gameObject.SetActive(false);
				}
			}
		}else
		if(list != null && list.Count > 0){
			float leftBo = 135;
			float cellSpace = 135;
			// Friend positions count across pages, so appended pages continue below earlier ones.
			// Page 1 puts entries at y 135, 70, 5 and so on, and page 2 entry 0 lands at 135 − 65
			// × 10 = −515. The gift tab uses only the index i.
			for(int i = 0; i < list.Count; i++){
				if(card == 0){
					leftBo = cellSpace - 65 * ((friendCurPage -1) * friendPageSize + i);
				}else{
					leftBo = cellSpace - 65 * i;
				}
				UnityEngine.GameObject friendUICell = NGUITools.AddChild(draggablePanel.gameObject, friendUICellPrefab);
				friendUICell.GetComponent<FriendUICell>().setData(list[i]);
				friendUICell.transform.localPosition = new Vector3(0,leftBo,0.3f);
			}

			// The "more" cell goes one 65-unit step below the last placed cell. leftBo still holds
			// that cell's y because the list is non-empty here.
			if(card == 0 && friendModule.hasNextPageForAllFriendList(friendCurPage, friendPageSize )){
				GameObject gengduo = NGUITools.AddChild(draggablePanel.gameObject, friendGengduoPrefab);
				gengduo.transform.localPosition = new Vector3(0,leftBo - 65,0.3f);
			}
		}
	}

	/// <summary>
	/// Raised by the "more" cell's button with its game object as content. That cell is destroyed
	/// before the next page is appended, and the new page adds its own "more" cell if another page
	/// remains. It acts only on the friends tab; with no page left, tip 30095 is shown.
	/// </summary>
	private void MoreFriendList(Notification notify){
		if(curCard == 0){
			if(friendModule.hasNextPageForAllFriendList(friendCurPage, friendPageSize )){
				GameObject gengduo = notify.Content as GameObject;
				if(gengduo != null){
					UnityEngine.Object.Destroy(gengduo);
				}

				friendCurPage ++;
				ShowList(curCard, false);
			}else{
				UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30095));
			}
		}
	}


	private void FreshFriendList(Notification notify){
		// Clears every opened flag so each tab rebuilds on its next open, and restarts the friends
		// tab at page 1 before reopening the current tab.
		for(int i = isOpenCard.Length - 1; i >= 0; i--){
			isOpenCard [i] = false;
		}
		friendCurPage = 1;
		clickCard (curCard);
	}

	private void FreshReCommendFriendList(Notification notify){
		// Only the recommend flag and page are reset. clickCard(1) then switches to the recommend
		// tab and fills it.
		isOpenCard [1] = false;
		recommendCurPage = 1;
		clickCard (1);
	}



	private void FreshFriendCell(Notification notify){
		FriendData friendData= notify.Content as FriendData;
		if(friendData != null){
			// Cell refreshes are applied only while the friends tab is current.
			if(curCard == 0){
				FreshPanelCell(curCard, friendData);
			}
		}
	}
}
