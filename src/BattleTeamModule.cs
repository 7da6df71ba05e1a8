/*
 * Manages the player's own battle team on top of BaseTeamModule. It turns formation and team slots
 * into parallel lists of prototype IDs, with -1 for empty slots, by looking heroes up in
 * HeroModule. It also tracks which friendship (情缘) bonuses are active across the team heroes.
 * ReCalcActivatedFriendship compares the current team against the stored set and reports bonuses
 * that were gained or lost. The stored set is created in OnLoad, so that comparison must run after
 * the module has loaded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 战斗小队管理
/// </summary>
public class BattleTeamModule : BaseTeamModule
{
    /// <summary>
    /// Maps friendship prototype ID to the flag counted as active at the last recalculation.
    /// ReCalcActivatedFriendship replaces it with a copy of the new set whenever something changed.
    /// </summary>
    private Dictionary<int, FriendshipFlag> dicActivatedFriendShip; //已激活的情缘
    /// <summary>
    /// Set to true after the first ReCalcActivatedFriendship call. Until then, a detected change is
    /// stored but reported as false, so the initial population of the set is not announced.
    /// </summary>
    private bool isFirst;//是否第一次传过来
    public BattleTeamModule()
    {

    }

    protected override void OnLoad()
    {
        dicActivatedFriendShip = new Dictionary<int, FriendshipFlag>();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// This hides the base method instead of overriding it. A call through a BaseTeamModule or
    /// interface reference runs the base version, which does the same work here.
    /// </summary>
    public new void LoadServerSource(Dictionary<string, object> jsonData)
    {
        base.LoadServerSource(jsonData);
    }

    public new void ResetServerSource()
    {
        base.ResetServerSource();
    }

    public override List<int> GetTroopsPrototypeIDList()
    {
        List<int> retList = new List<int>();
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        // The result has one entry per formation slot in the same order. For example, troops [101,
        // 0, 205] become [prototype of 101, -1, prototype of 205].
        for (int i = 0; i < battleTroopsHeroList.Count; i++)
        {
            if (battleTroopsHeroList[i] != 0)
            {
                HeroItemData itemData = heroModule.GetHeroItemData(battleTroopsHeroList[i]);
                // The hero must exist in HeroModule. A non-zero ID with no item data would fail
                // here.
                retList.Add(itemData.heroPrototype.PrototypeId);
            }
            else
            {
                retList.Add(-1);
            }
        }
        return retList;
    }

    public override List<int> GetTeamHeroPrototypeIDList()
    {
        List<int> retList = new List<int>();
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        for (int i = 0; i < battleTeamHeroList.Count; i++)
        {
            if (battleTeamHeroList[i] != 0)
            {
                HeroItemData itemData = heroModule.GetHeroItemData(battleTeamHeroList[i]);
                retList.Add(itemData.heroPrototype.PrototypeId);
            }
            else
            {
                retList.Add(-1);
            }
        }
        return retList;
    }

    /// <summary>
    /// 获取英雄数据，上阵小队
    /// </summary>
    /// <param name="heroId"></param>
    /// <returns></returns>
    public override ItemData GetHeroItemData(long heroId)
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        return heroModule.GetHeroItemData(heroId);
    }

    #region 情缘
    /// <summary>
    /// 计算小队已激活的情缘
    /// </summary>
    private void LoadActivatedFriendship()
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        for (int j = 0; j < battleTeamHeroList.Count; j++)
        {
            HeroItemData itemData = heroModule.GetHeroItemData(battleTeamHeroList[j]);
            if (itemData == null)
            {
                continue;
            }
            for (int i = 0; i < itemData.friendshipFlags.Count; i++)
            {
                AddActivatedFriendship(dicActivatedFriendShip, itemData.friendshipFlags[i]);
            }
        }
    }

    /// <summary>
    /// 将情缘添加到情缘字典
    /// </summary>
    /// <param name="dicFriendship"></param>
    /// <param name="friendship"></param>
    /// <returns></returns>
    private bool AddActivatedFriendship(Dictionary<int, FriendshipFlag> dicFriendship, FriendshipFlag friendship)
    {
        // Only flags marked isActivate are stored, keyed by friendship prototype ID. When two
        // heroes carry the same friendship, the first one seen is kept and later ones return
        // false.
        if (friendship != null && dicFriendship != null && friendship.isActivate)
        {
            //对关联人物已激活后的情缘处理
            if (!dicFriendship.ContainsKey(friendship.friendShipPrototype.PrototypeId))
            {
                dicFriendship.Add(friendship.friendShipPrototype.PrototypeId, friendship);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 重新计算小队已激活的情缘
    /// </summary>
    /// <returns></returns>
    public bool ReCalcActivatedFriendship(out List<FriendshipFlag> activeteFriendship, out List<FriendshipFlag> unActivateFriendship)
    {
        // Both out lists are always allocated and filled, even when the method returns false.
        activeteFriendship = new List<FriendshipFlag>();
        unActivateFriendship = new List<FriendshipFlag>();
        Dictionary<int, FriendshipFlag> tempDic = new Dictionary<int, FriendshipFlag>();
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        for (int j = 0; j < battleTeamHeroList.Count; j++)
        {
            HeroItemData itemData = heroModule.GetHeroItemData(battleTeamHeroList[j]);
            if (itemData == null)
            {
                continue;
            }
            for (int i = 0; i < itemData.friendshipFlags.Count; i++)
            {
                AddActivatedFriendship(tempDic, itemData.friendshipFlags[i]);
            }
        }
        //循环查找新激活的情缘
        foreach (KeyValuePair<int, FriendshipFlag> kvp in tempDic)
        {
            if (!dicActivatedFriendShip.ContainsKey(kvp.Key))
            {
                activeteFriendship.Add(kvp.Value);
            }
        }
        //循环查找失效的情缘
        foreach (KeyValuePair<int, FriendshipFlag> kvp in dicActivatedFriendShip)
        {
            if (!tempDic.ContainsKey(kvp.Key))
            {
                unActivateFriendship.Add(kvp.Value);
            }
        }
        // No change at all leaves the stored set untouched, marks the first call as done and
        // returns false.
        if (activeteFriendship.Count < 1 && unActivateFriendship.Count < 1)
        {
            isFirst = true;
            return false;
        }

        // The stored set is copied, so later edits to tempDic do not alter it.
        dicActivatedFriendShip = new Dictionary<int, FriendshipFlag>(tempDic);
        // On the very first call that finds a difference, the new set is stored but false is
        // returned. For example, if the first call finds friendship 7 newly active, it stores {7}
        // and returns false. If a later call finds 7 gone, it puts it in unActivateFriendship and
        // returns true.
        if (!isFirst)
        {
            isFirst = true;
            return false;
        }
        return true;


    }
    #endregion
}
