/*
 * Holds one legion member's profile and legion standing as read-only values.
 * GetLegionMembersItemData parses these values from a server dictionary and passes them through
 * the constructor. Besides its scalar fields, the entry carries two maps from string to count, one
 * for bought items and one for gems, and both stay empty when the server sends none. The
 * constructor also marks the entry that belongs to the logged-in player by comparing its id with
 * LoginData.Instance.PlayerID.
 */
using System;
using System.Collections.Generic;

public class LegionMembersItemData
{
	/// <summary>
	/// Both maps start empty, so an entry built with null maps still exposes usable, empty
	/// dictionaries. Because these are public fields, callers can change them and any dictionary
	/// passed in.
	/// </summary>
	public Dictionary<string, int> buyPropsDic = new Dictionary<string, int>();
	public Dictionary<string, int> buyGemDic = new Dictionary<string, int>();
	public LegionMembersItemData(string id, string name, int level, int sex, long fightvalue, int photoId, 
	                             long rank, long loginTime, bool friend, long devote, long devoteMax, long time, int visitNum, string buildType, int compareNum,
	                             Dictionary<string,int> dicProps, Dictionary<string,int> dicGem)
	{
		this.PlayerID = id;
		this.NickName = name;
		this.Level = level;
		this.Sex = sex;
		this.FightValue = fightvalue;
		this.ChatPhotoID = photoId;
		this.ArenaRank = rank;
		this.LoginTime = loginTime;
		this.IsFriend = friend;
		this.Devote = devote;
		this.DevoteMax = devoteMax;
		this.BuildTime = time;
		this.VisitNum = visitNum;
		this.buildType = buildType;
		// A non-null map is stored by reference, not copied, so later edits to the caller's
		// dictionary show up in this entry.
		if (dicProps != null) {
			buyPropsDic = dicProps;
		}
		if (dicGem != null) {
			buyGemDic = dicGem;
		}
		this.CompareNum = compareNum;
		// The id must not be null, because Equals is called on it. When the ids do not match,
		// isMySelf keeps its default value of false.
		if (this.PlayerID.Equals(LoginData.Instance.PlayerID)) {
			this.isMySelf = true;
		}
	}

	public string PlayerID {get; private set;}
	public string NickName {get; private set;}
	public int Level {get; private set;}
	public int Sex {get; private set;}
	public long FightValue {get; private set;}
	public int ChatPhotoID {get; private set;}
	public long ArenaRank {get; private set;}
	public long LoginTime{get; private set;}
	public bool IsFriend{get; private set;}
	public long Devote{get;private set;}
	public long DevoteMax{get;private set;}
	public long BuildTime {get; private set;}
	public int VisitNum{get;private set;}
	public string buildType{get;private set;}
	public int CompareNum{get; private set;}
	public bool isMySelf{get; private set;}

	/// <summary>
	/// Most keys are required and throw KeyNotFoundException when missing; only build, buyItem and
	/// gemItem are optional. Key names do not always match the properties: photoID feeds
	/// ChatPhotoID, maxDevote feeds DevoteMax, buildDay feeds BuildTime, visit feeds VisitNum and
	/// compare feeds CompareNum.
	/// </summary>
	public static LegionMembersItemData GetLegionMembersItemData(Dictionary<string,object> dicData)
	{
		string playerID = dicData["playerID"].ToString();
		string nickName = dicData["nickName"].ToString();
		int level = int.Parse(dicData["level"].ToString());
		int sex = int.Parse(dicData["sex"].ToString());
		long fightValue = long.Parse(dicData["fightValue"].ToString());
		int chatPhotoID = int.Parse(dicData["photoID"].ToString());
		long arenaRank = long.Parse(dicData["arenaRank"].ToString());
		long loginTime = long.Parse(dicData["loginTime"].ToString());
		// bool.Parse accepts only true or false as text, ignoring case, so a numeric 1 throws
		// FormatException.
		bool isFriend = bool.Parse(dicData["isFriend"].ToString());
		long legionDevote = long.Parse(dicData["devote"].ToString());
		long legionDevoteMax = long.Parse(dicData["maxDevote"].ToString());
		long buildDay = long.Parse(dicData["buildDay"].ToString());
		int visitNum = int.Parse(dicData["visit"].ToString());
		string buildType = string.Empty;
		if (dicData.ContainsKey("build")) {
			buildType = dicData["build"].ToString();
		}
		int compare = int.Parse(dicData["compare"].ToString());
		Dictionary<string,int> dicProps = new Dictionary<string, int>();
		// The buyItem value must be a nested Dictionary<string,object> whose values parse as int.
		// For example, {"1001": "3"} becomes an entry with key 1001 mapped to 3.
		if (dicData.ContainsKey("buyItem")) {
			Dictionary<string,object> dicProp = dicData["buyItem"] as Dictionary<string,object>;
			foreach(KeyValuePair<string, object> data in dicProp)
			{
				dicProps.Add(data.Key, int.Parse(data.Value.ToString()));
			}
		}

		Dictionary<string,int> dicGem = new Dictionary<string, int>();
		// The gemItem value is read the same way as buyItem, and each of its values must also
		// parse as int.
		if (dicData.ContainsKey("gemItem")) {
			Dictionary<string,object> dicGems = dicData["gemItem"] as Dictionary<string,object>;
			foreach(KeyValuePair<string, object> data in dicGems)
			{
				dicGem.Add(data.Key, int.Parse(data.Value.ToString()));
			}
		}

		LegionMembersItemData memberItemData = new LegionMembersItemData(playerID,nickName,level,sex,
		                                  fightValue,chatPhotoID,arenaRank,loginTime,isFriend,legionDevote,legionDevoteMax,buildDay,visitNum,buildType,compare,
		                                  dicProps,dicGem);


		return memberItemData;
	}

	public override string ToString ()
	{
		return string.Format ("[LegionMembersItemData: PlayerID={0}, NickName={1}, Level={2}, Sex={3}, FightValue={4}, ChatPhotoID={5}, ArenaRank={6}, LoginTime={7}, IsFriend={8}, Devote={9}, DevoteMax={10}, BuildTime={11}, VisitNum={12}, buildType={13}, CompareNum={14}, isMySelf={15}]", PlayerID, NickName, Level, Sex, FightValue, ChatPhotoID, ArenaRank, LoginTime, IsFriend, Devote, DevoteMax, BuildTime, VisitNum, buildType, CompareNum, isMySelf);
	}
}
