/*
 * One row of the daily task list. setData stores the TaskInfo, looks up its DailyQuestPrototype by
 * TaskID and fills in progress, title, description, score and icon. A reached task shows the done
 * sprite instead of the go button. The go button opens the window named by the prototype's
 * TargetID, though a few targets are routed to other windows or to a message.
 */
using System;
using UnityEngine;

public class TaskUICell : MonoBehaviour 
{
	
	#region 对象属性
	
	private TaskInfo taskInfo;
	
	private DailyQuestPrototype dailyQuestPrototype;
	
	
	#endregion
	
	
	#region 配置属性
	
	#region UI
	
	public UISprite sprite_Item;
	
	public UILabel label_CurScore;
	
	public UILabel lable_MaxScore;
	
	public UILabel lable_Title;
	
	public UILabel label_Desc;
	
	public UILabel label_JiFen;
	
	public UISprite label_WanCheng;
	
	public UIButton button_Go;
	
	#endregion
	
	#endregion
	
	void Awake()
	{
		// The handler is wired once, when the row object wakes.
		if(button_Go != null)
		{
			UIManager.SetButtonEventHandler(button_Go.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Go, null, null);
		}
	}
	
	
	public void setData(TaskInfo taskInfo)
	{
		this.taskInfo = taskInfo;
		
		dailyQuestPrototype = PrototypeManager.Instance.GetPrototype<DailyQuestPrototype>(taskInfo.TaskID);
	
		show();
	}
	
	
	#region UI事件处理方法
	
	
	void show()
	{
		// Without a prototype the labels keep their prefab values.
		if(dailyQuestPrototype != null)
		{
			label_CurScore.text = ""+ taskInfo.Num;
			lable_MaxScore.text = ""+ dailyQuestPrototype.GetTaskNeedTimes();
			lable_Title.text = dailyQuestPrototype.Name;
			label_Desc.text = dailyQuestPrototype.Desc;
			label_JiFen.text = ""+dailyQuestPrototype.Score;
			
			//checke if finish
			if(taskInfo.IsReach())
			{
				button_Go.gameObject.SetActive(false);
				label_WanCheng.gameObject.SetActive(true);
			}else{
				button_Go.gameObject.SetActive(true);
				label_WanCheng.gameObject.SetActive(false);
			}
			AtlasManager.SetSpriteName(sprite_Item,dailyQuestPrototype.Icon);
			
		}
		
	}
	
	private void ButtonOnClick_Go(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// TargetID is read as an EnumUIType; a value of 0 or less does nothing.
		if(dailyQuestPrototype != null && dailyQuestPrototype.TargetID > 0 ) {
            switch ((EnumUIType)dailyQuestPrototype.TargetID)
            {
                case EnumUIType.theArenaUI:
                    UIManager.Instance.OpenMutexUI(true, (EnumUIType)dailyQuestPrototype.TargetID, EnumUIType.none);
                    break;
                //厄路斯每日强敌现在默认开启精英副本里面的相应副本
                case EnumUIType.thePVEBeginEliteUI:
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.thePVEUI, EnumPVEType.elite);
                    break;
                // This target opens no window directly; it sends a request through LegionModule
                // with the visits UI as its argument.
                case EnumUIType.theLegionVisitsUI:
                    LegionModule legionModule = ModuleManager.Instance.GetModule<LegionModule>();
                    legionModule.SendGetLegionIDMessage(EnumUIType.theLegionVisitsUI);
                    break;
                case EnumUIType.thePVEBeginActivityTreeUI:
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.thePVEUI, EnumPVEType.activity);
                    break;
                // Any other target is opened as a window with no extra parameter.
                default:
                    UIManager.Instance.OpenMutexUI(true, (EnumUIType)dailyQuestPrototype.TargetID);
                    break;
            }
		}
	}
		
	#endregion
}
