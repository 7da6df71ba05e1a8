/*
 * Popup for one daily reward tier. SetUI takes a prototype id, loads that DailyRewardPrototype and
 * fills the reward slots, the title and the button state. One slot is filled per reward entry and
 * the rest are hidden. The visible button depends on the player's score and on whether the reward
 * was already taken, and the send button closes the popup and asks TaskModule to claim the reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskRewardUI : BaseUI {
	
	#region 配置属性
	
	#region Button
	
	public UIButton Button_Close; //关闭

	#endregion
	
	#region Button
	
	public UIButton Button_FaSong; //发送
	
	public UIButton Button_Yilingqu; //已经领取
	
	public UIButton Button_Bukelingqu; //不可领取
	
	public UILabel Lbl_Title;
	
	/// <summary>
	/// Slots are filled in the order of the reward dictionary, so there must be at least as many
	/// slots as reward entries.
	/// </summary>
	public GameObject[] rewardGameObjects;
	
	#endregion
	
	#endregion
	
	#region 职责属性
	
	private int pid;
	private DailyRewardPrototype dailyRewardPrototype;
	private TaskModule taskModule;
	
	#endregion
	
	#region 协议处理方法

	#endregion
	
	public override EnumUIType GetUIType()
	{
	    return EnumUIType.theTaskRewardUI;
	}
	
	#region 生命周期方法
	
	protected override void OnLoad()
	{
		taskModule = ModuleManager.Instance.GetModule<TaskModule>();
		
		UIManager.SetButtonEventHandler(Button_Close.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
		UIManager.SetButtonEventHandler(Button_FaSong.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_FaSong, null, null);

		base.OnLoad();
	}
	
	protected override void SetUI(params object[] uiParams)
	{
		// Only an int first parameter loads and shows a prototype; anything else leaves the
		// previous content.
		if (uiParams != null && uiParams.Length > 0 && uiParams[0] is int) {
			pid = (int)uiParams[0];
			dailyRewardPrototype = PrototypeManager.Instance.GetPrototype<DailyRewardPrototype>(pid);
			show();
		}
		base.SetUI(uiParams);
	}
	
	protected override void OnLoadData()
	{
		base.OnLoadData();
	}
	
	protected override void OnRelease()
	{
		base.OnRelease();
	}
	
	#endregion
	
	#region UI事件处理方法
	
	private void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
	
	private void ButtonOnClick_FaSong(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// Repeats the score check, so a click below the required score does nothing. The popup
		// closes before the claim is sent.
		if(taskModule.DayTaskEntity.Score < dailyRewardPrototype.Score) return;
		UIManager.Instance.CloseMutexUI(GetUIType());
		taskModule.SendGetDayTaskRewardMessage(dailyRewardPrototype.PrototypeId);
	}
	
	#endregion
	
	
	private void show()
	{
		int index = 0;
		if(dailyRewardPrototype.reward != null && dailyRewardPrototype.reward.Count > 0)
		{
			foreach(KeyValuePair<int, int> kvp in dailyRewardPrototype.reward)
	        {
				setRewardPanel(index, kvp.Key, kvp.Value);
				index++;
			}
		}
		
		// Hides the slots left after the rewards; with 2 rewards and 4 slots, slots 2 and 3 are
		// hidden.
		if(index < rewardGameObjects.Length)
		{
			for(int i=index; i<rewardGameObjects.Length; i++ )			
			{
				rewardGameObjects[i].SetActive(false);
			}
		}
		
		
		// The score check comes first, so a tier below the required score shows the not-claimable
		// button whatever its claim state. The claimed state is checked only after that.
		if(taskModule.DayTaskEntity.Score < dailyRewardPrototype.Score)
		{
			Button_FaSong.gameObject.SetActive(false);
			Button_Yilingqu.gameObject.SetActive(false);
			Button_Bukelingqu.gameObject.SetActive(true);
		}
		else if(taskModule.DayTaskEntity.isReceiveReward(dailyRewardPrototype.PrototypeId))
		{
			Button_FaSong.gameObject.SetActive(false);
			Button_Yilingqu.gameObject.SetActive(true);
			Button_Bukelingqu.gameObject.SetActive(false);
		}
		else
		{
			Button_FaSong.gameObject.SetActive(true);
			Button_Yilingqu.gameObject.SetActive(false);
			Button_Bukelingqu.gameObject.SetActive(false);
		}
		
		
		// The localized text is formatted with the tier's required score.
		Lbl_Title.text = string.Format(LanguageManager.Instance.GetText(30175),dailyRewardPrototype.Score);
		
	}
	
	private void setRewardPanel(int index, int itemPid, int num)
	{
		rewardGameObjects[index].SetActive(true);
		BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(itemPid);
        if (prototype != null)
        {
			// The name is wrapped in the quality colour markup and closed with NGUI's [-] tag.
			rewardGameObjects[index].transform.FindChild("Label_Name").GetComponent<UILabel>().text =  Utilities.GetQualityColorStr(prototype.Quality)+prototype.Name+"[-]";
			AtlasManager.SetSpriteName(rewardGameObjects[index].transform.FindChild("Sprite_Item").GetComponent<UISprite>(),prototype.Icon);
			AtlasManager.SetSpriteName(rewardGameObjects[index].transform.FindChild("Sprite_01").GetComponent<UISprite>(),prototype.BackIcon1);
		}
		
		// The count is set even when no item prototype is found.
		rewardGameObjects[index].transform.FindChild("Label_Num").GetComponent<UILabel>().text =  ""+num;
	}
}
