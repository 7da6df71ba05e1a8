/*
 * Describes one limited-hero row: drop ids, a list of integer period values from contects, and
 * four rank reward tables mapping item id to count. GetRankRewardName turns a reward table into
 * display text by looking up each item id through PrototypeManager.Instance. The item tables must
 * therefore already be loaded when it is called.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class LimitHeroPrototype : BasePrototype
{
    //开放期数 主城期数、副本期数等
    public List<Int32> Contects;

    public int dropID { get; private set; }

    public int SPdropID { get; private set; }

    //第一周排名奖励
    public Dictionary<Int32,Int32> rank1Reward;

    public Dictionary<Int32, Int32> rank2Reward;

    public Dictionary<Int32, Int32> rank3Reward;

    public Dictionary<Int32, Int32> rank4Reward;

    public LimitHeroPrototype()
    {
        // All collections are created here, so they are empty rather than null when an attribute
        // is absent, and OnLoadData adds into them instead of replacing them.
        Contects = new List<Int32>();

        rank1Reward = new Dictionary<int, int>();

        rank2Reward = new Dictionary<int, int>();

        rank3Reward = new Dictionary<int, int>();

        rank4Reward = new Dictionary<int, int>();
    }

    public string GetRank1RewardName()
    {
        return GetRankRewardName(rank1Reward);
    }

    public string GetRank2RewardName()
    {
        return GetRankRewardName(rank2Reward);
    }

    public string GetRank3RewardName()
    {
        return GetRankRewardName(rank3Reward);
    }

    public string GetRank4RewardName()
    {
        return GetRankRewardName(rank4Reward);
    }

    /// <summary>
    /// Only the keys are used; counts are ignored. Ids with no loaded row are skipped without a
    /// separator, and GetPrototype also logs an error for them. Example: {1001:5, 1002:1, 9999:1}
    /// with only the first two known, named A and B, gives "A,B". An empty or null table gives an
    /// empty string.
    /// </summary>
    public string GetRankRewardName(Dictionary<int,int> rankReward)
    {
        string rewardName = string.Empty;

        if (rankReward != null && rankReward.Count > 0)
        {
            int itemIndex = 0;

            foreach (KeyValuePair<int, int> item in rankReward)
            {
                BasePrototype itemPrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(item.Key);

                if (itemPrototype != null)
                {
                    // The comma goes before every found name except the first, so no leading or
                    // trailing separator appears.
                    if (itemIndex > 0)
                    {
                        rewardName += ",";
                    }
                    rewardName += itemPrototype.Name;

                    itemIndex += 1;
                }

            }
        }
        return rewardName;
    }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["dropID"] != null)
        {
            dropID = Int32.Parse(data.Attributes["dropID"].Value);
        }

        if (data.Attributes["SPdropID"] != null)
        {
            SPdropID = Int32.Parse(data.Attributes["SPdropID"].Value);
        }

        if (data.Attributes["contects"] != null)
        {
            // Empty pieces are dropped by GetPrototypeList; any remaining non-numeric piece makes
            // Int32.Parse throw.
            List<string> contectsList = GetPrototypeList(data, "contects");

            foreach (string item in contectsList)
            {
                Contects.Add(Int32.Parse(item));
            }
        }
        
        // Each rank attribute uses the "itemId=count" format, e.g. "1001=5,1002=3"; repeating a
        // key throws from Dictionary.Add.
        if (data.Attributes["rank1Reward"] != null)
        {
            Dictionary<string, string> rankReward = GetPrototypeDictionary(data, "rank1Reward");
            foreach (KeyValuePair<string, string> item in rankReward)
            {
                rank1Reward.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
            }
        }


        if (data.Attributes["rank2Reward"] != null)
        {
            Dictionary<string, string> rankReward = GetPrototypeDictionary(data, "rank2Reward");
            foreach (KeyValuePair<string, string> item in rankReward)
            {
                rank2Reward.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
            }
        }

        if (data.Attributes["rank3Reward"] != null)
        {
            Dictionary<string, string> rankReward = GetPrototypeDictionary(data, "rank3Reward");
            foreach (KeyValuePair<string, string> item in rankReward)
            {
                rank3Reward.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
            }
        }

        if (data.Attributes["rank4Reward"] != null)
        {
            Dictionary<string, string> rankReward = GetPrototypeDictionary(data, "rank4Reward");
            foreach (KeyValuePair<string, string> item in rankReward)
            {
                rank4Reward.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
            }
        }

        base.OnLoadData(data);
    }
}
