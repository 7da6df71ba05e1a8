/*
 * Holds the monthly card's status, remaining days and claim status as ints. An instance is built
 * either directly or through the static factory, which runs setData on a fresh object.
 */
using System.Collections.Generic;
/// <summary>
/// 月卡体力数据
/// </summary>
public class OfficialEventsMonthCardData
{
    /// <summary>
    /// 开启状态
    /// </summary>
    public int Stat;

    /// <summary>
    /// 剩余天数
    /// </summary>
    public int Days;

    /// <summary>
    /// 领取状态
    /// </summary>
    public int Receive;

    public OfficialEventsMonthCardData()
    {

    }

    public OfficialEventsMonthCardData(int stat, int days, int receive)
    {
        Stat = stat;
        Days = days;
        Receive = receive;
    }

    public static OfficialEventsMonthCardData GetOfficialEventsMonthCardData(Dictionary<string, object> dicData)
    {
        // Keys missing from the data leave their fields at 0.
        OfficialEventsMonthCardData eventsData = new OfficialEventsMonthCardData();
        eventsData.setData(dicData);
        return eventsData;
    }
    
    public void setData(Dictionary<string, object> dicData)
    {
        // Each field changes only when its key is present, so repeated setData calls can apply
        // partial updates.
        if (dicData.ContainsKey("stat"))
        {
            Stat = int.Parse(dicData["stat"].ToString());
        }

        if (dicData.ContainsKey("days"))
        {
            Days = int.Parse(dicData["days"].ToString());
        }

        if (dicData.ContainsKey("receive"))
        {
            Receive = int.Parse(dicData["receive"].ToString());
        }
    }

    public override string ToString()
    {
        return string.Format("[OfficialEventsWealData: Stat={0}, Days={1},Receive={2} ]", Stat, Days, Receive);
    }


}
