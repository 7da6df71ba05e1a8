/*
 * Wires the buttons of a function panel owned by a MainUI. Init must run first, since it registers
 * the handlers and stores the parent used by every handler. It hides the skin button when the skin
 * module reports no open skins, and hides the achievement button on the iOS App Store platform.
 * The Friend, Mail, System Menu and Skin buttons open their screen through OpenMutexUI, then hide
 * the parent's panel through SetSelfHide. The Service and Achievement buttons only show the
 * localized tip with id 30122.
 */
using UnityEngine;

public class FunctionUI : MonoBehaviour 
{
    public UIButton button_Friend;
    public UIButton button_Achievement;
    public UIButton button_Mail;
    public UIButton button_SystemMenu;
    public UIButton button_Service;
    public UIButton button_Skin;

    MainUI father;
    HeroSkinModule heroSkinModule;
    public void Init(MainUI father)
    {
        UIManager.SetButtonEventHandler(button_Friend.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Friend, null, null);
        UIManager.SetButtonEventHandler(button_Achievement.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Achievement, null, null);
        UIManager.SetButtonEventHandler(button_Mail.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Mail, null, null);
        UIManager.SetButtonEventHandler(button_SystemMenu.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_SystemMenu, null, null);
        UIManager.SetButtonEventHandler(button_Service.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Service, null, null);
        UIManager.SetButtonEventHandler(button_Skin.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Skin, null, null);
        this.father = father;

        heroSkinModule = ModuleManager.Instance.GetModule<HeroSkinModule>();
        // An empty list of open skins hides the skin button for this session. Init does not check
        // the list again.
        if (heroSkinModule.GetAllHeroSkinOpenList().Count <= 0)
        {
            button_Skin.gameObject.SetActive(false);
        }

        if (GamePlatform.Instance.IsIosAppStore())
        {
            Utilities.SetObjIsActive(this.button_Achievement.gameObject, false);
        }
    }
    void ButtonOnClick_Service(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30122));
    }
    void ButtonOnClick_Friend(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theFriendUI);
        SetSelfHide();
    }
    void ButtonOnClick_Achievement(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30122));
    }
    void ButtonOnClick_Mail(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEmailUI);
        SetSelfHide();
    }
    void ButtonOnClick_SystemMenu(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theSystemMenuUI);
        SetSelfHide();
    }
    void ButtonOnClick_Skin(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theSkinSetUI);
        // Opening the skin screen clears the skin notice. The parent then updates its "new" marker
        // to match.
        UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_Skin);
        if (father != null)
        {
            father.UpdateSkinNewTips();
        }
        SetSelfHide();
    }
    /// <summary>
    /// Hides both the panel and its sprite, and resets the parent's flag so the next toggle shows
    /// them again.
    /// </summary>
    void SetSelfHide()
    {
        father.panel_Function.gameObject.SetActive(false);
        father.sprite_Function.gameObject.SetActive(false);
        father.isShowFunctionPanel = false;
    }
}
