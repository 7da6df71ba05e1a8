/*
 * Holds one row of the tower ranking board. GetTowerTopInfoData parses a server dictionary and
 * passes the values to the constructor, after which the properties are read-only from outside the
 * class.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerTopInfo
{
	public TowerTopInfo(int level, string name , int towerlevel , int photoId , string playId , int vipLevel , string strGroupname)
	{
		this.Level = level;
		this.Name = name;
		this.TowerLevel = towerlevel;
		this.PhotoId = photoId;
		this.PlayerId = playId;
        this.VipLevel = vipLevel;
        this.GroupName = strGroupname;
	}

    public int Level { get; protected set; }
    public string Name { get; protected set; }
    /// <summary>
    /// TowerLevel, VipLevel and GroupName have private setters, so unlike the other properties, a
    /// subclass cannot change them.
    /// </summary>
    public int TowerLevel { get; private set; }
    public int PhotoId { get; protected set; }
    public string PlayerId { get; protected set; }
    public int VipLevel { get; private set; }
    public string GroupName { get; private set; }

	public static TowerTopInfo GetTowerTopInfoData(Dictionary<string,object> dicData)
	{
		// The keys level, name, towerLevel, photoID and playerID are required. A missing key
		// throws from the indexer, and non-numeric text throws from int.Parse.
		int level = int.Parse(dicData["level"].ToString());
		string name = dicData["name"].ToString();
		int towerLevel = int.Parse(dicData["towerLevel"].ToString());
		int photoId = int.Parse(dicData["photoID"].ToString());
		string playId = dicData["playerID"].ToString();
        // When their keys are absent, vipLevel defaults to 0 and the group name to an empty
        // string.
        int vipLevel = 0;
        if (dicData.ContainsKey("vipLevel"))
        {
            vipLevel = int.Parse(dicData["vipLevel"].ToString());
        }

        string strGroupname = string.Empty;
        if (dicData.ContainsKey("groupName"))
        {
            strGroupname = dicData["groupName"].ToString();
        }

        TowerTopInfo info = new TowerTopInfo(level, name, towerLevel, photoId, playId, vipLevel, strGroupname);

		return info;
	}
	
}
