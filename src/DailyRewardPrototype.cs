/*
 * Reads a required score and a reward table of id to count from a node, always creating a fresh
 * table, then passes the node to the base loader. Repeated reward ids throw on Add.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 日常奖励
/// </summary>
public class DailyRewardPrototype : BasePrototype
{
    public int Score { get; private set; }//必须的活跃点
    public Dictionary<int, int> reward;


    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["score"] != null)
        {
            Score = int.Parse(data.Attributes["score"].Value);
        }

        reward = new Dictionary<int, int>();
        Dictionary<string, string> dict = GetPrototypeDictionary(data, "reward");
        foreach (KeyValuePair<string, string> temp in dict)
        {
            reward.Add(int.Parse(temp.Key), int.Parse(temp.Value));
        }

        base.OnLoadData(data);
    }

}
