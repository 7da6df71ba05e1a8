/*
 * Holds one exchange shop entry, a template id with its remaining count, parsed from server JSON
 * by GetShopItemData. After construction, only SetExchangeShopNum changes the count.
 */
using System.Collections.Generic;

/// <summary>
/// 兑换商店的物品信息类
/// </summary>
public class ExchangeShopItemData
{
    public int TemplateId { get; private set; }
    public int Num { get; private set; } 

    public ExchangeShopItemData(int id, int num)
    {
        TemplateId = id;
        Num = num;
    }

    /// <summary>
    /// 获取兑换物品的信息数据
    /// </summary>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    public static ExchangeShopItemData GetShopItemData(Dictionary<string, object> jsonData)
    {
        // pid and num must both be present and numeric, otherwise the lookup or int.Parse throws.
        int templateId = int.Parse(jsonData["pid"].ToString());
        int num = int.Parse(jsonData["num"].ToString());

        ExchangeShopItemData itemData = new ExchangeShopItemData(templateId, num);
        return itemData;
    }

    /// <summary>
    /// 设置物品在兑换商店中剩余的数量
    /// </summary>
    /// <param name="num"></param>
    public void SetExchangeShopNum(int num)
    {
        Num = num;
    }
}
