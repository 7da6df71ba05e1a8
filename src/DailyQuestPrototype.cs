/*
 * Loads a required score, a target id and a quest condition table, then calls the base loader.
 * GetTaskNeedTimes reads one count back from that table.
 */
using System.Collections.Generic;
using System.Xml;

public class DailyQuestPrototype : BasePrototype
{
    public int Score { get; private set; }//必须的活跃点
    public int TargetID { get; private set; }

    public Dictionary<int, int> quest;//任务条件

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["score"] != null)
        {
            Score = int.Parse(data.Attributes["score"].Value);
        }

        if (data.Attributes["targetID"] != null)
        {
            TargetID = int.Parse(data.Attributes["targetID"].Value);
        }

        quest = new Dictionary<int, int>();
        Dictionary<string, string> dict = GetPrototypeDictionary(data, "quest");
        foreach (KeyValuePair<string, string> temp in dict)
        {
            quest.Add(int.Parse(temp.Key), int.Parse(temp.Value));
        }

        base.OnLoadData(data);
    }

    /// <summary>
    /// Copies the table's values to a list and returns the first. With quest holding only 7→3 it
    /// returns 3; an empty or null table gives 0.
    /// </summary>
    public int GetTaskNeedTimes()
    {
        if (quest != null)
        {
            List<int> list = new List<int>(quest.Values);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
        }
        return 0;
    }

}
