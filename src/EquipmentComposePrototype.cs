/*
 * Holds how an equipment piece is composed and sold: how many pieces are needed, the target id,
 * which stages drop it, and its sale prices. OnLoadData reads the scalar attributes when present
 * and rebuilds both int-to-int dictionaries on every load, then hands the node to the base loader.
 */
#region using

using System.Collections.Generic;
using System.Xml;

#endregion

public class EquipmentComposePrototype : BasePrototype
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

    public Dictionary<int, int> dicSalePrice;

    public bool CanSell { get; private set; }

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

        if (data.Attributes["sell"] != null)
        {
            int sell = int.Parse(data.Attributes["sell"].Value);
            // Only the value 1 means sellable; any other number gives false. An absent attribute
            // leaves the earlier value, which is false on a fresh object.
            CanSell = (sell == 1) ? true : false;
        }

        dicSalePrice = new Dictionary<int, int>();
        Dictionary<string, string> price = GetPrototypeDictionary(data, "price");
        foreach (var item in price)
        {
            dicSalePrice.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        base.OnLoadData(data);
    }
}
