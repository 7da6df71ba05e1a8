/*
 * Holds one row of the dungeon ranking board. The static GetDungeonTopInfoData parses a server
 * dictionary and passes each field to the constructor. The constructor also fetches the
 * DungeonActPrototype for the row's LevelId from PrototypeManager, so that prototype data must be
 * available before any row is built.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonTopInfo
{
	public DungeonTopInfo(int levelId , string name , int photoId , int starNum , int level ,string playerId, int vipLevel ,int fightValue)
	{
		this.LevelId = levelId;
		this.Name = name;
		this.PhotoId = photoId;
		this.StarNum = starNum;
		this.Level = level;
		this.PlayerId = playerId;
        this.VipLevel = vipLevel;
		this.FightValue = fightValue;
		// This lookup reads the LevelId property assigned above, so it must stay after that
		// assignment.
		this.dungeonActPrototype =PrototypeManager.Instance.GetPrototype<DungeonActPrototype>(LevelId);
	}
	
	public DungeonActPrototype dungeonActPrototype;
	public int LevelId {get ;protected set;}
	public string Name {get ;protected set;}
	public int PhotoId {get ;protected set;}
	public int StarNum {get ;protected set;}
	public int Level {get ;protected set;}
	public string PlayerId{get ;protected set;}
    public int VipLevel { get; private set; }

    public int FightValue { get; private set; }

	public static DungeonTopInfo GetDungeonTopInfoData(Dictionary<string,object> dicData)
	{
		// The keys actID, name, photoID, starNum, level and playerID are required. A missing key
		// throws from the indexer, and non-numeric text throws from int.Parse.
		int levelId = int.Parse(dicData["actID"].ToString());
		string name = dicData["name"].ToString();
		int photoId = int.Parse(dicData["photoID"].ToString());
		int starNum = int.Parse(dicData["starNum"].ToString());
		int level = int.Parse(dicData["level"].ToString());
		string playId = dicData["playerID"].ToString();
        // The keys vipLevel and fightValue are optional, and each stays 0 when its key is absent.
        int vipLevel = 0;
        if (dicData.ContainsKey("vipLevel"))
        {
            vipLevel = int.Parse(dicData["vipLevel"].ToString());
        }
		int fightValue = 0;
		if (dicData.ContainsKey("fightValue"))
		{
			fightValue = int.Parse(dicData["fightValue"].ToString());
		}

        DungeonTopInfo info = new DungeonTopInfo(levelId, name, photoId, starNum, level, playId, vipLevel, fightValue);

		return info;
	}
	
}
