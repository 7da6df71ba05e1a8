/*
 * Holds a snapshot of the festival gold totals that cannot be changed from outside. The static
 * factory reads the three counts from a decoded server map and builds a new object each call, so
 * OfficialFestivalModule replaces its reference with each answer instead of updating fields.
 */
using System.Collections.Generic;

/// <summary>
/// 情人节、愚人节的元宝累计: 钻石礼盒、整蛊魔盒和十连抽活动
/// </summary>
public class OfficialFestivalQingRenJieData
{
    public OfficialFestivalQingRenJieData(int goldNum, int drawGoldNum, int allGoldNum)
    {
        GoldNum = goldNum;
        DrawGoldNum = drawGoldNum;
        AllGoldNum = allGoldNum;
    }

    /// <summary>
    /// 还没有兑换的累计元宝
    /// </summary>
    public int GoldNum { get; private set; }

    /// <summary>
    /// 活动期间抽将消费的元宝
    /// </summary>
    public int DrawGoldNum { get; private set; }

    /// <summary>
    /// 活动期间的累计元宝
    /// </summary>
    public int AllGoldNum { get; private set; }

    /// <summary>
    /// Every key is optional and defaults to 0.
    /// </summary>
    public static OfficialFestivalQingRenJieData GetOfficialFestivalQingRenJieData(Dictionary<string, object> dicData)
    {
        // Each count starts at 0 and is overwritten only when its key is present. For example, a
        // map holding only goldNum 30 gives GoldNum 30, DrawGoldNum 0 and AllGoldNum 0.
        int goldNum = 0;
        if (dicData.ContainsKey("goldNum"))
        {
            goldNum = int.Parse(dicData["goldNum"].ToString());
        }
        int drawGoldNum = 0;
        if (dicData.ContainsKey("drawGoldNum"))
        {
            drawGoldNum = int.Parse(dicData["drawGoldNum"].ToString());
        }
        int allGoldNum = 0;
        if (dicData.ContainsKey("allGoldNum"))
        {
            allGoldNum = int.Parse(dicData["allGoldNum"].ToString());
        }
        // A new instance is built every time, so earlier snapshots held elsewhere keep their old
        // values.
        return new OfficialFestivalQingRenJieData(goldNum, drawGoldNum, allGoldNum);
    }

    public override string ToString()
    {
        return string.Format("[OfficialFestivalQingRenJieData: GoldNum={0}, DrawGoldNum={1}, AllGoldNum={2}]", GoldNum, DrawGoldNum, AllGoldNum);
    }
}
