/*
 * Reads one pricing row: methodID, price and pricePlus, each parsed only when its attribute is
 * present and left at zero otherwise. The base loader runs last.
 */
using System.Xml;

/// <summary>
/// VIP购买价格原型 (表1077): 第n次购买的价格 = price + (n - 1) * pricePlus
/// </summary>
public class VIPPricePrototype : BasePrototype
{
    /// <summary>
    /// 购买方法编号
    /// </summary>
    public int methodID { get; private set; }

    /// <summary>
    /// 首次价格
    /// </summary>
    public int price { get; private set; }

    /// <summary>
    /// 每次递增价格
    /// </summary>
    public int pricePlus { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["methodID"] != null)
        {
            methodID = int.Parse(data.Attributes["methodID"].Value);
        }
        if (data.Attributes["price"] != null)
        {
            // A present but non-integer value throws FormatException; only a missing attribute
            // leaves zero.
            price = int.Parse(data.Attributes["price"].Value);
        }
        if (data.Attributes["pricePlus"] != null)
        {
            pricePlus = int.Parse(data.Attributes["pricePlus"].Value);
        }

        base.OnLoadData(data);
    }
}
