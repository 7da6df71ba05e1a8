/*
 * Parses one limited dungeon gift-pack row: dungeon and pay point ids, time, discount, VIP limit,
 * and three integer dictionaries for reward, price and original price.
 */
using System.Collections.Generic;
using System.Xml;
using System;

public class LimitDungeonPackagePrototype : BasePrototype
{
    public Int32 DungeonID { get; private set; }       //副本ID

    public Int32 PayID { get; private set; }           //礼包计费点

    public Dictionary<Int32, Int32> dicReward;         //礼包奖励

    public Int32 Time { get; private set; }

    public Int32 Discount { get; private set; }

    public Dictionary<Int32, Int32> dicPrice;          //礼包价格

    public Dictionary<Int32, Int32> dicOldPrice;       //礼包原价格

    public Int32 VipLimit { get; private set; }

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
        // The three dictionaries are created unconditionally, so they are empty rather than null
        // when their attribute is missing. Each pair such as "1001=5" becomes 1001 -> 5, and a
        // non-numeric side throws FormatException.
        dicReward = new Dictionary<int, int>();
        Dictionary<string, string> list = GetPrototypeDictionary(data, "reward");
        foreach(var item in list)
        {
            dicReward.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }
        // Time, Discount and VipLimit are stored as read; nothing here combines them with the
        // price dictionaries.
        if (data.Attributes["time"] != null)
        {
            Time = Int32.Parse(data.Attributes["time"].Value);
        }
        if (data.Attributes["discount"] != null)
        {
            Discount = Int32.Parse(data.Attributes["discount"].Value);
        }
        // price and oldPrice use the same "key=value" format as reward.
        dicPrice = new Dictionary<int, int>();
        Dictionary<string, string> priceList = GetPrototypeDictionary(data, "price");
        foreach (var item in priceList)
        {
            dicPrice.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }
        dicOldPrice = new Dictionary<int, int>();
        Dictionary<string, string> priceList2 = GetPrototypeDictionary(data, "oldPrice");
        foreach (var item in priceList2)
        {
            dicOldPrice.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }
        if (data.Attributes["vipLimit"] != null)
        {
            VipLimit = Int32.Parse(data.Attributes["vipLimit"].Value);
        }
        base.OnLoadData(data);
    }
}
