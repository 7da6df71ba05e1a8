/*
 * Lets the logged-in player change the password of the account held in LoginData. OnLoad fills and
 * locks the account name field, wires the two buttons and subscribes to the "changePassword"
 * notification, and OnRelease removes that subscription. A Modify click checks the old password
 * against the one stored in LoginData and the new password against the input limits, then asks
 * LoginModule to send the request. The server reply comes back later through
 * ResponseModificationPasswordData, which on success saves the new password and closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 修改密码ui c#
/// </summary>
public class LoginUIModifyPwd : BaseUI
{
    public UIInput input_Name;

    public UIInput input_OldPwd;

    public UIInput input_NewPwd;

    public UIInput input_NewPwd2;

    public UIButton button_Modify;

    public UIButton button_Close;

    // 模块引用
    LoginModule loginModule;

    // 输入的账户名

    string accountName = string.Empty;

    //输入的旧密码
    string accountOldPwd = string.Empty;

    // 输入的新密码
    private string accountPwd = string.Empty;

    // 输入的密码2
    private string accountPwd2 = string.Empty;

    public override EnumUIType GetUIType()
    {

        return EnumUIType.theLoginUIModifyPwd;
    }

    protected override void OnLoad()
    {

        loginModule = ModuleManager.Instance.GetModule<LoginModule>();

        // 修改按钮
        UIManager.SetButtonEventHandler(button_Modify.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Modify, null, null);

        // 关闭按钮
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);

        //添加接受修改密码消息的监听
        MessageController.Instance.AddNotification("changePassword", ResponseModificationPasswordData);
        // The name comes from LoginData, not from user input, and disabling the input stops it
        // from being edited; the request itself also reads the name from LoginData rather than
        // from this field.
        input_Name.text = LoginData.Instance.GetAccountName();
        input_Name.enabled = false;

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        //移除接收修改密码消息的处理
        MessageController.Instance.RemoveNotification("changePassword", ResponseModificationPasswordData);
        // The removal above must name the same handler that OnLoad added, so a released panel gets
        // no further replies.
        base.OnRelease();
    }

    // ui上定义的button事件

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLoginUIModifyPwd);
    }

    private void ButtonOnClick_Modify(ButtonScript obj, object args, object param1, object param2)
    {
        //修改按钮的响应按钮
        accountOldPwd = input_OldPwd.text;
        accountPwd = input_NewPwd.text;
        accountPwd2 = input_NewPwd2.text;
        // The checks run in this order, and the first failure shows its tip and stops the click.
        // For example, an old password that passes the input rules but differs from LoginData's
        // stored one stops at the stored-password tip, before the new password is looked at.
        if (accountOldPwd.Equals(string.Empty))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(25022));
            return;
        }
        //合法性检测
        if (!InputLimitManager.Instance.CheckInputLegal(accountOldPwd, WordLimitEnum.WorldLimit_AccountPassword, 1000258, 0))
        {
            return;
        }
        // 检测输入是否和服务器保持一致
        if (!accountOldPwd.Equals(LoginData.Instance.GetAccountPwd()))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30147));
            return;
        }
        // 判断新密码是否合法
        if (!InputLimitManager.Instance.CheckInputLegal(accountPwd, WordLimitEnum.WorldLimit_AccountPassword, 1000259, 0))
        {
            return;
        }
        // 判断新旧密码是否一致
        if (accountOldPwd.Equals(accountPwd))
        {
            // A new password equal to the old one is rejected even when it is otherwise legal.
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30204));
            return;
        }

        // 检测密码输入是否正确
        if (!accountPwd.Equals(accountPwd2))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30110));
            return;
        }

        //发送修改密码的协议
        loginModule.SendModificationPassword(LoginData.Instance.GetAccountName(), accountOldPwd, accountPwd);
    }

    //接受密码修改成功的回调
    private void ResponseModificationPasswordData(Notification notify)
    {
        // The reply content is expected to be a dictionary with a "code" entry whose text parses
        // as an integer. Only 0 is handled; any other code leaves the panel open and shows
        // nothing.
        Dictionary<string, object> dictNotification = notify.Content as Dictionary<string, object>;
        int code = int.Parse(dictNotification["code"].ToString());
        if (code == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000764));
            // accountPwd still holds the new password read by the latest Modify click, and that
            // value is what gets saved.
            LoginData.Instance.SaveUserAccount(null, accountPwd);
            UIManager.Instance.CloseMutexUI(GetUIType());
        }
    }

}
