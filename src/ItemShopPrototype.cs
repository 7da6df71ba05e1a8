/*
 * Reads one shop listing from XML: item, currency type, price and price increase, VIP purchase
 * limits, activity ID and the shop it switches to. Absent scalar attributes stay at 0, and the
 * base loader runs last.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class ItemShopPrototype : BasePrototype
{


    /// <summary>
    /// Rebuilt on every load from the vipLimit list attribute, with one int per part.
    /// </summary>
    public List<int> buyLimitList;//VIP购买限制限制

    public ItemShopPrototype()
    {
    }
    /// <summary>
    /// 道具ID
    /// </summary>
    public int ItemId { get; private set; }
    /// <summary>
    /// 货币类型
    /// </summary>
    public int MoneyType { get; private set; }
    /// <summary>
    /// 本次购入金额
    /// </summary>
    public int Price { get; private set; }
    /// <summary>
    /// 后续购入金额增加
    /// </summary>
    public int PricePlus { get; private set; }
    /// <summary>
    /// 活动ID
    /// </summary>
    public int ActiveID { get; private set; }
    /// <summary>
    /// 切换的商店类型id
    /// </summary>
    public int ChangeShop { get; private set; }

    /// <summary>
    /// Every scalar attribute is optional, but one that is present must be an integer, or int.Parse
    /// throws.
    /// </summary>
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["itemID"] != null)
        {
            ItemId = int.Parse(data.Attributes["itemID"].Value);
        }
        if (data.Attributes["currencyType"] != null)
        {
            MoneyType = int.Parse(data.Attributes["currencyType"].Value);
        }
        if (data.Attributes["price"] != null)
        {
            Price = int.Parse(data.Attributes["price"].Value);
        }
        if (data.Attributes["pricePlus"] != null)
        {
            PricePlus = int.Parse(data.Attributes["pricePlus"].Value);
        }
        buyLimitList = new List<int>();
        List<string> temp = GetPrototypeList(data, "vipLimit");
        foreach (var item in temp)
        {
            buyLimitList.Add(int.Parse(item));
        }
        if (data.Attributes["activeID"] != null)
        {
            ActiveID = int.Parse(data.Attributes["activeID"].Value);
        }
        if (data.Attributes["changeShop"] != null)
        {
            ChangeShop = int.Parse(data.Attributes["changeShop"].Value);
        }
        base.OnLoadData(data);
    }


}
