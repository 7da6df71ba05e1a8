/*
 * Holds one row of the world boss top-ten damage board. GetTopTenInfoData builds the row from a
 * server dictionary, and its properties are read-only from outside after construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopTenInfo
{
	public TopTenInfo(int level, string name , long damage , int phoId , string playId , string groupname)
	{
		this.Level = level;
		this.Name = name;
		this.Damage = damage;
		this.PhotoId = phoId;
		this.PlayerId = playId;
        this.GroupName = groupname;
	}

    public int Level { get; protected set; }
    public string Name { get; protected set; }
    public long Damage { get; protected set; }
    public int PhotoId { get; protected set; }
    public string PlayerId { get; protected set; }
    public string GroupName { get; protected set; }

	public static TopTenInfo GetTopTenInfoData(Dictionary<string,object> dicData)
	{
		// The keys level, name, damage, photoID and playerID are required. A missing key throws
		// from the indexer, and bad numeric text throws from Parse.
		int level = int.Parse(dicData["level"].ToString());
		string name = dicData["name"].ToString();
		// The damage is parsed as long, so totals beyond the int range are kept.
		long damage = long.Parse(dicData["damage"].ToString());
		int pho = int.Parse(dicData["photoID"].ToString());
		string playId = dicData["playerID"].ToString();
        // The key groupName is optional, and the group name stays an empty string when it is
        // absent.
        string groupName = string.Empty;
        if (dicData.ContainsKey("groupName"))
        {
            groupName = dicData["groupName"].ToString();
        }
        TopTenInfo info = new TopTenInfo(level, name, damage, pho, playId, groupName);

		return info;
	}
}
