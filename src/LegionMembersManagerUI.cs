/*
 * Action popup for one legion member, opened with that member's LegionMembersItemData. SetUI
 * stores the member, then SetShowPanel picks a panel from the viewer's own legion role and from
 * whether the member is the viewer, and adjusts the appoint, friend and compare controls. Each
 * action is a button array whose every element is wired to one handler, so all copies act alike.
 * The handlers send legion or friend requests through the modules for the stored member, and most
 * then close this popup.
 */
using UnityEngine;

public class LegionMembersManagerUI : BaseUI
{
    /// <summary>
    /// Every array below holds interchangeable copies of one action; OnLoad wires each element, and
    /// SetShowPanel toggles them as a group.
    /// </summary>
    public UIButton[] button_Close;
    public UIButton[] button_Exit;
    public UIButton[] button_Compare;
    public UIButton[] button_Chat;
    public UIButton[] button_Add;
    public UIButton[] button_Appoint;
    public UIButton[] button_CancelAppoint;
    public UIButton[] button_HandOver;
    public UIButton[] button_Fired;

    public UISprite[] sprite_AddFriends;
    public UISprite[] sprite_Friends;

    public UIPanel panel_MySelf;
    public UIPanel panel_Legatus;
    public UIPanel panel_ViceLegatus;
    public UIPanel panel_Normal;

    private LegionModule legionModule;
    private FriendModule friendModule;

    /// <summary>
    /// Member the popup acts on. It is set in SetUI and read by SetShowPanel and by most action
    /// handlers, so those need an earlier SetUI call with exactly one parameter.
    /// </summary>
    private LegionMembersItemData legionMembersItemData;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionMembersManagerUI;
    }

    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();
        friendModule = ModuleManager.Instance.GetModule<FriendModule>();

        for (int i = 0; i < button_Close.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_Close[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        }

        for (int i = 0; i < button_Exit.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_Exit[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Exit);
        }

        for (int i = 0; i < button_Compare.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_Compare[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Compare);
        }

        for (int i = 0; i < button_Chat.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_Chat[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Chat);
        }

        for (int i = 0; i < button_Add.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_Add[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Add);
        }

        for (int i = 0; i < button_Appoint.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_Appoint[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Appoint);
        }

        for (int i = 0; i < button_CancelAppoint.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_CancelAppoint[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_CancelAppoint);
        }

        for (int i = 0; i < button_HandOver.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_HandOver[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HandOver);
        }

        for (int i = 0; i < button_Fired.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_Fired[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Fired);
        }
        
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // A missing or empty parameter list returns before SetShowPanel and before base.SetUI, so
        // nothing is shown or changed.
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }

        // Only a single parameter replaces the stored member; with two or more, the previous
        // member is kept and still drives SetShowPanel.
        if (uiParams.Length == 1)
        {
            legionMembersItemData = (LegionMembersItemData)uiParams[0];
        }

        SetShowPanel();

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

    private void SetShowPanel()
    { 
        // Switches on the viewer's role, not the target's; e.g. a viceLegatus viewing a normal
        // member gets panel_ViceLegatus. A role outside the three cases activates no panel. Panels
        // are only ever switched on here.
        switch (legionModule.legionData.MyLegionState)
        { 
            //普通成员
            case EnumLegionState.normal:        
                if (legionMembersItemData.isMySelf)
                {
                    panel_MySelf.gameObject.SetActive(true);
                }
                else
                {
                    panel_Normal.gameObject.SetActive(true);
                }
                break;

            //军团长
            case EnumLegionState.legatus:
                if (legionMembersItemData.isMySelf)
                {
                    panel_MySelf.gameObject.SetActive(true);
                    // Leaves the switch at once, so the leader's own row shows only panel_MySelf
                    // and the appoint buttons are left untouched.
                    break;
                }

                panel_Legatus.gameObject.SetActive(true);

                // A target already in LegionViceLegatusList gets the Cancel Appoint buttons and
                // any other member gets Appoint, so exactly one of the two groups is active.
                if (legionModule.legionData.LegionViceLegatusList.Contains(legionMembersItemData.PlayerID))
                {
                    for (int i = 0; i < button_Appoint.Length; i++)
                    {
                        button_Appoint[i].gameObject.SetActive(false);
                    }
                    for (int i = 0; i < button_CancelAppoint.Length; i++)
                    {
                        button_CancelAppoint[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    for (int i = 0; i < button_Appoint.Length; i++)
                    {
                        button_Appoint[i].gameObject.SetActive(true);
                    }
                    for (int i = 0; i < button_CancelAppoint.Length; i++)
                    {
                        button_CancelAppoint[i].gameObject.SetActive(false);
                    }
                }
                break;

            //副军团长
            case EnumLegionState.viceLegatus:

                if (legionMembersItemData.isMySelf)
                {
                    panel_MySelf.gameObject.SetActive(true);
                }
                else
                {
                    panel_ViceLegatus.gameObject.SetActive(true);
                }
                
                break;
        }

        // For a friend, the friend marks are shown, the add marks hidden and the add buttons
        // disabled, index by index. The loop runs over sprite_Friends, so the other two arrays
        // need at least as many elements.
        if (legionMembersItemData.IsFriend)
        {
            for (int i = 0; i < sprite_Friends.Length; i++)
            {
                sprite_Friends[i].gameObject.SetActive(true);
                sprite_AddFriends[i].gameObject.SetActive(false);
                button_Add[i].isEnabled = false;
            }
        }

        // When GamePlatform reports the iOS App Store, the compare buttons are hidden for every
        // role.
        if (GamePlatform.Instance.IsIosAppStore())
        { 
            for (int i = 0; i < button_Compare.Length; i++)
            {
                Utilities.SetObjIsActive(button_Compare[i].gameObject, false);
            }
        }
    }

    void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionMembersManagerUI);
    }

    void ButtonOnClick_Exit(ButtonScript obj, object args, object param1, object param2)
    {
        // Only asks for confirmation; the exit request is sent from ResponseButtonOnClieck_Exit
        // when the dialog calls it back.
        UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(30186), ResponseButtonOnClieck_Exit);
    }

    void ResponseButtonOnClieck_Exit(ButtonScript obj, object args, object param1, object param2)
    {
        // Leaves the viewer's own legion, using legionData.LegionId rather than the stored member,
        // then closes the popup without waiting for a reply.
        legionModule.SendLegionJoinOutMessage(legionModule.legionData.LegionId, LegionModule.EnumLegionJoinOutType.exit);       
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionMembersManagerUI);
    }


    void ButtonOnClick_Compare(ButtonScript obj, object args, object param1, object param2)
    {
        // Compare only shows a tip; no request is sent.
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30122));
 
    }

    void ButtonOnClick_Chat(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionMembersManagerUI);
        // Opens a private chat with this member, passed by nickname. The other mutex screens are
        // closed first.
        UIManager.Instance.OpenMutexUI(isCloseOthers: true, uiType:EnumUIType.theChatUI,uiObjParams: new object[] { EnumChannelType.Person,legionMembersItemData.NickName});
    }

    void ButtonOnClick_Add(ButtonScript obj, object args, object param1, object param2)
    {
        // The friend request goes out with an empty second argument, and the tip is shown and the
        // popup closed without waiting for a reply.
        friendModule.SendAddFriendMessage(legionMembersItemData.PlayerID, "");
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30106));
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionMembersManagerUI);
    }

    void ButtonOnClick_Appoint(ButtonScript obj, object args, object param1, object param2)
    {
        // Appoint and Cancel Appoint send the same updown request for this player; the code passes
        // no direction of its own.
        legionModule.SendManagerMembersMessage(LegionModule.EnumManagerMembersType.updown, legionMembersItemData.PlayerID, "");
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionMembersManagerUI);
    }

    void ButtonOnClick_CancelAppoint(ButtonScript obj, object args, object param1, object param2)
    {
        // The button groups only decide which of the two is visible; the request itself is
        // identical.
        legionModule.SendManagerMembersMessage(LegionModule.EnumManagerMembersType.updown, legionMembersItemData.PlayerID, "");
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionMembersManagerUI);
    }

    void ButtonOnClick_HandOver(ButtonScript obj, object args, object param1, object param2)
    {
        // Opens the transfer screen with the member's PlayerID as its parameter before closing
        // this popup.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionTheTransferUI, legionMembersItemData.PlayerID);
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionMembersManagerUI);
    }

    void ButtonOnClick_Fired(ButtonScript obj, object args, object param1, object param2)
    {
        // Refuses the member whose PlayerID equals LegionLegatus, with a tip; any other member,
        // including a vice, is kicked.
        if (legionModule.legionData.LegionLegatus.Equals(legionMembersItemData.PlayerID))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000772));
            return;
        }
        legionModule.SendManagerMembersMessage(LegionModule.EnumManagerMembersType.kick, legionMembersItemData.PlayerID, "");
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionMembersManagerUI);
    }
    
}
