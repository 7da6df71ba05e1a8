/*
 * Holds the recharge rebate's state: total paid, a state code, claimed reward ids and the event
 * window. setData updates the fields whose keys appear, and isReward checks whether an id was
 * claimed.
 */
using System.Collections.Generic;

/// <summary>
/// 充值返利
/// </summary>
public class OfficialEventsPayRewardData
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
    /// <summary>
    /// 状态
    /// </summary>
    public int State;


    public OfficialEventsPayRewardData()
    {
        RewardList = new List<int>();
    }

    public void setData(Dictionary<string, object> dicData)
    {
        if (dicData.ContainsKey("payTotal"))
        {
            PayTotal = int.Parse(dicData["payTotal"].ToString());
        }

       

        if (dicData.ContainsKey("state"))
        {
            // State keeps its previous value when the key is missing.
            State=int.Parse(dicData["state"].ToString());
        }

        if (dicData.ContainsKey("rewardList"))
        {
            // Rebuilt from scratch whenever the key is present, with each entry parsed from its
            // string form.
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
        // State and the reward ids are not included.
        return string.Format("[OfficialEventsWealData: PayTotal={0}, StartTime={1},EndTime={2} ]", PayTotal, StartTime, EndTime);
    }

    /// <summary>
    /// Returns true only when pid appears in RewardList, and false if the list is null. For
    /// example, pid 7 with RewardList [3, 7] returns true.
    /// </summary>
    public bool isReward(int pid)
    {
        if (RewardList!=null)
        {
            return  RewardList.Contains(pid);
        }
        return false;
    }
    
}
