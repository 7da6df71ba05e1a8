/*
 * Holds one arena ranking entry: player identity, rank, silver and reputation rewards, level, VIP
 * level, legion name and a short hero list. GetRankingItemData parses it from server JSON. name,
 * groupName, heroList and vipLevel are optional, and the other fields are required.
 */
using System.Collections.Generic;

public class RankingItemData
{
    public string Name { get; private set; }
    public int SilverReward { get; private set; }
    public int Reputation { get; private set; }
    public long Ranking { get; private set; }
    public string PlayerID { get; private set; }
    public int Level { get; private set; }
    public int VipLevel { get; private set; }
    public string Legion { get; private set; }
    public List<int> HeroList { get; private set; }

    public RankingItemData(string name, int silverReward, int reputation, long ranking, string strPlayerId, int level,int vipLevel,List<int> herolist, string groupName)
    {
        Name = name;
        SilverReward = silverReward;
        Reputation = reputation;
        Ranking = ranking;
        PlayerID = strPlayerId;
        Level = level;
        VipLevel = vipLevel;
        HeroList = herolist;
        Legion = groupName;
    }

    public static RankingItemData GetRankingItemData(Dictionary<string, object> jsonData)
    {
        string name = string.Empty;
        if (jsonData.ContainsKey("name"))
        {
            name = jsonData["name"].ToString();
        }

        // silver, reputation, rank, playerID and level must all be present, and the numeric ones
        // must parse, or this throws.
        int silver = int.Parse(jsonData["silver"].ToString());
        int reputation = int.Parse(jsonData["reputation"].ToString());
        long ranking = long.Parse(jsonData["rank"].ToString());
        string playId = jsonData["playerID"].ToString();

        int level = int.Parse(jsonData["level"].ToString());

        string groupName = string.Empty;
        if (jsonData.ContainsKey("groupName"))
        {
            groupName = jsonData["groupName"].ToString();
        }

        List<int> heroList = new List<int>();
        if (jsonData.ContainsKey("heroList"))
        {
            int pid = 0;
            List<object> dicList = jsonData["heroList"] as List<object>;
            // Reads at most the first six hero ids and drops zeros, so the list can be shorter
            // than six. For example, 101, 0, 205, 0, 0, 0, 300 gives 101 and 205, because 300 is
            // past the sixth slot.
            for (int i = 0; i < dicList.Count && i < 6; i++ )
            {
                pid = int.Parse(dicList[i].ToString());
                if (pid != 0)
                {
                    heroList.Add(pid);
                }

            }
        }

        // vipLevel defaults to 0 when absent, while level above is required.
        int viplevel = 0;
        if (jsonData.ContainsKey("vipLevel"))
        {
            viplevel = int.Parse(jsonData["vipLevel"].ToString());
        }

        RankingItemData itemData = new RankingItemData(name, silver, reputation, ranking, playId,level,viplevel,heroList,groupName);
        return itemData;
    }
}
