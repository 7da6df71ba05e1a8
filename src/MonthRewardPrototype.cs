/*
 * Reads a monthly reward row into Month, Days, VIPlevel and an item-ID-to-count map taken from the
 * "reward" attribute.
 */
using System.Collections.Generic;
using System.Xml;

public class MonthRewardPrototype : BasePrototype
{
    public MonthRewardPrototype()
    {
        
    }
    //月份
    public int Month { get; private set; }
    //天数
    public int Days { get; private set; }
    //VIP等级
    public int VIPlevel { get; private set; }
    //奖励物品 <物品编号，数量>
    public Dictionary<int, int> dicReward;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["month"] != null)
        {
            // An absent attribute leaves its property at 0 on a new instance.
            Month = int.Parse(data.Attributes["month"].Value);
        }
        if (data.Attributes["days"] != null)
        {
            Days = int.Parse(data.Attributes["days"].Value);
        }
        if (data.Attributes["VIPlevel"] != null)
        {
            VIPlevel = int.Parse(data.Attributes["VIPlevel"].Value);
        }
        // dicReward is created before the reward entries are read, so after a successful load it
        // is an empty map rather than null when there are no entries.
        dicReward = new Dictionary<int, int>();
        Dictionary<string, string> dic = GetPrototypeDictionary(data, "reward");
        foreach (KeyValuePair<string, string> item in dic)
        {
            dicReward.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        base.OnLoadData(data);
    }
}
