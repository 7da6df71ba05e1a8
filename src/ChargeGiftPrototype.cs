/*
 * Loads a gold amount and, only when a Reward attribute exists, a reward table of id to count;
 * without that attribute Reward stays null. A repeated reward id makes Dictionary.Add throw.
 */
using System.Xml;
using System.Collections.Generic;

public class ChargeGiftPrototype : BasePrototype
{
    public int Gold { get; private set; }
    public Dictionary<int, int> Reward;
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["gold"] != null)
        {
            Gold = int.Parse(data.Attributes["gold"].Value);
        }
        
        if (data.Attributes["Reward"] != null)
        {
            Reward = new Dictionary<int, int>();
            Dictionary<string, string> tempDict = GetPrototypeDictionary(data, "Reward");
            foreach (KeyValuePair<string, string> temp in tempDict)
            {
                Reward.Add(int.Parse(temp.Key), int.Parse(temp.Value));
            }
        }

    }
}
