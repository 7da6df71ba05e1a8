/*
 * Drives the pet screen: one cell per pet prototype in prototype list 1027 sits on a horizontally
 * scrolling panel, and the static curSelectIndex picks which prototype is shown. Arrow buttons and
 * the ui_battleTeam_Move notification change or apply that index, SetPanelMoveTo tweens the panel,
 * and when the tween ends the info, feed, comprehend or inherit view is rebuilt for the owned pet
 * that matches the prototype. A prototype the player doesn't own yields null pet data, which hides
 * the deploy button and blocks every view except info. Handlers registered in OnLoad and removed
 * in OnRelease refresh pet data, currency labels and the advance effect.
 */
using UnityEngine;
using System.Collections.Generic;
public class PetUI : BaseUI
{

	public UIButton button_GoOut;
	public UIButton button_Right;
	public UIButton button_Left;
	public UIButton button_Instructions;
	public UIButton button_Inherit;
	public UIButton button_Feed;
	public UIButton button_Comprehend;

	public UISprite Sp_Battle; //出战的标志

	public UILabel lable_FightValue; //战力值
	public UILabel lable_Gold;	//元宝数量
	public UILabel lable_Money; //金币数量
	public UIPanel panel_PetList; //放置动态创建的宠物列表
	public UIPanel panel_PetInfo; //宠物信息
	public PetInfoCellUI Go_PetInfo;
	public GameObject Go_PetFeed;
	public GameObject Go_PetUnderstank;
    public PetSpecialSkillControl SpecialSkill; //宠物特殊技能

	private GameObject objPetCell; //宠物itemcell
	private GameObject objPetInstructions; //宠物说明预设
	
	private PetInstructions petInstructions; //宠物说明
	
	private PetModule petModule;
	private PetUIState curState; //宠物界面状态
	private List<int> uiEffectList;

	/// <summary>
	/// Static so that PetUIControlCell can step the selection directly; OnLoad resets both to 0
	/// each time the screen loads.
	/// </summary>
	public static int curSelectIndex = 0; //当前选择宠物的索引 
	public static int lastSelectIndex = 0; //上一次的选择宠物的索引
    /// <summary>
    /// Count of prototype list 1027, set in OnLoad; the highest valid curSelectIndex is maxPetNum -
    /// 1.
    /// </summary>
    public static int maxPetNum; //最大宠物数量
	/// <summary>
	/// Cell i sits at x = i * 300 and the list panel moves to x = -index * 300, so index 2 puts the
	/// panel at -600 and brings cell 2 (at 600) to local x 0.
	/// </summary>
	private float panelPetInitX = 300; //panelpet初始的x值 与creatpetcell相关联

    public EnumPetInheritType InheritType { get; private set; } //传承类型
    public PetItemData LeftPet { get; set; } //左边宠物
    public PetItemData RightPet { get; set; } //右边宠物
    public override EnumUIType GetUIType(){ return EnumUIType.thePetUI; }
    protected override void OnLoad()
	{

		// curSelectIndex and lastSelectIndex are static, so without this reset a fresh load would
		// start on the previous selection.
		InheritType = EnumPetInheritType.None;
		LeftPet = null;
		RightPet = null;
		uiEffectList = new List<int>();
		curSelectIndex = 0;
		lastSelectIndex = 0;

		petModule = ModuleManager.Instance.GetModule<PetModule>();
		#region 加载
		maxPetNum = PrototypeManager.Instance.GetPrototypeList<PetPrototype>(1027).Count;
		objPetInstructions = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongWuShuoMingCell") as GameObject;//宠物说明
		objPetCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheChoseChongWuCell") as GameObject;//可选择宠物CELL
		#endregion

		//初始化按钮
		//喂养
		UIManager.SetButtonEventHandler(button_Feed.gameObject,
		                                EnumButtonEvent.OnClick,
		                                ButtonOnClick_Feed, true);
		//吸收
		UIManager.SetButtonEventHandler(button_Comprehend.gameObject,
		                                EnumButtonEvent.OnClick,
		                                ButtonOnClick_Comprehend, true);
		//传承
		UIManager.SetButtonEventHandler(button_Inherit.gameObject,
		                                EnumButtonEvent.OnClick,
		                                ButtonOnClick_Inherit, true);
		//宠物说明
		UIManager.SetButtonEventHandler(button_Instructions.gameObject,
		                                EnumButtonEvent.OnClick,
		                                ButtonOnClick_PetIntroductions, true);
		//外出宠物战斗
		UIManager.SetButtonEventHandler(button_GoOut.gameObject,
		                                EnumButtonEvent.OnClick,
		                                ButtonOnClick_GoOutToPlay, true);
		//左右切换
		UIManager.SetButtonEventHandler(button_Right.gameObject,
		                                EnumButtonEvent.OnClick,
		                                ButtonOnClick_Arrows, true);
		// The same handler serves both arrows; ButtonOnClick_Arrows reads this last argument as
		// true for right and false for left.
		UIManager.SetButtonEventHandler(button_Left.gameObject,
		                                EnumButtonEvent.OnClick,
		                                ButtonOnClick_Arrows, false);

		//消息
		MessageController.Instance.AddNotification("ui_battleTeam_Move", SetPanelMoveTo);
		MessageController.Instance.AddNotification("ui_Pet_Fresh", RefreshCurIndexData);
		MessageController.Instance.AddNotification("ui_PetInfo_Fresh", RefreshPetInfoUI);
		MessageController.Instance.AddNotification("refresh_Player_Data", RefreshPlayerData);

		MessageController.Instance.AddNotification("playComplateEffect", ResponsePetEffect); //升階

        base.OnLoad();
	}
	protected override void OnLoadData()
	{
		//获取金钱数据
		InitData();

		base.OnLoadData();
	}

	protected override void OnRelease()
	{


		// Each name and handler here must match its AddNotification call in OnLoad so that all
		// five registrations are undone.
		MessageController.Instance.RemoveNotification("ui_battleTeam_Move", SetPanelMoveTo);
		MessageController.Instance.RemoveNotification("ui_Pet_Fresh", RefreshCurIndexData);
		MessageController.Instance.RemoveNotification("ui_PetInfo_Fresh", RefreshPetInfoUI);
		MessageController.Instance.RemoveNotification("refresh_Player_Data", RefreshPlayerData);
		MessageController.Instance.RemoveNotification("playComplateEffect", ResponsePetEffect);


		base.OnRelease();
	}

	/// <summary>
	/// 初始化数据
	/// </summary>
	private void InitData()
	{
		//宠物战力钱币数据
		getPlayerData();
		#region 调用
		// Builds one cell per prototype, not per owned pet, so unowned pets still get a slot;
		// RefreshCurIndexData then fills the view for the current index.
		List<PetPrototype> curPetData = PrototypeManager.Instance.GetPrototypeList<PetPrototype>(1027);
		
		//创建最大数量的宠物cell
		for (int i = 0; i < curPetData.Count; i++)
		{
			GameObject obj = NGUITools.AddChild(panel_PetList.gameObject, objPetCell);
			obj.transform.localPosition = new Vector3(i * panelPetInitX, 0, -0.5f);
			obj.GetComponent<PetInfoItem>().InitData(curPetData[i],i);
		}
		RefreshCurIndexData(null);
		#endregion
	}
	
	protected override void OnUpdate(float deltaTime)
	{
		base.OnUpdate(deltaTime);
	}

	
	#region 按钮点击事件
	
	#region 左右切换宠物
	private void ButtonOnClick_Arrows(ButtonScript obj,object args, object param1, object param2)
	{
		// Right moves to the next prototype and left to the previous, clamped to 0..maxPetNum-1;
		// at either end the click only replays the tween to the same place.
		bool isleftOrRight = (bool)param1;
		if (isleftOrRight == true)
		{
			if (curSelectIndex < maxPetNum - 1)
			{
				curSelectIndex += 1;
			}
		}
		else
		{
			if (curSelectIndex > 0)
			{
				curSelectIndex -= 1;
			}
		}
		SetPanelMoveTo(null);
	}
	#endregion
	
	#region 切换不同宠物功能窗口（喂养，悟性，传承）
	//喂养宠物
	private void ButtonOnClick_Feed(ButtonScript obj,object args, object param1, object param2)
	{
		petActiveCheck();
		curState = PetUIState.PetUI_Feed;
		switchWindow();
	}
	//宠物悟性
	private void ButtonOnClick_Comprehend(ButtonScript obj,object args, object param1, object param2)
	{
		petActiveCheck();
		curState = PetUIState.PetUI_Comprehend;
		switchWindow();
	}
	//传承
	private void ButtonOnClick_Inherit(ButtonScript obj,object args, object param1, object param2)
	{
		petActiveCheck();
		curState = PetUIState.PetUI_Inherit;
		switchWindow();
	}
    /// <summary>
    /// Only shows a tip when the selected prototype is not owned and does not stop the caller:
    /// curState still changes, but switchWindow then returns early for every non-info state.
    /// </summary>
    private void petActiveCheck()
    {
        PetItemData curData = getCurSelectPetData();
        if (curData == null)
        {
            UIManager.Instance.OpenMessageTips("当前宠物未激活");
        }
    }
	#endregion
	
	#region 宠物说明
	private void ButtonOnClick_PetIntroductions(ButtonScript obj,object args, object param1, object param2)
	{
		// The instructions panel is created once under MainPanel; later clicks only reactivate it.
		if (petInstructions == null)
		{
			GameObject tempObj = NGUITools.AddChild(MainPanel.gameObject, objPetInstructions);
			tempObj.transform.localPosition = new Vector3(0f,0f,-10f);
			tempObj.transform.localScale = Vector3.one;
			petInstructions = tempObj.GetComponent<PetInstructions>();
		}
		else
		{
			petInstructions.gameObject.SetActive(true);
		}
	}
	#endregion
	
	#region 宠物出战
	private void ButtonOnClick_GoOutToPlay(ButtonScript obj,object args, object param1, object param2)
	{
		PetItemData curData = getCurSelectPetData();
		// Only an owned pet that is not already deployed sends petWork; refreshPetWorkState hides
		// this button in the other cases.
		if (curData != null && !curData.Worked)
		{
			Notification notify = new Notification("petWork", this);
			notify["notification_connect_ui"] = true;

			notify["petID"] =curData.PetItemID;
			notify.Send();

		}
	}
	#endregion


	//滑动 移动panel
	private void SetPanelMoveTo(Notification notify)
	{
		// Centres the selected cell with y fixed at 15, tweening in local space over 0.5 s and
		// calling MoveIntoComplete at the end; drag releases reach this through
		// ui_battleTeam_Move.
		Vector3 moveTo = new Vector3(- curSelectIndex * panelPetInitX,15f, 0);
        iTween.CompleteMethod doingMethod = MoveIntoComplete;

		iTween.MoveTo(panel_PetList.gameObject, iTween.Hash("position", moveTo, "islocal", true, "delay", 0f, "time", 0.5f, "oncomplete", doingMethod));
	}
    private void MoveIntoComplete()
    {
        // Only a real index change resets to the info view and rebuilds it; a drag that ends on
        // the same pet just slides the panel back.
        if (curSelectIndex != lastSelectIndex)
        {
            lastSelectIndex = curSelectIndex;
            curState = PetUIState.PetUI_Info;
            RefreshCurIndexData(null);
            switchWindow();
        }
    }

    private PetItemData getCurSelectPetData()
    {
        // Maps the selected slot to the owned pet whose TemplateId equals the prototype's id and
        // returns null if none matches; curSelectIndex must lie within the prototype list or the
        // indexer throws.
        List<PetPrototype> curPetData = PrototypeManager.Instance.GetPrototypeList<PetPrototype>(1027);
        PetPrototype pp = curPetData[curSelectIndex];
        return petModule.PetList.Find((PetItemData p) => { return p.TemplateId == pp.PrototypeId; });
    }
	#endregion

	#region 更新界面数据

	//刷新当前选择宠物数据
	private void RefreshCurIndexData(Notification notification)
	{
		PetItemData curData = getCurSelectPetData();

		if (curData != null)
		{
			Go_PetInfo.SetPetInfoData(curData);

	        if (curData.SpecialSkillID != 0)
        	{
        		SpecialSkill.gameObject.SetActive(true);
	            SpecialSkill.InitData(curData);
	        }
	        else
	        {
	            SpecialSkill.gameObject.SetActive(false);
	        }

			//判断当前选择宠物是否正在出战
			refreshPetWorkState();
		}
		else
		{
			SpecialSkill.gameObject.SetActive(false);
			Sp_Battle.gameObject.SetActive(false);
			button_GoOut.gameObject.SetActive(false);

			// Called with null here, so SetPetInfoData has to accept a missing pet.
			Go_PetInfo.SetPetInfoData(curData);
		}

		// Clears isOnDrag on every cell, whether or not the selected pet is owned, so the next
		// click is not swallowed.
		foreach (Transform cell in panel_PetList.transform)
		{
			PetInfoItem itemScript = cell.GetComponent<PetInfoItem>();
			itemScript.Refresh();
			itemScript.isOnDrag = false;
		}
	}
	#region 宠物信息刷新
	//刷新宠物信息
	private void RefreshPetInfoUI(Notification notification)
	{
		PetItemData curData = getCurSelectPetData();

		if (curData != null)
		{
			// Re-reads the pet by item id from the module, and gives up if the module no longer
			// has it.
			PetItemData petItem = petModule.GetPetItemData(curData.PetItemID);
			if (petItem == null)
				return;

			switch (curState)
			{
			case PetUIState.PetUI_Info:
				Go_PetInfo.SetPetInfoData(petItem);
				break;
			case PetUIState.PetUI_Feed:
				Go_PetFeed.GetComponent<PetFeedCellUI>().SetFeedUIInfo(petItem,this);
				break;
			case PetUIState.PetUI_Comprehend:
				Go_PetUnderstank.GetComponent<PetComprehendCellUI>().RefreshData(petItem, this);
				break;
			// The inherit view belongs to the separate thePetInherit UI, so nothing is refreshed
			// for it here.
			case PetUIState.PetUI_Inherit:
				break;

			default:
				break;
			}
			
			//判断当前选择宠物是否正在出战
			refreshPetWorkState();
			if (petItem.SpecialSkillID != 0)
			{
				SpecialSkill.gameObject.SetActive(true);
				SpecialSkill.InitData(petItem);
			}
			else
			{
				SpecialSkill.gameObject.SetActive(false);
			}

			// Unlike RefreshCurIndexData, this skips children without a PetInfoItem and leaves
			// isOnDrag as it is.
			foreach (Transform cell in panel_PetList.transform)
			{
				PetInfoItem itemScript = cell.GetComponent<PetInfoItem>();
				if (itemScript != null)
				{
					itemScript.Refresh();
				}
			}
		}
	}
	#endregion

	#endregion



	#region 工具

	//玩家界面状态切换
	public void ChagePetUIState(PetUIState state)
	{
		// Asking for the current state does nothing, so this cannot be used to force a rebuild.
		if (curState != state)
		{
			curState = state;
			switchWindow();
		}
	}


	private void switchWindow()
	{
		//判断当前宠物是否存在
		PetItemData curData = getCurSelectPetData();
		// An unowned pet can only show the info view; any other state leaves the current windows
		// unchanged.
		if (curData == null && curState != PetUIState.PetUI_Info)
			return;
		
		switch (curState)
		{
		case PetUIState.PetUI_Info:
            Go_PetInfo.gameObject.SetActive(true);
			Go_PetFeed.gameObject.SetActive(false);
			Go_PetUnderstank.gameObject.SetActive(false);
			panel_PetList.gameObject.SetActive(true);
            Go_PetInfo.SetPetInfoData(curData);
			break;
		case PetUIState.PetUI_Feed:
			Go_PetFeed.gameObject.SetActive(true);
			Go_PetInfo.gameObject.SetActive(false);
			Go_PetUnderstank.gameObject.SetActive(false);
			panel_PetList.gameObject.SetActive(true);
			Go_PetFeed.GetComponent<PetFeedCellUI>().SetFeedUIInfo(curData, this);
		
			break;
		case PetUIState.PetUI_Comprehend:
			Go_PetUnderstank.gameObject.SetActive(true);
			// Resets the comprehend list's scroll so each opening starts from its initial
			// position.
			Go_PetUnderstank.transform.Find("Panel_List/ListCell").GetComponent<UIDraggablePanel>().ResetPosition();
			Go_PetFeed.gameObject.SetActive(false);
			Go_PetInfo.gameObject.SetActive(false);
			panel_PetList.gameObject.SetActive(true);
			Go_PetUnderstank.GetComponent<PetComprehendCellUI>().SetComprehendUIInfo(curData, this);
			break;
		case PetUIState.PetUI_Inherit:
			Go_PetInfo.gameObject.SetActive(false);
			Go_PetFeed.gameObject.SetActive(false);
			Go_PetUnderstank.gameObject.SetActive(false);
			panel_PetList.gameObject.SetActive(false);
            // Inherit hides every pet view, the pet list included, and hands control to the
            // separate thePetInherit UI.
            UIManager.Instance.OpenMutexUI(false, EnumUIType.thePetInherit);
			break;
		default:
			break;
		}
		//设置技能状态
		if (curData == null) return;
		// Only the info state gets here with null, and then the skill widget keeps its current
		// state.
		if (curData.SpecialSkillID != 0)
		{
			SpecialSkill.gameObject.SetActive(true);
			SpecialSkill.InitData(curData);
		}
		else
		{
			SpecialSkill.gameObject.SetActive(false);
		}
	}
	
	public void RefreshPlayerData(Notification notify)
	{
		getPlayerData();
		
	}
	
	private void getPlayerData()
	{
		
		// lable_Money shows the Gold property and lable_Gold the Silver property, using the
		// returned strings as they are.
		lable_Money.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
		lable_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
		lable_FightValue.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
	}
	
	private void refreshPetWorkState()
	{
		
        PetItemData curData = getCurSelectPetData();
		
		if (curData != null)
		{
			//正在出战
			if (curData.Worked)
			{
				Sp_Battle.gameObject.SetActive(true);
				button_GoOut.gameObject.SetActive(false);
			}
			else
			{
				Sp_Battle.gameObject.SetActive(false);
				button_GoOut.gameObject.SetActive(true);
			}
		}
		else
		{
			Sp_Battle.gameObject.SetActive(false);
			button_GoOut.gameObject.SetActive(false);
		}
	}	
	#endregion

    #region 传承位置
    public void SetPetUIInInheritMode(EnumPetInheritType inheritType)
    {
        // Returns to the info view before storing the type; None also clears both chosen pets.
        ChagePetUIState(PetUIState.PetUI_Info);
        InheritType = inheritType;
        if (InheritType == EnumPetInheritType.None)
        {
            LeftPet = null;
            RightPet = null;
        }
    }
    public void SetPetListActive(bool isActive) {
        panel_PetList.gameObject.SetActive(isActive);
    }
	#endregion

	void ResponsePetEffect(Notification notify)
	{
		// Earlier effects are cleared first, so uiEffectList holds at most one effect id after
		// each call.
		ClearUIEffect();
		AudioManager.Instance.PlayGameAudio(1031372);
		uiEffectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_GeneralAdvance));
	}

	//清除UI特效
	void ClearUIEffect()
	{
		// Deletes every tracked effect and empties the list; an empty list does nothing.
		for(int i = 0; i < uiEffectList.Count; i++)
		{
			UIParticleEffectManager.Instance.DelectEffect(uiEffectList[i]);
		}
		uiEffectList.Clear();
	}
}
