/*
 * Password change dialog for the legion. Confirm checks the old and new passwords against the
 * password word limit, each with its own message id, and requires both new entries to match. It
 * then sends a password modify request, and the dialog closes with a tip only when a
 * "LegionUpdate" notification arrives.
 */
using UnityEngine;

public class LegionPWDUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Confire;

    public UIInput input_OldPWD;
    public UIInput input_NewPWD;
    public UIInput input_NewPWD2;

    private LegionModule legionModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionPWDUI;
    }

    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire);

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
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionPWDUI);
    }

    void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        string oldPWD = input_OldPWD.text;
        string newPWD = input_NewPWD.text;
        string newPWD2 = input_NewPWD2.text;

        // Checks run in the order old, new, match; the first failure stops the method, so only
        // that message shows.
        if (!InputLimitManager.Instance.CheckInputLegal(oldPWD, WordLimitEnum.WorldLimit_SocietyPassword, 1000258))
        {
            return;
        }

        if (!InputLimitManager.Instance.CheckInputLegal(newPWD, WordLimitEnum.WorldLimit_SocietyPassword, 1000259))
        {
            return;
        }


        // Only the first new entry is checked against the limit; the second only has to equal it
        // exactly, case included.
        if (!newPWD.Equals(newPWD2))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30110));
            return;
        }

        // Old and new passwords go in the fourth and fifth slots; the declaration and notice slots
        // stay empty.
        legionModule.SendModifyLegionDataMessage(LegionModule.EnumModifyLegionDataType.password, "", "", oldPWD, newPWD);
    }

    void ResponseModifyLegionData(Notification notify)
    {
        // Runs on any LegionUpdate while this dialog is loaded, not only on the reply to this
        // request.
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000764));
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionPWDUI);

    }


}
