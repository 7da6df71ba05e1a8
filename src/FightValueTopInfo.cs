/*
 * Holds one row of the fight-value ranking board. GetFightValueInfoData treats every key as
 * optional, uses 0 or an empty string for any missing key, and passes the values to the
 * constructor. All properties stay publicly settable after construction.
 */
using System.Collections.Generic;

public class FightValueTopInfo
{
	public FightValueTopInfo(int level, string playerId, int rank , string name, int photoId, string legion, long fightValue)	
	{	
		this.Level = level;
		this.PlayerID = playerId;
		// The rank arrives as an int and is widened into the long Ranking, which RankingListModule
		// sorts on.
		this.Ranking = rank;
		this.Name = name;
		this.PhotoID = photoId;
		this.GroupName = legion;
		this.FightValue = fightValue;
	}
	
	/// <summary>
	///  等级
	/// </summary>
	public int Level{get;set;}
	/// <summary>
	///  玩家Id
	/// </summary>
	public string PlayerID{get;set;}
	/// <summary>
	///  排名
	/// </summary>
	public long Ranking{get;set;}
	/// <summary>
	///  名字
	/// </summary>
	public string Name{get;set;}
	/// <summary>
	///  头像
	/// </summary>
	public int PhotoID{get;set;}
	/// <summary>
	///  公会名称
	/// </summary>
	public string GroupName{get;set;}
	/// <summary>
	///  战斗力
	/// </summary>
	public long FightValue{get;set;}	
	
	/// <summary>
	/// Presence is checked key by key, so a dictionary with none of the keys yields a row of zeros
	/// and empty strings. A key that is present but holds non-numeric text still throws from Parse.
	/// </summary>
	public static FightValueTopInfo GetFightValueInfoData(Dictionary<string, object> dicData)
	{
		int level = 0;
		if(dicData.ContainsKey("level"))
		{
			level = int.Parse(dicData["level"].ToString());
		}
		
		string playerId = string.Empty;
		if(dicData.ContainsKey("playerID"))
		{
			playerId = dicData["playerID"].ToString();
		}		
			
		int rank =0;
		if(dicData.ContainsKey("rank"))
		{
			rank = int.Parse(dicData["rank"].ToString());
		}		
			
		string name = string.Empty;
		if(dicData.ContainsKey("name"))
		{
			name = dicData["name"].ToString();		
		}
		int photoID = 0;
		if(dicData.ContainsKey("photoID"))
		{
			photoID = int.Parse(dicData["photoID"].ToString());
		}	
		string groupName = string.Empty;
		if(dicData.ContainsKey("groupName"))
		{
			groupName = dicData["groupName"].ToString();
		}		
		
		long fightValue = 0;
		if(dicData.ContainsKey("fightValue"))
		{
			// Unlike the other numbers, this one is parsed as long, so values beyond the int range
			// are kept.
			fightValue = long.Parse(dicData["fightValue"].ToString());
		}
		
		
		FightValueTopInfo info = new FightValueTopInfo(level,playerId,rank,name,photoID,groupName,fightValue);
		
		return info;
	}
	
}
