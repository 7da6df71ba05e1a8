/*
 * Reads a month-card row and turns its dailyReward attribute into the int-to-int DailyReward map
 * through GetPrototypeDictionary. DailyReward stays null when the attribute is absent.
 */
using System.Collections.Generic;
using System.Xml;

public class MonthCardPrototype : BasePrototype
{
    public MonthCardPrototype()
    {
        
    }
    /// <summary>
    /// 每日奖励
    /// </summary>
    public Dictionary<int, int> DailyReward = null;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["dailyReward"] != null)
        {
            DailyReward = new Dictionary<int, int>();

            Dictionary<string, string> dic = GetPrototypeDictionary(data, "dailyReward");
            foreach (KeyValuePair<string, string> item in dic)
            {
                // A key or value that is not numeric makes int.Parse throw.
                DailyReward.Add(int.Parse(item.Key), int.Parse(item.Value));
            }
        }

    }
}
