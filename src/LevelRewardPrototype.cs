/*
 * Loads one level's reward entry from XML: the level, a reward table of int pairs, and a tip ID
 * read from the hint attribute into LevelTip, before the base loader runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 等级奖励原型
/// </summary>
public class LevelRewardPrototype : BasePrototype
{
    /// <summary>
    /// 等级
    /// </summary>
    public Int32 Level { get; private set; }

    /// <summary>
    /// 胜利奖励
    /// </summary>
    public Dictionary<Int32, Int32> dicReward;

    /// <summary>
    /// 提示信息id
    /// </summary>
    public Int32 LevelTip { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["level"] != null)
        {
            this.Level = Int32.Parse(data.Attributes["level"].Value);
        }

        // Always recreated, so a completed load never leaves it null; keys or values that are not
        // integers make int.Parse throw.
        this.dicReward = new Dictionary<Int32, Int32>();
        Dictionary<string, string> reward = GetPrototypeDictionary(data, "reward");
        foreach (var item in reward)
        {
            dicReward.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }

        if (data.Attributes["hint"] != null)
        {
            this.LevelTip = Int32.Parse(data.Attributes["hint"].Value);
        }
        //调用父类的实现
        base.OnLoadData(data);
    }
}
