/*
 * Holds a player's state in a timed draw event: name, score, purchase and free-draw counts,
 * timing, rank and an item prototype id. setData applies partial updates, keeping any field whose
 * key is missing, and derives the score gained since the previous update. GetLimitHeroPrototype
 * looks up and caches the prototype named by Pid.
 */
using System.Collections.Generic;

/// <summary>
/// 限时数据
/// </summary>
public class OfficialEventsTimeLimitData
{
    /// <summary>
    /// 当前玩家名
    /// </summary>
    public string Nick;

    /// <summary>
    /// 抽取积分
    /// </summary>
    public int Score;
    /// <summary>
    /// 当前抽取积分
    /// </summary>
    public int CurrentScore;
    /// <summary>
    /// 购买次数
    /// </summary>
    public int BuyNums;
    /// <summary>
    /// 免费抽取次数
    /// </summary>
    public int Free;
    /// <summary>
    /// 下次免费抽取时间
    /// </summary>
    public  long NextFreeTime;
    /// <summary>
    /// 活动开始时间
    /// </summary>
    public long StartTime;
    /// <summary>
    /// 活动结束时间
    /// </summary>
    public long EndTime;
    /// <summary>
    /// 当前排名
    /// </summary>
    public int Rank;

    /// <summary>
    /// 强化石pid
    /// </summary>
    public int Pid;
    /// <summary>
    /// 限时活动免费次数
    /// </summary>
    public int BuyFree;

    /// <summary>
    /// Cached lookup result for Pid, refreshed by GetLimitHeroPrototype when Pid changes.
    /// </summary>
    LimitHeroPrototype limitHeroPrototype;

    public OfficialEventsTimeLimitData()
    {
       
    }
    
    public OfficialEventsTimeLimitData(Dictionary<string, object> dicData)
    {
        // On a new object Score is 0, so the first CurrentScore equals the full score.
        setData(dicData);
    }

    public void setData(Dictionary<string, object> dicData)
    {
        if (dicData.ContainsKey("nick"))
        {
            Nick = dicData["nick"].ToString();
        }

        if (dicData.ContainsKey("score"))
        {
            int currentScore = int.Parse(dicData["score"].ToString());
            // CurrentScore is the gain since the last update. For example, a previous Score of 120
            // and a new "score" of 150 give 30, and a drop gives a negative value. Without
            // "score", the last gain is kept.
            CurrentScore = currentScore-Score;
            Score = currentScore;
        }

        if (dicData.ContainsKey("buyNums"))
        {
            BuyNums = int.Parse(dicData["buyNums"].ToString());
        }

        // The server key is the lowercase "buyfree".
        if (dicData.ContainsKey("buyfree"))
        {
            BuyFree = int.Parse(dicData["buyfree"].ToString());
        }

        if (dicData.ContainsKey("free"))
        {
            Free = int.Parse(dicData["free"].ToString());
        }
        
        if (dicData.ContainsKey("nextFreeTime"))
        {
            NextFreeTime =long.Parse(dicData["nextFreeTime"].ToString());
        }
        if (dicData.ContainsKey("startTime"))
        {
            StartTime = long.Parse(dicData["startTime"].ToString());
        }
        if (dicData.ContainsKey("endTime"))
        {
            EndTime = long.Parse(dicData["endTime"].ToString());
        }

        if (dicData.ContainsKey("rank"))
        {
            Rank = int.Parse(dicData["rank"].ToString());
        }

        if (dicData.ContainsKey("pid"))
        {
            Pid = int.Parse(dicData["pid"].ToString());
        }

    }

    public override string ToString()
    {
        // Reports only Score, BuyNums and EndTime.
        return string.Format("[OfficialEventsWealData: Score={0}, BuyNums={1},EndTime={2} ]", Score,BuyNums,EndTime);
    }

    // 强化石 
    public LimitHeroPrototype GetLimitHeroPrototype()
    {
        // The prototype is looked up again when nothing is cached or Pid has changed. If the
        // lookup returns null, it is retried on every call.
        if (limitHeroPrototype == null || Pid != limitHeroPrototype.PrototypeId)
        {
            limitHeroPrototype = PrototypeManager.Instance.GetPrototype<LimitHeroPrototype>(Pid);
        }
        return limitHeroPrototype;
    }


}
