/*
 * Holds limited-time purchase data: the event window, offered items built from "shopList" and
 * purchased ids from "buyList". Both lists are created on the first setData call and then reused,
 * cleared and refilled whenever their key appears.
 */
using System.Collections.Generic;

/// <summary>
/// 限时抢购
/// </summary>
public class OfficialEventsTimeLimitBuyData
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
    public List<TimeLimitBuyItemData> ItemList;

    
    /// <summary>
    /// Ids parsed from "buyList"; null until setData runs.
    /// </summary>
    public List<int> BuyList;

    public OfficialEventsTimeLimitBuyData()
    {

    }

    public void setData(Dictionary<string, object> dicData)
    {
        // The lists stay null between construction and the first setData call, so readers must not
        // use them before data arrives.
        if (ItemList == null)
        {
            ItemList = new List<TimeLimitBuyItemData>();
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

        if (dicData.ContainsKey("shopList"))
        {
            ItemList.Clear();
            List<object> pidList = dicData["shopList"] as List<object>;
            // "shopList" must hold a list. Each entry is cast to a dictionary and passed to
            // TimeLimitBuyItemData.
            foreach (object o in pidList)
            {
                Dictionary<string, object> dic = o as Dictionary<string, object>;
                TimeLimitBuyItemData timeLimitBuy = new TimeLimitBuyItemData(dic);
                ItemList.Add(timeLimitBuy);
            }
        }

        if (dicData.ContainsKey("buyList"))
        {
            BuyList.Clear();
            List<object> ids = dicData["buyList"] as List<object>;
            foreach (object s in ids)
            {
               BuyList.Add(int.Parse(s.ToString()));
            }
        }
    }
}
