/*
 * Shows a talisman reward page whose buttons depend on the player's major level: at 40 or above
 * the claim button shows, and below it a level tip and a confirm button that only closes the page.
 * Claiming sends a rescue message to the wuxingshan module with argument 3. When a
 * RefreshRescueMonkey notification arrives, the main UI's official events button is refreshed and
 * the page closes. That handler is added in OnLoad and removed in OnRelease.
 */
using UnityEngine;

public class OfficialWelfareJinDouYunUI : BaseUI
{
	public UIButton button_Close;
	public UIButton button_Confire;
	public UIButton button_Get;
	public UIPanel panel_LevelTips;
	public UISprite sprite_Back;
	public UISprite sprite_Icon;
	
	private WuxingshanModule wuxingshanModule;
	private TalismanPrototype talismanPrototype;
	
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theOfficialWelfareJinDouYunUI;	
	}
	#region phaseUpdate
	protected override void OnLoad()
	{
		wuxingshanModule = ModuleManager.Instance.GetModule<WuxingshanModule>();
		
		talismanPrototype = PrototypeManager.Instance.GetPrototype<TalismanPrototype>(101640);
		
		UIManager.SetButtonEventHandler(button_Close.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Close);
		UIManager.SetButtonEventHandler(button_Confire.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Confire);
		UIManager.SetButtonEventHandler(button_Get.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Get);
		MessageController.Instance.AddNotification("RefreshRescueMonkey",ResponseMonkeyCloud);
		
		base.OnLoad();
	}
	
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	
	protected override void OnLoadData()
	{
		Show();
		base.OnLoadData();
	}

	protected override void OnRelease()
	{
		MessageController.Instance.RemoveNotification("RefreshRescueMonkey",ResponseMonkeyCloud);
		base.OnRelease();
	}
	#endregion
	
	#region Show
	private void Show()
	{
		int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
		// Level 40 is the threshold; for example, level 39 shows the tip and confirm button, while
		// level 40 shows only the claim button.
		if(majorLevel >= 40)
		{
			panel_LevelTips.gameObject.SetActive(false);
			button_Confire.gameObject.SetActive(false);
			button_Get.gameObject.SetActive(true);
		}
		else
		{
			panel_LevelTips.gameObject.SetActive(true);
			button_Confire.gameObject.SetActive(true);
			button_Get.gameObject.SetActive(false);
		}
		
		// The icon and backdrop come from the fixed talisman prototype loaded in OnLoad, whatever
		// the level.
		AtlasManager.SetSpriteName(sprite_Back,talismanPrototype.BackIcon1);
		AtlasManager.SetSpriteName(sprite_Icon,talismanPrototype.Icon);
	}
	#endregion
	
	#region button
	private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
		{
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
	
	private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
		{
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
	
	private void ButtonOnClick_Get(ButtonScript obj, object args, object param1, object param2)
		{
		wuxingshanModule.SendResuceMonkeyMessage(3);
	}
	#endregion
	
	#region response
	public void ResponseMonkeyCloud(Notification notify)
	{
		MainUI mainUI = UIManager.Instance.GetUI<MainUI>(EnumUIType.theMainUI);
		// The main UI may not be open, so it is null-checked before its button is refreshed.
		if(mainUI != null)
		{
			mainUI.SetOfficialEventsButton();
		}
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
	#endregion
}
