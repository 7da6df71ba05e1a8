/*
 * Reads one row pairing a level with an experience value; either stays 0 if its attribute is
 * absent.
 */
using System;
using System.Xml;

public class MajorExpPrototype:BasePrototype
{
    public Int32 Level { get; private set; }

    public Int32 Exp { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["level"] != null)
        {
            Level = Int32.Parse(data.Attributes["level"].Value);
        }

        if (data.Attributes["exp"] != null)
        {
            Exp = Int32.Parse(data.Attributes["exp"].Value);
        }

        base.OnLoadData(data);
    }
}
