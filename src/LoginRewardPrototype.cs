/*
 * Reads a login reward row: the day count and a reward map from item id to count.
 */
using System.Collections.Generic;
using System.Xml;
using System;

public class LoginRewardPrototype : BasePrototype
{
    public Int32 Days { get; private set; }

    public Dictionary<Int32, Int32> dicReward;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["days"] != null)
        {
            Days = Int32.Parse(data.Attributes["days"].Value);
        }

        // Always created, so it is empty, not null, when no reward attribute exists.
        dicReward = new Dictionary<int, int>();
        Dictionary<string, string> rewardList = GetPrototypeDictionary(data, "reward");

        foreach (KeyValuePair<string, string> item in rewardList)
        {
            dicReward.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }
        base.OnLoadData(data);
    }
}
