/*
 * Legion settings menu shown through UIManager. Manifesto, password and disband each close this
 * menu and open their own screen, and the manifesto screen is told by parameter which mode to use.
 * Audit instead sends a member list request for the audit list and leaves the menu open. Disband
 * goes on only when MyLegionState is legatus; any other role gets a tip.
 */
using UnityEngine;

public class LegionManagerSetUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Manifesto;
    public UIButton button_PWD;
    public UIButton button_Audit;
    public UIButton button_Remove;

    private LegionModule legionModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionManagerSetUI;
    }

    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Manifesto.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Manifesto);
        UIManager.SetButtonEventHandler(button_PWD.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_PWD);
        UIManager.SetButtonEventHandler(button_Audit.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Audit);
        UIManager.SetButtonEventHandler(button_Remove.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Remove);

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
        base.OnRelease();
    }

    void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionManagerSetUI);
    }

    void ButtonOnClick_Manifesto(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionManagerSetUI);
        // Passes EnumLegionNoticeType.Manifesto as the first UI parameter, which
        // LegionNoticeUI.SetUI reads to choose manifesto mode and, on confirm, the declaration
        // request.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionNoticeUI, EnumLegionNoticeType.Manifesto);
    }

    void ButtonOnClick_PWD(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionManagerSetUI);
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionPWDUI);
    }

    void ButtonOnClick_Audit(ButtonScript obj, object args, object param1, object param2)
    {
        // Only the request is sent; this menu stays open and no screen is opened here.
        legionModule.SendGetLegionMembersListMessage(EnumLegionAuditListType.audit);
        
    }

    void ButtonOnClick_Remove(ButtonScript obj, object args, object param1, object param2)
    {
        // Any role other than legatus, including viceLegatus, is refused with a tip, and the menu
        // stays open.
        if (legionModule.legionData.MyLegionState != EnumLegionState.legatus)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000769));
            return;
        }

        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionManagerSetUI);
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionRemoveUI);
    }

}
