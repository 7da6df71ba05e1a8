/*
 * Reads one VIP gift pack row: its price, the VIP level it is sold at, and the item id to count
 * reward pairs. Scalars default to zero when their attribute is absent, and the base loader runs
 * after these fields are filled.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// VIP礼包原型 (表1073, 编号 1073 + (VIP等级 + 1))
/// </summary>
public class VIPPackagePrototype : BasePrototype
{
    /// <summary>
    /// 礼包价格(元宝)
    /// </summary>
    public int Price { get; private set; }

    /// <summary>
    /// 可购买的VIP等级
    /// </summary>
    public int VipLevel { get; private set; }

    /// <summary>
    /// 礼包奖励 <物品编号, 数量>
    /// </summary>
    public Dictionary<int, int> dicReward;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["price"] != null)
        {
            Price = int.Parse(data.Attributes["price"].Value);
        }
        if (data.Attributes["vipLevel"] != null)
        {
            VipLevel = int.Parse(data.Attributes["vipLevel"].Value);
        }
        // Created before parsing, so a row with no reward pairs still gives an empty dictionary
        // rather than null. A non-numeric key or count throws.
        dicReward = new Dictionary<int, int>();
        Dictionary<string, string> dic = GetPrototypeDictionary(data, "reward");
        foreach (KeyValuePair<string, string> item in dic)
        {
            dicReward.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        base.OnLoadData(data);
    }
}
