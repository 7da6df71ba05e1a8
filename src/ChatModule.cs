/*
 * Keeps five chat channels and moves chat data between them, the message bus and the UI. OnLoad
 * subscribes to the receive, send and one-second timer notifications and builds the channel list,
 * so it must run before any call that indexes ChannelList; OnRelease unsubscribes the same three
 * handlers. Requests leave through Notification.Send, and their replies come back to
 * ResponseChatReceiveData and ResponseChatRoomData, which store messages in the matching channel
 * and post ui_Chat_Add_Cell_Ui. The one-second tick asks every channel to refresh against the
 * current server time in milliseconds.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System;

public class ChatModule : BaseObject, IUpdate
{
	/// <summary>
	/// Set in OnLoad; ResponseChatReceiveData hands it the replies for channel 5.
	/// </summary>
	HeartbeatModule heartbeatModule;

	/// <summary>
	/// Several methods index this list by position (0 to 4), so the order of the Add calls in
	/// OnLoad matters; lookups by channel id go through getChatChannel instead.
	/// </summary>
	public List<ChatChannel> ChannelList;

    public ChatModule()
    {
        AutoRegisterToModuleManager = true;
    }

    public long LastCloseTime { get; set; }

    protected override void OnLoad()
    {
        MessageController.Instance.AddNotification("CHAT_RECEIVE", ResponseChatReceiveData);
        MessageController.Instance.AddNotification("CHAT_USER_SEND", ResponseChatRoomData);
        MessageController.Instance.AddNotification("GameTimerCount_OneSecond", ResponseGotOneSceond);

        ChannelList = new List<ChatChannel>();

		// The Add order fixes the positions that initChannelMsg, getInformationMessage and
		// setChatChannelIsFresh rely on.
		ChannelList.Add(new ChatChannel(1, false, 30, 0, 0, 10000, 0, false, 0));
		ChannelList.Add(new ChatChannel(2, false, 30, 0, 0, 2000, 0, true, 10));
		ChannelList.Add(new ChatChannel(3, false, 30, 0, 0, 2000, 0, true, 10));
		ChannelList.Add(new ChatChannel(4, false, 30, 0, 0, 2000, 0, true, 10));
		ChannelList.Add(new ChatChannel(5, false, 30, 0, 0, 5000, 0, false, 0));

		heartbeatModule = ModuleManager.Instance.GetModule<HeartbeatModule>();

        LastCloseTime = 0;
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("CHAT_USER_SEND", ResponseChatRoomData);
        MessageController.Instance.RemoveNotification("CHAT_RECEIVE", ResponseChatReceiveData);
        MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", ResponseGotOneSceond);
        base.OnRelease();
    }

    /// <summary>
    /// One server timestamp is shared by the three Fresh calls; positions 0 and 4 are only flagged
    /// here, and the one-second tick calls Fresh with false where this passes true.
    /// </summary>
    public void initChannelMsg()
    {
        long eTime = GameTimeManager.Instance.getServerTimeMilliSecond();
        ChannelList[0].IsFresh = true;
        ChannelList[1].Fresh(this, eTime, true);
        ChannelList[2].Fresh(this, eTime, true);
        ChannelList[3].Fresh(this, eTime, true);
        ChannelList[4].IsFresh = true;
    }

    /// <summary>
    /// Clears the flag on every channel; initChannelMsg or setChatChannelIsFresh sets it again.
    /// </summary>
    public void StopChannelMsg()
    {
        for (int i = 0; i < ChannelList.Count; i++)
        {
            ChannelList[i].IsFresh = false;
        }
    }

    /// <summary>
    /// Linear search by ChannelID that returns the first match, or null when no channel has that
    /// id.
    /// </summary>
    public ChatChannel getChatChannel(int channelID)
    {
        foreach (ChatChannel data in ChannelList)
        {
            if (data.ChannelID == channelID)
            {
                return data;
            }
        }
        return null;
    }

	/// <summary>
	/// Takes the first entry of the list returned by the first channel's GetMessageList and removes
	/// it from that list; returns null when the list is null or empty.
	/// </summary>
	public ChatMessageData getInformationMessage()
	{
		ChatMessageData tempData = null;
		List<ChatMessageData> tempList = ChannelList[0].GetMessageList();
		if(null != tempList && tempList.Count > 0)
		{
			tempData = tempList[0];
			tempList.RemoveAt(0);
		}
		return tempData;
	}

    public void setChatChannelIsFresh(EnumChannelType channel, bool isFresh)
    {
        // The position is the enum value minus 1, so a value of 1 selects the first entry; values
        // outside 1 to 5 fall outside the list.
        ChannelList[(int)(channel - 1)].IsFresh = isFresh;
    }

    /// <summary>
    /// Runs on each one-second timer notification and refreshes all channels with the same server
    /// time in milliseconds.
    /// </summary>
    void ResponseGotOneSceond(Notification notify)
    {
        long eTime = GameTimeManager.Instance.getServerTimeMilliSecond();

        foreach (ChatChannel data in ChannelList)
        {
            data.Fresh(this, eTime, false);
        }
    }

    #region IUpdate 鎴愬憳

    public void OnUpdate(float ElapsedSeconds)
    {

    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {

    }

    public void OnLateUpdate(float ElapsedSeconds)
    {

    }

    /// <summary>
    /// Places this module first in the update order.
    /// </summary>
    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    #endregion

    #region "鍏ㄥ眬鑱婂ぉ璐圭敤"

    public void SendChatReceiveMessage(int channelID, long startTime, long endTime)
    {

        // No request is sent while the network check fails or the login key is "0".
        if (!CheckNetwork.CurrNetworkOK() || LoginData.Instance.UniqueKey.Equals("0"))
        {
            return;
        }
		Notification notify = new Notification("CHAT_RECEIVE", this);
        notify["channelID"] = channelID;
        notify["startTime"] = startTime;
        notify["endTime"] = endTime;
        notify.Send(true);
    }

    void ResponseChatReceiveData(Notification notify)
    {
		// Content is used as a parsed JSON dictionary; a nonzero code skips all processing of the
		// reply.
		Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;

		if (int.Parse(jsonData["code"].ToString()) == 0)
		{
			int channelId = int.Parse(jsonData["channelType"].ToString());
			ChatChannel channelObj = getChatChannel(channelId);
			if(null != channelObj)
			{
				// The reply key is spelled starTime; StartTime is only updated when channelType
				// matches a channel.
				channelObj.StartTime = long.Parse(jsonData["starTime"].ToString());
			}

			if (jsonData.ContainsKey("msgList"))
			{
				List<object> tempList = jsonData["msgList"] as List<object>;
				if (null != tempList && tempList.Count>0)
				{	
                    // addMessageList returns the entries it produced; only those go to the UI, and
                    // only while the channel's IsFreshChatUI is set.
                    List<ChatMessageData> msgList = channelObj.addMessageList(tempList);
                    if (channelObj.IsFreshChatUI && null != msgList && msgList.Count > 0)
                    {
                        MessageController.Instance.SendNotification("ui_Chat_Add_Cell_Ui", channelObj, msgList, false);
                    }
				}
			}

			// Replies for channel 5 are also passed to the heartbeat module with the whole
			// notification.
			if (channelId == 5)
			{
				heartbeatModule.Heartbeat(channelObj, notify);
			}

			// When the reply carries systemTime, it is handed to the time manager to check the
			// local server clock.
			if (jsonData.ContainsKey("systemTime"))
			{
				long serverTime = long.Parse(jsonData["systemTime"].ToString());
				GameTimeManager.Instance.CheckServerTime(serverTime);
			}
			
		}
    }

    public void SendChatRoomMessage(EnumChannelType senderType, EnumChannelType receiverType, string content, string receiverID, string receiverName, string parse = null, string strParams = null)
    {
        // response is serialized into the request body, while msgData is a local copy of the same
        // message that travels on the notification and is read back in ResponseChatRoomData.
        JavaScriptSerializer serializer = new JavaScriptSerializer();

        ChatMessage_Response response = new ChatMessage_Response
        {
            body = content,
            senderID = LoginData.Instance.PlayerID,
            receiverType = receiverType,
            senderType = senderType,
            type = EnumMessageType.Infomation,
            receiverDateTime = GameTimeManager.Instance.getServerTimeMilliSecond(),
            receiverID = receiverID,
            receiverName = receiverName,
            senderName = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName)
        };

        // type 2 is the value stored locally; receiverDateTime is copied from response so both
        // copies share one timestamp.
        ChatMessageData msgData = new ChatMessageData
        {
            type = 2,
            senderType = (int)senderType,
            receiverType = (int)receiverType,
            body = content,
            receiverDateTime = response.receiverDateTime,
            receiverID = receiverID,
            strParams = strParams,
            parse = parse
        };

        Notification notify = new Notification("CHAT_USER_SEND", this);
        notify["notification_connect_ui"] = true;
        notify["message"] = serializer.Serialize(response);
        notify["notification_context_parameter"] = msgData;
        notify.Send(true);
    }

    void ResponseChatRoomData(Notification notify)
    {
        // The sent message comes from the context parameter set in SendChatRoomMessage, not from
        // the server reply.
        ChatMessageData msgData = (ChatMessageData)notify["notification_context_parameter"];
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;

        if (int.Parse(jsonData["code"].ToString()) == 0)
        {
            List<ChatMessageData> msgList = new List<ChatMessageData> { msgData };

            // senderType and receiverType are used as channel ids: the message is appended to the
            // sender's channel when one exists, and the UI is notified with the receiver's
            // channel, which may be null.
            ChatChannel senderChannel = getChatChannel(msgData.senderType);
            if (null != senderChannel)
            {
                senderChannel.AddMessageList(msgData);
            }

            ChatChannel receiverChannel = getChatChannel(msgData.receiverType);
            MessageController.Instance.SendNotification("ui_Chat_Add_Cell_Ui", receiverChannel, msgList, false);
        }
    }
    #endregion
}
