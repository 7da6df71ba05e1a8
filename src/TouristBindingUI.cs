/*
 * Lets a tourist player bind the session to a named account. OnLoad masks both password inputs and
 * subscribes to the "ResponseUserLoginData" notification, and OnRelease removes that subscription.
 * The register button validates the inputs in a fixed order and, if every check passes, hands
 * name, password and email to the login module. The window closes when the login data response
 * arrives, not when the request is sent.
 */
using UnityEngine;

public class TouristBindingUI : BaseUI 
{
    private LoginModule loginModule;

    public UIInput input_Name;

    public UIInput input_Pwd;

    public UIInput input_Pwd2;

    public UIInput input_Email;

    /// <summary>
    /// 确认
    /// </summary>
    public UIButton button_Register;

    /// <summary>
    /// 关闭
    /// </summary>
    public UIButton button_Close;

    /// <summary>
    /// These hold the inputs from the last register click and are overwritten on every click.
    /// </summary>
    private string accountName = string.Empty;

    private string accountPwd = string.Empty;

    private string accountPwd2 = string.Empty;

    private string email = string.Empty;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTouristBindingUI;
    }

    protected override void OnLoad()
    {
        loginModule = ModuleManager.Instance.GetModule<LoginModule>();

        UIManager.SetButtonEventHandler(button_Register.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Register);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);

        input_Pwd.isPassword = true;
        input_Pwd2.isPassword = true;

        MessageController.Instance.AddNotification("ResponseUserLoginData", ResponseUserLoginDataBack);

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        // Paired with the subscription in OnLoad so that a released window no longer reacts to
        // login responses.
        MessageController.Instance.RemoveNotification("ResponseUserLoginData", ResponseUserLoginDataBack);
        base.OnRelease();
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theTouristBindingUI);
    }

    private void ButtonOnClick_Register(ButtonScript obj, object args, object param1, object param2)
    {
        accountName = input_Name.text;
        // Password fields are read through PasswordText, the other inputs through text.
        accountPwd = input_Pwd.PasswordText;
        accountPwd2 = input_Pwd2.PasswordText;
        email = input_Email.text;
        // The checks stop at the first failure, so only one message shows at a time, in this
        // order: empty name, empty password, illegal name, illegal password, malformed email,
        // password mismatch, then length.
        if (accountName.Equals(string.Empty))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30201));
            return;
        }
        if (accountPwd.Equals(string.Empty))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30121));
            return;
        }
        // The two legality checks show no message here; on failure the click just returns.
        if (!InputLimitManager.Instance.CheckInputLegal(accountName, WordLimitEnum.WorldLimit_AccountName))
        {
            return;
        }
        if (!InputLimitManager.Instance.CheckInputLegal(accountPwd, WordLimitEnum.WorldLimit_AccountPassword))
        {
            return;
        }
        // Email is optional, so only a non-empty value is format-checked.
        if (!email.Equals(string.Empty) && !InputLimitManager.Instance.IsEmail(email))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30202));
            return;
        }
        if (!accountPwd.Equals(accountPwd2))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30110));
            return;
        }
        // Name and password each need at least two characters. A one-character name that passed
        // the earlier checks ends in the else branch and shows text 30146 instead of sending a
        // request.
        if (accountName.Length >= 2 && accountPwd.Length >= 2)
        {
            loginModule.SendTouristsBinding(accountName, accountPwd, email);
            return;
        }
        else 
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30146));
            return;
        }
    }

    private void ResponseUserLoginDataBack(Notification notify)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }
}
