/*
 * Loads a rank, a level requirement and an item requirement table from an XML node, then calls the
 * base loader.
 */
using System.Collections.Generic;
using System.Xml;

public class AdvancedRequestPrototype : BasePrototype
{
    public int Rank { get; private set; }
    public int LevelReq { get; private set; }

    public Dictionary<int, int> dicItemReq;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["rank"] != null)
        {
            Rank = int.Parse(data.Attributes["rank"].Value);
        }

        if (data.Attributes["levelReq"] != null)
        {
            LevelReq = int.Parse(data.Attributes["levelReq"].Value);
        }

        // Rebuilt on every load. Keys are item ids parsed from the itemReq entries, and a repeated
        // id makes Add throw.
        dicItemReq = new Dictionary<int, int>();
        Dictionary<string, string> tempDic = GetPrototypeDictionary(data, "itemReq");
        foreach (KeyValuePair<string, string> temp in tempDic)
        {
            dicItemReq.Add(int.Parse(temp.Key), int.Parse(temp.Value));
        }

        base.OnLoadData(data);
    }

}
