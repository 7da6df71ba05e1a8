/*
 * Holds free and paid draw counts and the event window. Values are set through the four-value
 * constructor or updated by setData, which changes only fields whose keys are present.
 */
using System.Collections.Generic;
/// <summary>
/// 探宝
/// </summary>
public class OfficialEventsExploreData
{
    /// <summary>
    /// 免费抽奖
    /// </summary>
    public int FreeNum;

    /// <summary>
    /// 钻石抽奖
    /// </summary>
    public int GoldNum;

    /// <summary>
    /// 开始时间
    /// </summary>
    public long StartTime;

    /// <summary>
    /// 结束时间
    /// </summary>
    public long EndTime;

    public OfficialEventsExploreData()
    {

    }

    public OfficialEventsExploreData(int freeNum,int goldNum,long startTime,long endTime)
    {
        this.FreeNum = freeNum;
        this.GoldNum = goldNum;
        this.StartTime = startTime;
        this.EndTime = endTime;
    }

    public void setData(Dictionary<string, object> dicData)
    {
        // Values are parsed from their string form, so numbers and numeric strings both work. A
        // missing key keeps the current value, which is 0 on a fresh object.
        if (dicData.ContainsKey("freeNum"))
        {
            FreeNum = int.Parse(dicData["freeNum"].ToString());
        }

        if (dicData.ContainsKey("goldNum"))
        {
            GoldNum = int.Parse(dicData["goldNum"].ToString());
        }

        if (dicData.ContainsKey("startTime"))
        {
            StartTime = long.Parse(dicData["startTime"].ToString());
        }

        if (dicData.ContainsKey("endTime"))
        {
            EndTime = long.Parse(dicData["endTime"].ToString());
        }
    }

    public override string ToString()
    {
        // GoldNum is not included in this text.
        return string.Format("[OfficialEventsWealData: freeNum={0}, StartTime={1},EndTime={2} ]", FreeNum,StartTime,EndTime);
    }


}
