/*
 * Shows how many of one bag item the player holds and offers two ways to request an avoid-war
 * effect through PlayerEffectModule: SendAvoidWar(1) when that item count is positive,
 * SendAvoidWar(0) when gold is at least 20. OnLoad resolves the modules, wires the three buttons
 * and subscribes to the "addRefuseBattleHandler" notification, which OnRelease removes again.
 * OnLoadData fills the count label. The reply arrives through that notification, is handed to the
 * module, closes the panel and shows a tip.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvoidWarUI : BaseUI
{
	public UIButton button_Close;
	public UIButton button_AvoidWar;
	public UIButton button_GoldAvoidWar;
	public UILabel lable_AvoidwarNum;
	
	/// <summary>
	/// Item count cached by RefreshUI, which runs only from OnLoadData, so the item button checks
	/// the count from when the panel loaded, not the live bag.
	/// </summary>
	private int avoidwarNum;
	
	
	private PlayerEffectModule playerEffectModule;
	private BagModule bagModule;
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theAvoidWarUI;
	}
	
	protected override void OnLoad ()
	{
		bagModule = ModuleManager.Instance.GetModule<BagModule>();
		playerEffectModule = ModuleManager.Instance.GetModule<PlayerEffectModule>();
		UIManager.SetButtonEventHandler (button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
		UIManager.SetButtonEventHandler (button_AvoidWar.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_UseAvoidWar);
		UIManager.SetButtonEventHandler (button_GoldAvoidWar.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GoldAvoidWar);
 
		// The name and handler here must match the RemoveNotification call in OnRelease, or the
		// handler stays registered after the panel is released.
		MessageController.Instance.AddNotification ("addRefuseBattleHandler", ResponseAvoidWarData);
		base.OnLoad ();
	}
	protected override void OnLoadData ()
	{
		RefreshUI ();
		base.OnLoadData ();
	}
	protected override void OnRelease ()
	{
		MessageController.Instance.RemoveNotification ("addRefuseBattleHandler", ResponseAvoidWarData);
		base.OnRelease ();
	}
	
	void RefreshUI()
	{
		// Param holds two ids separated by '='. For "a=b" the split gives [a, b], and only the
		// first id is used to count the bag item. int.Parse throws if either part is not a number.
		BasePropertyPrototype cimt =  PrototypeManager.Instance.GetPrototype<BasePropertyPrototype>(1000128);
		List<string> tempList = Utilities.SplitString(cimt.Param,'=');
		int propId1=int.Parse(tempList[0]);
		int propId2 = int.Parse(tempList[1]);
		avoidwarNum = bagModule.GetPropsDataItemNum(propId1);
		lable_AvoidwarNum.text = "" + avoidwarNum;
	}
	
	/// 关闭按钮事件
	void ButtonOnClick_Close (ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI (EnumUIType.theAvoidWarUI);
	}
	
	/// 免战牌免战
	void ButtonOnClick_UseAvoidWar (ButtonScript obj, object args, object param1, object param2)
	{
		// With zero or fewer items a tip text is shown instead of sending a request.
		if (avoidwarNum <= 0)
		{
			UIManager.Instance.OpenMessageTips (LanguageManager.Instance.GetText (41001));//没有可用的道具
		}
		else
		{
			playerEffectModule.SendAvoidWar(1);
		}
	}
	
	/// 元宝免战
	void ButtonOnClick_GoldAvoidWar (ButtonScript obj, object args, object param1, object param2)
	{
		// Gold is stored as a string property and parsed here. Below 20, the recharge panel opens
		// and no request is sent.
		int goldHave = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		if (goldHave < 20)
		{
			RechargeModule.OpenRechargeUI();
		}
		else
		{
			playerEffectModule.SendAvoidWar(0);
		}
	}
	
	void ResponseAvoidWarData(Notification notify)
	{
		Dictionary<string,object> dict = notify.Content as Dictionary<string,object>;
		playerEffectModule.ResponseAvoidWarData(dict);
		UIManager.Instance.CloseMutexUI (GetUIType());
		// The fixed value 4 fills the first placeholder of the looked-up text.
		string str = string.Format(LanguageManager.Instance.GetText(30167), 4);
		UIManager.Instance.OpenMessageTips(str);
	}
}
