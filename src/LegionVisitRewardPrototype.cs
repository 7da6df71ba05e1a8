/*
 * Reads one visit reward entry: the building level it requires, taken from the bulidLimit
 * attribute under that spelling, and a reward table of int pairs.
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 军团访问矿脉协议原型
/// </summary>
public class LegionVisitRewardPrototype : BasePrototype
{
    public LegionVisitRewardPrototype()
    {
    }

    /// <summary>
    /// 建筑等级要求
    /// </summary>
    public Int32 BulidLimit { get; private set; }

    /// <summary>
    /// 访问奖励
    /// </summary>
    public Dictionary<Int32, Int32> dicReward;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["bulidLimit"] != null)
        {
            this.BulidLimit = Int32.Parse(data.Attributes["bulidLimit"].Value);
        }

        // Recreated on every load, so it is never null once loading completes.
        this.dicReward = new Dictionary<Int32, Int32>();
        Dictionary<string, string> reward = GetPrototypeDictionary(data, "reward");
        foreach (var item in reward)
        {
            dicReward.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }

        //调用父类的实现
        base.OnLoadData(data);
    }
}
