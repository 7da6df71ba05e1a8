/*
 * Holds one festival activity detail: its display text, a parameter string, the UI type and
 * festival it belongs to, and three optional int-to-int tables. OnLoadData reads each attribute
 * only when it is present and casts typeID and festivalID to their enums. It builds each table
 * only when its attribute exists, then calls the base loader.
 */
#region using

using System.Collections.Generic;
using System.Xml;

#endregion

public class FestivalActiveDetailPrototype : BasePrototype
{
    public string Contents
    {
        get;
        private set;
    }

    public string Param
    {
        get;
        private set;
    }

    public EnumUIType UIType
    {
        get;
        private set;
    }

    public EnumOfficialFestivalType FestivalID
    {
        get;
        private set;
    }

    public Dictionary<int, int> fiveContents;
    public Dictionary<int, int> fourContents;
    public Dictionary<int, int> threeContents;
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["contents"] != null)
        {
            Contents = data.Attributes["contents"].Value;
        }
        if (data.Attributes["param"] != null)
        {
            Param = data.Attributes["param"].Value;
        }
        if (data.Attributes["typeID"] != null)
        {
            // The cast doesn't check the number against EnumUIType's members, so an undefined
            // value is stored as is.
            UIType = (EnumUIType)int.Parse(data.Attributes["typeID"].Value);
        }
        if (data.Attributes["festivalID"] != null)
        {
            FestivalID = (EnumOfficialFestivalType)int.Parse(data.Attributes["festivalID"].Value);
        }

        // A table that isn't read stays null, not empty, so callers must null-check fiveContents,
        // fourContents and threeContents.
        if (data.Attributes["fiveContents"] != null)
        {
            fiveContents = new Dictionary<int, int>();
            Dictionary<string, string> contentsFive = GetPrototypeDictionary(data, "fiveContents");
            foreach (var item in contentsFive)
            {
                // Dictionary.Add throws on repeated keys, so two keys that parse to the same int
                // end the load.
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
        base.OnLoadData(data);
    }
}
