/*
 * Runs the chat window with three channels, World, Hide and Person, each with its own draggable
 * list panel. Opening a tab sets the module's fresh flag for that channel alone, shows its panel,
 * and can rebuild its list from the module's messages. Two notifications, registered in OnLoad and
 * removed in OnRelease, switch tabs or append messages while the window is open. Sending checks
 * the text, the input filter, a receiver for Person, a group for Hide and a minimum level before
 * the message goes to the chat module. List items are stacked 65 units apart according to the
 * panel's child count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChatUI : BaseUI
{
    public UIButton button_Back;
    public UICheckbox checkbox_JunTuan;
    public UICheckbox checkbox_ShiJie;
    public UICheckbox checkbox_SiLiao;
    public UIButton button_FaSong;
    public UIInput chatInput;
    public UIInput receiverNametInput;
    public GameObject label_Prompt;
    /// <summary>
    /// Stays false until the first list build resizes the window in firstResetWindow; later builds
    /// only reset the drag amount. OnRelease sets it back to false.
    /// </summary>
    public bool IsWindowOpen = false;
    
    public UIDraggablePanel draggablePanel_JunTuan;
    public UIDraggablePanel draggablePanel_ShiJie;
    public UIDraggablePanel draggablePanel_SiLiao;

    private ChatModule chatModule;
    private HeroModule heroModule;
    private EnumChannelType curChannel = EnumChannelType.World;
    private UnityEngine.GameObject chatUICellPrefab;
    private UnityEngine.GameObject chatUICellMePrefab;
	/// <summary>
	/// Indexed by (int)EnumChannelType and set in openChatChannelUI once a tab has been opened. The
	/// tab buttons rebuild the list only while their flag is still false.
	/// </summary>
	private bool[] isOpenCard = new bool[6];
    
    
    //类型
    public EnumUIType openType = EnumUIType.none ;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theChatUI;
    }

    protected override void OnLoad()
    {
        this.chatModule = ModuleManager.Instance.GetModule<ChatModule>();
        this.heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        UIManager.SetButtonEventHandler(this.button_Back.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Back, null, null);
        UIManager.SetButtonEventHandler(this.checkbox_JunTuan.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_JunTuan, null, null);
        UIManager.SetButtonEventHandler(this.checkbox_ShiJie.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_ShiJie, null, null);
        UIManager.SetButtonEventHandler(this.checkbox_SiLiao.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_SiLiao, null, null);
        UIManager.SetButtonEventHandler(this.button_FaSong.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_FaSong, null, null);

        this.chatUICellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheChatUICell") as UnityEngine.GameObject;
        this.chatUICellMePrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheChatUICell_Me") as UnityEngine.GameObject;
        
        //此通知用于刷新当前显示的聊天文本内容，如果触发通知的是一个聊天频道，并且该频道是当前页签频道，则刷新。如果触发通知的是一个聊天频道枚举，则刷新枚举项
        MessageController.Instance.AddNotification("ui_Chat_Fresh", this.RefreshChatUI);
        //此通知用来添加聊天列表中的一条桥接文本内容，
        MessageController.Instance.AddNotification("ui_Chat_Add_Cell_Ui", this.AddChatCellUIs);
        // The receiver box is shown only on the Person tab, as openChatChannelUI sets it.
        this.receiverNametInput.gameObject.SetActive(false);
        
		this.openType = EnumUIType.none ;
		
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length >= 1)
        {
            if (uiParams[0] is EnumChannelType)
            {
                // Cast through int to unbox the enum value.
                var channel = (EnumChannelType)((int)uiParams[0]);
                this.curChannel = channel;
            }

            if (uiParams.Length >= 2)
            {
                // A second parameter presets the private chat receiver, whatever the channel.
                this.receiverNametInput.text = uiParams[1].ToString();
            }
        }

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        if (this.chatModule != null)
        {
            this.chatModule.setChatChannelIsFresh(this.curChannel, true);
        }

        //打开聊天列表窗口，逐条添加聊天记录条目，并根据聊天记录条数，调整聊天列表最底下的聊天文本条目到指定坐标
        this.openChatChannelUI(this.curChannel, true);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        this.IsWindowOpen = false;
        // All three fresh flags are cleared, whichever tab was open.
        this.chatModule.setChatChannelIsFresh(EnumChannelType.World, false);
        this.chatModule.setChatChannelIsFresh(EnumChannelType.Hide, false);
        this.chatModule.setChatChannelIsFresh(EnumChannelType.Person, false);

        //添加节点，关闭时记录当前时间，用来进入界面时获取上次关闭时间
        this.chatModule.LastCloseTime = GameTimeManager.Instance.getServerTimeMilliSecond();
        
        // These must match the AddNotification calls in OnLoad, or the handlers stay registered on
        // a released UI.
        MessageController.Instance.RemoveNotification("ui_Chat_Fresh", this.RefreshChatUI);
        MessageController.Instance.RemoveNotification("ui_Chat_Add_Cell_Ui", this.AddChatCellUIs);
        
        base.OnRelease();
    }
    
    /// <summary>
    /// 当前右方聊天记录内容发生变化时调用
    /// </summary>
    private void RefreshChatUI(Notification notify)
    {
        // If the sender is neither a ChatChannel nor an EnumChannelType, channel stays 0 and the
        // enum value 0 is opened.
        int channel = 0;
        if (notify.Sender is ChatChannel)
        {
            var sender = notify.Sender as ChatChannel;
            if (sender == null || sender.ChannelID != (int)this.curChannel)
            {
                return;
            }

            channel = (int)this.curChannel;
        }
        else if (notify.Sender is EnumChannelType)
        {
            var sender = (EnumChannelType)((int)notify.Sender);
            
            channel = (int)sender;
        }

            // Passing false means this only switches the tab and panels; the list itself is not
            // rebuilt here.
            this.openChatChannelUI((EnumChannelType)channel, false);

            //如果从自动跳转到聊天窗口，有需要设置的密聊对象，设置给密语接收者的输入框。
            if (notify.Content != null && notify.Content is ChatMessageData)
            {
                var data = (ChatMessageData)notify.Content;
                // The receiver box is filled only when the resolved channel is Person.
                if (data != null && channel == (int)EnumChannelType.Person)
                {
                    this.receiverNametInput.text = data.senderName;
                }
            }
    }

    /// <summary>
    /// 向指定频道的聊天记录后添加一条聊天文本，一般用于向聊天框添加系统聊天内容
    /// </summary>
    private void AddChatCellUIs(Notification notify)
    {
        // Senders that are not a ChatChannel for the current tab are ignored.
        int channel = (int)this.curChannel;
        if (notify.Sender is ChatChannel)
        {
            var sender = notify.Sender as ChatChannel;
            if (sender == null || sender.ChannelID != (int)this.curChannel)
            {
                return;
            }

            if (notify.Content != null)
            {
                var datas = notify.Content as List<ChatMessageData>;
                if (datas != null)
                {
                    int length = datas.Count;
                    for (int i = 0; i < length; i++)
                    {
                        // Each item is appended below the existing ones; the panel is not cleared
                        // first.
                        this.addChatMsgItem(datas[i], i);
                    }

                    this.fixUIDraggablePanel(channel);
                }
            }
        }
    }
    
    private void fixUIDraggablePanel(int channel)
    {
        var panel = this.getMsgListDraggablePanel(channel);
        // With more than four items the vertical drag amount is set to 1; with four or fewer it is
        // 0.
        if (panel.transform.childCount > 4)
        {
            panel.SetDragAmount(0, 1, false);
        }
        else
        {
            panel.SetDragAmount(0, 0, false);
        }
    }
    
    //调整文本框面板大小
    private void firstResetWindow(int channel)
    {
        // Set even when no resize is needed, so only the first list build after opening reaches
        // this method.
        this.IsWindowOpen = true;

        var panel = this.getMsgListDraggablePanel(channel);
        if (panel.transform.childCount > 4)
        {
            // Both values move 65 units for each item past four. With 6 items, p_y = 49 + 65 = 114
            // and the clip centre y = -37 - 65 = -102, so the panel rises exactly as far as its
            // clip centre drops and the 265 x 290 view stays in place.
            float p_y = 49 + 65 * (panel.transform.childCount - 5);
            float ratio_y = -37 - 65 * (panel.transform.childCount - 5);
            panel.panel.clipRange = new Vector4(0.2945f, ratio_y, 265f, 290f);
            panel.transform.localPosition = new Vector3(panel.transform.localPosition.x, p_y, panel.transform.localPosition.z);
        }
    }
    
    /// <summary>
    /// 加载聊天记录数据与聊天记录UI	
    /// </summary>
    private void showChatMsgList(int channelId)
    {
        // Only the current tab's channel is rebuilt; a null or non-current channel leaves the list
        // as it was.
        var channel = this.chatModule.getChatChannel(channelId);
        if(channel == null || channel.ChannelID != (int)this.curChannel)
        {
            return;
        }

        // After the clear the child count is 0, so this first fix resets the drag amount to 0
        // before any items are added.
        this.ClearChatMsgList(channelId);
        this.fixUIDraggablePanel(channelId);

        List<ChatMessageData> list = channel.GetMessageList();
        int length = list.Count;
        for (int i = 0; i < length; i++)
        {
            //条目从下网上添加
            this.addChatMsgItem(list[i], i);
        }
        
        // The first build after opening resizes the window; later builds only set the drag amount.
        if (this.IsWindowOpen)
        {
            this.fixUIDraggablePanel(channelId);
        }
        else
        {
            this.firstResetWindow(channelId);
        }
    }

    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        if(this.openType == EnumUIType.none)
        {
            UIManager.Instance.CloseMutexUI(this.GetUIType());
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, this.openType, new object[]{ });
        }
    }

    private void ButtonOnClick_JunTuan(ButtonScript obj, object args, object param1, object param2)
    {
        // The tab list is rebuilt only on its first open, because openChatChannelUI sets the flag
        // and later clicks then just switch panels. Index 4 must equal (int)EnumChannelType.Hide
        // for this to hold.
        this.openChatChannelUI(EnumChannelType.Hide, !this.isOpenCard[4]);
    }

    private void ButtonOnClick_ShiJie(ButtonScript obj, object args, object param1, object param2)
    {
        // Same first-open rule; index 3 must equal (int)EnumChannelType.World.
        this.openChatChannelUI(EnumChannelType.World, !this.isOpenCard[3]);
    }

    private void ButtonOnClick_SiLiao(ButtonScript obj, object args, object param1, object param2)
    {
        // Same first-open rule; index 2 must equal (int)EnumChannelType.Person.
        this.openChatChannelUI(EnumChannelType.Person, !this.isOpenCard[2]);
    }

    /// <summary>
    /// 打开指定的聊天频道页签
    /// </summary>
    public void openChatChannelUI(EnumChannelType channel, bool isFreshList)
    {
        // The current channel changes even for values outside the three cases, and those values
        // leave panels and flags untouched.
        this.curChannel = channel;
        switch (this.curChannel)
        {
            case EnumChannelType.World:
                this.chatModule.setChatChannelIsFresh(EnumChannelType.World, true);
                this.chatModule.setChatChannelIsFresh(EnumChannelType.Hide, false);
                this.chatModule.setChatChannelIsFresh(EnumChannelType.Person, false);
                this.label_Prompt.SetActive(true);
                this.draggablePanel_ShiJie.gameObject.SetActive(true);
                this.draggablePanel_JunTuan.gameObject.SetActive(false);
                this.draggablePanel_SiLiao.gameObject.SetActive(false);
                this.receiverNametInput.gameObject.SetActive(false);
                this.checkbox_ShiJie.isChecked = true;
                break;
            case EnumChannelType.Hide:
                this.chatModule.setChatChannelIsFresh(EnumChannelType.World, false);
                this.chatModule.setChatChannelIsFresh(EnumChannelType.Hide, true);
                this.chatModule.setChatChannelIsFresh(EnumChannelType.Person, false);
                this.label_Prompt.SetActive(true);
                this.draggablePanel_ShiJie.gameObject.SetActive(false);
                this.draggablePanel_JunTuan.gameObject.SetActive(true);
                this.draggablePanel_SiLiao.gameObject.SetActive(false);
                this.receiverNametInput.gameObject.SetActive(false);
                this.checkbox_JunTuan.isChecked = true;
                break;
            case EnumChannelType.Person:
                this.chatModule.setChatChannelIsFresh(EnumChannelType.World, false);
                this.chatModule.setChatChannelIsFresh(EnumChannelType.Hide, false);
                this.chatModule.setChatChannelIsFresh(EnumChannelType.Person, true);
                this.label_Prompt.SetActive(false);
                this.draggablePanel_ShiJie.gameObject.SetActive(false);
                this.draggablePanel_JunTuan.gameObject.SetActive(false);
                this.draggablePanel_SiLiao.gameObject.SetActive(true);
                this.receiverNametInput.gameObject.SetActive(true);
                this.checkbox_SiLiao.isChecked = true;
                break;
        }

        if (isFreshList)
        {
            this.showChatMsgList((int)curChannel);
        }

        // Marks the tab as opened for the buttons' first-open check, whether or not the list was
        // rebuilt.
        this.isOpenCard[(int)channel] = true;
    }

    //从聊天通道获取对应的列表控件
    public UIDraggablePanel getMsgListDraggablePanel(int channel)
    {
        // Any other channel gives null.
        switch (channel)
        {
            case (int)EnumChannelType.World:
                return this.draggablePanel_ShiJie;
            case (int)EnumChannelType.Hide:
                return this.draggablePanel_JunTuan;
            case (int)EnumChannelType.Person:
                return this.draggablePanel_SiLiao;
            default:
                return null;
        }
    }

    private void ButtonOnClick_FaSong(ButtonScript obj, object args, object param1, object param2)
    {
        var channel1 = this.chatModule.getChatChannel((int)curChannel);

        // Trim runs before the empty check, so input made only of spaces is refused with tip
        // 30081.
        var content = this.chatInput.text.Trim();
        if (content == null || string.Empty == content)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30081));
            return;
        }
        
        //need filter，过滤内容
        if (!InputLimitManager.Instance.CheckInputLegal(content, WordLimitEnum.WorldLimit_Chat))
        {
            return;
        }

        // The role id is always sent as 0.
        string therolID = "0";

        //密聊需要检查是否输入了接收者
        var receiverName = this.receiverNametInput.text.Trim();
        // The receiver name is trimmed only for this check; the untrimmed receiver text is what
        // gets sent.
        if (curChannel == EnumChannelType.Person)
        {
            if (receiverName == null || string.Empty == receiverName)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30082));
                return;
            }
        }
        else if (curChannel == EnumChannelType.Hide)
        {
            string groupID = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
            // A GroupID of 0 blocks sending on the Hide channel with tip 30083.
            if (groupID.Equals("0"))
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30083));
                return;
            }
        }

        //检查发言等级
        if (channel1.SendMsgNeedLevel > 0)
        {
            int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
            if (level < channel1.SendMsgNeedLevel)
            {
                string content2 = string.Format(LanguageManager.Instance.GetText(30084), channel1.SendMsgNeedLevel);
                UIManager.Instance.OpenMessageTips(content2);
                return;
            }
        }

        // The input is cleared only after a send; every refusal above keeps the typed text.
        this.chatModule.SendChatRoomMessage(curChannel, this.curChannel, content, therolID, this.receiverNametInput.text);
        this.chatInput.text = string.Empty;
    }

    /// <summary>
    /// 清空聊天记录UI	
    /// </summary>
    private void ClearChatMsgList(int channel)
    {
        var draggablePanel = this.getMsgListDraggablePanel(channel);
        // Destroy is deferred to the frame end, so the children are detached to drop them from
        // childCount at once.
        foreach (Transform msgItemTransform in draggablePanel.transform)
        {
            UnityEngine.Object.Destroy(msgItemTransform.gameObject);
        }
        draggablePanel.transform.DetachChildren();
    }

    /// <summary>
    /// 添加一条聊天文本显示
    /// </summary>
    private void addChatMsgItem(ChatMessageData chatMessageData, int index)
    {		
        // The panel is chosen by the message's receiverType, not by the current tab.
        var panel = this.getMsgListDraggablePanel(chatMessageData.receiverType);
        UnityEngine.GameObject obj = null;

        //根据发言着判断是否需要显示其他玩家还是自己
        
        if (chatMessageData.senderID.Equals(LoginData.Instance.PlayerID))
        {
            obj = NGUITools.AddChild(panel.gameObject, this.chatUICellMePrefab);
			// The player's own messages use the Me prefab, turned 180 degrees about Y.
			obj.transform.Rotate(Vector3.up * 180);
        }        
        else
        {
            obj = NGUITools.AddChild(panel.gameObject, this.chatUICellPrefab);
        }
        
        float p_y = 113;
        // childCount already includes the new item, so the first item sits at y 113, the second at
        // 48 and the third at -17, 65 units apart.
        obj.transform.localPosition = new Vector3(0, p_y - 65 * (panel.transform.childCount - 1), 0.3f);

        var chatUICell = obj.GetComponent<ChatUICell>();
        chatUICell.setChatMessageData(chatMessageData);
    }
}
