/*
 * Holds the recharge event's state: total paid, claimed reward ids and the event window. setData
 * updates these in place for each key that is present.
 */
using System.Collections.Generic;
/// <summary>
/// 持续充值
/// </summary>
public class OfficialEventsPayData
{
    /// <summary>
    /// 总充值
    /// </summary>
    public int PayTotal;

    /// <summary>
    /// 领取状态列表
    /// </summary>
    public List<int> RewardList;

    /// <summary>
    /// 开始时间
    /// </summary>
    public long StartTime;

    /// <summary>
    /// 结束时间
    /// </summary>
    public long EndTime;


    public OfficialEventsPayData()
    {
        // Created here, so the list is never null unless reassigned; setData only clears and
        // refills it.
        RewardList = new List<int>();
    }

    public void setData(Dictionary<string, object> dicData)
    {
        if (dicData.ContainsKey("payTotal"))
        {
            PayTotal = int.Parse(dicData["payTotal"].ToString());
        }

        if (dicData.ContainsKey("rewardList"))
        {
            // An empty, null or non-list "rewardList" leaves the list empty. Each entry is parsed
            // from its string form.
            RewardList.Clear();
            List<object> rewardArray = dicData["rewardList"] as List<object>;
            if (rewardArray != null && rewardArray.Count > 0)
            {
                foreach (object o in rewardArray)
                {
                    RewardList.Add(int.Parse(o.ToString()));
                }
            }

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
        // Reward ids are not included.
        return string.Format("[OfficialEventsWealData: PayTotal={0}, StartTime={1},EndTime={2} ]", PayTotal,StartTime,EndTime);
    }


}
