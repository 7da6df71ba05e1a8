/*
 * Manages a limited-time discounted VIP package. OnLoad indexes the configuration prototypes from
 * table 1112 by DungeonID, and LoadServerSource replaces the server activity entries, which are
 * keyed by ActId. Every lookup by activity id goes against both dictionaries, so an activity id is
 * also used as a DungeonID key into the prototype table. ShowLimitLevelVipReward opens the display
 * UI only when both entries exist and no newbie guide is active, while IsBattleOverOpen rolls a
 * level-based chance after a battle. OnLoad has to run before server data arrives, because
 * LoadLimitLevelVipRewardData clears a dictionary that OnLoad creates.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 限时打折VIP礼包的逻辑
/// </summary>
public class LimitLevelsToBuyVipModule : BaseObject, ILoadServerSourceData
{
    /// <summary>
    /// 限时打折VIP礼包配置表
    /// </summary>
    private Dictionary<int, LimitDungeonVipPackagePrototype> limitDungeonVipPackagePrototypeList;

    /// <summary>
    /// 服务器下发的限时打折VIP礼包的基础配置表
    /// </summary>
    public Dictionary<int, LimitLevelsVipRewardData> limitLevelVipRewardList;

    public LimitLevelsToBuyVipModule()
    {
        this.AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        //加载此模块中需要用到的基础配置表
        Dictionary<int, LimitDungeonVipPackagePrototype> listL = PrototypeManager.Instance.GetPrototypeTable<LimitDungeonVipPackagePrototype>(1112);
        limitDungeonVipPackagePrototypeList = new Dictionary<int, LimitDungeonVipPackagePrototype>();
        foreach (var item in listL)
        {
            LimitDungeonVipPackagePrototype proto = item.Value;
            // The table is re-keyed by DungeonID rather than by its own key, and Add throws if two
            // prototypes share a DungeonID.
            limitDungeonVipPackagePrototypeList.Add(proto.DungeonID, proto);
        }
        // This starts empty, so activity lookups made before any server data arrives return null
        // instead of throwing.
        limitLevelVipRewardList = new Dictionary<int, LimitLevelsVipRewardData>();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// 加载服务器下发的数据
    /// </summary>
    /// <param name="jsonData"></param>
    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        LoadLimitLevelVipRewardData(jsonData);
    }

    /// <summary>
    /// 重置服务器下发的数据
    /// </summary>
    public void ResetServerSource()
    {
    }

    public void LoadLimitLevelVipRewardData(Dictionary<string, object> jd)
    {
        // The indexer throws if "actLimitRewardMapEntity" is missing, and the later ContainsKey
        // fails if the value is not a dictionary.
        Dictionary<string, object> json = jd["actLimitRewardMapEntity"] as Dictionary<string, object>;
        //限时打折VIP
        if (json.ContainsKey("actLimitList"))
        {
            List<object> actLimitList = json["actLimitList"] as List<object>;
            // Old entries are cleared only when actLimitList is present, so a payload without it
            // keeps the previous activities.
            limitLevelVipRewardList.Clear();
            for (int i = 0; i < actLimitList.Count; i++)
            {
                Dictionary<string, object> jData = actLimitList[i] as Dictionary<string, object>;
                LimitLevelsVipRewardData serverActiveData = LimitLevelsVipRewardData.GetLimitLevelsVipRewardData(jData);
                // Add throws if the same ActId appears twice in one list.
                limitLevelVipRewardList.Add(serverActiveData.ActId, serverActiveData);
                GameDebug.Log(serverActiveData);
            }
        }
    }

    /// <summary>
    /// 获取VIP可领取的Vip礼包奖励
    /// </summary>
    /// <param name="actId"></param>
    /// <param name="vipId"></param>
    /// <returns></returns>
    public Dictionary<int, GoodsBean> GetVipRewardList(int actId, int vipId)
    {
        Dictionary<int, GoodsBean> vipRewardList = new Dictionary<int, GoodsBean>();
        LimitDungeonVipPackagePrototype proto = GetLimitDungeonVipPackagePrototype(actId);
        // Returns an empty dictionary, never null, when there is no prototype or the VIP level has
        // no rewards configured.
        if (proto != null && proto.dicRewardList.ContainsKey(vipId))
        {
            Dictionary<int, int> rewardList = proto.dicRewardList[vipId];
            foreach (var item in rewardList)
            {
                GoodsBean bean = new GoodsBean(item.Key, item.Value);
                vipRewardList.Add(item.Key, bean);
            }
        }
        return vipRewardList;
    }

    public LimitDungeonVipPackagePrototype GetLimitDungeonVipPackagePrototype(int actId)
    {
        if (limitDungeonVipPackagePrototypeList.ContainsKey(actId))
        {
            return limitDungeonVipPackagePrototypeList[actId];
        }
        return null;
    }

    /// <summary>
    /// 获取服务器下发的活动数据
    /// </summary>
    /// <param name="actId"></param>
    /// <returns></returns>
    public LimitLevelsVipRewardData GetLimitLevelsVipRewardData(int actId)
    {
        if (limitLevelVipRewardList.ContainsKey(actId))
        {
            return limitLevelVipRewardList[actId];
        }
        return null;
    }

    /// <summary>
    /// 加载特定活动时间内的限时打折VIP奖励
    /// </summary>
    public void ShowLimitLevelVipReward(int actId)
    {
        // Both the server activity and its prototype must exist before the UI opens.
        if (!limitLevelVipRewardList.ContainsKey(actId))
        {
            return;
        }
        LimitDungeonVipPackagePrototype proto = GetLimitDungeonVipPackagePrototype(actId);
        if (proto == null)
        {
            return;
        }
        NewbieGuideModule module_2 = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        // The UI opens only when no guide UI is showing and the newbie guide has not started.
        if (!Game.Instance.GuideScene.isOpenGuideUI && !module_2.isNewGuideOpenUI && Game.Instance.GuideScene.guidState != NewbieGuideState.NewbieGuide_Start)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theLimitLevelsToBuyVipShowUI, new object[] { actId });
        }
    }

    /// <summary>
    /// 战斗结束后，开启限时礼包的概率
    /// </summary>
    public bool IsBattleOverOpen(int actId)
    {
        if (limitLevelVipRewardList.Count <= 0)
        {
            return false;
        }
        // The chance comes from the activity with the largest id, not from the actId argument. For
        // example, activities 3 and 7 give maxActId 7.
        int maxActId = 0;
        foreach (var dic in limitLevelVipRewardList)
        {
            if (dic.Key > maxActId)
            {
                maxActId = dic.Key;
            }
        }
        LimitDungeonVipPackagePrototype proto = GetLimitDungeonVipPackagePrototype(maxActId);
        if (proto == null)
        {
            return false;
        }
        // int.Parse throws if the stored level is not numeric.
        int majorLv = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        int rate = 0;
        // The first entry in enumeration order whose key is at or below the level wins, so entry
        // order matters. For example, with {50:30, 20:10} and level 35, the 50 entry is skipped
        // and rate becomes 10.
        foreach (var dic in proto.dicLevelRateList)
        {
            if (majorLv >= dic.Key)
            {
                rate = dic.Value;
                break;
            }
        }
        if (rate <= 0)
        {
            return false;
        }
        // Range with int arguments returns 0 to 99, so rate 30 succeeds on 70 to 99, which is 30
        // of 100 rolls. A rate of 100 or more always succeeds.
        int rateNums = UnityEngine.Random.Range(0, 100);
        GameDebug.Log("随机数=" + rateNums + "  当前几率=" + rate);
        if (rateNums >= (100 - rate))
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theLimitLevelsToBuyVipUI, new object[] { maxActId, true });
            return true;
        }
        return false;
    }
}
