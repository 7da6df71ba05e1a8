/*
 * Shows a chat sender's card and offers four actions on that sender. SetUI takes a ChatMessageData
 * as its first parameter and fills in the nickname, level, fight value, and a head and background
 * chosen by sex. The buttons then send requests through the arena, enemy team and friend modules,
 * or hand the message to the chat UI for a private reply. The button handlers read chatMessageData
 * without a null check, so this UI must be opened with message data.
 */
using UnityEngine;

public class ChatInfoUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_ChaKan;
    public UIButton button_Friend;
    public UIButton button_SiLiao;
    
    public UILabel label_Nick;
    public UILabel label_Level;
    public UILabel label_FightValue;
    
    public UISprite Sprite_Head;
    public UISprite Sprite_BackIcon;

    private ChatMessageData chatMessageData;

    private ChatModule chatModule;
    private FriendModule friendModule;
    private ArenaModule arenaModule;
    private EnemyTeamModule enemyModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theChatInfoUI;
    }

    protected override void OnLoad()
    {
        this.chatModule = ModuleManager.Instance.GetModule<ChatModule>();
        this.friendModule = ModuleManager.Instance.GetModule<FriendModule>();
        this.arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        this.enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();

        UIManager.SetButtonEventHandler(this.button_Close.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(this.button_ChaKan.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_ChaKan, null, null);
        UIManager.SetButtonEventHandler(this.button_Friend.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Friend, null, null);
        UIManager.SetButtonEventHandler(this.button_SiLiao.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_SiLiao, null, null);
        
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // Any other first parameter leaves the previous data and labels unchanged.
        if(uiParams != null && uiParams.Length > 0 && uiParams[0] is ChatMessageData)
        {
            this.chatMessageData = (ChatMessageData)uiParams[0];
            this.show();
        }
        base.SetUI(uiParams);
    }

    private void show()
    {
        if(this.chatMessageData != null)
        {
            this.label_Nick.text = "" + this.chatMessageData.senderName;
            this.label_Level.text = "" + this.chatMessageData.senderLevel;
            this.label_FightValue.text = "" + this.chatMessageData.senderFightValue;

            // senderSex 0 uses prototype 1042101's icon on a blue background; every other value
            // uses prototype 1042201's icon on purple.
            if(this.chatMessageData.senderSex == 0)
            {
                var proto = PrototypeManager.Instance.GetPrototype<BasePrototype>(1042101);
                AtlasManager.SetSpriteName(this.Sprite_Head, proto.Icon);
                AtlasManager.SetSpriteName(this.Sprite_BackIcon, "blue");
            }    
            else
            {
                var proto = PrototypeManager.Instance.GetPrototype<BasePrototype>(1042201);
                AtlasManager.SetSpriteName(this.Sprite_Head, proto.Icon);
                AtlasManager.SetSpriteName(this.Sprite_BackIcon, "purple");
            }
        }
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }

    private void ButtonOnClick_ChaKan(ButtonScript obj, object args, object param1, object param2)
    {
        // Both calls are keyed on the sender: the battle array request by id and the team data by
        // name.
        arenaModule.SendGetOtherPlayerBattleArray(chatMessageData.senderID);
		enemyModule.InitTeamBaseData(chatMessageData.senderName);
    }

    private void ButtonOnClick_Friend(ButtonScript obj, object args, object param1, object param2)
    {
        this.friendModule.SendAddFriendMessage(this.chatMessageData.senderID);
    }

    private void ButtonOnClick_SiLiao(ButtonScript obj, object args, object param1, object param2)
    {
        // ChatUI's RefreshChatUI listens for this name. With an EnumChannelType sender it switches
        // to that tab without rebuilding the list, and on the Person channel with ChatMessageData
        // content it puts senderName in the receiver box. This UI then closes.
        MessageController.Instance.SendNotification("ui_Chat_Fresh", EnumChannelType.Person, this.chatMessageData, false);
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }
}
