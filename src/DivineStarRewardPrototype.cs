/*
 * Loads a drop table and a level value from a node, then calls the base loader.
 */
using System.Collections.Generic;
using System.Xml;

public class DivineStarRewardPrototype : BasePrototype
{

    public Dictionary<int, int> DropListDict { get; private set; }
    public int HightLevel { get; private set; }
    protected override void OnLoadData(XmlNode data)
    {

        // Without a dropList attribute, DropListDict stays null rather than empty.
        if (data.Attributes["dropList"] != null)
        {
            DropListDict = new Dictionary<int, int>();
            Dictionary<string, string> dict = GetPrototypeDictionary(data, "dropList");
            foreach (KeyValuePair<string, string> temp in dict)
            {
                // Duplicate item ids throw on Add.
                DropListDict.Add(int.Parse(temp.Key), int.Parse(temp.Value));
            }

        }

        if (data.Attributes["highLevel"] != null)
        {
            // Read from the highLevel attribute; zero when absent.
            HightLevel = int.Parse(data.Attributes["highLevel"].Value);
        }
        base.OnLoadData(data);
    }
}
