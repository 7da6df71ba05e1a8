/*
 * Holds a position and the level tied to it, read from XML. Here the base loader runs first, and
 * the position comes from the attribute spelled "postion".
 */
#region using

using System.Xml;

#endregion

public class HeroPostionPrototype : BasePrototype
{
    public int Position
    {
        get;
        private set;
    }

    public int Level
    {
        get;
        private set;
    }

    protected override void OnLoadData(XmlNode data)
    {
        base.OnLoadData(data);
        if (data.Attributes["postion"] != null)
        {
            Position = int.Parse(data.Attributes["postion"].Value);
        }
        if (data.Attributes["level"] != null)
        {
            Level = int.Parse(data.Attributes["level"].Value);
        }
    }
}
