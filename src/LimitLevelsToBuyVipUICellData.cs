/*
 * Holds the data for one VIP row. The constructor stores the act id, VIP level and prototype, then
 * selects that level's reward, price and original-price dictionaries. Any level missing from a
 * table leaves the matching field null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 数据源结构
/// </summary>
public class LimitLevelsToBuyVipUICellData
{
    /// <summary>
    /// VIP所需奖励列表
    /// </summary>
    public Dictionary<int, int> dicRewardList;
    /// <summary>
    /// VIP购买进价
    /// </summary>
    public Dictionary<int, int> dicPriceList;
    /// <summary>
    /// VIP购买原价
    /// </summary>
    public Dictionary<int, int> dicOldPriceList;
    /// <summary>
    /// 当前活动ID
    /// </summary>
    public int actId;
    /// <summary>
    /// Vip等级
    /// </summary>
    public int vip;
    //整录数据
    public LimitDungeonVipPackagePrototype limitDungeonVipPackagePrototype;

    /// <summary>
    /// The prototype must not be null, because it is dereferenced right away. The selected
    /// dictionaries are the prototype's own instances rather than copies, so changes to them show
    /// up in both places.
    /// </summary>
    public LimitLevelsToBuyVipUICellData(int actId,int vip, LimitDungeonVipPackagePrototype prototype) 
    {
        this.actId = actId;
        this.vip = vip;
        this.limitDungeonVipPackagePrototype = prototype;
        if (limitDungeonVipPackagePrototype.dicRewardList.ContainsKey(vip))
        {
            dicRewardList = limitDungeonVipPackagePrototype.dicRewardList[vip];
        }
        
        if (limitDungeonVipPackagePrototype.dicPriceList.ContainsKey(vip))
        {
            dicPriceList = limitDungeonVipPackagePrototype.dicPriceList[vip];
        }
        
        if (limitDungeonVipPackagePrototype.dicOldPriceList.ContainsKey(vip))
        {
            dicOldPriceList = limitDungeonVipPackagePrototype.dicOldPriceList[vip];
        }
    }
}
