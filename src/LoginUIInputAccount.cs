/*
 * Account and password dialog shown over the login screen. SetUI reads an optional bool saying
 * whether an account already exists, and Show then fills in the stored name and sets which buttons
 * are visible. Login checks both fields for emptiness and input rules before sending the login
 * request. The other buttons open the register or change-password dialogs, request a tourist
 * login, or close the dialog. The dialog also closes itself when "ResponseUserLoginData" or
 * "tourists_login" arrives.
 */
using System;
using UnityEngine;

/// <summary>
/// 登陆界面输入帐号密码界面
/// </summary>
public class LoginUIInputAccount : BaseUI
{
    public UIButton button_Login;
    public UIButton button_ModifyPwd;
    public UIButton button_Register;
    public UIButton button_Close;
    public UIButton button_Tourist;
    public UIInput inputName;
    public UIInput inputPwd;

    private LoginModule loginModule;
    private bool isHaveAccount;

    private string strName = string.Empty;
    private string strPwd = string.Empty;

    /// <summary>
    /// UI类型
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLoginUIInputAccount;
    }

    protected override void OnLoad()
    {
        loginModule = ModuleManager.Instance.GetModule<LoginModule>();
        UIManager.SetButtonEventHandler(button_Login.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Login, null, null);
        UIManager.SetButtonEventHandler(button_ModifyPwd.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ModifyPwd, null, null);
        UIManager.SetButtonEventHandler(button_Register.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Register, null, null);
        UIManager.SetButtonEventHandler(button_Tourist.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Tourist, null, null);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        MessageController.Instance.AddNotification("tourists_login", TouristsLogin);
        MessageController.Instance.AddNotification("ResponseUserLoginData", ResponseUserLoginBack);
        // Masks the password field; ButtonOnClick_Login reads the real text through PasswordText.
        inputPwd.isPassword = true;
        base.OnLoad();
    }

    /// <summary>
    /// The first parameter must be a bool, since it is cast directly. When no parameters are
    /// passed, isHaveAccount keeps its previous value, which starts out false.
    /// </summary>
    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            isHaveAccount = (bool)uiParams[0];
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Show();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("tourists_login", TouristsLogin);
        MessageController.Instance.RemoveNotification("ResponseUserLoginData", ResponseUserLoginBack);
        base.OnRelease();
    }

    /// <summary>
    /// On mobile the tourist button is always hidden. On other platforms it shows only when no
    /// account exists, and tourists do not get the stored account name filled in. The last line
    /// sets the change-password button from isHaveAccount in every case, which overrides the
    /// tourist-branch hide above it.
    /// </summary>
    private void Show()
    {
        if (GamePlatform.Instance.IsAndroidPlatform() || GamePlatform.Instance.isIosPlatform())
        {
            Utilities.SetObjIsActive(button_Tourist.gameObject, false);
            inputName.text = LoginData.Instance.GetAccountName();
        }
        else
        {
            if (LoginData.Instance.IsTouristLogion())
            {
                Utilities.SetObjIsActive(button_ModifyPwd.gameObject, false);
            }
            else
            {
                inputName.text = LoginData.Instance.GetAccountName();
            }
            Utilities.SetObjIsActive(button_Tourist.gameObject, !isHaveAccount);
        }
        Utilities.SetObjIsActive(button_ModifyPwd.gameObject, isHaveAccount);
    }

    private void TouristsLogin(Notification notify)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    /// <summary>
    /// An empty name shows tip 30201 and an empty password shows tip 30121. Both values must then
    /// pass CheckInputLegal under their own rule before the login request is sent; if either fails,
    /// it returns without sending.
    /// </summary>
    private void ButtonOnClick_Login(ButtonScript obj, object args, object param1, object param2)
    {
        strName = inputName.text;
        strPwd = inputPwd.PasswordText;
        if (strName.Equals(string.Empty))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30201));
            return;
        }
        if (strPwd.Equals(string.Empty))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30121));
            return;
        }

        if (!InputLimitManager.Instance.CheckInputLegal(strName, WordLimitEnum.WorldLimit_AccountName, 0))
        {
            return;
        }
        if (!InputLimitManager.Instance.CheckInputLegal(strPwd, WordLimitEnum.WorldLimit_AccountPassword, 0))
        {
            return;
        }

        loginModule.SendUserLoginMessage(strName, strPwd);
    }

    private void ButtonOnClick_ModifyPwd(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLoginUIModifyPwd);
    }

    private void ButtonOnClick_Register(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLoginUIRegister);
    }

    private void ButtonOnClick_Tourist(ButtonScript obj, object args, object param1, object param2)
    {
        loginModule.SendVisitorLoginMsg();
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLoginUIInputAccount);
    }

    /// <summary>
    /// Closes whenever the login response notification arrives, without reading its payload.
    /// </summary>
    private void ResponseUserLoginBack(Notification notify)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }
}
