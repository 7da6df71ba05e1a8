/*
 * Shows a text, given as the first UI parameter, in a label, with a button that closes the panel.
 */
using UnityEngine;
public class ShuoMingUI : BaseUI
{
	public UIButton button_Close;
	public UILabel label_Text;
	string text = string.Empty;
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theShuoMingUI;
	}
	protected override void OnLoad ()
	{
		UIManager.SetButtonEventHandler(button_Close.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Close);
		base.OnLoad ();
	}
	protected override void SetUI (params object[] uiParams)
	{
		// With null or empty parameters the previous text is kept and the base SetUI is skipped.
		// OnLoadData shows whatever text holds at that moment.
		if (uiParams == null || uiParams.Length == 0)
		{
			return;
		}
		if (uiParams.Length>0) text = uiParams[0].ToString();
		base.SetUI (uiParams);
	}
	protected override void OnLoadData ()
	{
		label_Text.text = text;
		base.OnLoadData ();
	}
	
	protected override void OnRelease ()
	{
		base.OnRelease ();
	}
	
	void ButtonOnClick_Close(ButtonScript obj,object args,object param1,object param2)
	{
		UIManager.Instance.CloseMutexUI (EnumUIType.theShuoMingUI);
	}
}
