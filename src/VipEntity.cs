/*
 * Holds a player's VIP level, login reward, the claimed level rewards and the privilege-to-level
 * map, filled from a reply dictionary by setData, which also writes the level into
 * PlayerPropertyData.
 */
using System.Collections.Generic;

/// <summary>
/// Vip实体类
/// </summary>
public class VipEntity
{
    public VipEntity()
    {
        vipReward = new List<int>();
        permission = new Dictionary<int, int>();
    }

    public VipEntity(Dictionary<string, object> dicData)
    {
        vipReward = new List<int>();
        permission = new Dictionary<int, int>();
        // Collections are created first because setData clears and fills them.
        setData(dicData);
    }

    /// <summary>
    /// Vip级别
    /// </summary>
	public int vipLevel
    {
        get;
        set;
    }

    /// <summary>
    /// Vip登录现金奖励
    /// </summary>
    public int vipLoginReward
    {
        get;
        set;
    }

    /// <summary>
    /// 已领取Vip等级现金奖励列表
    /// </summary>
    public List<int> vipReward;

    /// <summary>
    /// 拥有的特权Vip等级字典
    /// Key为Vip特权ID，Value为对应Vip特权需求的Vip等级
    /// </summary>
    public Dictionary<int, int> permission;

    /// <summary>
    /// 设置vip信息
    /// </summary>
    /// <param name="dicData"></param>
    public void setData(Dictionary<string, object> dicData)
    {
        // vipLevel is the only required key; the other three are applied only when present, so
        // missing ones keep their earlier values.
        vipLevel = int.Parse(dicData["vipLevel"].ToString());
        PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.Vip, vipLevel);

        if (dicData.ContainsKey("vipLoginReward"))
        {
            vipLoginReward = int.Parse(dicData["vipLoginReward"].ToString());
        }

        if (dicData.ContainsKey("vipReward"))
        {
            vipReward.Clear();
            List<object> vipRewardList = dicData["vipReward"] as List<object>;
            for (int i = 0; i < vipRewardList.Count; i++)
            {
                vipReward.Add(int.Parse(vipRewardList[i].ToString()));
            }
        }

        if (dicData.ContainsKey("permission"))
        {
            permission.Clear();
            Dictionary<string, object> permissionDic = dicData["permission"] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> succeed in permissionDic)
            {
                // String keys are parsed to integers; example: key 5 with value 3 sets
                // permission[5] to 3.
                permission[int.Parse(succeed.Key)] = int.Parse(succeed.Value.ToString());
            }
        }
    }
}
