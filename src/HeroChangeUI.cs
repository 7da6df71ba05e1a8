/*
 * Lists the heroes that can be swapped into a battle-team slot and handles the reply to a swap
 * request. SetHeroChangeUIData stores the screen that opened the list and the target slot, then
 * rebuilds the cells. The first ten cells slide in with tweens, and a coroutine adds the rest one
 * every 0.1 seconds. Each cell gets the slot index so its button can send the add request. The
 * "HeroAddToTeam" notification is subscribed in OnLoad and removed in OnRelease.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class HeroChangeUI : BaseUI
{
	private HeroModule heroModule;
	private EquipsModule equipsModule;
	private BagModule bagModule;
	private BattleTeamModule battleTeamModule;
	
	/// <summary>
	/// hero
	/// </summary>
	public UIPanel panel_HeroList;
	private GameObject objHeroCell;
	public UIButton button_Close;
	
	/// <summary>
	/// While this stays none, closing falls to the default branch and only closes this UI.
	/// </summary>
	private EnumUIType openType=EnumUIType.none;
	/// <summary>
	/// Target slot, compared against BattleTeamUIData.teamHeroCount to choose the third OpenMutexUI
	/// argument on return.
	/// </summary>
	public int addTeamPos;
	/// <summary>
	/// Kept so a refresh can stop a fill that is still running before it clears the cells.
	/// </summary>
	private Coroutine addHeroListRoutine;
	
	public override EnumUIType GetUIType ()
	{
		return EnumUIType.theHeroChangeUI;
	}
	
	protected override void OnLoad ()
	{
		heroModule=ModuleManager.Instance.GetModule<HeroModule>();
		equipsModule=ModuleManager.Instance.GetModule<EquipsModule>();
		bagModule=ModuleManager.Instance.GetModule<BagModule>();
		battleTeamModule =ModuleManager.Instance.GetModule<BattleTeamModule>();
		
		objHeroCell=ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheChoseWuJiangCell") as GameObject;
		
		UIManager.SetButtonEventHandler(button_Close.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Close,null,null);
		
		MessageController.Instance.AddNotification("HeroAddToTeam", ResponseHeroAddToTeamData);
		
		base.OnLoad ();
	}
	
	/// <summary>
	/// Row step: each cell sits 70 units below the one before it.
	/// </summary>
	float cellPosY=-70;
	
	protected override void SetUI (params object[] uiParams)
	{
		
		base.SetUI (uiParams);
	}
	
	protected override void OnLoadData ()
	{
		base.OnLoadData ();
	}
	
	
	/// <summary>
	/// Sets the hero change UI data : 上阵界面传回来的参数
	/// </summary>
	/// <param name='openType'>
	/// Open type.
	/// </param>
	public void SetHeroChangeUIData(EnumUIType openType,int addTeamPos){
		this.openType=openType;
		this.addTeamPos =addTeamPos;
		// The slot index is stored first because the rebuild hands it to every new cell.
		RefreshHeroList(null);
	}
	
	
	protected override void OnRelease ()
	{
		MessageController.Instance.RemoveNotification ("HeroAddToTeam", ResponseHeroAddToTeamData);
		
		base.OnRelease ();
	}

	
	/// <summary>
	/// From the team screen, the third argument is true only when the slot index is at or beyond
	/// teamHeroCount. From hero info, it is always false.
	/// </summary>
	private void ButtonOnClick_Close(ButtonScript obj,object args,object param1,object param2){
		switch (openType) {
		case EnumUIType.theTeamUI:
			if(addTeamPos>= BattleTeamUIData.teamHeroCount){
				UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, true);
			}else{
				UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
			}
			break;
		case EnumUIType.theHeroInfoUI:
			UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
			break;
		default:
			UIManager.Instance.CloseMutexUI(EnumUIType.theHeroChangeUI);
			break;
		}
	}
	
	#region hero
	private void RefreshHeroList(Notification notify){
		// Without this, the previous coroutine could append cells from the old list after the
		// clear.
		if(addHeroListRoutine != null){
			StopCoroutine(addHeroListRoutine);
			addHeroListRoutine = null;
		}
		ClearHeroListItem();
		UIDraggablePanel draggablePanel=panel_HeroList.GetComponent<UIDraggablePanel>();
		// Scrolls back to the start so the rebuilt list is shown from its first row.
		draggablePanel.SetDragAmount(0,0,false);
		// Row 0 sits at 143.55, row 1 at 73.55 and row 2 at 3.55.
		float y=143.55f;
		List<HeroItemData> changeHeroList=heroModule.GetChangeHeroList();
		for (int i = 0; i <changeHeroList.Count; i++) {
			if(i >=10)
				break;
			GameObject item=NGUITools.AddChild(panel_HeroList.gameObject,objHeroCell);
			HeroChangeUICell heroChangeUICell=item.GetComponent<HeroChangeUICell>();
			heroChangeUICell.SetItemCellData(changeHeroList[i]);
			heroChangeUICell.SetAddTeamPos(addTeamPos);
			//---add tweener
			item.transform.localPosition=new Vector3(300,y,0);
			iTween.MoveTo(item.gameObject,iTween.Hash("position",new Vector3(0,item.transform.localPosition.y,0),
				"islocal",true,
				"delay",0.1f+i*0.1f,
				"time", 0.5f));
			y+=cellPosY;
		}
		
		// The y passed on already points below the last tweened row, so later rows continue the
		// column.
		addHeroListRoutine = StartCoroutine(AddHeroList(y,changeHeroList));
	}
	IEnumerator AddHeroList(float Y,List<HeroItemData> changeHeroList)
	{
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i <changeHeroList.Count; i++) 
		{
			// Indices below ten were built above. With 13 heroes, indices 10 to 12 are placed
			// directly at x 0, 0.1 s apart, without a tween.
			if(i >=10)
			{
				GameObject item=NGUITools.AddChild(panel_HeroList.gameObject,objHeroCell);
				HeroChangeUICell heroChangeUICell=item.GetComponent<HeroChangeUICell>();
				heroChangeUICell.SetItemCellData(changeHeroList[i]);
				heroChangeUICell.SetAddTeamPos(addTeamPos);
				item.transform.localPosition=new Vector3(0,Y,0);
				Y+=cellPosY;
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
	private void ClearHeroListItem(){
		HeroChangeUICell[] changeUICells=panel_HeroList.GetComponentsInChildren<HeroChangeUICell>();
		for (int i = 0; i < changeUICells.Length; i++) {
			// DestroyImmediate removes the old cells before new ones are added in the same frame.
			GameObject.DestroyImmediate(changeUICells[i].gameObject);
		}
	}
	#region 武将替换===上阵
	//上阵heroid
	public void SendHeroAddToTeamMessage (long heroId)
	{
		GameDebug.Log("SendHeroAddToTeamMessage 上阵 heroid = "+heroId);
		Notification notification = new Notification("HeroAddToTeam", this);
		notification["notification_connect_ui"] = true;
		notification["heroID"] = heroId;
		// The key is sent spelled as "postion". The value is the slot stored by
		// SetHeroChangeUIData.
		notification["postion"] = this.addTeamPos;
		notification.Send();
	}
	
	void ResponseHeroAddToTeamData (Notification notify)
	{
		GameDebug.Log("武将上阵成功！！！！");
		var contents = notify.Content as Dictionary<string, object>;
		// Each block runs only when its key is in the reply. Both "hero" and "changeHero"
		// overwrite the stored entry with the same hero id.
		if (contents.ContainsKey("hero"))
		{
			var heroDictionary = contents["hero"] as Dictionary<string, object>;
			HeroItemData heroItemData = HeroItemData.GetHeroItemData(heroDictionary);
			heroModule.SetHeroItemData(heroItemData.HeroId, heroItemData);
		}
		if (contents.ContainsKey("changeHero"))
		{
			var heroDictionary = contents["changeHero"] as Dictionary<string, object>;
			HeroItemData heroItemData = HeroItemData.GetHeroItemData(heroDictionary);
			heroModule.SetHeroItemData(heroItemData.HeroId, heroItemData);
		}
		if (contents.ContainsKey("equipmentList"))
		{
			//equipments
			var equipmentList = contents["equipmentList"] as List<object>;
			foreach(var equmentD in equipmentList)
			{
				var equipmentDictionary = equmentD as Dictionary<string, object>;
				EquipItemData equipItemData = EquipItemData.GetEquipItemData(equipmentDictionary);
				equipsModule.SetEquipItemData(equipItemData.EquipId, equipItemData);
			}
		}
		
		if (contents.ContainsKey("talismanList"))
		{
			//treasures
			var talismanList = contents["talismanList"] as List<object>;
			foreach(var taliD in talismanList)
			{
				var talismanDictionary = taliD as Dictionary<string, object>;
				TreasureItemData treasureItemData = TreasureItemData.GetTreasureItemData(talismanDictionary);
				bagModule.SetTalismanData(treasureItemData.ItemId, treasureItemData);
			}
		}
		
		// Team and troop data are read from the whole reply after the separate records are stored.
		battleTeamModule.LoadHeroTeamData(contents);
		battleTeamModule.LoadHeroTroopsData(contents);
		
		//返回上阵界面
		if(addTeamPos>= BattleTeamUIData.teamHeroCount){
			UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, true);
		}else{
			UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
		}
		
	}
	
	#endregion
	#endregion
}
