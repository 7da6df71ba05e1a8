using UnityEngine;

/// <summary>
///     技能确认界面
/// </summary>
public class PetSkillMessageUI : MonoBehaviour
{
    public UIButton button_Close;
    public UIButton button_NO;
    public UIButton button_Lock;
    public UIButton button_UnLock;

    #region Unity函数

    private void Awake()
    {
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_NO.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_Lock.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Lock, null, null);
        UIManager.SetButtonEventHandler(button_UnLock.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Unlock, null, null);
    }

    #endregion

    #region 按钮响应事件

    /// <summary>
    ///     关闭
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        // Both Close and No go back to the pet screen and hide this dialog.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.thePetUI);
        gameObject.SetActive(false);
    }

    /// <summary>
    ///     锁定按钮响应事件
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Lock(ButtonScript obj, object args, object param1, object param2)
    {
    }

    /// <summary>
    ///     解锁按钮响应时间
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Unlock(ButtonScript obj, object args, object param1, object param2)
    {
    }

    #endregion
}
