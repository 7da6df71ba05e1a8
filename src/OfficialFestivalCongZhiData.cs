/*
 * Holds the festival recharge state and updates it in place from a decoded server map. setData
 * overwrites only the parts whose keys are present, so a partial answer keeps the rest.
 */
using System.Collections.Generic;

/// <summary>
/// 节日充值送元宝(春节、劳动节)
/// </summary>
public class OfficialFestivalCongZhiData
{
    /// <summary>
    /// 活动期间的总充值
    /// </summary>
    public int PayTotal;

    /// <summary>
    /// 已领取的档位(SpringChargePrototype)
    /// </summary>
    public List<int> AlreadyReceiveList;

    public OfficialFestivalCongZhiData()
    {
        AlreadyReceiveList = new List<int>();
    }

    public void setData(Dictionary<string, object> dicData)
    {
        if (dicData.ContainsKey("payTotal"))
        {
            // Parsing the text form accepts any numeric type the decoder produced, as long as it
            // prints as an integer.
            PayTotal = int.Parse(dicData["payTotal"].ToString());
        }

        if (dicData.ContainsKey("rewardList"))
        {
            // The list is cleared before it is refilled so that it mirrors the answer; an empty
            // rewardList empties it.
            AlreadyReceiveList.Clear();
            List<object> rewardArray = dicData["rewardList"] as List<object>;
            foreach (object o in rewardArray)
            {
                AlreadyReceiveList.Add(int.Parse(o.ToString()));
            }
        }
    }

    public override string ToString()
    {
        return string.Format("[OfficialFestivalCongZhiData: PayTotal={0}, AlreadyReceiveList={1}]", PayTotal, AlreadyReceiveList.Count);
    }
}
