/*
 * Tracks the draw-points event, filled in place by setData. Only fields whose keys are present are
 * updated, and the number of draws still available is then recomputed.
 */
using System.Collections.Generic;

/// <summary>
/// 抽取积分领取数据
/// </summary>
public class OfficialEventsDrawIntegralData
{
    /// <summary>
    /// 抽取次数
    /// </summary>
    public int DrawNum;

    /// <summary>
    /// 开始时间
    /// </summary>
    public long StartTime;

    /// <summary>
    /// 结束时间
    /// </summary>
    public long EndTime;

    /// <summary>
    /// 领取总量
    /// </summary>
    public int IntegralTotal;

    /// <summary>
    /// 限制总量
    /// </summary>
    public int MaxIntegral;

    /// <summary>
    /// 可领取数量
    /// </summary>
    public int CanDrawNum;

    public OfficialEventsDrawIntegralData()
    {

    }

    public void setData(Dictionary<string, object> dicData)
    {
        if (dicData.ContainsKey("drawNum"))
        {
            DrawNum = int.Parse(dicData["drawNum"].ToString());
        }

        if (dicData.ContainsKey("startTime"))
        {
            StartTime = long.Parse(dicData["startTime"].ToString());
        }

        if (dicData.ContainsKey("endTime"))
        {
            EndTime = long.Parse(dicData["endTime"].ToString());
        }

        if (dicData.ContainsKey("integralTotal"))
        {
            IntegralTotal = int.Parse(dicData["integralTotal"].ToString());
        }
        if (dicData.ContainsKey("maxIntegral"))
        {
            MaxIntegral = int.Parse(dicData["maxIntegral"].ToString());
        }
        // Every 10 points give one draw by integer division, minus the draws already used. For
        // example, 35 points with 2 draws gives 3 - 2 = 1, and 9 points with 1 draw gives -1.
        // Values from earlier calls are used for any key that is missing.
        CanDrawNum= IntegralTotal / 10-DrawNum;
    }
}
