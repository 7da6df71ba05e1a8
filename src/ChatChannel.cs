/*
 * Tracks one chat channel's polling schedule and a bounded buffer of received messages. Fresh is
 * called with the current time. Once NextSendTime has passed and the channel is flagged or the
 * refresh is forced, it asks ChatModule for messages, then moves EndTime to now and schedules the
 * next poll FreshTime later. addMessageList turns a server list into ChatMessageData, keeps only
 * messages from other players and drops the oldest beyond KeepMessageNum, while AddMessageList
 * appends one message. The world channel also polls only in one scene and computes its request
 * range differently.
 */
using System.Collections.Generic;

public class ChatChannel
{
    public ChatChannel(int channelID, bool isFresh, int keepMessageNum,
        long startTime, long endTime, int freshTime, long nextSendTime ,bool isFreshChatUI, int sendMsgNeedLevel)
    {
        this.ChannelID = channelID;
        this.IsFresh = isFresh;
        this.IsFreshChatUI = isFreshChatUI;
        this.KeepMessageNum = keepMessageNum;
        this.StartTime = startTime;
        this.EndTime = endTime;
        this.FreshTime = freshTime;
        this.NextSendTime = nextSendTime;
        this.SendMsgNeedLevel = sendMsgNeedLevel;
        messageList = new List<ChatMessageData>();
    }

    /// <summary>
    /// Oldest first; both add methods remove index 0 to keep the buffer near KeepMessageNum.
    /// </summary>
    private List<ChatMessageData> messageList;

    public int ChannelID
    {
        get;
        set;
    }

    /**
     * 是否监听倒计时
     */
    public bool IsFresh
    {
        get;
        set;
    }

    public bool IsFreshChatUI 
    {

        get;
        set;
    }


    /**
     * 存储聊天消息的数量
     */
    public int KeepMessageNum
    {
        get;
        set;
    }

    /**
     * 上次拉取消息的开始时间点
     */
    public long StartTime
    {
        get;
        set;
    }

    /**
     * 上次拉取消息的结束时间点
     */
    public long EndTime
    {
        get;
        set;
    }

    /**
     * 刷新周期
     */
    public int FreshTime
    {
        get;
        set;
    }

    /**
     * 下一次消息刷新的时间
     */
    public long NextSendTime
    {
        get;
        set;
    }

    /**
     * 刷新的次数
     */
    public int SendNum
    {
        get;
        set;
    }

    /**
     * 发言所需等级
     */
    public int SendMsgNeedLevel
    {
        get;
        set;
    }

    /*
     * 刷新消息
     * now 当前时间
     */
    public void Fresh(ChatModule chatModule, long now, bool isForceFresh)
    {
        // World chat polls only while ChangeSceneId is 3; other channels ignore the scene.
        if (ChannelID == (int)EnumChannelType.WorldChat)
        {
            if (!(Game.Instance.ChangeSceneId == 3))
            {
                return;
            }
            if (isForceFresh || IsFresh)
            {

                if (NextSendTime <= now)
                {
                    // EndTime 0 means no poll has happened yet, so the first request sends 0, 0 as
                    // its range.
                    if (EndTime == 0)
                    {
                        chatModule.SendChatReceiveMessage(ChannelID, 0, 0);
                    }
                    else
                    {
                        // The upper bound is StartTime plus the time since the last poll:
                        // StartTime 5000, EndTime 20000 and now 23000 give a range of 5000 to
                        // 8000.
                        chatModule.SendChatReceiveMessage(ChannelID, StartTime, StartTime + now - EndTime);
                    }
                    SendNum += 1;
                    EndTime = now;
                    // FreshTime is added straight to now, so it must use the same unit as now.
                    NextSendTime = now + FreshTime;
                }
            }
        }
        else
        {
            if (isForceFresh || IsFresh)
            {

                if (NextSendTime <= now)
                {
                    if (EndTime == 0)
                    {
                        chatModule.SendChatReceiveMessage(ChannelID, 0, 0);
                    }
                    else
                    {
                        // Other channels ask up to 1000 below now: with now at 23000 the range is
                        // StartTime to 22000.
                        chatModule.SendChatReceiveMessage(ChannelID, StartTime, now - 1000);
                    }
                    SendNum += 1;
                    EndTime = now;
                    NextSendTime = now + FreshTime;
                }
            }
        }
    }

    /**
     * 添加List里的消息
     */
    public List<ChatMessageData> addMessageList(List<object> listJD)
    {
        // Gives null when listJD is null, and an empty list when every message came from the local
        // player.
        List<ChatMessageData> newMsgList = null;
        if (listJD != null)
        {
            newMsgList = new List<ChatMessageData>();
            foreach (var item in listJD)
            {
                Dictionary<string, object> jd = item as Dictionary<string, object>;
                ChatMessageData messageData = new ChatMessageData(jd);
                // Messages from the logged-in player are skipped, but the trim below still runs
                // for them.
                if (!messageData.senderID.Equals(LoginData.Instance.PlayerID)) //发送者ID不等于自己的
                {
                    messageList.Add(messageData);
                    newMsgList.Add(messageData);
                }
                // Checked after each add, so this path keeps at most KeepMessageNum entries: with
                // 50 kept and 50 held, a 51st message makes the list drop its oldest.
                if (messageList.Count > KeepMessageNum)
                {
                    messageList.RemoveAt(0);
                }
            }
        }
        return newMsgList;
    }

    public List<ChatMessageData> GetMessageList()
    {
        // Returns the live list, not a copy, so callers see later additions and trims.
        return messageList;
    }


    public void AddMessageList(ChatMessageData data)
    {
        // Trims before adding, so this path can leave KeepMessageNum + 1 entries: with 50 kept and
        // 50 held, nothing is removed and the count becomes 51.
        if (messageList.Count > KeepMessageNum)
        {
            messageList.RemoveAt(0);
        }
        messageList.Add(data);
    }
}
