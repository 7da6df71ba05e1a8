/*
 * Reads an online-time reward row: the required seconds, the item-ID-to-count reward map, and the
 * nextID of the following entry.
 */
using System.Collections.Generic;
using System.Xml;

public class OnlineTimeRewardPrototype : BasePrototype
{
    public OnlineTimeRewardPrototype()
    {
        
    }
    //在线时长
    public int Seconds { get; private set; }
    //下个编号
    public int Next { get; private set; }
    //物品列表 <物品编号，数量>
    public Dictionary<int, int> dicReward;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["seconds"] != null)
        {
            Seconds = int.Parse(data.Attributes["seconds"].Value);
        }
        // The reward map is always created, even without a reward attribute. Seconds and Next stay
        // 0 when their attributes are absent.
        dicReward = new Dictionary<int, int>();
        Dictionary<string, string> dic = GetPrototypeDictionary(data, "reward");
        foreach (KeyValuePair<string, string> item in dic)
        {
            dicReward.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        if (data.Attributes["nextID"] != null)
        {
            Next = int.Parse(data.Attributes["nextID"].Value);
        }

        base.OnLoadData(data);
    }
}
