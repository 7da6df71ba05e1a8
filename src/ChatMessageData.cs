/*
 * Represents one chat message with its sender's profile, built either from the local player's data
 * or from a server dictionary. The parameterless constructor fills the sender fields from
 * LoginData and PlayerPropertyData and parses several properties as integers, so those properties
 * must hold numeric text. The dictionary constructor hands off to setChatMessageData, which
 * requires most keys and fills level, fightValue, strParams and parse only when they are present.
 * ChatMessage_Response is a separate type that has fields only.
 */
using System;
using System.Collections.Generic;

public class ChatMessageData
{
    public ChatMessageData()
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        // This senderID equals LoginData.Instance.PlayerID, the id that ChatChannel.addMessageList
        // filters out.
        senderID = LoginData.Instance.PlayerID;
        senderName = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        // Int32.Parse throws FormatException on empty or non-numeric text and OverflowException
        // beyond the int range.
        senderSex = Int32.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerSex));
        senderVipLevel = Int32.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        senderLevel = Int32.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        // Fight power must fit in an int; text above 2147483647 fails to parse.
        senderFightValue = Int32.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower));
        // The group id stays as text, unlike the numeric fields around it.
        senderGroupID = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        senderPhotoID = Int32.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PhotoID));
    }

    public ChatMessageData(Dictionary<string, object> dicData)
    {
        setChatMessageData(dicData);
    }

    public object body { get; set; }

    /**
     * 消息发送时间
     */
    public long receiverDateTime { get; set; }

    public int receiverType { get; set; }

    public string receiverID { get; set; }

    public string senderID { get; set; }

    public string senderName { get; set; }

    public int senderSex { get; set; }

    public int senderPhotoID { get; set; }

    public string senderGroupID { get; set; }

    public int senderVipLevel { get; set; }

    public int senderLevel { get; set; }

    public int senderFightValue { get; set; }

    public int senderType { get; set; }

    public string strParams { get; set; }

    public int type { get; set; }

    public object parse { get; set; }

    public void setChatMessageData(Dictionary<string, object> dicData)
    {
        // body is stored as the raw dictionary object, with no conversion.
        body = dicData["body"];
        // These keys are required; any missing one throws KeyNotFoundException before the
        // remaining fields are set.
        this.receiverDateTime = long.Parse(dicData["receiverDateTime"].ToString());
        this.receiverType = Int32.Parse(dicData["receiverType"].ToString());
        this.receiverID = dicData["receiverID"].ToString();
        this.senderID = dicData["senderID"].ToString();
        this.senderName = dicData["senderName"].ToString();
        this.senderSex = Int32.Parse(dicData["senderSex"].ToString());
        this.senderPhotoID = Int32.Parse(dicData["senderPhotoID"].ToString());
        this.senderGroupID = dicData["senderGroupID"].ToString();
        this.senderVipLevel = Int32.Parse(dicData["senderVipLevel"].ToString());
        // level and fightValue are optional: when absent they keep 0 on a new object, or their
        // previous values when this method is called again on an existing one.
        if (dicData.ContainsKey("level"))
        {
            this.senderLevel = Int32.Parse(dicData["level"].ToString());
        }

        if (dicData.ContainsKey("fightValue"))
        {
            this.senderFightValue = Int32.Parse(dicData["fightValue"].ToString());
        }

        this.senderType = Int32.Parse(dicData["senderType"].ToString());
        if (dicData.ContainsKey("strParams"))
        {
            this.strParams = dicData["strParams"].ToString();
        }
        this.type = Int32.Parse(dicData["type"].ToString());
        // parse is also kept as the raw object and is left unchanged when the key is absent.
        if (dicData.ContainsKey("parse"))
        {
            parse = dicData["parse"];
        }
    }
}
/// <summary>
/// Has fields only, with receiverType, senderType and type as enums, whereas ChatMessageData keeps
/// those three as int.
/// </summary>
public class ChatMessage_Response
{
    /// <summary>
    /// 表情或物品等body内容
    /// </summary>
    public string body;
    /// <summary>
    /// 消息发送时间
    /// </summary>
    public long receiverDateTime;
    /// <summary>
    /// 发送者频道
    /// </summary>
    public EnumChannelType receiverType;
    /// <summary>
    /// 接收者id
    /// </summary>
    public string receiverID;
    /// <summary>
    /// 发送者ID
    /// </summary>
    public string senderID;
    /// <summary>
    /// 发送者姓名
    /// </summary>
    public string senderName;
    /// <summary>
    /// 接收者姓名
    /// </summary>
    public string receiverName;
    /// <summary>
    /// 发送者类型
    /// </summary>
    public EnumChannelType senderType;
    /// <summary>
    /// 附加信息
    /// </summary>
    public string strParams;
    /// <summary>
    /// 消息类型
    /// </summary>
    public EnumMessageType type;
    /**
     * // 在世界聊天频道的发送数量
     */
    public string sendNum;

    /// <summary>
    /// strParams解析后的信息，在PlayerMgr解析好传出
    /// 关于物品消息{"strParams":"NSA3","parse":{"templateId":3,"itemId":5}}  解析的是templateId与itemId
    /// 关于<b>{0}<b>化身</b>玩偶<b>的解析{"strParams":"XzuwjWaTmU","parse":{"head":{"templateId":420101,"itemId":4579496560119791604},"body":{"templateId":420201,"itemId":4579496560119791609},"hand_left":{"templateId":420302,"itemId":4579496560119791612},"hand_right":{"templateId":420301,"itemId":4579496560119791611},"tail":{"templateId":420401,"itemId":4579496560119791613},"wing":{"templateId":420501,"itemId":4579496560119791616}}}
    /// </summary>
    public int parse; 
}
