/*
 * Account panel for a tourist player. OnLoadData shows the tourist name after a fixed prefix and
 * shows a masked placeholder instead of the real password. The buttons either close this panel and
 * open the account input login UI, open the binding window on top of it, or simply close it.
 */
using UnityEngine;

public class TouristModifyUI : BaseUI 
{
    /// <summary>
    /// 切换帐号
    /// </summary>
    public UIButton button_SwitchAccount;
    /// <summary>
    /// 绑定
    /// </summary>
    public UIButton button_Binding;
    /// <summary>
    /// 关闭
    /// </summary>
    public UIButton button_Close;

    public UILabel lable_TouristName;

    public UILabel lable_TouristPassword;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTouristModifyUI;
    }

    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(button_SwitchAccount.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_SwitchAccount);
        UIManager.SetButtonEventHandler(button_Binding.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Binding);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);

        base.OnLoad();
    }

    protected override void OnLoadData()
    {
        lable_TouristName.text = "游客:" + LoginData.Instance.GetTouristName();
        // The label shows six placeholder characters; no stored password is read here.
        lable_TouristPassword.password = true;
        lable_TouristPassword.text = "******";
        base.OnLoadData();
    }

    private void ButtonOnClick_SwitchAccount(ButtonScript obj, object args, object param1, object param2)
    {
        // Unlike binding, switching accounts closes this panel before the account input UI is
        // opened.
        UIManager.Instance.CloseMutexUI(GetUIType());
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLoginUIInputAccount, false);
    }

    private void ButtonOnClick_Binding(ButtonScript obj, object args, object param1, object param2)
    {
        // This panel stays open underneath; the binding window closes itself once a login data
        // response arrives.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTouristBindingUI);
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }
}
