/*
 * Models exchange offers. ExchangeItemData holds one offer's counts, refresh cost, required goods
 * and result, and OfficialEventsExchangeData holds the event window and the list of offers. Both
 * fill themselves through setData, which changes only fields whose keys are present, so a partial
 * update keeps earlier values. Each list is rebuilt from scratch whenever its key appears.
 */
using System.Collections.Generic;
/// <summary>
/// 兑换数据
/// </summary>
public class ExchangeItemData
{
    /// <summary>
    /// pid
    /// </summary>
    public int Pid;

    /// <summary>
    /// 次数
    /// </summary>
    public int Num;

    /// <summary>
    /// 个数
    /// </summary>
    public int MaxNum;

    /// <summary>
    /// 玩家刷新限制次数
    /// </summary>
    public int RefrushNum;

    /// <summary>
    /// 刷新消耗钻石
    /// </summary>
    public int Gold;

    /// <summary>
    /// 兑换所需物品列表
    /// </summary>
    public List<GoodsBean> WantList;

    /// <summary>
    /// 兑换结果
    /// </summary>
    public GoodsBean result;

    public ExchangeItemData()
    {
        // WantList is never null after construction, so callers can iterate it before any data
        // arrives.
        WantList = new List<GoodsBean>();
    }

    public ExchangeItemData(Dictionary<string, object> dicData)
    {
        WantList = new List<GoodsBean>();
        // The list must exist before setData runs, because setData clears and fills it.
        setData(dicData);
    }

    public void setData(Dictionary<string, object> dicData)
    {
        if (dicData.ContainsKey("pid"))
        {
            Pid = int.Parse(dicData["pid"].ToString());
        }
        
        if (dicData.ContainsKey("num"))
        {
            Num = int.Parse(dicData["num"].ToString());
        }

        if (dicData.ContainsKey("maxNum"))
        {
            MaxNum = int.Parse(dicData["maxNum"].ToString());
        }

        if (dicData.ContainsKey("refrushNum"))
        {
            RefrushNum = int.Parse(dicData["refrushNum"].ToString());
        }
        
        if (dicData.ContainsKey("gold"))
        {
            Gold =int.Parse(dicData["gold"].ToString());
        }

        if (dicData.ContainsKey("result"))
        {
            // Replaced only when "result" is present; otherwise the previous result, or null,
            // remains.
            result = new GoodsBean(dicData["result"] as Dictionary<string, object>);
        }

        if (dicData.ContainsKey("wantList"))
        {
            // The list is cleared before the null check, so a "wantList" value that is empty, null
            // or not a list leaves WantList empty.
            WantList.Clear();
            List<object> wantArray = dicData["wantList"] as List<object>;
            if (wantArray!=null&&wantArray.Count>0)
            {
                foreach (object o in wantArray)
                {
                    // Each entry is cast to a dictionary and wrapped in a new GoodsBean. Entries
                    // that are not dictionaries are passed on as null.
                    WantList.Add(new GoodsBean(o as Dictionary<string, object>));
                }
            }
        }
    }
}

/// <summary>
/// 兑换数据列表
/// </summary>
public class OfficialEventsExchangeData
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
    /// 兑换数据列表
    /// </summary>
    public List<ExchangeItemData> ExchangeItemDataList;



    public OfficialEventsExchangeData()
    {

        ExchangeItemDataList = new List<ExchangeItemData>();
    }


    public void setData(Dictionary<string, object> dicData)
    {
        if (dicData.ContainsKey("startTime"))
        {
            StartTime = long.Parse(dicData["startTime"].ToString());
        }
        
        if (dicData.ContainsKey("endTime"))
        {
            EndTime = long.Parse(dicData["endTime"].ToString());
        }

        if (dicData.ContainsKey("exchanges"))
        {
            // Each update creates new ExchangeItemData objects, so references to old items are not
            // refreshed.
            ExchangeItemDataList.Clear();
            List<object> wantArray = dicData["exchanges"] as List<object>;
            if (wantArray != null && wantArray.Count > 0)
            {
                foreach (object o in wantArray)
                {
                    ExchangeItemDataList.Add(new ExchangeItemData(o as Dictionary<string, object>));
                }
            }
        }
    }
}
