/*
 * Runs the equipment bag screen with two tabs, equipment and shards, each in its own draggable
 * panel. SetUI can preselect the shard tab; OnLoadData then builds the chosen tab through
 * SetCheckOnTabState, which clears the other tab's cells, swaps the panels, rebuilds the list and
 * updates the capacity label. Each list is built in two stages: the first four cells are created
 * at once and slide in, and the rest are added by a coroutine that pauses after each one, with a
 * wait screen open until it ends. Bag expansion and shard composing are sent as notifications
 * whose replies, registered in OnLoad and removed in OnRelease, update the module and redraw. A
 * badge shows the count of equipment shard notices.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 装备界面
/// </summary>
public class EquipUI : BaseUI {
	
	#region 属性
	private EquipsModule equipsModule; //装备栏模块类
	
	private EnumEquipUIListType currListType = EnumEquipUIListType.equipList;  //当期装备类型显示列表

	/// <summary>
	/// Starting panel positions, saved in OnLoad, so each rebuild scrolls its list back to the top.
	/// </summary>
	private Vector3 dragEquipSrcPos = Vector3.zero;
	private Vector3 dragEquipSoulSrcPos = Vector3.zero;
	#region ui属性
	public UIPanel panel_EquipList;  //panel_装备物品列表
	public UIPanel panel_EquipSoulList;  //panel_装备碎片列表

	private GameObject objEquipCell; //装备单元预设模板
	private GameObject objEquipSoulCell; //装备碎片单元预设模板

	public UICheckbox checkbox_EquipList; // checkbox_装备物品列表复选框
	public UICheckbox checkbox_EquipSoulList; // checkbox_装备碎片物品列表复选框
	private UIDraggablePanel dragEquipPanel; //列表拖动单元
	private UIDraggablePanel dragEquipSoulPanel; //列表拖动单元

	public UIButton button_Expand; //button_扩充----点击
	public UIButton button_Sell; //button_出售----点击

	public UILabel label_GuidNum; //label_包裹个数占用资源

	public UISprite sprite_Sign; //sprite_标记图形
	public UILabel lable_Num;  //数字标记


	#endregion

	#endregion

	#region 方法

	#region Public Methods
	public override EnumUIType GetUIType ()
	{
		return EnumUIType.theEquipUI;
	}
	#endregion

	#region UI加载

	protected override void OnLoad() {

		dragEquipPanel = panel_EquipList.GetComponent<UIDraggablePanel>();
		dragEquipSoulPanel = panel_EquipSoulList.GetComponent<UIDraggablePanel>();
		dragEquipSrcPos = dragEquipPanel.transform.localPosition;
		dragEquipSoulSrcPos = dragEquipSoulPanel.transform.localPosition;

		equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();

		// Cell prefabs are loaded once here and cloned for every row.
		objEquipCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheEquipUICell") as GameObject;
		objEquipSoulCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheEquipUISoulCell") as GameObject;
		
		UIManager.SetButtonEventHandler(button_Expand.gameObject, EnumButtonEvent.OnClick, 
		                                ButtonOnClick_Expand, null, null);
		UIManager.SetButtonEventHandler(button_Sell.gameObject, EnumButtonEvent.OnClick, 
		                                ButtonOnClick_Sell, null, null);

		UIManager.SetButtonEventHandler(checkbox_EquipList.gameObject, EnumButtonEvent.OnClick, 
		                                CheckOnFrameCheckbox, EnumEquipUIListType.equipList, null);
		UIManager.SetButtonEventHandler(checkbox_EquipSoulList.gameObject, EnumButtonEvent.OnClick, 
		                                CheckOnFrameCheckbox, EnumEquipUIListType.equipSoulList, null);




		// Each registration is paired with a removal under the same name in OnRelease.
		MessageController.Instance.AddNotification("expandEquipmentBag", new ControllerHandler(ResponseExpandEquipData));
		MessageController.Instance.AddNotification("ExpandEquipShardBag", new ControllerHandler(ResponseExpandEquipShardData));
		MessageController.Instance.AddNotification("EquipShardCompose", new ControllerHandler(ResponseCompoundEquipData));
		MessageController.Instance.AddNotification("ui_newItem_acquire", new ControllerHandler(ItemRefresh));
		
		RefreshSign();

		base.OnLoad();
	}
	
	#region SetUI

	/// <summary>
	/// Only the first parameter is examined; a value of equipSoulList also flips the tab
	/// checkboxes, and anything else leaves the default equipment tab.
	/// </summary>
	protected override void SetUI(params object[] uiParams)
	{
		if(uiParams != null)
		{
			if(uiParams.Length>0)
			{
				if(uiParams[0] is EnumEquipUIListType)
				{
					currListType = (EnumEquipUIListType)uiParams[0];

					if(currListType == EnumEquipUIListType.equipSoulList)
					{
						checkbox_EquipList.isChecked = false;
						checkbox_EquipSoulList.isChecked = true;
					}
				}
			}
		}
		
		base.SetUI(uiParams);
	}
	
	#endregion
	
	/// <summary>
	/// Runs after SetUI, so the tab chosen there is the one built.
	/// </summary>
	protected override void OnLoadData() {
		
		SetCheckOnTabState(currListType);

		base.OnLoadData();
	}
	#region OnRelease
	protected override void OnRelease() {
		MessageController.Instance.RemoveNotification("expandEquipmentBag", new ControllerHandler(ResponseExpandEquipData));
		MessageController.Instance.RemoveNotification("ExpandEquipShardBag", new ControllerHandler(ResponseExpandEquipShardData));
		MessageController.Instance.RemoveNotification("EquipShardCompose", new ControllerHandler(ResponseCompoundEquipData));
		MessageController.Instance.RemoveNotification("ui_newItem_acquire", new ControllerHandler(ItemRefresh));
		base.OnRelease();
	}
	#endregion
	
	
	#endregion

	#region 数据设置
	/// <summary>
	/// 设置装备容量显示
	/// </summary>
	private void SetGuidNum()
	{
		switch (currListType)
		{
			case EnumEquipUIListType.equipList:
				// Shown as used over maximum, e.g. "37/50".
				label_GuidNum.text = equipsModule.GetEquipListGuidNum() + "/" + equipsModule.equipMaxGuidNum;
				break;
			case EnumEquipUIListType.equipSoulList:
				label_GuidNum.text = equipsModule.GetEquipShardList().Count + "/" + equipsModule.equipShardMaxGuidNum;
				break;
			case EnumEquipUIListType.equipFashinList:
				break;
		}
	}

	


	#endregion

	#region EventHandler
	
	#region CheckOnFrameCheckbox
	/// <summary>
	/// 复选框状态响应
	/// </summary>
	private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2) {
		// param1 carries the tab bound at registration; clicking the tab already shown does
		// nothing.
		if(currListType == (EnumEquipUIListType)param1)
			return;		
		
		SetCheckOnTabState((EnumEquipUIListType)param1);
	}

	private void SetCheckOnTabState(EnumEquipUIListType param)
	{
		currListType = param;	
		switch (param)
		{
			case EnumEquipUIListType.equipList:
				// The hidden tab's cells are destroyed so only the visible list holds cells.
				ClearEquipSoulListItem();
				
				panel_EquipList.gameObject.SetActive(true);
				panel_EquipSoulList.gameObject.SetActive(false);
				// 装备列表展示
				RefreshEquipList(null);
				break;
			case EnumEquipUIListType.equipSoulList:
				ClearEquipListItem();		

				panel_EquipSoulList.gameObject.SetActive(true);
				panel_EquipList.gameObject.SetActive(false);
				RefreshEquipSoulList(null);
				
				
				break;
			case EnumEquipUIListType.equipFashinList:
				break;
		}
		SetGuidNum();
	}
	#endregion

	#region ButtonOnClick_Expand
	private void ButtonOnClick_Expand(ButtonScript obj, object args, object param1, object param2) {
		string text = string.Empty;
		bool goldEnough = false;
		// The gold property is stored as a string and parsed to compare with the cost.
		int currGold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		switch (currListType)
		{
			case EnumEquipUIListType.equipList:
				text = string.Format(LanguageManager.Instance.GetText(1000307), equipsModule.EquipsExpandCost);
				// E.g. 100 gold against a cost of 50 is enough and leads to the confirm dialog; 40
				// gold opens the recharge screen instead.
				goldEnough = (currGold >= equipsModule.EquipsExpandCost);
				break;
			case EnumEquipUIListType.equipSoulList:
				text = string.Format(LanguageManager.Instance.GetText(1000307), equipsModule.EquipShardExpandCost);
				goldEnough = (currGold >= equipsModule.EquipShardExpandCost);
				break;
		}
		if(!goldEnough)
		{
			RechargeModule.OpenRechargeUI();
		}
		else
		{
			UIManager.Instance.OpenDoubleMessageBox(text,ButtonOnClick_ExpandConfire,null);
		}

	}

	/// <summary>
	/// Called when the confirm dialog is accepted; the reply arrives through the handlers
	/// registered in OnLoad.
	/// </summary>
	private void ButtonOnClick_ExpandConfire(ButtonScript obj, object args, object param1, object param2) {
		switch (currListType)
		{
			case EnumEquipUIListType.equipList:
				Notification notify = new Notification("expandEquipmentBag", this, null);
				notify["notification_connect_ui"] = true;
				notify.Send (true, true, null);
				break;
			case EnumEquipUIListType.equipSoulList:
				Notification notifyShard = new Notification("ExpandEquipShardBag", this, null);
				notifyShard["notification_connect_ui"] = true;
				notifyShard.Send (true, true, null);
				break;
			case EnumEquipUIListType.equipFashinList:
				break;
		}
	}

	#endregion
	private void ResponseExpandEquipData(Notification notify)
	{
		GameDebug.Log("扩充装备成功！！！！");

		Dictionary<string, object> obj = notify.Content as Dictionary<string, object>;
		// The new capacity is read from the reply content and the label redrawn, e.g. "37/50"
		// becomes "37/55".
		equipsModule.equipMaxGuidNum = int.Parse(obj["maxEquipNum"].ToString());
		SetGuidNum();
	}
	private void ResponseExpandEquipShardData(Notification notify)
	{
		GameDebug.Log("扩充装备碎片成功！！！！");
		
		Dictionary<string, object> obj = notify.Content as Dictionary<string, object>;
		equipsModule.equipShardMaxGuidNum = int.Parse(obj["maxShardNum"].ToString());
		SetGuidNum();
	}
	#region ButtonOnClick_Sell
	private void ButtonOnClick_Sell(ButtonScript obj, object args, object param1, object param2) {

		// Selling is blocked until the level limit check allows it.
		if(LevelLimitManager.Instance.CheckOpenSellItem() == false)
		{
			return ;
		}
		switch (currListType)
		{
			case EnumEquipUIListType.equipList:
				UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, EnumItemSellType.equip);
				break;
			case EnumEquipUIListType.equipSoulList:
				UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, EnumItemSellType.equipShard);
				break;
		}

	}

	#endregion


	#endregion

	#region RefreshInfo of EquipmentBag
	/// <summary>
	/// 刷新并装备列表
	/// </summary>
	private void RefreshEquipList(Notification notify) {
		// The wait screen opened here is closed at the end of the coroutine; StopAllCoroutines
		// ends any build still running so two builds don't add rows to the same panel.
		UIManager.Instance.OpenInterfaceWaitUI();
		StopAllCoroutines();
		ClearEquipListItem();
		dragEquipPanel.SetDragPanelPos(dragEquipSrcPos);
		// Rows sit 98 units apart from y = 98: the first four land at 98, 0, -98 and -196, and the
		// coroutine continues at -294.
		float posY = 98; //y轴坐标


		int num = 0;
		List<EquipItemData> equipList = equipsModule.GetEquipList();
		for (int i = 0; i < equipList.Count; ++i) {
			if(num >= 4)
				break;

			GameObject objItem = NGUITools.AddChild(panel_EquipList.gameObject, objEquipCell);
			EquipUICell itemCell = objItem.GetComponent<EquipUICell>();
			itemCell.SetItemCellData(equipList[i]);
			objItem.transform.localPosition = new Vector3(300, posY, 0);
			// Each of the first four slides from x = 300 to 0 over 0.5 s, starting after 0.1, 0.2,
			// 0.3 and 0.4 s.
			iTween.MoveTo (objItem.gameObject, iTween.Hash ("position", new Vector3 (0, objItem.transform.localPosition.y, 0), "islocal", true,
			                                                "delay", 0.1f+i*0.1f,"time",0.5f));

			posY += -98;
			num++;
		}


		// Receives posY after the last immediate row so later rows continue below it; with four
		// items or fewer the coroutine adds nothing and just closes the wait screen.
		StartCoroutine(AddEquipList(posY,equipList));
	}
	/// <summary>
	/// 更新装备列表
	/// </summary>
	private IEnumerator AddEquipList(float Y,List<EquipItemData> equipList) {
		yield return new WaitForSeconds(0.1f);
		int index = 0;
		for (int i = 0; i < equipList.Count; ++i) {
			// index tracks i, so the first four items, already built above, are skipped.
			if(index >= 4)
			{
				GameObject equipItem = NGUITools.AddChild(panel_EquipList.gameObject, objEquipCell);
				EquipUICell equipCell = equipItem.GetComponent<EquipUICell>();
				equipCell.SetItemCellData(equipList[i]);
				equipItem.transform.localPosition = new Vector3(0, Y, 0);
				Y += -98;
				
				// Pauses after each extra cell so the rest of the list is built over several
				// frames.
				yield return new WaitForSeconds(0);
			}
			index++;
		}
		
		UIManager.Instance.CloseInterfaceWaitUI();
	}
	/// <summary>
	/// 清理装备列表Item
	/// </summary>
	private void ClearEquipListItem()
	{
		var eqCells = panel_EquipList.GetComponentsInChildren<EquipUICell>();
		for(int i=0;i<eqCells.Length;i++)
		{
			// DestroyImmediate removes the old cells at once, so the rows built next in the same
			// frame are not mixed with them.
			DestroyImmediate(eqCells[i].gameObject);
		}
	}


	/// <summary>
	/// 刷新并装备碎片列表
	/// </summary>
	private void RefreshEquipSoulList(Notification notify) {
		UIManager.Instance.OpenInterfaceWaitUI();
		StopAllCoroutines();
		ClearEquipSoulListItem();
		dragEquipSoulPanel.SetDragPanelPos(dragEquipSoulSrcPos);
		float posY = 98; //y轴坐标
		// Shards use the module's sorted list, while equipment uses GetEquipList.
		List<EquipShardItemData> equipShardList = equipsModule.GetEquipShardSortList();
		for (int i = 0; i < equipShardList.Count; ++i) {
			// Same split as the equipment list: the first four are built here, the rest in
			// AddEquipSoulList.
			if(i >= 4)
				break;
			
			GameObject objItem = NGUITools.AddChild(panel_EquipSoulList.gameObject, objEquipSoulCell);
			EquipUISoulCell itemCell = objItem.GetComponent<EquipUISoulCell>();
			itemCell.SetItemCellData(equipShardList[i]);
			objItem.transform.localPosition = new Vector3(300, posY, 0);
			iTween.MoveTo (objItem.gameObject, iTween.Hash ("position", new Vector3 (0, objItem.transform.localPosition.y, 0), "islocal", true,
			                                                "delay", 0.1f+i*0.1f,"time",0.5f));
			
			posY += -98;
		}
		
		
		StartCoroutine(AddEquipSoulList(posY,equipShardList));


	}
	/// <summary>
	/// 更新装备碎片列Item
	/// </summary>
	private IEnumerator AddEquipSoulList(float Y, List<EquipShardItemData> equipShardList) {
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < equipShardList.Count; ++i) {
			if(i >= 4)
			{
				GameObject equipShardItem = NGUITools.AddChild(panel_EquipSoulList.gameObject, objEquipSoulCell);
				EquipUISoulCell equipShardCell = equipShardItem.GetComponent<EquipUISoulCell>();
				equipShardCell.SetItemCellData(equipShardList[i]);
				equipShardItem.transform.localPosition = new Vector3(0, Y, 0);
				Y += -98;
				
				yield return new WaitForSeconds(0);
			}
		}
		
		UIManager.Instance.CloseInterfaceWaitUI();
	}
	/// <summary>
	/// 清理装备碎片列表Item
	/// </summary>
	private void ClearEquipSoulListItem()
	{
		var eqCells = panel_EquipSoulList.GetComponentsInChildren<EquipUISoulCell>();
		for(int i=0;i<eqCells.Length;i++)
		{
			DestroyImmediate(eqCells[i].gameObject);
		}
	}

	#endregion

	#region RefreshInfo of EquipmentSoulBag

	/// <summary>
	/// Asks the server to compose equipment from the given shard; the reply is handled by
	/// ResponseCompoundEquipData.
	/// </summary>
	public void SendCompoundEquipMessage(int shardId)
	{
		Notification notify = new Notification ("EquipShardCompose", this, null);
		notify ["notification_connect_ui"] = true;
		notify ["shardID"] = shardId;
		notify.Send (true, true, null);
	}
	private void ResponseCompoundEquipData(Notification notify)
	{
		GameDebug.Log("碎片合成成功！！！！");
		Dictionary<string, object> obj = notify.Content as Dictionary<string, object>;
		// The module applies the compose result first, then the shard list is rebuilt from the
		// updated data.
		equipsModule.GotCompoundEquipData(obj);

		RefreshEquipSoulList(null);
	}
	#endregion

	#region 数据提醒标记

	/// <summary>
	/// 刷新提示信息
	/// </summary>
	private void RefreshSign()
	{
		// The badge is hidden first and shown again only when one or more notices exist, with
		// their count as text.
		Utilities.SetObjIsActive (sprite_Sign.gameObject, false);
		Utilities.SetObjIsActive (lable_Num.gameObject, false);
		
		List<NoticeData> noticeDataList = UINoticeCentre.Instance.GetNoticeDataList(EnumNoticeUI.Notice_EquipDebris);
		if(noticeDataList!=null&&noticeDataList.Count>0)
		{
			Utilities.SetObjIsActive (sprite_Sign.gameObject, true);
			Utilities.SetObjIsActive (lable_Num.gameObject, true);
			
			lable_Num.text = "" +noticeDataList.Count; 
		}
	}

	private void ItemRefresh(Notification notify)
	{
		if(notify!=null && notify.Content !=null)
		{
			// The content is cast to EnumNoticeUI; only equipment shard notices refresh the badge.
			EnumNoticeUI enumNoticeUi = (EnumNoticeUI)notify.Content;
			if(enumNoticeUi == EnumNoticeUI.Notice_EquipDebris)
			{
				RefreshSign();
			}
			
		}
	}
	#endregion

	#endregion
}
