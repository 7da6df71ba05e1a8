/*
 * Reads gold, a drop id and a sprite name from a node when present. It stores the Reward entries
 * as the raw strings returned for that key, with no parsing, so no int conversion can fail for
 * them.
 */
using System.Xml;
using System.Collections.Generic;

public class ChargeActivePrototype : BasePrototype
{
    public int Gold { get; private set; }
    public int DropID { get; private set; }
    public string SpriteName { get; private set; }
    public List<string> Reward;
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["gold"] != null)
        {
            Gold = int.Parse(data.Attributes["gold"].Value);
        }
        if (data.Attributes["dropID"] != null)
        {
            DropID = int.Parse(data.Attributes["dropID"].Value);
        }

        if (data.Attributes["spriteName"] != null)
        {
            SpriteName = data.Attributes["spriteName"].Value;
        }
        Reward = GetPrototypeList(data,"Reward" );
    }
}
