/*
 * Reads the typeID attribute of a node into TypeID, leaving it zero when the attribute is absent.
 */
using System.Xml;

public class ActivePrototype : BasePrototype
{
    public int TypeID { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["typeID"]!=null)
        {
            TypeID = int.Parse(data.Attributes["typeID"].Value);
        }
    }
}
