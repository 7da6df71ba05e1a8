/*
 * Describes one arena shop row: item, price and amount-limit tables, plus a level limit and a
 * currency type. Each table is built only when its attribute exists. GetAllArenaShopPrototype
 * returns the ArenaShop table's values as a list. The three Get methods each read just the first
 * entry of their table through out parameters and return false when there is none.
 */
using System.Collections.Generic;
using System.Xml;

public class ArenaShopPrototype : BasePrototype
{
    /// <summary>
    /// Null without an itemID attribute; GetShopInfo requires it to be set.
    /// </summary>
    public Dictionary<int, int> DictShop { get; private set; }
    public Dictionary<int, int> DictPrice { get; private set; }
    public Dictionary<int, int> DictLimit { get; private set; }
    public int LevelLimit { get; private set; }
    public int MoneyType { get; private set; }
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["itemID"] != null)
        {
            DictShop = new Dictionary<int, int>();
            Dictionary<string, string> tempDict = GetPrototypeDictionary(data, "itemID");
            foreach (KeyValuePair<string, string> temp in tempDict)
            {
                DictShop.Add(int.Parse(temp.Key), int.Parse(temp.Value));
            }
        }
        if (data.Attributes["price"] != null)
        {
            DictPrice = new Dictionary<int, int>();
            Dictionary<string, string> tempDict = GetPrototypeDictionary(data, "price");
            foreach (KeyValuePair<string, string> temp in tempDict)
            {
                DictPrice.Add(int.Parse(temp.Key), int.Parse(temp.Value));
            }
        }
        if (data.Attributes["amountLimit"] != null)
        {
            DictLimit = new Dictionary<int, int>();
            Dictionary<string, string> tempDict = GetPrototypeDictionary(data, "amountLimit");
            foreach (KeyValuePair<string, string> temp in tempDict)
            {
                DictLimit.Add(int.Parse(temp.Key), int.Parse(temp.Value));
            }
        }

        if (data.Attributes["lvLimit"] != null)
        {
            LevelLimit = int.Parse(data.Attributes["lvLimit"].Value);
        }

        if (data.Attributes["currency"] != null)
        {
            MoneyType = int.Parse(data.Attributes["currency"].Value);
        }

        base.OnLoadData(data);
    }

    public static List<ArenaShopPrototype> GetAllArenaShopPrototype()
    {
        Dictionary<int, ArenaShopPrototype> tempDict = PrototypeManager.Instance.GetPrototypeTable<ArenaShopPrototype>((int)ePrototypeCollectionName.ArenaShop);

        // A fresh list on each call, so callers may reorder it without touching the table.
        List<ArenaShopPrototype> _dictRewardPrototype = new List<ArenaShopPrototype>(tempDict.Values);

        return _dictRewardPrototype;
    }

    /// <summary>
    /// Returns the first key and value that enumeration yields, together with true. With an empty
    /// table both outs stay 0 and the result is false. For a table holding only 501→3, shopId is
    /// 501 and shopNum is 3.
    /// </summary>
    public bool GetShopInfo(out int shopId, out int shopNum)
    {
        shopId = 0;
        shopNum = 0;

        foreach (KeyValuePair<int, int> temp in DictShop)
        {
            shopId = temp.Key;
            shopNum = temp.Value;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the first value counts and its key is ignored; DictPrice must be non-null.
    /// </summary>
    public bool GetShopPrice(out int price)
    {
        price = 0;

        foreach (KeyValuePair<int, int> temp in DictPrice)
        {
            price = temp.Value;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike the other two getters, this one handles a missing amountLimit attribute: DictLimit is
    /// null, the result is false and both outs are 0.
    /// </summary>
    public bool GetAmountLimit(out int limitId, out int limitCount)
    {
        limitId = 0;
        limitCount = 0;

        if (DictLimit == null)
        {
            return false;
        }

        foreach (KeyValuePair<int, int> temp in DictLimit)
        {
            limitId = temp.Key;
            limitCount = temp.Value;
            return true;
        }

        return false;
    }
}
