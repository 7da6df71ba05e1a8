/*
 * Loads one recharge option: Rmb, IsShow, VIPLimit, a double flag, and three id-to-count tables
 * for gold, first gold and first items. The three tables are always recreated. Scalar attributes
 * are copied only when present and otherwise keep their defaults. The load finishes by calling the
 * base loader.
 */
using System.Collections.Generic;
using System.Xml;

public class ChargePrototype : BasePrototype
{
    public int Rmb { get; private set; }
    public Dictionary<int, int> GoldDic;
    public Dictionary<int, int> FirstGoldDic;

    public Dictionary<int, int> FirstItemDic;
    public int IsShow { get; private set; }
    public int VIPLimit { get; private set; }

    public bool IsDouble { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["rmb"] != null)
        {
            Rmb = int.Parse(data.Attributes["rmb"].Value);
        }
        if (data.Attributes["isShow"] != null)
        {
            IsShow = int.Parse(data.Attributes["isShow"].Value);
        }

        //首冲花钻
        FirstGoldDic = new Dictionary<int, int>();
        // The same tempDic variable is reused for the gold and firstItem lookups below.
        Dictionary<string, string> tempDic = GetPrototypeDictionary(data, "firstGold");
        foreach (KeyValuePair<string, string> temp in tempDic)
        {
            FirstGoldDic.Add(int.Parse(temp.Key), int.Parse(temp.Value));
        }

        GoldDic = new Dictionary<int, int>();
        tempDic = GetPrototypeDictionary(data, "gold");
        foreach (KeyValuePair<string, string> temp in tempDic)
        {
            GoldDic.Add(int.Parse(temp.Key), int.Parse(temp.Value));
        }
        //首冲元宝
        FirstItemDic = new Dictionary<int, int>();
        tempDic = GetPrototypeDictionary(data, "firstItem");
        foreach (KeyValuePair<string, string> temp in tempDic)
        {
            FirstItemDic.Add(int.Parse(temp.Key), int.Parse(temp.Value));
        }


        if (data.Attributes["VIPLimit"] != null)
        {
            VIPLimit = int.Parse(data.Attributes["VIPLimit"].Value);
        }

        if (data.Attributes["isDouble"] != null)
        {
            int temp = int.Parse(data.Attributes["isDouble"].Value);
            // Only the exact value 1 gives true; 0, 2 or any other integer gives false, and a
            // missing attribute leaves it false.
            IsDouble = (temp == 1);
        }



        base.OnLoadData(data);
    }
}
