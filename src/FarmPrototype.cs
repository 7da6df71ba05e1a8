/*
 * Holds one farm stage's rewards, its drop preview, and the prices and VIP limits for double and
 * triple runs. OnLoadData reads each optional attribute, builds the price dictionaries only when
 * their attribute exists, and parses the drop preview through loadShowList. It then calls the base
 * loader.
 */
#region using

using System;
using System.Collections.Generic;
using System.Xml;

#endregion
public class FarmPrototype : BasePrototype
{
    public int StageID
    {
        get;
        private set;
    }

    public int CoinReward
    {
        get;
        private set;
    }

    public int SoulReward
    {
        get;
        private set;
    }

    public List<int> ShowList
    {
        get;
        private set;
    }

    public Dictionary<int, int> DoublePrice
    {
        get;
        private set;
    }

    public int DoubleVipLimit
    {
        get;
        private set;
    }

    public Dictionary<int, int> TriplePrice
    {
        get;
        private set;
    }

    public int TripleVipLimit
    {
        get;
        private set;
    }


    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["stageID"] != null)
        {
            StageID = int.Parse(data.Attributes["stageID"].Value);
        }

        if (data.Attributes["soulReward"] != null)
        {
            SoulReward = int.Parse(data.Attributes["soulReward"].Value);
        }
        if (data.Attributes["coinReward"] != null)
        {
            CoinReward = int.Parse(data.Attributes["coinReward"].Value);
        }

        // ShowList is built only here, so without a showDrop attribute it stays null.
        if (data.Attributes["showDrop"] != null)
        {
            loadShowList(data.Attributes["showDrop"].Value);
        }
        // The attribute check gates the dictionary: with no doublePrice attribute, DoublePrice
        // stays null rather than empty. TriplePrice behaves the same way.
        if (data.Attributes["doublePrice"] != null)
        {
            DoublePrice = new Dictionary<int, int>();
            Dictionary<string, string> doublePrice = GetPrototypeDictionary(data, "doublePrice");
            foreach (var item in doublePrice)
            {
                DoublePrice.Add(int.Parse(item.Key), int.Parse(item.Value));
            }
        }
        if (data.Attributes["doubleVipLimit"] != null)
        {
            DoubleVipLimit = int.Parse(data.Attributes["doubleVipLimit"].Value);
        }

        if (data.Attributes["triplePrice"] != null)
        {
            TriplePrice = new Dictionary<int, int>();
            Dictionary<string, string> triplePrice = GetPrototypeDictionary(data, "triplePrice");
            foreach (var item in triplePrice)
            {
                TriplePrice.Add(int.Parse(item.Key), int.Parse(item.Value));
            }
        }
        if (data.Attributes["tripleVipLimit"] != null)
        {
            TripleVipLimit = int.Parse(data.Attributes["tripleVipLimit"].Value);
        }
        base.OnLoadData(data);
    }

    /// <summary>
    /// Splits the raw text on ',' and parses each piece; for example, "101,102,205" gives [101,
    /// 102, 205]. An empty piece, as in "101,,102", or an empty attribute makes int.Parse throw.
    /// </summary>
    private void loadShowList(string str)
    {
        string[] strList = str.Split(',');
        ShowList = new List<int>();
        foreach (var item in strList)
        {
            ShowList.Add(int.Parse(item));
        }
    }
}
