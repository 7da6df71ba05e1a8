/*
 * Reads one daily reward row: the level when present, then the reward pairs from
 * GetPrototypeDictionary, parsed as item id and count, before the base loader runs.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// VIP每日奖励原型 (表1078)
/// </summary>
public class VIPDailyRewardPrototype : BasePrototype
{
    /// <summary>
    /// VIP等级
    /// </summary>
    public int Level { get; private set; }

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
        // Rebuilt on every load, so it is never null afterwards and stays empty when the helper
        // returns no pairs. A key or count that isn't an integer throws.
        dicReward = new Dictionary<int, int>();
        Dictionary<string, string> dic = GetPrototypeDictionary(data, "reward");
        foreach (KeyValuePair<string, string> item in dic)
        {
            dicReward.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        base.OnLoadData(data);
    }
}
