/*
 * Holds one legion history entry as read-only values: who acted, the kind of event, an optional
 * content text and when it happened. GetLegionHistoryItemData builds the entry from a server
 * dictionary. Type and CreateTime stay strings exactly as received.
 */
using System;
using System.Collections.Generic;

public class LegionHistoryItemData
{
	/// <summary>
	/// The parameter order differs from the property order: level comes last, after createTime, so
	/// positional callers must pass it in that place.
	/// </summary>
	public LegionHistoryItemData (string historyID, string playerID,string name,int sex,int photoId,  string type, string content,string createTime, int level)
	{
		this.HistoryID = historyID;
		this.PlayerID = playerID;
		this.NickName = name;
		this.Sex = sex;
		this.ChatPhotoID = photoId;
		this.Type = type;
		this.Content = content;
		this.CreateTime = createTime;
		this.Level = level;
	}
	public string HistoryID {get; private set;}
	public string PlayerID {get; private set;}
	public string NickName {get; private set;}
	public int Sex {get; private set;}
	public int ChatPhotoID {get; private set;}
	public int Level {get;private set;}
	public string Type {get; private set;}
	public string Content {get; private set;}
	public string CreateTime {get; private set;}
	
	/// <summary>
	/// Every key except content is required and throws KeyNotFoundException when absent. Content is
	/// optional and falls back to an empty string. Some dictionary names differ from the
	/// properties: chatPhotoID feeds ChatPhotoID, and time feeds CreateTime.
	/// </summary>
	public static LegionHistoryItemData GetLegionHistoryItemData(Dictionary<string,object> dicData)
	{
		string historyID = dicData["historyID"].ToString();
		string playerID = dicData["playerID"].ToString();
		string nickName = dicData["nickName"].ToString();
		int sex = int.Parse(dicData["sex"].ToString());
		int chatPhotoID = int.Parse(dicData["chatPhotoID"].ToString());
		string type = dicData["type"].ToString();
		string content = string.Empty;
		int level = int.Parse(dicData["level"].ToString());
		if (dicData.ContainsKey("content")) {
			content = dicData["content"].ToString();
		}
		string createTime = dicData["time"].ToString();
		
		LegionHistoryItemData LegionHistoryItemData = new LegionHistoryItemData(historyID,playerID,nickName,sex,chatPhotoID,type,
		                                                                  content,createTime,level);
		return LegionHistoryItemData;
	}
	
	public override string ToString ()
	{
		return string.Format ("[LegionHistoryItemData: HistoryID={0}, PlayerID={1}, Type={2}, Content={3}, CreateTime={4}]", HistoryID, PlayerID, Type, Content, CreateTime);
	}
}
