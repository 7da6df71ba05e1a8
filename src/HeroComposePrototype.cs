/*
 * Holds how a hero is composed: the number needed, the target id and a stage-to-int drop table.
 * OnLoadData reads the two scalar attributes when present, rebuilds the drop table on every load
 * so reloads don't merge, and then calls the base loader.
 */
#region using

using System.Collections.Generic;
using System.Xml;

#endregion

public class HeroComposePrototype : BasePrototype
{
    public int ComposeNum
    {
        get;
        private set;
    }

    public int TargetId
    {
        get;
        private set;
    }

    public Dictionary<int, int> dicDropStage;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["composeNum"] != null)
        {
            ComposeNum = int.Parse(data.Attributes["composeNum"].Value);
        }

        if (data.Attributes["targetID"] != null)
        {
            TargetId = int.Parse(data.Attributes["targetID"].Value);
        }

        dicDropStage = new Dictionary<int, int>();
        Dictionary<string, string> dropStage = GetPrototypeDictionary(data, "dropStage");
        foreach (var item in dropStage)
        {
            dicDropStage.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        base.OnLoadData(data);
    }
}
