/*
 * Adds no fields and leaves loading entirely to the base class.
 */
using System.Xml;

public class DivineStarPrototype : BasePrototype
{
    protected override void OnLoadData(XmlNode data)
    {
        base.OnLoadData(data);
    }
}
