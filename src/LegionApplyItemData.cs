/*
 * Holds one request to join a legion as read-only values. These values are built either through
 * the constructor or by GetLegionApplyItemData from a string-keyed dictionary of server fields.
 * Each property is set once in the constructor and has only a private setter afterwards.
 */
using System.Collections.Generic;

public class LegionApplyItemData
{
	public LegionApplyItemData (string id, string name, int level, int sex, long fightValue, int photoId, long rank, string applyTime)
    {
		this.PlayerID = id;
		this.NickName = name;
		this.Level = level;
		this.Sex = sex;
		this.FightValue = fightValue;
		this.PhotoID = photoId;
		this.ArenaRank = rank;
		this.ApplyTime = applyTime;
	}
	public string PlayerID {get; private set;}
	public string NickName {get; private set;}
	public int Level {get; private set;}
	public int Sex {get; private set;}
	public long FightValue {get; private set;}
	public int PhotoID {get; private set;}
	public long ArenaRank {get; private set;}
	public string ApplyTime {get; private set;}

	/// <summary>
	/// Reads eight required keys: playerID, nickName, level, sex, fightValue, photoID, arenaRank
	/// and applyTime. A missing key throws KeyNotFoundException, and a non-numeric value in a
	/// numeric field throws FormatException from Parse. Each value goes through ToString first, so
	/// a boxed 5 and the string "5" both give a level of 5.
	/// </summary>
	public static LegionApplyItemData GetLegionApplyItemData(Dictionary<string,object> dicData)
	{
		string playerID = dicData["playerID"].ToString();
		string nickName = dicData["nickName"].ToString();
		int level = int.Parse(dicData["level"].ToString());
		int sex = int.Parse(dicData["sex"].ToString());
		long fightValue = long.Parse(dicData["fightValue"].ToString());
		int photoID = int.Parse(dicData["photoID"].ToString());
		long arenaRank = long.Parse(dicData["arenaRank"].ToString());
		string applyTime = dicData["applyTime"].ToString();

		LegionApplyItemData LegionApplyItemData = new LegionApplyItemData(playerID,nickName,level,sex,
		                                                                  fightValue,photoID,arenaRank,applyTime);
		return LegionApplyItemData;
	}

	public override string ToString ()
	{
		return string.Format ("[LegionApplyItemData: PlayerID={0}, NickName={1}, Level={2}, Sex={3}, FightValue={4}, PhotoID={5}, ApplyTime={6}]", PlayerID, NickName, Level, Sex, FightValue, PhotoID, ApplyTime);
	}
}
