/*
 * Daily task window. OnLoad loads the row prefab, wires the close and box buttons and subscribes
 * to two notifications, and OnLoadData asks TaskModule for task info. The list notification
 * rebuilds the rows, score labels and slider through ResetList, while the box notification
 * refreshes only the box sprites. Each box button passes its 1-based index, and both the click
 * handler and setBaoXiangAtlas use 10640 plus that index as the reward prototype id. OnRelease
 * removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskUI : BaseUI {
	
	#region 配置属性
	
	#region Button
	
	public UIButton Button_Close; //关闭
	
	public UIButton[] Button_BaoXiangs; //宝箱
	
	public PlayFrameAnimation[] sprite_BoxAnimation;

	#endregion
	
	#region 拖拽列表
	
	public UILabel Label_curScore;
	
	public UILabel Label_MaxScore;
	
	public UIDraggablePanel draggablePanel_TaskCell;
	
	public UISlider Slider_Task;
	
	private GameObject taskCellUIPrefab;
	
	#endregion
	
	#endregion
	
	#region 职责属性
	
	private TaskModule taskModule;
	
	#endregion
	
	
	/// <summary>
	/// Sprite names for each box, in box order. This array is for a box the score has not reached,
	/// the next for a claimable box and the last for a claimed one.
	/// </summary>
	private string[] NoAtlasNames = new string[]{"Box_Tong_00","Box_Yin_00","Box_Jin_00"};
	
	private string[] CanAtlasNames = new string[]{"Box_Tong_01","Box_Yin_01","Box_Jin_01"};
	
	private string[] AtlasNames = new string[]{"Box_Tong_02","Box_Yin_02","Box_Jin_02"};
	
	
	#region 协议处理方法
	
	#endregion
	
	public override EnumUIType GetUIType()
	{
	    return EnumUIType.theTaskUI;
	}
	
	#region 生命周期方法
	
	protected override void OnLoad()
	{
		taskModule = ModuleManager.Instance.GetModule<TaskModule>();
		
		taskCellUIPrefab= ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheMeiRiRenWuUICell") as GameObject;
		
		UIManager.SetButtonEventHandler(Button_Close.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
		
		if (Button_BaoXiangs != null)
		{
			// Starts at 1 so each box handler receives a 1-based index as param1.
			for (int i = 1; i <= Button_BaoXiangs.Length; ++i)
	        {
	            UIManager.SetButtonEventHandler(Button_BaoXiangs[i-1].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_BaoXiang, i, null);
	        }
		}
		
		MessageController.Instance.AddNotification("ui_Load_Task_List",LoadTaskList);
		MessageController.Instance.AddNotification("ui_Fresh_Task_baoxiang",FreshTaskBaoxiang);
		

		base.OnLoad();
	}
	
	
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	
	protected override void OnLoadData()
	{
		taskModule.SendGetDayTaskInfoMessage();
		base.OnLoadData();
	}
	
	protected override void OnRelease()
	{
		MessageController.Instance.RemoveNotification("ui_Load_Task_List",LoadTaskList);
		MessageController.Instance.RemoveNotification("ui_Fresh_Task_baoxiang",FreshTaskBaoxiang);
		
		base.OnRelease();
	}
	
	#endregion
	
	#region UI事件处理方法
	
	private void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
	
	private void ButtonOnClick_BaoXiang(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		int index = (int)param1;
		int prototypeId = 10640+index;
		// Passes the prototype id as the first parameter, which TaskRewardUI's SetUI needs to be
		// an int.
		UIManager.Instance.OpenMutexUI(false, EnumUIType.theTaskRewardUI, prototypeId);
	}
	
	
	private void LoadTaskList(Notification notify)
	{
		ResetList();
	}
	
	private void FreshTaskBaoxiang(Notification notify)
	{
		setBaoXiangAtlas();
	}
	
	#endregion
	
	public void ClearList()
	{
		// Object.Destroy takes effect at the end of the frame, so the old rows still exist while
		// ResetList adds new ones in the same frame.
		foreach (Transform item in draggablePanel_TaskCell.transform) 
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		// Scrolls the panel back to its start.
		draggablePanel_TaskCell.SetDragAmount(0, 0, false);
	}
	
	/// <summary>
	/// Removes the rows already there, then adds a new row per task.
	/// </summary>
	public void ResetList()
	{
		ClearList();
		List<TaskInfo> list = taskModule.DayTaskEntity.TaskInfoList;
		
		Label_curScore.text = ""+taskModule.DayTaskEntity.Score;
		Label_MaxScore.text = ""+taskModule.DayTaskEntity.TotalScore;
		
		float bo = taskModule.DayTaskEntity.GetSliderValue();
		Slider_Task.sliderValue = bo;
		
		 
		
		// Rows start at y 80 and step down 95 each: 80, -15, -110 and so on.
		float pos = 80f;
		for (int i = 0; i < list.Count; i++)
		{
			GameObject obj = NGUITools.AddChild(draggablePanel_TaskCell.gameObject,taskCellUIPrefab);
			TaskUICell ce = obj.GetComponent<TaskUICell>();
			if(ce != null)
			{
				ce.setData(list[i]);
			}
			
			obj.transform.localPosition = new Vector3 (0,pos-95*i,0);
		}
		setBaoXiangAtlas();
		
	}
	
	private void setBaoXiangAtlas()
	{
		
		// Every box animation is hidden first, then turned on only for boxes that can be claimed.
		for(int i=0; i<sprite_BoxAnimation.Length; i++)
		{
			sprite_BoxAnimation[i].gameObject.SetActive(false);
		}
		
		// The table must hold ids 10641 to 10643, since the indexer throws on a missing key.
		// Button_BaoXiangs and sprite_BoxAnimation each need at least three entries.
		Dictionary<int, DailyRewardPrototype> prototypeTable = PrototypeManager.Instance.GetPrototypeTable<DailyRewardPrototype>(1064);
		for (int i = 1; i <= 3; i++)
		{
			DailyRewardPrototype DailyRewardPrototype = prototypeTable[10640 + i];
			UISprite sprite_Baoxiang = Button_BaoXiangs[i - 1].gameObject.GetComponentInChildren<UISprite>();
			// A claimed box shows the claimed sprite even when the score is also high enough.
			if (taskModule.DayTaskEntity.isReceiveReward(DailyRewardPrototype.PrototypeId))
			{
				AtlasManager.SetSpriteName(sprite_Baoxiang, AtlasNames[i - 1]);
			}
			else if (taskModule.DayTaskEntity.Score >= DailyRewardPrototype.Score)
			{
				AtlasManager.SetSpriteName(sprite_Baoxiang, CanAtlasNames[i - 1]);
				sprite_BoxAnimation[i - 1].gameObject.SetActive(true);
			}
			else
			{
				AtlasManager.SetSpriteName(sprite_Baoxiang, NoAtlasNames[i - 1]);
			}
			UILabel label_BaoxiangText = Button_BaoXiangs[i - 1].gameObject.GetComponentInChildren<UILabel>();
			// Shows the required score followed by a fixed suffix.
			label_BaoxiangText.text = "" + DailyRewardPrototype.Score+ "积分";
		}
		
	}
}
