/*
 * Reads an equipment set row: the list of equipment IDs from "equipID", and three int-to-int maps
 * from "twoPart", "threePart" and "fourPart". The list and all three maps are created on every
 * load, so they are empty rather than null when their attributes have no entries.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 套装
/// </summary>
public class SetPrototype : BasePrototype
{
    public List<int> equipIDList;
    public Dictionary<int,int> dicTwoPart;
    public Dictionary<int, int> dicThreePart;
    public Dictionary<int, int> dicFourPart;

    protected override void OnLoadData(XmlNode data)
    {
        equipIDList = new List<int>();
        // The list comes from GetPrototypeList, and each entry must parse as an int or the load
        // throws.
        List<string> dic = GetPrototypeList(data, "equipID");
        foreach (string item in dic)
        {
            equipIDList.Add(int.Parse(item));
        }

        // The three maps are filled the same way, each through GetPrototypeDictionary. A repeated
        // key or a value that is not numeric throws before the base call.
        dicTwoPart = new Dictionary<int, int>();
        Dictionary<string, string> dic2 = GetPrototypeDictionary(data, "twoPart");
        foreach (KeyValuePair<string, string> item in dic2)
        {
            dicTwoPart.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        dicThreePart = new Dictionary<int, int>();
        Dictionary<string, string> dic3 = GetPrototypeDictionary(data, "threePart");
        foreach (KeyValuePair<string, string> item in dic3)
        {
            dicThreePart.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        dicFourPart = new Dictionary<int, int>();
        Dictionary<string, string> dic4 = GetPrototypeDictionary(data, "fourPart");
        foreach (KeyValuePair<string, string> item in dic4)
        {
            dicFourPart.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        base.OnLoadData(data);
    }
}
