/*
 * Loads a rank with coin and reputation rewards from an XML node, then calls the base loader.
 * GetAllArenaRewardPrototype reads the manager's Arena table and builds a new dictionary keyed by
 * Rank on every call.
 */
using System.Collections.Generic;
using System.Xml;

public class ArenaRewardPrototype : BasePrototype
{
    public int Rank { get; private set; }
    public int CoinReward { get; private set; }
    public int ReputationReward { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["rank"] != null)
        {
            Rank = int.Parse(data.Attributes["rank"].Value);
        }
        if (data.Attributes["coinReward"] != null)
        {
            CoinReward = int.Parse(data.Attributes["coinReward"].Value);
        }
        if (data.Attributes["reputationReward"] != null)
        {
            ReputationReward = int.Parse(data.Attributes["reputationReward"].Value);
        }

        base.OnLoadData(data);
    }

    public static Dictionary<int, ArenaRewardPrototype> GetAllArenaRewardPrototype()
    {
        Dictionary<int, ArenaRewardPrototype> _dictRewardPrototype = new Dictionary<int, ArenaRewardPrototype>();
        Dictionary<int, ArenaRewardPrototype> tempDict = PrototypeManager.Instance.GetPrototypeTable<ArenaRewardPrototype>((int)ePrototypeCollectionName.Arena);

        foreach (KeyValuePair<int, ArenaRewardPrototype> temp in tempDict)
        {
            // Re-keys by Rank instead of by prototype id. Duplicate ranks make Add throw, and rows
            // without a rank attribute all land on 0.
            _dictRewardPrototype.Add(temp.Value.Rank, temp.Value);
        }

        return _dictRewardPrototype;
    }
}
