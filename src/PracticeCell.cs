/*
 * One row of the practice menu: SetOpenUIData stores a UI type and its display name and wires the
 * button, which opens that UI through UIManager.OpenMutexUI.
 */
using UnityEngine;

public class PracticeCell : MonoBehaviour {
	
	public UILabel label_Name;
	public UIButton button_OpenUI;

	private EnumUIType curUIType = EnumUIType.none;
	public void SetOpenUIData(EnumUIType uiType,string uiName)
	{
		curUIType = uiType;
		label_Name.text = uiName;
		
		UIManager.SetButtonEventHandler(button_OpenUI.gameObject,
		                                EnumButtonEvent.OnClick,
		                                ButtonOnClick_OpenUI, false);
		
	}
	
	private void ButtonOnClick_OpenUI(ButtonScript obj,object args, object param1, object param2)
	{
		UIManager.Instance.OpenMutexUI(true, curUIType);			
	}
}
