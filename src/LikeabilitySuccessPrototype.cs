/*
 * Reads the likeability threshold and a stamina table of integer key/value pairs for one
 * likeability row.
 */
using System.Collections.Generic;
using System.Xml;
using System;

public class LikeabilitySuccessPrototype : BasePrototype
{
    public Int32 NeedLikeability { get; private set; }
    public Dictionary<Int32, Int32> Stamina { get; private set; }//体力

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["needLikeability"] != null)
        {
            NeedLikeability = Int32.Parse(data.Attributes["needLikeability"].Value);
        }
        if (data.Attributes["stamina"] != null)
        {
            // Stamina is created only when the attribute exists, so it stays null for rows without
            // one; keys and values must both be integers.
            Stamina = new Dictionary<int, int>();
            Dictionary<string, string> staminaList = GetPrototypeDictionary(data, "stamina");

            foreach(KeyValuePair<string, string> item in staminaList)
            {
                Stamina.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
            }
        }
        base.OnLoadData(data);
    }
}
