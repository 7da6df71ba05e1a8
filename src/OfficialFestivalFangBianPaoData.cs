/*
 * Keeps the remaining and free counts for the two firecracker kinds, updated in place by setData
 * from a decoded server map. Each of the four keys is read only when present, so any count missing
 * from an answer keeps its earlier value.
 */
using System.Collections.Generic;

/// <summary>
/// 放鞭炮(春节)和五一点赞: 剩余次数和免费次数
/// </summary>
public class OfficialFestivalFangBianPaoData
{
    /// <summary>
    /// 铜钱鞭炮剩余免费次数
    /// </summary>
    public int RedFreeCount;

    /// <summary>
    /// 铜钱鞭炮剩余次数
    /// </summary>
    public int RedMaxCount;

    /// <summary>
    /// 元宝鞭炮剩余免费次数
    /// </summary>
    public int GoldFreeCount;

    /// <summary>
    /// 元宝鞭炮剩余次数
    /// </summary>
    public int GoldMaxCount;

    /// <summary>
    /// dicData must not be null, since ContainsKey is called on it directly.
    /// </summary>
    public void setData(Dictionary<string, object> dicData)
    {
        if (dicData.ContainsKey("redFreeCount"))
        {
            // Text that is not an integer throws FormatException, and any counts already assigned
            // before it stay changed.
            RedFreeCount = int.Parse(dicData["redFreeCount"].ToString());
        }
        if (dicData.ContainsKey("redMaxCount"))
        {
            RedMaxCount = int.Parse(dicData["redMaxCount"].ToString());
        }
        if (dicData.ContainsKey("goldFreeCount"))
        {
            GoldFreeCount = int.Parse(dicData["goldFreeCount"].ToString());
        }
        if (dicData.ContainsKey("goldMaxCount"))
        {
            GoldMaxCount = int.Parse(dicData["goldMaxCount"].ToString());
        }
    }

    public override string ToString()
    {
        return string.Format("[OfficialFestivalFangBianPaoData: RedFreeCount={0}, RedMaxCount={1}, GoldFreeCount={2}, GoldMaxCount={3}]", RedFreeCount, RedMaxCount, GoldFreeCount, GoldMaxCount);
    }
}
