/*
 * Editor for the legion notice or manifesto text, opened with an EnumLegionNoticeType that picks
 * both the heading sprite and the request sent. Confirm checks the input, keeps it in inputText
 * and sends the matching modify request. When a "LegionUpdate" notification arrives while this
 * screen is loaded, the kept text is written into the local legion data, LegionUI is redrawn if
 * present, and the screen closes with a tip.
 */
using UnityEngine;

public class LegionNoticeUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Confire;

    public UIInput input_Text;

    public UISprite sprite_Notice;
    public UISprite sprite_Manifesto;

    private LegionModule legionModule;

    /// <summary>
    /// Mode chosen in SetUI; it keeps the enum's zero value if SetUI returns early.
    /// </summary>
    private EnumLegionNoticeType currNoticeType;

    /// <summary>
    /// Text last sent by Confire. The notification handler writes it back, so it must be set before
    /// the request goes out.
    /// </summary>
    private string inputText = string.Empty;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionNoticeUI;
    }

    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire);

        // Registered on load and removed in OnRelease; any LegionUpdate in between runs the
        // handler, whatever caused it.
        MessageController.Instance.AddNotification("LegionUpdate", ResponseModifyLegionData);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }

        if (uiParams.Length >= 1)
        {
            // Cast through int, so the first parameter works as a boxed int or as a boxed
            // EnumLegionNoticeType value; extra parameters are ignored.
            currNoticeType = (EnumLegionNoticeType)(int)uiParams[0];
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
        MessageController.Instance.RemoveNotification("LegionUpdate", ResponseModifyLegionData);
        base.OnRelease();
    }

    void Show()
    {
        switch (currNoticeType)
        {
            case EnumLegionNoticeType.notice:
                sprite_Manifesto.gameObject.SetActive(false);
                sprite_Notice.gameObject.SetActive(true);

                break;

            case EnumLegionNoticeType.Manifesto:
                sprite_Notice.gameObject.SetActive(false);
                sprite_Manifesto.gameObject.SetActive(true);
                

                break;
        }
        
    }

    void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionNoticeUI);
    }

    void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        inputText = input_Text.text;

        // Input that fails the notice word limit stops here; nothing is sent and the screen stays
        // open.
        if (!InputLimitManager.Instance.CheckInputLegal(inputText, WordLimitEnum.WorldLimit_SocietyNotice))
        {
            return;
        }

        switch (currNoticeType)
        { 
            case EnumLegionNoticeType.notice:
                // The argument order is type, declaration, notice, then two password slots, so
                // notice text goes in the third position and manifesto text in the second.
                legionModule.SendModifyLegionDataMessage(LegionModule.EnumModifyLegionDataType.notice, string.Empty , inputText, string.Empty, string.Empty);
                break;

            case EnumLegionNoticeType.Manifesto:
                legionModule.SendModifyLegionDataMessage(LegionModule.EnumModifyLegionDataType.declaration, inputText, string.Empty, string.Empty, string.Empty);     
                break;
        }
    }

    void ResponseModifyLegionData(Notification notify)
    {
        switch (currNoticeType)
        {
            case EnumLegionNoticeType.Manifesto:
                legionModule.legionData.LegionDeclaration = inputText;
                break;

            case EnumLegionNoticeType.notice:
                legionModule.legionData.LegionNotice = inputText;
                break;
        }

        // LegionUI is looked up and redrawn only if it exists, so the new text appears there
        // without a new request.
        LegionUI ui = UIManager.Instance.GetUI<LegionUI>(EnumUIType.theLegionUI);
        if (ui != null)
        {
            ui.Show();
        }

        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionNoticeUI);
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000797));
    }
}
