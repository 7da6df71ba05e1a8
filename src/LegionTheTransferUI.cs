/*
 * Confirms handing the legion over to another member. The target player id comes in through SetUI,
 * and the member must type the legion password. After a local check of the input, LegionModule
 * sends the transfer request and the dialog closes.
 */
using UnityEngine;

/// <summary>
/// 军团转让界面
/// </summary>
public class LegionTheTransferUI : BaseUI
{
    #region Private variable
    public UIButton button_Close;
    public UIButton button_Confire;

    public UIInput input_Pwd;

    LegionModule legionModule;

    /// <summary>
    /// Target player id; stays empty unless SetUI got exactly one argument.
    /// </summary>
    string PlayerId = string.Empty;
    #endregion

    #region Override and virtual function
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionTheTransferUI;
    }

    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // Returns before base.SetUI when there are no parameters. If there is more than one,
        // PlayerId is left as it was.
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }
        if (uiParams.Length == 1)
        {
            this.PlayerId = uiParams[0].ToString();
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }
    #endregion


    private void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }
    private void ButtonOnClick_Confire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        string pwdString = input_Pwd.text;
        // An empty password gets a tip. CheckInputLegal can also reject the input, and then the
        // handler just returns.
        if (pwdString.Equals(string.Empty))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30121));
            return;
        }

        if (!InputLimitManager.Instance.CheckInputLegal(pwdString, WordLimitEnum.WorldLimit_SocietyPassword))
        {
            return;
        }

        // Closes right after sending, without waiting for the reply.
        legionModule.SendManagerMembersMessage(LegionModule.EnumManagerMembersType.transfer, PlayerId, pwdString);
        UIManager.Instance.CloseMutexUI(GetUIType());
    }
}
