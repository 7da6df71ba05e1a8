/*
 * Disband dialog for the legion, which LegionManagerSetUI opens only for the legatus. Remove
 * checks that a password was typed and that it passes the password word limit, then sends a kill
 * modify request. The "LegionUpdate" notification is what finishes the flow on this side.
 */
using UnityEngine;

public class LegionRemoveUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Remove;

    public UIInput input_PWD;

    private LegionModule legionModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionRemoveUI;
    }

    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Remove.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Remove);

        MessageController.Instance.AddNotification("LegionUpdate", ResponseModifyLegionData);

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
        MessageController.Instance.RemoveNotification("LegionUpdate", ResponseModifyLegionData);

        base.OnRelease();
    }

    void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionRemoveUI);
    }

    void ButtonOnClick_Remove(ButtonScript obj, object args, object param1, object param2)
    {

        string pwd = input_PWD.text;

        // An empty input gets its own tip before the word-limit check runs.
        if (pwd.Length <= 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30111));
            return;
        }

        if (!InputLimitManager.Instance.CheckInputLegal(pwd, WordLimitEnum.WorldLimit_SocietyPassword))
        {
            return;
        }

        // The single password fills both password slots.
        legionModule.SendModifyLegionDataMessage(LegionModule.EnumModifyLegionDataType.kill, string.Empty, string.Empty, pwd, pwd);


    }

    void ResponseModifyLegionData(Notification notify)
    {
        // Called with no UI type, unlike the named closes in the other handlers. The player's
        // GroupID property is then set to "0" locally, right on this notification.
        UIManager.Instance.CloseMutexUI();
        PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.GroupID, "0");

    }
}
