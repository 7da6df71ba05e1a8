/*
 * Reads one growth plan row: the hero level needed to claim, the VIP level needed to buy, and the
 * reward pairs. Each scalar is parsed only when its attribute exists and stays zero otherwise, and
 * the base loader runs last.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// VIP成长计划原型 (表1079)
/// </summary>
public class VIPGrowthPrototype : BasePrototype
{
    /// <summary>
    /// 领取需要的主角等级
    /// </summary>
    public int Level { get; private set; }

    /// <summary>
    /// 购买需要的VIP等级
    /// </summary>
    public int VipLimit { get; private set; }

    /// <summary>
    /// 奖励 <物品编号, 数量>
    /// </summary>
    public Dictionary<int, int> dicReward;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["level"] != null)
        {
            Level = int.Parse(data.Attributes["level"].Value);
        }
        // An attribute that is present but not an integer throws; only absence falls back to zero.
        if (data.Attributes["vipLimit"] != null)
        {
            VipLimit = int.Parse(data.Attributes["vipLimit"].Value);
        }
        // A fresh dictionary on each load; Add throws if the helper ever yields the same item id
        // twice.
        dicReward = new Dictionary<int, int>();
        Dictionary<string, string> dic = GetPrototypeDictionary(data, "reward");
        foreach (KeyValuePair<string, string> item in dic)
        {
            dicReward.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        base.OnLoadData(data);
    }
}
