/*
 * Holds the spending event's state: total spent, received reward ids and the event window. setData
 * updates only fields whose keys appear, and rebuilds RewardList from scratch when "rewardList" is
 * present.
 */
using System.Collections.Generic;

/// <summary>
/// 消费抽奖
/// </summary>
public class OfficialEventsExpenseData
{
    /// <summary>
    /// 总消费
    /// </summary>
    public int ExpenseTotal;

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


    public OfficialEventsExpenseData()
    {
        RewardList = new List<int>();
    }

    public void setData(Dictionary<string, object> dicData)
    {

        // Logs whether the key exists (True or False), not the list's length.
        GameDebug.Log("RewardList length:" + dicData.ContainsKey("rewardList"));

        if (dicData.ContainsKey("expenseTotal"))
        {
            ExpenseTotal = int.Parse(dicData["expenseTotal"].ToString());
        }

        if (dicData.ContainsKey("rewardList"))
        {
            // The list is cleared first, so an empty or non-list value leaves no ids. Each entry
            // is parsed from its string form, so both 3 and "3" become 3.
            RewardList.Clear();
            List<object> rewardArray = dicData["rewardList"] as List<object>;
            if (rewardArray != null && rewardArray.Count > 0)
            {
                foreach (object o in rewardArray)
                {
                    RewardList.Add(int.Parse(o.ToString()));
                }
            }

            GameDebug.Log("RewardList length:" + RewardList.Count);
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
        // Reports ExpenseTotal and the two times, leaving out the reward ids.
        return string.Format("[OfficialEventsWealData: ExpenseTotal={0}, StartTime={1},EndTime={2} ]", ExpenseTotal, StartTime, EndTime);
    }


}
