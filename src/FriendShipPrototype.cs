/*
 * Holds one friendship bonus: its active type, a list of int limits, an id-to-float property table
 * and a special flag. OnLoadData rebuilds the list and the table on every load, reads the other
 * attributes only when present, and then calls the base loader.
 */
using System.Collections.Generic;
using System.Xml;

public class FriendShipPrototype : BasePrototype
{
    public int ActiveType
    {
        get;
        private set;
    }

    public List<int> activeLimitList;

    public Dictionary<int, float> aicProperty;

    public bool IsSpecial
    {
        get;
        private set;
    }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["activeType"] != null)
        {
            ActiveType = int.Parse(data.Attributes["activeType"].Value);
        }

        activeLimitList = new List<int>();
        List<string> activeLimit = GetPrototypeList(data, "activeLimit");
        foreach (string item in activeLimit)
        {
            activeLimitList.Add(int.Parse(item));
        }

        aicProperty = new Dictionary<int, float>();
        Dictionary<string, string> property = GetPrototypeDictionary(data, "property");
        foreach (var item in property)
        {
            aicProperty.Add(int.Parse(item.Key), float.Parse(item.Value));
        }

        if (data.Attributes["isSpecial"] != null)
        {
            // IsSpecial is true only when the attribute equals 1.
            IsSpecial = (int.Parse(data.Attributes["isSpecial"].Value) == 1) ? true : false;
        }
        base.OnLoadData(data);
    }
}
