/*
 * Renders one chat message row. setChatMessageData stores the message and immediately calls show,
 * which fills in the text, the VIP marker, the head icon and background, the nickname color and
 * the bubble sprite, all chosen by the sender's sex. Awake wires the head button so that a click
 * opens either the local player's info screen or the chat info screen for the sender, using the
 * stored message. getUILabelShowSize estimates a label's on-screen size from its font and line
 * limits.
 */
using UnityEngine;

public class ChatUICell : MonoBehaviour 
{
    private ChatMessageData _chatMessageData;

    public UILabel label_Nick;

    public UILabel label_Msg;
    
    public UIButton button_Head;

    public GameObject Sprite_VIP;
    
    public GameObject sprite_MsgBg;

    public UISprite Sprite_Head_Icon;

    public UISprite Sprite_Head_Background;

    public EnumChatItemType ChatItemType;

    private string[] otherChatAtlas = new string[]{string.Empty, string.Empty};
    
    private string[] meChatAtlas = new string[] { string.Empty, string.Empty };

    /// <summary>
    /// Call this before the head button can be clicked, because the click handler reads the message
    /// stored here.
    /// </summary>
    public void setChatMessageData(ChatMessageData chatMessageData)
    {
        this._chatMessageData = chatMessageData;

        show();
    }

    public ChatMessageData GetMessageData()
    {
        return _chatMessageData;
    }

	private void show()
    {
        label_Msg.text = _chatMessageData.body.ToString();

        // A VIP level of zero hides the marker; any other level, including a negative one, shows
        // it.
        if (_chatMessageData.senderVipLevel == 0)
        {
            Sprite_VIP.SetActive(false);
        }
        else
        {
            Sprite_VIP.SetActive(true);
        }

        Vector2 size = getUILabelShowSize(label_Msg);
        sprite_MsgBg.transform.localScale = new Vector3(205, 42f, 1f);
        
        // A senderSex of 0 takes this branch, and any other value takes the second one. The two
        // prototype ids are the ones CreateMajorInit uses to build the male and female models.
        if (_chatMessageData.senderSex == 0)
        {
            BasePrototype baseProto = PrototypeManager.Instance.GetPrototype<BasePrototype>(1042101);
            AtlasManager.SetSpriteName(Sprite_Head_Icon, baseProto.Icon);
            AtlasManager.SetSpriteName(Sprite_Head_Background, "blue");
            // The nickname is wrapped in an inline color tag, and [-] closes it so later text
            // keeps its own color.
            label_Nick.text = "[00FF00]" +  _chatMessageData.senderName + "[-]";
            AtlasManager.SetSpriteName(sprite_MsgBg.GetComponent<UISprite>(), "Talk_nan");
        }
        else
        {
            BasePrototype baseProto = PrototypeManager.Instance.GetPrototype<BasePrototype>(1042201);
            AtlasManager.SetSpriteName(Sprite_Head_Icon, baseProto.Icon);
            AtlasManager.SetSpriteName(Sprite_Head_Background, "purple");
            label_Nick.text = "[d514f4]" + _chatMessageData.senderName + "[-]";
            AtlasManager.SetSpriteName(sprite_MsgBg.GetComponent<UISprite>(), "Talk_nv");
        }
    }

    void Awake()
    {
        if (button_Head != null)
        {
            UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head, null, null);
        }
    }

    private void ButtonOnClick_Head(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        string playerId = _chatMessageData.senderID;
        // A null, empty or "0" sender id makes the click do nothing.
        if (playerId == null || string.Empty.Equals(playerId) || "0".Equals(playerId))
        {
            return;
        }

        // Comparing with the logged-in player's id decides between the own-profile screen and the
        // chat info screen.
        if (playerId.Equals(LoginData.Instance.PlayerID))
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.thePlayerInfoUI);
        }
        else
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theChatInfoUI, _chatMessageData);
        }
    }

    /// <summary>
    /// The printed text size is scaled by the label's local scale and then limited by lineWidth,
    /// maxLineCount and lineHeight. For example, a scale of (20,20) and a printed size of (10,1)
    /// give (200,20). With lineWidth 150 and maxLineCount 2, line = (int)(200/150)+1 = 2, the
    /// height becomes 2*20 = 40 and the width is clamped to 150, so the result is (150,40).
    /// </summary>
    public Vector2 getUILabelShowSize(UILabel label)
    {
        Vector2 v2 = label.font.CalculatePrintedSize(label.text, true, label.symbolStyle);

        v2.x *= label.transform.localScale.x;
        v2.y *= label.transform.localScale.y;

        if (label.lineWidth > 0)
        {
            if ((label.lineHeight > 0) || (label.maxLineCount >= 2))
            {
                // The line count comes from the scaled width and always adds one, so a width of
                // exactly one lineWidth already counts as two lines.
                int line = (int)(v2.x / label.lineWidth) + 1;

                v2.y = line * label.transform.localScale.y;

                if ((label.maxLineCount >= 2) && (line > label.maxLineCount))
                {
                    line = label.maxLineCount;
                    v2.y = line * label.transform.localScale.y;
                }

                if ((label.lineHeight > 0) && (v2.y > label.lineHeight))
                {
                    v2.y = label.lineHeight;
                }
            }

            if (v2.x > label.lineWidth)
            {
                v2.x = label.lineWidth;
            }
        }

        return v2;
    }
}
