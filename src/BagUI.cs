//the Bag UI, since 2011.5.12 include props,equip,general and so on,from now on,this ui only show bagUI

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the bag screen, which has a props tab and a treasure tab, and handles using, selling and
/// expanding items. OnLoad wires the buttons and notification handlers. SetUI can record a
/// requested tab in backState, and OnLoadData then picks the tab through SetCheckOnTabState, which
/// clears the other list, swaps the panels and rebuilds the chosen list. Each rebuild draws the
/// first four cells at once with a slide-in tween, then a coroutine adds the rest and closes the
/// wait UI. Props cells are also indexed by template id in dictPropsList, so RefreshBagUI can
/// update or remove one cell without a full rebuild.
/// </summary>
public class BagUI : BaseUI
{			
	public UIButton button_Expand;
	public UIButton button_Sell;
	
	public UIPanel panel_PropsList;
	public UIPanel panel_TreasureList;
	
	public UIGrid grid_Props;
	
	public UICheckbox checkbox_PropList;
	public UICheckbox checkbox_TreasureList;
	
	public UILabel label_GuidNum;	
	
	/// <summary>
	/// Starting Y for treasure cells only, which step down by 98 per index; props cells start at 0
	/// instead.
	/// </summary>
	float cellInitPosY = 96.6f;
	
	GameObject objProps;
	GameObject objTreasure;
	
	UIDraggablePanel dragPropsPanel;
	UIDraggablePanel dragtreasurePanel;
	/// <summary>
	/// Both start positions are recorded in OnLoad so that each rebuild can scroll its drag panel
	/// back to the top.
	/// </summary>
	Vector3 dragPropssrcPos = Vector3.zero;
	Vector3 dragTreasuresrcPos = Vector3.zero;
	
	BagModule	bagModule;

	/// <summary>
	/// Holds only props cells. It is emptied by ClearPropsListItem and filled by RefreshPropsList
	/// and AddPropsList.
	/// </summary>
	Dictionary<int,BagPropsCellUI> dictPropsList;	/// bag ui cell,key=templateid
	
	/// <summary>
	/// The tab now shown; SetGuidNum, the sell button and the expand button all branch on it. It
	/// keeps the enum's default value until SetCheckOnTabState first assigns it.
	/// </summary>
	EnumBagUIListType mCurState;
	
	/// <summary>
	/// Tab requested through SetUI; OnLoadData switches to it when it differs from mCurState.
	/// </summary>
	EnumBagUIListType backState;
	
	/// <summary>
	/// Content of the last UseItem reply, kept here so that the ComplateUseSucced coroutine can
	/// read it later.
	/// </summary>
	Dictionary<string,object> useDictMsg = null;
	BagCheckFull checkBagFull = null;
	
	public override EnumUIType GetUIType()
	{		
		return EnumUIType.theBagUI;
	}
	/// <summary>
	/// this fuction will be called when init the UIManager.need decl all buttons and listbox here.
	/// </summary>
	protected override void OnLoad()
	{		
		bagModule =  ModuleManager.Instance.GetModule<BagModule>();
		
		dragPropsPanel = panel_PropsList.GetComponent<UIDraggablePanel>();
		dragtreasurePanel =  panel_TreasureList.GetComponent<UIDraggablePanel>();
		dictPropsList = new Dictionary<int,BagPropsCellUI>();
		// Added at runtime to this same object; IsBagFull asks it whether each kind of bag has
		// room.
		checkBagFull = gameObject.AddComponent<BagCheckFull>();
		dragPropssrcPos = dragPropsPanel.transform.localPosition;
		dragTreasuresrcPos = dragtreasurePanel.transform.localPosition;
		
		// The two prefabs are loaded once here and cloned for every cell.
		objProps = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBagCell") as GameObject;
		objTreasure = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBaoWuCell") as GameObject;
			
		UIManager.SetButtonEventHandler(button_Expand.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Expand,null);
		
		UIManager.SetButtonEventHandler(button_Sell.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Sell,null);
		
		// The tab value passed here comes back as param1, which CheckOnFrameCheckbox casts back to
		// EnumBagUIListType.
		UIManager.SetButtonEventHandler(checkbox_PropList.gameObject,EnumButtonEvent.OnClick,CheckOnFrameCheckbox,EnumBagUIListType.Bag_PropsList);
		UIManager.SetButtonEventHandler(checkbox_TreasureList.gameObject,EnumButtonEvent.OnClick,CheckOnFrameCheckbox,EnumBagUIListType.Bag_TreasureList);
		
		// Each handler added here has a matching RemoveNotification in OnRelease, with the same
		// name and delegate; keep the two lists in step.
		MessageController.Instance.AddNotification("ui_Bag_Fresh",RefreshBagUI);
		MessageController.Instance.AddNotification("ExpandBag",   ResponseExpandBagPropsData);		/// 扩充道具背包
		MessageController.Instance.AddNotification("ExpendTalismanBag", ResponseExpandTreasureData);        /// 扩充宝物背包
		MessageController.Instance.AddNotification("UseItem",ResponseUseItem);	
		MessageController.Instance.AddNotification("SelectPropsNumberComplete",ResponseUsePropsNumberComplete);	
		
		base.OnLoad();
	}
	
	/// <summary>
	/// Raises the show event.
	/// if the ui has store a enumstate,so when is shown will show this enumstate,else will show propslist default
	/// </summary>
	protected override void OnLoadData ()
	{
		// Example: with backState and mCurState both Bag_TreasureList, the props tab is shown.
		// With both at Bag_PropsList, SetCheckOnTabState returns without rebuilding anything.
		if(backState != mCurState)
		{
			SetCheckOnTabState(backState);
		}
		else
		{
			SetCheckOnTabState(EnumBagUIListType.Bag_PropsList);
		}
		base.OnLoadData();
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnRelease()
	{
		// Mirrors the registrations in OnLoad, so that no handler stays attached after release.
		MessageController.Instance.RemoveNotification("ui_Bag_Fresh",RefreshBagUI);
		MessageController.Instance.RemoveNotification("ExpandBag",ResponseExpandBagPropsData);		/// 扩充道具背包
		MessageController.Instance.RemoveNotification("ExpendTalismanBag",ResponseExpandTreasureData);        /// 扩充宝物背包
		MessageController.Instance.RemoveNotification("UseItem",ResponseUseItem);		
		MessageController.Instance.RemoveNotification("SelectPropsNumberComplete",ResponseUsePropsNumberComplete);	
		base.OnRelease();
	}	
	
	protected override void OnDoDestroy()
	{
		// Destroys the cells of both lists, whichever tab was last shown.
		ClearPropsListItem();
		ClearTreasureListItem();
		base.OnDoDestroy();
	}
	
	private void SetGuidNum()
	{
		switch(mCurState)
		{
			case EnumBagUIListType.Bag_PropsList:
				// Counts every entry of the sorted list, including entries with ItemNum 0, which
				// the list does not draw; for example, 12 entries and a capacity of 40 shows
				// "12/40".
				label_GuidNum.text = bagModule.GetSortList().Count + "/" + bagModule.maxPropsMaxNum;
			break;
			case EnumBagUIListType.Bag_TreasureList:
				label_GuidNum.text = bagModule.GetBagTreasureNum() + "/" + bagModule.maxTreasureMaxNum;
			break;
		}		
	}
	
	/*CheckBox上的事件响应*/
	
	private void CheckOnFrameCheckbox(ButtonScript obj,object args,object param1,object param2)
	{
		// param1 is the tab value that OnLoad bound to the checkbox.
		SetCheckOnTabState((EnumBagUIListType)param1);
	}
	
	
	#region PropsList_or_TreasureList
	/// <summary>
	/// Sets the state of the check on tab.
	/// mCurState is the current state,
	/// and backState is for opening second times...
	/// </summary>
	/// <param name='param'>
	/// When not null.
	/// </param>
	private void SetCheckOnTabState(EnumBagUIListType param)
	{
		// Nothing is rebuilt or stopped when the requested tab is already the current one.
		if(mCurState != param)
		{
			// Stops any AddPropsList or AddTreasureList still running, so that it cannot go on
			// adding cells while the lists are being cleared and swapped.
			base.StopAllCoroutines();
			switch(param)
			{
				case EnumBagUIListType.Bag_PropsList:
					// Runs while the treasure panel is still active; GetComponentsInChildren
					// without includeInactive skips inactive objects, so clearing after
					// deactivation would find nothing.
					ClearTreasureListItem();
					
					panel_PropsList.gameObject.SetActive(true);
					panel_TreasureList.gameObject.SetActive(false);

					RefreshPropsList(null);
				break;
				case EnumBagUIListType.Bag_TreasureList:
					// Same ordering as the props case: the props cells are cleared before their
					// panel is deactivated.
					ClearPropsListItem();
					
					panel_TreasureList.gameObject.SetActive(true);
					panel_PropsList.gameObject.SetActive(false);
					
					RefreshTreasureList(null);
				break;
			}
			
			// mCurState must be set before SetGuidNum, because SetGuidNum reads it to choose which
			// counter to show.
			mCurState = param;		
			SetGuidNum();
		}
	}
	#endregion
	

	#region refresh_buy_props
	/// <summary>
	/// Refreshes the bag UI.
	/// </summary>
	private void RefreshBagUI(Notification notify)
	{
		// A null notify only redraws the counter. Otherwise the content is a template id, and only
		// that props cell is touched.
		if(notify != null)
		{
			int templateId = (int)notify.Content;
			PropsItemData nPropsData = bagModule.GetPropsData(templateId);
			// A null result means the item left the bag, so its cell is destroyed and its key
			// removed. When the item exists but has no cell, nothing is added; it only appears at
			// the next full rebuild.
			if(nPropsData == null)
			{
				if(dictPropsList.ContainsKey(templateId))
				{
					GameObject.DestroyImmediate(dictPropsList[templateId].gameObject);
					dictPropsList.Remove(templateId);		

				}
			}
			else
			{
				if(dictPropsList.ContainsKey(templateId))	///update
				{
					BagPropsCellUI nextComponent =  dictPropsList[templateId];
					nextComponent.SetItemCellData(nPropsData);
				}
			}
			// Repositions the grid so that the remaining cells close up after a removal.
			grid_Props.Reposition();
		}		
		SetGuidNum();
	}
	#endregion
	
	#region 
	/// <summary>
	/// Refreshes the state of the prop list.
	/// </summary>
	private void RefreshPropsList(Notification notify)
	{
		// The wait UI opened here is closed at the end of AddPropsList.
		UIManager.Instance.OpenInterfaceWaitUI();
		
		base.StopAllCoroutines();
		
		ClearPropsListItem();
		
		dragPropsPanel.SetDragPanelPos(dragPropssrcPos);	
		
		
		float posY = 0;
		PropsItemData nPropsData = null;
		List<PropsItemData> tempPropsList =  bagModule.GetSortList();
		// Only indices 0 to 3 are built here. Each slides from x=300 to x=0 over 0.5s after a
		// delay of 0.1+0.1*i; for example, index 3 starts at 0.4s and settles at 0.9s.
		for(int i=0;i<tempPropsList.Count;i++)
		{
			if(i >= 4)
			{
				break ;
			}
			nPropsData = tempPropsList[i];
			// An entry with ItemNum 0 gets no cell, but posY still advances at the bottom of the
			// loop. Example: if index 2 is empty, index 3 still sits at -315.
			if(nPropsData.ItemNum != 0)
			{
				GameObject item = NGUITools.AddChild(grid_Props.gameObject,objProps);
				BagPropsCellUI propUICell = item.GetComponent<BagPropsCellUI>();
				propUICell.SetItemCellData(nPropsData);

				UIManager.SetButtonEventHandler(propUICell.button_Use.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Use,nPropsData);
				
				item.transform.localPosition = new Vector3(300,posY,0);
				
				dictPropsList.Add(nPropsData.TemplateID,propUICell);
				iTween.MoveTo(item.gameObject,iTween.Hash("position",new Vector3(0,item.transform.localPosition.y,0),
	            "islocal",true,"delay",0.1f + i*0.1f,"time",0.5f));
			}
			posY += -105f;
		}
		
		StartCoroutine(AddPropsList(tempPropsList));
	}
	
	/// <summary>
	/// Walks the same list again, drawing only indices from 4 on and recomputing posY from 0, so
	/// index i lands at -105*i (index 4 at -420) with no tween.
	/// </summary>
	private IEnumerator AddPropsList(List<PropsItemData> tempPropsList)
	{	
		float posY = 0f;
		PropsItemData nPropsData = null;
		for(int i=0;i<tempPropsList.Count;i++)
		{
			if(i >= 4)
			{
				nPropsData = tempPropsList[i];
				if(nPropsData.ItemNum != 0)
				{
					GameObject item = NGUITools.AddChild(grid_Props.gameObject,objProps);
					BagPropsCellUI propUICell = item.GetComponent<BagPropsCellUI>();
					propUICell.SetItemCellData(nPropsData);
		
					UIManager.SetButtonEventHandler(propUICell.button_Use.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Use,nPropsData);
					
					item.transform.localPosition = new Vector3(0,posY,0);
					
					// Registers only the first cell for each template id, so a repeated id never
					// throws on Add.
					if(!dictPropsList.ContainsKey(nPropsData.TemplateID))
					{
						dictPropsList.Add(nPropsData.TemplateID,propUICell);
					}
					// Yields after each drawn cell, so a long list is built over several frames
					// instead of one.
					yield return new WaitForSeconds(0);
				}
			}
			
			posY += -105f;
		}
		
		// Not reached when StopAllCoroutines interrupts the loop.
		UIManager.Instance.CloseInterfaceWaitUI();
	}
	
	private void ClearPropsListItem()
	{
		// The dictionary is emptied together with the cells, so RefreshBagUI never points at a
		// destroyed cell.
		dictPropsList.Clear();
		BagPropsCellUI[] propsCells = panel_PropsList.GetComponentsInChildren<BagPropsCellUI>();
		foreach(BagPropsCellUI nItem in propsCells)
		{
			// DestroyImmediate removes the cells at once, so new cells built in the same frame do
			// not mix with old ones.
			GameObject.DestroyImmediate(nItem.gameObject);
		}
	}
	#endregion
	
	#region treasureList
	/// <summary>
	/// Refreshes the state of the treasure list.
	/// </summary>
	private void RefreshTreasureList(Notification notify)
	{
		UIManager.Instance.OpenInterfaceWaitUI();
		
		base.StopAllCoroutines();
		
		ClearTreasureListItem();
	
		dragtreasurePanel.SetDragPanelPos(dragTreasuresrcPos);
		
		// Treasure cells start at cellInitPosY and step by -98: index 0 is at 96.6 and index 3 at
		// -197.4.
		float posY =  cellInitPosY;
		List<TreasureItemData>  tempTreasureList = bagModule.GetTreasureList();
		for(int i=0;i<tempTreasureList.Count;i++)
		{
			if(i >= 4)
			{
				break ;
			}
			// Treasure cells go straight under the panel, not under a grid, and have no dictionary
			// entry or use button handler.
			GameObject item = NGUITools.AddChild(panel_TreasureList.gameObject,objTreasure);
			BagTreasureCellUI treasureCell = item.GetComponent<BagTreasureCellUI>();
			treasureCell.SetItemCellData(tempTreasureList[i]);	
			
			item.transform.localPosition = new Vector3(300,posY,0);
			iTween.MoveTo(item.gameObject,iTween.Hash("position",new Vector3(0,item.transform.localPosition.y,0),
	  		"islocal",true,"delay",0.1f + i*0.1f,"time",0.5f));
			posY += -98f;
			
		}
		
		StartCoroutine(AddTreasureList(tempTreasureList));
	}
	
	private IEnumerator AddTreasureList(List<TreasureItemData> tempTreasureList)
	{
		// Same recomputation as the first loop, so index 4 is at 96.6-392 = -295.4.
		float posY =  cellInitPosY;
		for(int i=0;i<tempTreasureList.Count;i++)
		{
			if(i >= 4)
			{
				GameObject item = NGUITools.AddChild(panel_TreasureList.gameObject,objTreasure);
				BagTreasureCellUI treasureCell = item.GetComponent<BagTreasureCellUI>();
				treasureCell.SetItemCellData(tempTreasureList[i]);	
				
				item.transform.localPosition = new Vector3(0,posY,0);
				
				yield return new WaitForSeconds(0);
			}
			posY += -98f;
		}
		
		UIManager.Instance.CloseInterfaceWaitUI();
	}
	
	private void ClearTreasureListItem()
	{

		// No dictionary to clear here, since treasure cells are found only through the panel's
		// children.
		BagTreasureCellUI[] treasureUICells = panel_TreasureList.GetComponentsInChildren<BagTreasureCellUI>();
		foreach(BagTreasureCellUI nItem in treasureUICells)
		{
			GameObject.DestroyImmediate(nItem.gameObject);
		}
	}
	
	#endregion
	
	#region ButtonsEvent
	
	private void ButtonOnClick_Sell(ButtonScript obj,object args,object param1,object param2)
	{
		// Opens the sell screen only when the level gate allows it, passing the sell type that
		// matches the current tab.
		if(LevelLimitManager.Instance.CheckOpenSellItem())
		{
			EnumItemSellType type = EnumItemSellType.prop;
			if(mCurState == EnumBagUIListType.Bag_TreasureList)
			{
				type = EnumItemSellType.Treasure;
			}
			
			UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI,type);
		}
	}
	
	/// <summary>
	/// Sets the UI Params.
	/// This callback will be invoked in UIManager OpenMutexUI and OpenSecondUI callback
	/// get the params EnumBagUIListType while backState was Bag_TreasureList...
	/// </summary>
	/// <param name='uiParams'>
	/// Ui parameters.
	/// </param>
	protected override void SetUI(params object[] uiParams)
	{
		// Only a first parameter of type EnumBagUIListType is read. For the treasure tab the
		// checkboxes are also set so that their state matches the tab OnLoadData will show.
		if(uiParams != null && uiParams.Length > 0 && uiParams[0] is EnumBagUIListType)
		{
			backState = (EnumBagUIListType)uiParams[0];
			if(backState == EnumBagUIListType.Bag_TreasureList)
			{
				checkbox_TreasureList.isChecked = true;
				checkbox_PropList.isChecked = false;
			}
		}
		
		base.SetUI(uiParams);
	}
	
	/// <summary>
	/// Asks to expand the current bag if there is enough gold, otherwise opens recharge.
	/// </summary>
	private void ButtonOnClick_Expand(ButtonScript obj,object args,object param1,object param2)
	{
		bool isHaveEnoughGold = false;
		string str = string.Empty;
		// Gold comes as a string and is parsed; int.Parse throws if it is not numeric.
		int have_gold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));	
		// Both tabs use the same text id, filled with the matching cost. If mCurState is neither
		// tab, isHaveEnoughGold stays false and the recharge screen opens.
		switch(mCurState)
		{
			case EnumBagUIListType.Bag_PropsList:
				str = string.Format(LanguageManager.Instance.GetText(1000307),bagModule.PropsExpandCost);
				// Example: 50 gold against a cost of 100 gives false, which opens recharge instead
				// of the confirm box.
				isHaveEnoughGold = have_gold >= bagModule.PropsExpandCost;
				break;
			case EnumBagUIListType.Bag_TreasureList:
				str = string.Format(LanguageManager.Instance.GetText(1000307),bagModule.TreasureExpandCost);
				isHaveEnoughGold = have_gold >= bagModule.TreasureExpandCost;
				break;
		}
		
		if(!isHaveEnoughGold)
		{
			RechargeModule.OpenRechargeUI();
		}
		else 
		{
			UIManager.Instance.OpenDoubleMessageBox(str,ButtonOnClick_ExpandConfire);
		}
	}
	
	private void ButtonOnClick_ExpandConfire(ButtonScript obj,object args,object param1,object param2)
	{
		// Sends a request named after the current tab. OnLoad also listens under these same names,
		// and those handlers read a maxNum from dictionary content.
		switch (mCurState)
		{
			case EnumBagUIListType.Bag_PropsList:
				Notification send = new Notification("ExpandBag",this,null);
				send["notification_connect_ui"] = true;
				send.Send();
				break;
			case EnumBagUIListType.Bag_TreasureList:
				Notification sendTreasure = new Notification("ExpendTalismanBag",this,null);
				sendTreasure["notification_connect_ui"] = true;
				sendTreasure.Send();
				break;
		}
	}
	
	/// <summary>
	/// Responses the expand bag.
	/// </summary>
	/// <param name='notify'>
	/// Notify.
	/// </param>
	private void ResponseExpandBagPropsData(Notification notify)
	{
		GameDebug.Log("扩充道具背包格子成功！！！！");
		Dictionary<string,object> tempDic = notify.Content as Dictionary<string,object>;
		// The new capacity is stored on the bag module, then the counter for the current tab is
		// redrawn.
		bagModule.maxPropsMaxNum = int.Parse(tempDic["maxNum"].ToString());
		
		SetGuidNum();
	}
	private void ResponseExpandTreasureData(Notification notify)
	{
		GameDebug.Log("扩充宝物背包格子成功！！！！");
		Dictionary<string,object> tempDic = notify.Content as Dictionary<string,object>;
		bagModule.maxTreasureMaxNum = int.Parse(tempDic["maxNum"].ToString());
		SetGuidNum();
	}
	
	private void ButtonOnClick_Use(ButtonScript obj,object args,object param1,object param2)
	{
		// param1 is the PropsItemData that was bound to this cell's button when the cell was
		// built.
		PropsItemData propsData = (PropsItemData)param1;

		PropsItemPrototype prop_prototype = propsData.propsItemPrototype;
		
		
		if(prop_prototype != null)
		{
			bool isCheckBagType = true;
					
			EnumUseType EnumUse = prop_prototype.GetUseType();
			// Items with these use types, or with sort id 1 or 2, skip the bag space check.
			if(EnumUse == EnumUseType.RecoverStamina || 
				EnumUse == EnumUseType.RecoverVit || 
				EnumUse == EnumUseType.IncreaseSilverCoin || 
				EnumUse == EnumUseType.IncreaseGold || 
				EnumUse == EnumUseType.IncreasePetExp ||
			    EnumUse == EnumUseType.IncreaseGeneralLike ||
				prop_prototype.SortId == 1 || 
				prop_prototype.SortId == 2)
			{
				isCheckBagType = false;
			}
			
			//Bag is Full
			if(isCheckBagType)
			{
				// A full bag for any space type the item needs stops the use here.
				if(IsBagFull(prop_prototype))
				{
					return;
				}			
			}
			
			
			int useTempID = 0;
			// useTempID is filled through ref: a required level for UseTypeLimit_Level, or a
			// required prop template id for UseTypeLimit_Props.
			UseTypeLimitConditions limitCondition = prop_prototype.GetUseTypeLimit(ref useTempID);

			switch(limitCondition)
			{
			case UseTypeLimitConditions.UseTypeLimit_Level:
				HeroModule hero_module =  ModuleManager.Instance.GetModule<HeroModule>();
					
	            string levelStr = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
				// Example: at level 8 with useTempID 10, a tip showing 10 appears and nothing is
				// used.
				if(int.Parse(levelStr)< useTempID)
				{
					string showText =  string.Format(LanguageManager.Instance.GetText(30067),useTempID);	
					UIManager.Instance.OpenMessageTips(showText);
					return;
				}
				break;
				case UseTypeLimitConditions.UseTypeLimit_Props:
					// When the required prop is missing, a tip shows its quality-coloured name;
					// "[-]" closes the NGUI colour tag.
					if(useTempID != 0 && bagModule.GetPropsData(useTempID) == null)
					{
						BasePrototype propBaseProp = PrototypeManager.Instance.GetPrototype<BasePrototype>(useTempID);
						UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000794) + 
							Utilities.GetQualityColorStr(propBaseProp.Quality) + propBaseProp.Name + "[-]");
						return;
					}
					break;
				default:
					break;
			}
			
			// Pet exp and general like items are not used here. The matching screen opens when its
			// level gate allows, and the method returns either way.
			switch(EnumUse)
			{
				case EnumUseType.IncreasePetExp:
					if(LevelLimitManager.Instance.CheckOpenPetLevel())
					{
						UIManager.Instance.OpenMutexUI(true,EnumUIType.thePetUI);
					}
					return ;
				case EnumUseType.IncreaseGeneralLike:
					if(LevelLimitManager.Instance.CheckOpenGreatSoliderLevel())
					{
						UIManager.Instance.OpenMutexUI(true,EnumUIType.theGreatSoldierUI);
					}
					return ;
			}
			// A single item, or a stack whose prototype is not IsUseMulit, is used one at a time
			// straight away. A stack of an IsUseMulit item opens the number picker.
			if(propsData.ItemNum == 1 || !prop_prototype.IsUseMulit)
			{
				if(bagModule != null)
				{
					bagModule.UsePropItem(propsData,1);
				}
			}
			else
			{
				if(prop_prototype.IsUseMulit)
				{
					// The picker maximum is the stack size, capped by how many of the required
					// prop are held; for example, 10 items with 4 keys allows 4.
					int max_num = propsData.ItemNum;
					
					
					if(limitCondition == UseTypeLimitConditions.UseTypeLimit_Props)
					{
						PropsItemData nextNumProp = bagModule.GetPropsData(useTempID);
						if(nextNumProp != null)
						{
							if(nextNumProp.ItemNum < max_num)
							{
								max_num = nextNumProp.ItemNum;
							}
						}
					}
					
					// The picker's result comes back through SelectPropsNumberComplete, which
					// ResponseUsePropsNumberComplete handles.
					UIManager.Instance.OpenMutexUI(false, EnumUIType.theSelectNumberUI);
					SelectNumberUI selectNumberUI = UIManager.Instance.GetUI<SelectNumberUI>(EnumUIType.theSelectNumberUI);
					selectNumberUI.SetUsePropsSelectNumberData(propsData.TemplateID,Utilities.GetQualityColorStr(prop_prototype.Quality) + prop_prototype.Name,max_num);
				}
			}
		}
	}
	
	/// <summary>
	/// 是否需要显示背包已满提示
	/// </summary>
	public bool IsBagFull(PropsItemPrototype propPrototype)
	{
		// Checks each space type the prototype lists and stops at the first full bag. An empty
		// list or an unknown value gives false.
		List<int> list = propPrototype.bagSpaceTypeList;
		for(int i =0;i<list.Count;i++)
		{
			switch((NeedBagSpace)list[i])
			{
				case NeedBagSpace.Bag_Prop:
					if(checkBagFull.CheckBagFull(BagType.BagType_Props))
					{
						return true;
					}
				break;
				case NeedBagSpace.Bag_Equip:
					if(checkBagFull.CheckBagFull(BagType.BagType_Equip))
					{
						return true;	
					}
				break;
				case NeedBagSpace.Bag_General:
					if(checkBagFull.CheckBagFull(BagType.BagType_Generals))
					{
						return true;
					}
				break;
				case NeedBagSpace.Bag_Treasure:
					if(checkBagFull.CheckBagFull(BagType.BagType_Treasure))
					{
						return true;
					}
				break;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Buttons the on click_ bag already full.
	/// </summary>
	private void ButtonOnClick_BagAlreadyFull(ButtonScript obj,object args,object param1,object param2)
	{
		// param1 is expected to be an EnumUIType; when it is null, nothing opens.
		if(param1 != null)
		{
			EnumUIType type = (EnumUIType)param1;
			UIManager.Instance.OpenMutexUI( true ,  type);	
		}	
	}
	
	
	
	private void ResponseUsePropsNumberComplete(Notification notify)
	{
		// id and number are read through their string form, and the props data is looked up again
		// by id before use.
		int id = int.Parse(notify["id"].ToString());
		int number = int.Parse(notify["number"].ToString());
		
		PropsItemData nProps = bagModule.GetPropsData(id);
		bagModule.UsePropItem(nProps,number);
	}
	/// <summary>
	/// Responses the use item succeed.
	/// </summary>
	/// <param name='notify'>
	/// Notify.
	/// </param>
	private void ResponseUseItem(Notification notify)
	{
		useDictMsg = notify.Content as Dictionary<string,object>;	
		EnumUseType no_use = EnumUseType.BagNoUse;
		// Template id of the item that was used, read from the notification's context parameter.
		int itemTempId = (int)notify["notification_context_parameter"];
		PropsItemPrototype prototype = PrototypeManager.Instance.GetPrototype<PropsItemPrototype>(itemTempId);
		if(prototype != null)
		{
			no_use = prototype.GetUseType();
			// Sort ids 1 and 2 also send a guide result for the treasure chest use button.
			if(prototype.SortId == 1||prototype.SortId == 2)
			{
				Notification notificationHide = new Notification("ui_buttonRespond_Result",this,GuidMaskButtonRespond.GuidMaskButton_UseTreasureChest);
				notificationHide.Send(false);
			}
		}
		
		// Treasure chests play a sound and a particle effect before the result is shown.
		if(no_use == EnumUseType.TreasureChests)
		{
			AudioManager.Instance.PlayGameAudio(1031373);
			UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_TreasureChest);
			StartCoroutine("ComplateUseSucced",0.54f);
		}
		else
		{
		
			StartCoroutine(ComplateUseSucced());
		}
	}
	
	private IEnumerator ComplateUseSucced()
	{	
		// Yields once before reading useDictMsg, which ResponseUseItem has already stored.
		yield return new WaitForSeconds(0);
		if(useDictMsg != null)
    	{
		// Shows the decoded goods when there are any; otherwise falls back to the prototype's
		// tips, using the module's last used template id and count.
		List<GoodsBean> showGoodsBeanList = Utilities.DecodeShowItemList(useDictMsg);
    		if(showGoodsBeanList != null)
    		{
    			UIManager.Instance.OpenMutexUI(false , EnumUIType.theShowItemUI , showGoodsBeanList);
    		}
    		else
    		{
				PropsItemPrototype prototype = PrototypeManager.Instance.GetPrototype<PropsItemPrototype>(bagModule.UsePropItemTemplateId);
				if(prototype != null)
				{
					prototype.UsePropsTips(bagModule.UsePropItemNum);
				}
    		}
    	}	
	}
	#endregion
}
