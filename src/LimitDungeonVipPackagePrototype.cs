/*
 * Parses one VIP gift-pack row whose reward, price and original-price attributes are split into
 * numbered groups, plus two flat integer maps for rate and levelRate. Attribute text goes through
 * GetAttributeValue, so a missing attribute reaches the parsers as an empty string. The two
 * private parsers then build nested or flat integer dictionaries from that text.
 */
using System.Collections.Generic;
using System.Xml;
using System;

public class LimitDungeonVipPackagePrototype : BasePrototype
{
    public Int32 DungeonID { get; private set; }       //副本ID

    public Int32 PayID { get; private set; }           //礼包计费点

    public Int32 Discount { get; private set; }

    public Dictionary<Int32, Dictionary<Int32, Int32>> dicRewardList;      //分组礼包奖励

    public Dictionary<Int32, Dictionary<Int32, Int32>> dicPriceList;       //分组礼包价格

    public Dictionary<Int32, Dictionary<Int32, Int32>> dicOldPriceList;    //分组礼包原价格

    public Dictionary<Int32, Int32> dicRateList;

    public Dictionary<Int32, Int32> dicLevelRateList;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["dungeonID"] != null)
        {
            DungeonID = Int32.Parse(data.Attributes["dungeonID"].Value);
        }
        if (data.Attributes["payID"] != null)
        {
            PayID = Int32.Parse(data.Attributes["payID"].Value);
        }
        if (data.Attributes["discount"] != null)
        {
            Discount = Int32.Parse(data.Attributes["discount"].Value);
        }

        // Unlike the base helpers, these parsers skip nothing. Any malformed group or pair throws,
        // and the exception leaves LoadData uncaught.
        dicRewardList = GetGroupDictionary(GetAttributeValue(data, "reward"));
        dicPriceList = GetGroupDictionary(GetAttributeValue(data, "price"));
        dicOldPriceList = GetGroupDictionary(GetAttributeValue(data, "oldPrice"));
        dicRateList = GetPairDictionary(GetAttributeValue(data, "rate"));
        dicLevelRateList = GetPairDictionary(GetAttributeValue(data, "levelRate"));

        base.OnLoadData(data);
    }

    private static String GetAttributeValue(XmlNode data, String key)
    {
        if (data.Attributes[key] != null)
        {
            return data.Attributes[key].Value;
        }
        return string.Empty;
    }

    /// <summary>
    /// 解析分组数据(组之间用';'分割, 组号与内容用'|'分割, 内容为','分割的'='键值对)
    /// </summary>
    private static Dictionary<Int32, Dictionary<Int32, Int32>> GetGroupDictionary(String attributeStr)
    {
        // Example: "1|1001=5,1002=3;2|1003=1" gives {1: {1001:5, 1002:3}, 2: {1003:1}}. A group id
        // repeated across groups, or a key repeated within one group, makes Dictionary.Add throw.
        Dictionary<Int32, Dictionary<Int32, Int32>> result = new Dictionary<int, Dictionary<int, int>>();
        List<String> groupList = Utilities.SplitString(attributeStr, ';');
        for (Int32 i = 0; i < groupList.Count; i++)
        {
            List<String> groupParts = Utilities.SplitString(groupList[i], '|');
            // A group with no '|' leaves groupParts with fewer than two items, so groupParts[1]
            // throws; only the first two pieces are used.
            Int32 groupId = Int32.Parse(groupParts[0]);
            String content = groupParts[1];

            Dictionary<Int32, Int32> dic = new Dictionary<int, int>();
            if (content.Contains(","))
            {
                List<String> pairList = Utilities.SplitString(content, ',');
                foreach (String pair in pairList)
                {
                    List<String> keyValue = Utilities.SplitString(pair, '=');
                    dic.Add(Int32.Parse(keyValue[0]), Int32.Parse(keyValue[1]));
                }
            }
            else if (!content.Equals(string.Empty))
            {
                // A single pair without ',' is parsed directly, and empty content after '|' leaves
                // the group mapped to an empty dictionary.
                List<String> keyValue = Utilities.SplitString(content, '=');
                dic.Add(Int32.Parse(keyValue[0]), Int32.Parse(keyValue[1]));
            }
            result.Add(groupId, dic);
        }
        return result;
    }

    /// <summary>
    /// 解析键值数据(项之间用';'分割, 键与值用'|'分割)
    /// </summary>
    private static Dictionary<Int32, Int32> GetPairDictionary(String attributeStr)
    {
        // Example: "1|50;2|30" gives {1:50, 2:30}. Here '|' separates a key from its value, not a
        // group id from its content as in GetGroupDictionary.
        Dictionary<Int32, Int32> result = new Dictionary<int, int>();
        List<String> pairList = Utilities.SplitString(attributeStr, ';');
        for (Int32 i = 0; i < pairList.Count; i++)
        {
            List<String> keyValue = Utilities.SplitString(pairList[i], '|');
            Int32 key = Int32.Parse(keyValue[0]);
            Int32 value = Int32.Parse(keyValue[1]);
            result.Add(key, value);
        }
        return result;
    }
}
