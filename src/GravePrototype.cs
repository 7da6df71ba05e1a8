/*
 * Holds three optional int-to-int tables read from XML: fiveContents, fourContents and
 * threeContents. Each table is created only when its attribute exists, so an absent one stays
 * null, and every key and value must parse as an int.
 */
#region using

using System.Collections.Generic;
using System.Xml;

#endregion

public class GravePrototype : BasePrototype
{

    public Dictionary<int, int> fiveContents;
    public Dictionary<int, int> fourContents;
    public Dictionary<int, int> threeContents;
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["fiveContents"] != null)
        {
            fiveContents = new Dictionary<int, int>();
            Dictionary<string, string> contentsFive = GetPrototypeDictionary(data, "fiveContents");
            foreach (var item in contentsFive)
            {
                // Keys that repeat after parsing, such as "1" and "01", make Dictionary.Add throw
                // and stop the load.
                fiveContents.Add(int.Parse(item.Key), int.Parse(item.Value));
            }
        }
        if (data.Attributes["fourContents"] != null)
        {
            fourContents = new Dictionary<int, int>();
            Dictionary<string, string> contentsFour = GetPrototypeDictionary(data, "fourContents");
            foreach (var item in contentsFour)
            {
                fourContents.Add(int.Parse(item.Key), int.Parse(item.Value));
            }
        }
        if (data.Attributes["threeContents"] != null)
        {
            threeContents = new Dictionary<int, int>();
            Dictionary<string, string> contentsThree = GetPrototypeDictionary(data, "threeContents");
            foreach (var item in contentsThree)
            {
                threeContents.Add(int.Parse(item.Key), int.Parse(item.Value));
            }
        }

    }
}
