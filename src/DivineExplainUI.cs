/*
 * Help panel for the divine screen that hides itself when closed, so the DivineUI instance that
 * opened it can show it again.
 */
using UnityEngine;

/// <summary>
/// 战星说明界面
/// </summary>
public class DivineExplainUI : UIScalEffect {

    public UIButton button_Close;//关闭
    private void Awake() {
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, true);
    }

    #region Button event

    //关闭
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        this.gameObject.SetActive(false);
    }

    #endregion
}
