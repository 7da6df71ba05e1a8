/*
 * Reads a sign-in reward row: the count of consecutive sign-in days and an item-ID-to-count reward
 * map from "reward".
 */
using System.Collections.Generic;
using System.Xml;

public class SigninRewardPrototype : BasePrototype
{
    public SigninRewardPrototype()
    {

    }
    //连续签到天数
    public int Days { get; private set; }
    //奖励物品 <物品编号，数量>
    public Dictionary<int, int> dicReward;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["days"] != null)
        {
            Days = int.Parse(data.Attributes["days"].Value);
        }
        // The map is created before it is filled, so it is empty rather than null when there are
        // no entries. Days stays 0 when its attribute is absent.
        dicReward = new Dictionary<int, int>();
        Dictionary<string, string> dic = GetPrototypeDictionary(data, "reward");
        foreach (KeyValuePair<string, string> item in dic)
        {
            dicReward.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        base.OnLoadData(data);
    }
}
