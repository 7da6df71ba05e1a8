/*
 * Reads one VIP level row: the level, the total recharge it needs, and the permission pairs of
 * method id to daily count. Scalars stay zero when their attribute is missing, and the base loader
 * runs after them.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// VIP等级原型 (表1071, 编号 1071 + (等级 + 1))
/// </summary>
public class VIPPrototype : BasePrototype
{
    /// <summary>
    /// VIP等级
    /// </summary>
    public int level { get; private set; }

    /// <summary>
    /// 达到此等级需要的累计充值
    /// </summary>
    public int price { get; private set; }

    /// <summary>
    /// 每日可购买次数 <方法编号, 次数>
    /// </summary>
    public Dictionary<int, int> permission;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["level"] != null)
        {
            level = int.Parse(data.Attributes["level"].Value);
        }
        if (data.Attributes["price"] != null)
        {
            price = int.Parse(data.Attributes["price"].Value);
        }
        // Replaced on each load and never left null. Parsing stops with an exception at the first
        // key or count that isn't an integer, and Add throws on a repeated method id.
        permission = new Dictionary<int, int>();
        Dictionary<string, string> dic = GetPrototypeDictionary(data, "permission");
        foreach (KeyValuePair<string, string> item in dic)
        {
            permission.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        base.OnLoadData(data);
    }
}
