/*
 * Holds a VIP discount shop: the event window, purchased ids read from "historyList" and shop
 * items from "shopList". Both lists are created on the first setData call and then cleared and
 * refilled whenever their key is present.
 */
using System.Collections.Generic;
/// <summary>
/// VIP折扣商店
/// </summary>
public class OfficialEventsVipDiscountShopData
{
    /// <summary>
    /// 开始时间
    /// </summary>
    public long StartTime;

    /// <summary>
    /// 结束时间
    /// </summary>
    public long EndTime;

    /// <summary>
    /// 抢购数据
    /// </summary>
    public List<int> BuyList;
    /// <summary>
    /// 商品列表
    /// </summary>
    public List<OfficialEventsVipDiscountShopItemData> ItemList;

    public OfficialEventsVipDiscountShopData()
    {

    }

    public void setData(Dictionary<string, object> dicData)
    {
        if (ItemList == null)
        {
            // The lists are null until the first setData call.
            ItemList = new List<OfficialEventsVipDiscountShopItemData>();
        }

        if (BuyList == null)
        {
            BuyList = new List<int>();
        }

        if (dicData.ContainsKey("startTime"))
        {
            StartTime = long.Parse(dicData["startTime"].ToString());
        }

        if (dicData.ContainsKey("endTime"))
        {
            EndTime = long.Parse(dicData["endTime"].ToString());
        }


        if (dicData.ContainsKey("historyList"))
        {
            BuyList.Clear();
            // Purchase ids come from "historyList", not from a "buyList" key. The value must be a
            // list, and each entry is parsed from its string form.
            List<object> ids = dicData["historyList"] as List<object>;
            foreach (object s in ids)
            {
                BuyList.Add(int.Parse(s.ToString()));
            }
        }

        if (dicData.ContainsKey("shopList"))
        {
            ItemList.Clear();
            List<object> pidList = dicData["shopList"] as List<object>;
            foreach (object o in pidList)
            {
                // The raw entry object is passed on as is, without a dictionary cast.
                OfficialEventsVipDiscountShopItemData timeLimitBuy = new OfficialEventsVipDiscountShopItemData( o);
                ItemList.Add(timeLimitBuy);
            }
        }
    }
}
