/*
 * Pop-up card for a legion leader, filled from the LegionItemData passed in as the first UI
 * parameter: head icons, name, level and fight value. The add-friend and chat buttons both refuse
 * with a message when the leader is the logged-in player. Otherwise, add sends a friend request
 * through FriendModule and chat opens a private chat with the leader.
 */
using UnityEngine;

public class LegionLegatusInfoUI : BaseUI
{
    #region 属性
    public UIButton button_Close;
    public UIButton button_Add;
    public UIButton button_Chat;

    public UISprite sprite_Head;
    public UISprite sprite_HeadBack;
    public UILabel label_Name;
    public UILabel label_Level;
    public UILabel label_FightValue;

    private FriendModule friendModule;

    //UI信息
    private LegionItemData legionItemData;
	#endregion
    /// <summary>
    /// 获取UI类型
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType() { return EnumUIType.theLegionLegatusInfoUI; }

    /// <summary>
    /// 加载
    /// </summary>
    protected override void OnLoad()
    {
        friendModule = ModuleManager.Instance.GetModule<FriendModule>();

        // 按钮响应
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_Add.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Add, null, null);
        UIManager.SetButtonEventHandler(button_Chat.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Chat, null, null);
        base.OnLoad();
    }

    /// <summary>
    /// 设置UI信息
    /// </summary>
    /// <param name="uiParams"></param>
    protected override void SetUI(params object[] uiParams)
    {
        // Missing parameters leave legionItemData as it was; Show dereferences it, so the card
        // must be opened with a LegionItemData.
        if ((uiParams != null) && (uiParams.Length > 0))
        {
            legionItemData = (LegionItemData)uiParams[0];
        }

        base.SetUI(uiParams);
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    protected override void OnLoadData()
    {
        Show();
        base.OnLoadData();
    }

    /// <summary>
    /// 释放
    /// </summary>
    protected override void OnRelease()
    {
        base.OnRelease();
    }

	#region 数据操作
    private void Show()
    {
        label_Level.text = "" + legionItemData.LegatusLevel;
        label_FightValue.text = "" + legionItemData.LegionFightValue;

        // LegionSex 0 colours the name with [00FFFF] and any other value with [d514f4]; both
        // branches load icons from the same LegionPhotoId prototype.
        if (legionItemData.LegionSex == 0)
        {
            BasePrototype prototype1 = PrototypeManager.Instance.GetPrototype<BasePrototype>(legionItemData.LegionPhotoId);
            AtlasManager.SetSpriteName(sprite_Head, prototype1.Icon);
            AtlasManager.SetSpriteName(sprite_HeadBack, prototype1.BackIcon1);
            label_Name.text = "[00FFFF]" + legionItemData.LegatusName;
        }
        else
        {
            BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(legionItemData.LegionPhotoId);
            AtlasManager.SetSpriteName(sprite_Head, prototype.Icon);
            AtlasManager.SetSpriteName(sprite_HeadBack, prototype.BackIcon1);
            label_Name.text = "[d514f4]" + legionItemData.LegatusName;
        }
    }
    #endregion

    #region 按钮
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionLegatusInfoUI);
    }

    private void ButtonOnClick_Add(ButtonScript obj, object args, object param1, object param2)
    {
        // Comparing LegatusId with LoginData.PlayerID stops the player from adding themself; in
        // that case text 30096 is shown and nothing is sent.
        if (legionItemData.LegatusId == LoginData.Instance.PlayerID)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30096));
        }
        else
        {
            // The card is closed before the friend request goes out with an empty message, and tip
            // 30106 is shown straight away without waiting for a reply.
            UIManager.Instance.CloseMutexUI(EnumUIType.theLegionLegatusInfoUI);
            friendModule.SendAddFriendMessage(legionItemData.LegatusId, string.Empty);
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30106));
        }
    }

    private void ButtonOnClick_Chat(ButtonScript obj, object args, object param1, object param2)
    {
        if (legionItemData.LegatusId == LoginData.Instance.PlayerID)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000747));
        }
        else
        {
            // The chat UI is opened as a mutex UI with the person channel and the leader's name as
            // its parameters.
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theChatUI, EnumChannelType.Person, legionItemData.LegatusName);
        }
    }
    #endregion
}
