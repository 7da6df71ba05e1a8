/*
 * Loads a rank and a reward table for each row and registers each loaded instance in a static map
 * by PrototypeId. GetAllArenaLuckyRewardPrototype regroups the manager's ArenaLucky table by Rank.
 * GetReward reads one amount out of the reward table.
 */
using System.Collections.Generic;
using System.Xml;

public class ArenaLuckyRewardPrototype : BasePrototype
{
    /// <summary>
    /// Holds the latest instance per PrototypeId; loading the same id again replaces the entry
    /// instead of throwing.
    /// </summary>
    private static Dictionary<int, ArenaLuckyRewardPrototype> dictRewardPrototype = new Dictionary<int, ArenaLuckyRewardPrototype>();
    public int Rank { get; private set; }
    public Dictionary<int, int> DictReward { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["rank"] != null)
        {
            Rank = int.Parse(data.Attributes["rank"].Value);
        }

        if (data.Attributes["reward"] != null)
        {
            // Created only when the reward attribute exists; otherwise DictReward stays null.
            DictReward = new Dictionary<int, int>();
            Dictionary<string, string> tempDict = GetPrototypeDictionary(data, "reward");
            foreach (KeyValuePair<string, string> temp in tempDict)
            {
                DictReward.Add(int.Parse(temp.Key), int.Parse(temp.Value));
            }
        }

        if (dictRewardPrototype.ContainsKey(PrototypeId))
        {
            dictRewardPrototype[PrototypeId] = this;
        }
        else
        {
            dictRewardPrototype.Add(PrototypeId, this);
        }

        base.OnLoadData(data);
    }

    public static Dictionary<int, ArenaLuckyRewardPrototype> GetAllArenaLuckyRewardPrototype()
    {
        Dictionary<int, ArenaLuckyRewardPrototype> _dictRewardPrototype = new Dictionary<int, ArenaLuckyRewardPrototype>();
        Dictionary<int, ArenaLuckyRewardPrototype> tempDict = PrototypeManager.Instance.GetPrototypeTable<ArenaLuckyRewardPrototype>((int)ePrototypeCollectionName.ArenaLucky);
        foreach (KeyValuePair<int, ArenaLuckyRewardPrototype> temp in tempDict)
        {
            // Keyed by Rank, so two rows with the same rank make Add throw.
            _dictRewardPrototype.Add(temp.Value.Rank, temp.Value);
        }

        return _dictRewardPrototype;
    }

    public int GetReward()
    {
        // Needs DictReward to be set. Copying the keys to a list gives an indexable first key,
        // whose value is returned; an empty table returns 0.
        List<int> list = new List<int>(DictReward.Keys);

        if (list.Count > 0)
        {
            return DictReward[list[0]];
        }
        return 0;
    }
}
