/*
 * Asks the player to confirm quitting. Confirm closes the dialog and then calls Game.GameQuit,
 * while cancel only closes it.
 */
using System;
using UnityEngine;

public class GameQuitUI: BaseUI
{
	public UIButton button_Confire;
	public UIButton button_Cancel;

	public UILabel label_Title;

	public override EnumUIType GetUIType()
	{
		return EnumUIType.theGameQuitUI;
	}

	
	protected override void OnLoad()
	{
		UIManager.SetButtonEventHandler (button_Confire.gameObject,
		                               EnumButtonEvent.OnClick,
		                               ButtonOnClick_Confire, null, null);
		UIManager.SetButtonEventHandler (button_Cancel.gameObject,
		                               EnumButtonEvent.OnClick,
		                               ButtonOnClick_Cancel, null, null);
		base.OnLoad();
	}
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	
	protected override void OnLoadData()
	{
		// The title is set again from text 30199 every time the dialog loads its data.
		Show();
		base.OnLoadData();
	}
	
	protected override void OnRelease()
	{
		base.OnRelease();
	}

	
	private void Show(){

		label_Title.text = LanguageManager.Instance.GetText (30199);
	}

	private void ButtonOnClick_Confire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// The dialog is closed before the quit call is made.
		UIManager.Instance.CloseMutexUI (EnumUIType.theGameQuitUI);
		Game.Instance.GameQuit ();
	}

	private void ButtonOnClick_Cancel(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.CloseMutexUI (EnumUIType.theGameQuitUI);
	}

}
