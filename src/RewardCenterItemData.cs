/*
 * Holds one reward-center entry parsed from the server: its id, send time, type and goods.
 * GetRewardCenterItemData reads each field and turns every goods entry into a GoodsBean through
 * GoodsBean.GetGoodsBean. The constructor then looks up the RewardCenterPrototype keyed by the
 * type.
 */
using System;
using System.Collections.Generic;

public class RewardCenterItemData
{
    /// <summary>
    /// Looked up once in the constructor, with Type as the key.
    /// </summary>
    public RewardCenterPrototype rewardCenterPrototype;
    /// <summary>
    /// Starts empty, so a null list argument leaves an empty list rather than null.
    /// </summary>
    public List<GoodsBean> goodsList = new List<GoodsBean>();

    public RewardCenterItemData(long id, long time, List<GoodsBean> list, int type)
    {
        RewardID = id;
        Time = time;
        // A non-null list is stored as the same instance the caller passed.
        if (list != null)
        {
            goodsList = list;
        }
        Type = type;
        // Type is set first because the lookup reads it.
        rewardCenterPrototype = PrototypeManager.Instance.GetPrototype<RewardCenterPrototype>(Type);
    }

    /// <summary>
    /// 奖励编号
    /// </summary>
    public long RewardID { get; private set; }

    /// <summary>
    /// 发送奖励时间
    /// </summary>
    public long Time { get; private set; }

    public int Type { get; private set; }

    /// <summary>
    /// All four keys are required. An empty "goodsList" yields an entry with no goods.
    /// </summary>
    public static RewardCenterItemData GetRewardCenterItemData(Dictionary<string, object> dicData)
    {
        long RewardID = long.Parse(dicData["rewardID"].ToString());
        long time = long.Parse(dicData["time"].ToString());
        int type = int.Parse(dicData["type"].ToString());
        List<object> goodsList = dicData["goodsList"] as List<object>;
        List<GoodsBean> list = new List<GoodsBean>();
        foreach (object p in goodsList)
        {
            Dictionary<string, object> d = p as Dictionary<string, object>;
            GoodsBean goods = GoodsBean.GetGoodsBean(d);
            list.Add(goods);
        }
        RewardCenterItemData itemData = new RewardCenterItemData(RewardID, time, list, type);
        return itemData;
    }
}
