/*
 * Loads an addition table that maps integer keys to float values, plus next and back ids, then
 * calls the base loader.
 */
using System.Collections.Generic;
using System.Xml;

public class DestinyPrototype : BasePrototype
{
    public Dictionary<int, float> Addition { get; private set; }
    public int NextId { get; private set; }
    public int BackId { get; private set; }
    protected override void OnLoadData(XmlNode data)
    {
        // Always recreated, so Addition is non-null after a load.
        Addition = new Dictionary<int, float>();
        Dictionary<string, string> dict = GetPrototypeDictionary(data, "addition");
        foreach (KeyValuePair<string, string> temp in dict)
        {
            // Values use float.Parse and keys use int.Parse; a repeated key throws on Add.
            Addition.Add(int.Parse(temp.Key), float.Parse(temp.Value));
        }

        if (data.Attributes["nextID"] != null)
        {
            NextId = int.Parse(data.Attributes["nextID"].Value);
        }

        if (data.Attributes["backID"] != null)
        {
            BackId = int.Parse(data.Attributes["backID"].Value);
        }

        base.OnLoadData(data);
    }  
}
