/*
 * Loads one guild shop entry: item and price tables keyed by ints, an unlock requirement and a
 * daily purchase limit, then calls the base loader.
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 军团商店原型
/// </summary>
public class LegionShopPrototype : BasePrototype
{
    public LegionShopPrototype()
    {
    }

    /// <summary>
    /// 道具ID
    /// </summary>
    public Dictionary<Int32, Int32> dicItemID;

    /// <summary>
    /// 道具价格
    /// </summary>
    public Dictionary<Int32, Int32> dicPrice;

    /// <summary>
    /// 解锁条件
    /// </summary>
    public Int32 UnlockLimit { get; private set; }

    /// <summary>
    /// 每日限购
    /// </summary>
    public Int32 DayLimit { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        // dicItemID and dicPrice are recreated on every load, so neither is null after loading; a
        // duplicate key makes Dictionary.Add throw.
        this.dicItemID = new Dictionary<Int32, Int32>();
        Dictionary<string, string> itemConsume = GetPrototypeDictionary(data, "itemID");
        foreach (var item in itemConsume)
        {
            dicItemID.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }

        if (data.Attributes["unlockLimit"] != null)
        {
            this.UnlockLimit = Int32.Parse(data.Attributes["unlockLimit"].Value);
        }

        this.dicPrice = new Dictionary<Int32, Int32>();
        Dictionary<string, string> price = GetPrototypeDictionary(data, "price");
        foreach (var item in price)
        {
            dicPrice.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }

        // A missing dayLimit or unlockLimit leaves that value at 0.
        if (data.Attributes["dayLimit"] != null)
        {
            this.DayLimit = Int32.Parse(data.Attributes["dayLimit"].Value);
        }

        //调用父类的实现
        base.OnLoadData(data);
    }
}
