/*
 * Holds one luck ranking row, made of a rank, a player name and a gold reward, parsed from a
 * server dictionary.
 */
using System.Collections.Generic;

public class LuckRankingItemData
{
    public int Ranking { get; private set; }
    public string Name { get; private set; }
    public int RewardGold { get; private set; }

    public LuckRankingItemData(int ranking, string name, int gold)
    {
        Ranking = ranking;
        Name = name;
        RewardGold = gold;
    }

    public static LuckRankingItemData GetluckRankingItemData(Dictionary<string, object> dicData)
    {
        // rank and gold are required and must parse as integers. name is optional and defaults to
        // empty.
        int rank = int.Parse(dicData["rank"].ToString());
        int gold = int.Parse(dicData["gold"].ToString());
 
        string name = string.Empty;
        if (dicData.ContainsKey("name"))
        {
            name = dicData["name"].ToString();
        }

        LuckRankingItemData itemData = new LuckRankingItemData(rank, name, gold);
        return itemData;
    }
}
