/*
 * Keeps the client's equipment and equipment-shard inventories, keyed by id. LoadServerSource
 * fills them from a server payload, and the Got* handlers keep them current by parsing each server
 * reply and passing every record through SetEquipItemData or SetEquipShardItemData. The read
 * methods each build a new list from these dictionaries, filtered or sorted for a different
 * screen. Each equipment update calls HeroModule.RefreshHeroAllProperty, and
 * SetHeroEquipsProperties rebuilds the equip-sourced stats of team heroes from worn items and set
 * bonuses. OnLoad must run before any method that uses the cached hero or team module, and after
 * OnRelease the inventories and sell lists are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipsModule : BaseObject, ILoadServerSourceData
{
    /// <summary>
    /// Bag capacity, set only from the server's "maxEquipNum"; it is compared against the number of
    /// unworn items, not all items.
    /// </summary>
    public int equipMaxGuidNum = 0;
    /// <summary>
    /// Shard bag capacity from "maxFragmentNum"; it is compared against the number of distinct
    /// shard ids, not the sum of their Num counts.
    /// </summary>
    public int equipShardMaxGuidNum = 0;

    /// <summary>
    /// Holds worn and unworn equipment alike, keyed by equipment id from the server map keys or
    /// from SetEquipItemData.
    /// </summary>
    private Dictionary<long, EquipItemData> dicAllEquipList = new Dictionary<long, EquipItemData>();
    /// <summary>
    /// Keyed by shard id; each entry carries its own count in Num.
    /// </summary>
    private Dictionary<int, EquipShardItemData> dicAllEquipShardList = new Dictionary<int, EquipShardItemData>();

    /// <summary>
    /// AutoStrengthenEquip clears and refills this list on each call, and GetAutoStrengthenData
    /// hands out this same instance.
    /// </summary>
    public List<EquipAutoStrengthenItemData> autoStrengthenList = new List<EquipAutoStrengthenItemData>();
    /// <summary>
    /// Read in this class only by SendSellEquipMessage, which attaches it to the outgoing
    /// notification.
    /// </summary>
    public List<long> sellEquipList = new List<long>();
    public List<int> sellEquipShardList = new List<int>();
    public List<long> meltEquipList = new List<long>();

    public long CurrentRinseId = 0;
    public int CurrentRinseCount = 0;

    private HeroModule heroModule = null;
    private BattleTeamModule battleTeamModule = null;

    public EquipsModule():base()
    {
        AutoRegisterToModuleManager = true;
    }
    //=================法则属性============================

    public bool EquipsBagIsFull
    {
        // Worn items are not counted, so they take no bag slot: with capacity 30 and 30 unworn
        // items this is true, however many items are worn.
        get { return GetEquipListGuidNum() >= equipMaxGuidNum; }
    }

    public bool EquipsShardBagIsFull
    {
        get { return dicAllEquipShardList.Count >= equipShardMaxGuidNum; }
    }

    public int EquipsExpandCost
    {
        // Each slot above 30 adds 5: capacity 30 costs 25 and 35 costs 50. Capacities below 25
        // give a negative value.
        get { return (equipMaxGuidNum - 30) * 5 + 25; }
    }

    public int EquipShardExpandCost
    {
        // Each slot above 50 adds 5: capacity 50 costs 25 and 60 costs 75.
        get { return (equipShardMaxGuidNum - 50) * 5 + 25; }
    }
    //===================================================

    protected override void OnLoad()
    {
        // These cached modules are used by GetEquipPartList, SetHeroEquipsProperties and the
        // server handlers, so those calls need OnLoad to have run first.
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        // After release, every method that reads these collections throws NullReferenceException,
        // apart from GetEquipNum and GetEquipShardNum, which check for null. autoStrengthenList is
        // left intact.
        dicAllEquipList = null;
        dicAllEquipShardList = null;
        sellEquipList = null;
        sellEquipShardList = null;
        meltEquipList = null;
        base.OnRelease();
    }

    /// <summary>
    /// Each loader indexes "equipMapEntity" directly, so a payload without that key throws
    /// KeyNotFoundException before anything loads.
    /// </summary>
    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        //装备列表
        LoadEquipsListData(jsonData);
        //碎片列表
        LoadEquipShardListData(jsonData);
        //装备格子数量
        LoadEquipMaxGuidNumData(jsonData);
    }
    public void ResetServerSource()
    {
    }
    private void LoadEquipsListData(Dictionary<string, object> jd)
    {
        Dictionary<string, object> equipMapEntity = jd["equipMapEntity"] as Dictionary<string, object>;
        if (equipMapEntity.ContainsKey("equipMap"))
        {
            Dictionary<string, object> itemList = equipMapEntity["equipMap"] as Dictionary<string, object>;
            // The clear runs only when "equipMap" is present, so a payload without it keeps the
            // previous equipment. long.Parse throws on a key that is not numeric.
            dicAllEquipList.Clear();
            foreach (var item in itemList)
            {
                Dictionary<string, object> value = item.Value as Dictionary<string, object>;
                EquipItemData equipsItemData = EquipItemData.GetEquipItemData(value);
                dicAllEquipList.Add(long.Parse(item.Key), equipsItemData);
            }
        }
    }

    private void LoadEquipShardListData(Dictionary<string, object> jd)
    {
        Dictionary<string, object> equipMapEntity = jd["equipMapEntity"] as Dictionary<string, object>;
        if (equipMapEntity.ContainsKey("shardList"))
        {
            List<object> itemList = equipMapEntity["shardList"] as List<object>;
            // An absent or empty shard list leaves the old shard entries in place. Two entries
            // with the same ShardId make Add throw ArgumentException.
            if (itemList != null && itemList.Count > 0)
            {
                dicAllEquipShardList.Clear();
                for (int i = 0; i < itemList.Count; i++)
                {
                    Dictionary<string, object> value = itemList[i] as Dictionary<string, object>;
                    EquipShardItemData equipShardItemData = EquipShardItemData.GetEquipShardItemData(value);
                    dicAllEquipShardList.Add(equipShardItemData.ShardId, equipShardItemData);
                }
            }
        }
    }

    private void LoadEquipMaxGuidNumData(Dictionary<string, object> jd)
    {
        Dictionary<string, object> equipMapEntity = jd["equipMapEntity"] as Dictionary<string, object>;
        // Each value goes through ToString before int.Parse, so it parses whether the server
        // number arrives boxed as a number or as a string. A missing key throws.
        equipMaxGuidNum = int.Parse(equipMapEntity["maxEquipNum"].ToString());
        equipShardMaxGuidNum = int.Parse(equipMapEntity["maxFragmentNum"].ToString());
    }

    #region 碎片

    /// <summary>
    /// 获取碎片信息
    /// </summary>
    /// <param name="shardId"></param>
    /// <returns></returns>
    public EquipShardItemData GetEquipShardItemData(int shardId)
    {
        if (dicAllEquipShardList.ContainsKey(shardId))
        {
            return dicAllEquipShardList[shardId];
        }
        return null;
    }

    /// <summary>
    /// 设置碎片信息
    /// </summary>
    /// <param name="shardId"></param>
    /// <param name="equipShardItemData"></param>
    public void SetEquipShardItemData(int shardId, EquipShardItemData equipShardItemData)
    {
        // Three cases: an existing id with Num 0 is removed, an existing id with any other Num is
        // replaced, and a new id is added even when Num is 0. The record is read again afterwards,
        // so it and its equipmentComposePrototype must be non-null even when it is removed.
        if (dicAllEquipShardList.ContainsKey(shardId))
        {
            if (equipShardItemData.Num == 0)
            {
                dicAllEquipShardList.Remove(shardId);
            }
            else
            {
                dicAllEquipShardList[shardId] = equipShardItemData;
            }
        }
        else
        {
            dicAllEquipShardList.Add(shardId, equipShardItemData);
        }
        // Keeps the compose notice in step with the count. With ComposeNum 30, Num 30 adds the
        // notice and Num 29 removes it.
        if (equipShardItemData.Num >= equipShardItemData.equipmentComposePrototype.ComposeNum)
        {
            UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_EquipDebris, shardId, 1);
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_EquipDebris, (long)shardId);
        }
    }

    /// <summary>
    /// Unlike a Num-0 update through SetEquipShardItemData, this leaves the compose notice
    /// unchanged.
    /// </summary>
    public void RemoveEquipShardItemData(int shardId)
    {
        if (dicAllEquipShardList.ContainsKey(shardId))
        {
            dicAllEquipShardList.Remove(shardId);
        }
    }

    /// <summary>
    /// 获取碎片装备列表
    /// </summary>
    /// <returns></returns>
    public List<EquipShardItemData> GetEquipShardList()
    {
        // A copy of the values in dictionary enumeration order, with no sorting.
        List<EquipShardItemData> listData = new List<EquipShardItemData>(dicAllEquipShardList.Values);
        return listData;
    }

    /// <summary>
    /// Result order: shards that can be composed, by Quality descending; then short shards of
    /// Quality 5 or above, by Num descending; then the other short shards, by Num descending.
    /// Example with ComposeNum 30: A (Quality 6, Num 40), B (Quality 5, Num 10) and C (Quality 3,
    /// Num 20) come out as A, B, C, so C follows B despite its higher Num.
    /// </summary>
    public List<EquipShardItemData> GetEquipShardSortList()
    {
        List<EquipShardItemData> listData = new List<EquipShardItemData>(dicAllEquipShardList.Values);

        List<EquipShardItemData> canCompoundList = new List<EquipShardItemData>();
        List<EquipShardItemData> nCanCompoundList = new List<EquipShardItemData>();
        for (int i = 0; i < listData.Count; i++)
        {
            if (listData[i].Num >= listData[i].equipmentComposePrototype.ComposeNum)
            {
                canCompoundList.Add(listData[i]);
            }
            else
            {
                nCanCompoundList.Add(listData[i]);
            }
        }

        //可合成
        canCompoundList = canCompoundList.OrderByDescending(p => p.equipmentComposePrototype.Quality).ToList();
        //一部分是橙色及以下品阶装备碎片不足合成可以合成的，一部分是紫色以上品阶装备碎片不足合成的
        List<EquipShardItemData> nCanCompoundPurpleList = new List<EquipShardItemData>();
        List<EquipShardItemData> nCanCompoundOrangeList= new List<EquipShardItemData>();
        for (int i = 0; i < nCanCompoundList.Count; i++)
        {
            if (nCanCompoundList[i].equipmentComposePrototype.Quality >= 5)
            {
                nCanCompoundPurpleList.Add(nCanCompoundList[i]);
            }
            else
            {
                nCanCompoundOrangeList.Add(nCanCompoundList[i]);
            }
        }
        // OrderByDescending is stable, so shards with equal Num keep their dictionary enumeration
        // order.
        nCanCompoundPurpleList = nCanCompoundPurpleList.OrderByDescending(p => p.Num).ToList();
        nCanCompoundOrangeList = nCanCompoundOrangeList.OrderByDescending(p => p.Num).ToList();

        List<EquipShardItemData> listAll = new List<EquipShardItemData>();
        listAll.AddRange(canCompoundList);
        listAll.AddRange(nCanCompoundPurpleList);
        listAll.AddRange(nCanCompoundOrangeList);
        return listAll;
    }
    #endregion


    #region 装备
    /// <summary>
    /// 获取装备列表
    /// </summary>
    /// <returns></returns>
    public List<EquipItemData> GetEquipList()
    {
        // Worn items come first, then unworn. Within each part, items are grouped by Quality in
        // descending order, and each group is sorted by Part ascending.
        List<EquipItemData> haveHeroList = new List<EquipItemData>();
        List<EquipItemData> nHaveHeroList = new List<EquipItemData>();
        foreach (KeyValuePair<long, EquipItemData> pair in dicAllEquipList)
        {
            if (pair.Value.IsEquiped)
            {
                haveHeroList.Add(pair.Value);
            }
            else
            {
                nHaveHeroList.Add(pair.Value);
            }
        }
        //排序
        List<EquipItemData> listAll = new List<EquipItemData>();

        // The list is sorted by Quality before grouping, so groups are created from highest to
        // lowest quality. qualityDict maps each quality to the index of its group, which equals
        // the group's position in haveHeroListAry because listCount grows with every append.
        haveHeroList = haveHeroList.OrderByDescending(p =>p.equipmentPrototype.Quality).ToList();
        List<EquipItemData> sortedList = null;
        int listCount = 0;
        int existListIndex = 0;
        List<List<EquipItemData>> haveHeroListAry = new List<List<EquipItemData>>();
        Dictionary<int, int> qualityDict = new Dictionary<int, int>();
        for (int i = 0; i < haveHeroList.Count; i++)
        {
            if (qualityDict.TryGetValue(haveHeroList[i].equipmentPrototype.Quality, out existListIndex))
            {
                if (haveHeroListAry.Count > existListIndex)
                {
                    haveHeroListAry[existListIndex].Add(haveHeroList[i]);
                }
            }
            else
            {
                sortedList = new List<EquipItemData>();
                sortedList.Add(haveHeroList[i]);
                haveHeroListAry.Add(sortedList);
                qualityDict.Add(haveHeroList[i].equipmentPrototype.Quality, listCount);
                listCount++;
            }
        }
        for (int i = 0; i < haveHeroListAry.Count; i++)
        {
            // Example: worn items (Q5, Part 2), (Q3, Part 1) and (Q5, Part 1) sort to Q5 P2, Q5
            // P1, Q3 P1. They form groups Q5 [P2, P1] and Q3 [P1], and end as Q5 P1, Q5 P2, Q3 P1.
            // The effect is Quality descending, then Part ascending.
            haveHeroListAry[i] = haveHeroListAry[i].OrderBy(p => p.equipmentPrototype.Part).ToList();
            listAll.AddRange(haveHeroListAry[i]);
        }

        nHaveHeroList = nHaveHeroList.OrderByDescending(p => p.equipmentPrototype.Quality).ToList();
        // The counters and map are reset so that unworn groups are indexed from 0, independent of
        // the worn groups.
        listCount = 0;
        existListIndex = 0;
        qualityDict.Clear();
        List<List<EquipItemData>> nHaveHeroListAry = new List<List<EquipItemData>>();
        for (int i = 0; i < nHaveHeroList.Count; i++)
        {
            if (qualityDict.TryGetValue(nHaveHeroList[i].equipmentPrototype.Quality, out existListIndex))
            {
                if (nHaveHeroListAry.Count > existListIndex)
                {
                    nHaveHeroListAry[existListIndex].Add(nHaveHeroList[i]);
                }
            }
            else
            {
                sortedList = new List<EquipItemData>();
                sortedList.Add(nHaveHeroList[i]);
                nHaveHeroListAry.Add(sortedList);
                qualityDict.Add(nHaveHeroList[i].equipmentPrototype.Quality, listCount);
                listCount++;
            }
        }
        for (int i = 0; i < nHaveHeroListAry.Count; i++)
        {
            nHaveHeroListAry[i] = nHaveHeroListAry[i].OrderBy(p => p.equipmentPrototype.Part).ToList();
            listAll.AddRange(nHaveHeroListAry[i]);
        }

        return listAll;
    }

    /// <summary>
    /// 获取装备位置列表排序
    /// </summary>
    /// <param name="heroId"></param>
    /// <param name="partIndex"></param>
    /// <returns></returns>
    public List<EquipItemData> GetEquipPartList(long heroId, EnumEquipPart partIndex)
    {
        // Throws if heroModule has no data for heroId, because heroItemData is dereferenced
        // without a check.
        HeroItemData heroItemData = heroModule.GetHeroItemData(heroId);

        Dictionary<long, EquipItemData> newLink = new Dictionary<long, EquipItemData>();
        foreach (var item in dicAllEquipList)
        {
            if ((int)partIndex == item.Value.equipmentPrototype.Part)
            {
                // dicHeroEquips maps a part number to the equipment id in that slot. Only the item
                // this hero already wears in the slot is left out, so items worn by other heroes
                // stay in the list.
                if (heroItemData.dicHeroEquips.ContainsKey((int)partIndex))
                {
                    long equipId = heroItemData.dicHeroEquips[(int)partIndex];
                    if (item.Value.EquipId != equipId)
                    {
                        newLink.Add(item.Key, item.Value);
                    }
                }
                else
                {
                    newLink.Add(item.Key, item.Value);
                }
            }
        }

        // Ordered the same way as GetEquipList: items worn by other heroes first, then unworn
        // items, each by Quality descending and then Part ascending.
        List<EquipItemData> haveHeroList = new List<EquipItemData>();
        List<EquipItemData> nHaveHeroList = new List<EquipItemData>();
        foreach (var item in newLink)
        {
            if (item.Value.IsEquiped)
            {
                haveHeroList.Add(item.Value);
            }
            else
            {
                nHaveHeroList.Add(item.Value);
            }
        }

        //排序
        List<EquipItemData> listAll = new List<EquipItemData>();
        haveHeroList = haveHeroList.OrderByDescending(p => p.equipmentPrototype.Quality).ToList();
        List<EquipItemData> sortedList = null;
        int listCount = 0;
        int existListIndex = 0;
        List<List<EquipItemData>> haveHeroListAry = new List<List<EquipItemData>>();
        Dictionary<int, int> qualityDict = new Dictionary<int, int>();
        for (int i = 0; i < haveHeroList.Count; i++)
        {
            if (qualityDict.TryGetValue(haveHeroList[i].equipmentPrototype.Quality, out existListIndex))
            {
                if (haveHeroListAry.Count > existListIndex)
                {
                    haveHeroListAry[existListIndex].Add(haveHeroList[i]);
                }
            }
            else
            {
                sortedList = new List<EquipItemData>();
                sortedList.Add(haveHeroList[i]);
                haveHeroListAry.Add(sortedList);
                qualityDict.Add(haveHeroList[i].equipmentPrototype.Quality, listCount);
                listCount++;
            }
        }
        for (int i = 0; i < haveHeroListAry.Count; i++)
        {
            haveHeroListAry[i] = haveHeroListAry[i].OrderBy(p => p.equipmentPrototype.Part).ToList();
            listAll.AddRange(haveHeroListAry[i]);
        }

        nHaveHeroList = nHaveHeroList.OrderByDescending(p => p.equipmentPrototype.Quality).ToList();
        listCount = 0;
        existListIndex = 0;
        qualityDict.Clear();
        List<List<EquipItemData>> nHaveHeroListAry = new List<List<EquipItemData>>();
        for (int i = 0; i < nHaveHeroList.Count; i++)
        {
            if (qualityDict.TryGetValue(nHaveHeroList[i].equipmentPrototype.Quality, out existListIndex))
            {
                if (nHaveHeroListAry.Count > existListIndex)
                {
                    nHaveHeroListAry[existListIndex].Add(nHaveHeroList[i]);
                }
            }
            else
            {
                sortedList = new List<EquipItemData>();
                sortedList.Add(nHaveHeroList[i]);
                nHaveHeroListAry.Add(sortedList);
                qualityDict.Add(nHaveHeroList[i].equipmentPrototype.Quality, listCount);
                listCount++;
            }
        }
        for (int i = 0; i < nHaveHeroListAry.Count; i++)
        {
            nHaveHeroListAry[i] = nHaveHeroListAry[i].OrderBy(p => p.equipmentPrototype.Part).ToList();
            listAll.AddRange(nHaveHeroListAry[i]);
        }

        return listAll;
    }

    /// <summary>
    /// 获取装备分解列表
    /// </summary>
    /// <returns></returns>
    public List<EquipItemData> GetEquipSellList()
    {
        // Unworn items marked CanSell, in dictionary order, with no sorting.
        List<EquipItemData> listData = new List<EquipItemData>();
        foreach (KeyValuePair<long, EquipItemData> pair in dicAllEquipList)
        {
            if (pair.Value.IsEquiped == false && pair.Value.equipmentPrototype.CanSell == true)
            {
                listData.Add(pair.Value);
            }
        }
        return listData;
    }

    /// <summary>
    /// 获取装备碎片列表
    /// </summary>
    /// <returns></returns>
    public List<EquipShardItemData> GetEquipShardSellList()
    {
        // Every shard, with no filter; the same contents as GetEquipShardList.
        List<EquipShardItemData> listData = new List<EquipShardItemData>(dicAllEquipShardList.Values);
        return listData;
    }

    /// <summary>
    /// 获取装备熔解列表
    /// </summary>
    /// <param name="meltType"></param>
    /// <returns></returns>
    public List<EquipItemData> GetEquipMeltList(EnumMeltType meltType)
    {
        List<EquipItemData> listData = new List<EquipItemData>();
        List<EquipItemData> allList = new List<EquipItemData>(dicAllEquipList.Values);
        // Sorts by ascending Quality. List.Sort is not stable, so the order among items of equal
        // quality is undefined.
        allList.Sort((x, y) =>
        {
            return x.equipmentPrototype.Quality.CompareTo(y.equipmentPrototype.Quality);
        });
        foreach (EquipItemData data in allList)
        {
            if (data.IsEquiped == false)
            {
                // Only unworn items qualify. meltList needs CanResolve; rebirthList needs
                // CanRebirth and a StrengLevel above 1. Any other meltType yields an empty list.
                if (meltType == EnumMeltType.meltList)
                {
                    if (data.equipmentPrototype.CanResolve == true)
                    {
                        listData.Add(data);
                    }
                }
                else if (meltType == EnumMeltType.rebirthList)
                {
                    if (data.equipmentPrototype.CanRebirth == true && data.StrengLevel > 1)
                    {
                        listData.Add(data);
                    }
                }
            }
        }
        return listData;
    }

    /// <summary>
    /// 获取装备列表占用格子数量
    /// </summary>
    /// <returns></returns>
    public int GetEquipListGuidNum()
    {
        // Counts unworn items only, matching EquipsBagIsFull.
        int num = 0;
        foreach (KeyValuePair<long, EquipItemData> pair in dicAllEquipList)
        {
            if (pair.Value.IsEquiped == false)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// 获取装备信息
    /// </summary>
    /// <param name="equipId"></param>
    /// <returns></returns>
    public EquipItemData GetEquipItemData(long equipId)
    {
        if (dicAllEquipList.ContainsKey(equipId))
        {
            return dicAllEquipList[equipId];
        }
        return null;
    }

    /// <summary>
    /// 获取自动强化的参数保存
    /// </summary>
    /// <returns></returns>
    public List<EquipAutoStrengthenItemData> GetAutoStrengthenData()
    {
        // Returns the live list, not a copy, so the next AutoStrengthenEquip call empties and
        // refills what the caller holds.
        return autoStrengthenList;
    }

    /// <summary>
    /// 设置装备信息
    /// </summary>
    /// <param name="equipId"></param>
    /// <param name="equipItemData"></param>
    public void SetEquipItemData(long equipId, EquipItemData equipItemData)
    {
        // A new id with Quality 5 or above raises a new-equipment notice. Replacing an existing id
        // never does.
        if (dicAllEquipList.ContainsKey(equipId))
        {
            dicAllEquipList[equipId] = equipItemData;
        }
        else
        {
            dicAllEquipList.Add(equipId, equipItemData);
            if (equipItemData.equipmentPrototype.Quality >= 5)
            {
                UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_Equip, equipId, 1);
            }
        }
        // Runs on every call, so the batch handlers recompute all hero properties once for each
        // record they apply.
        HeroModule module = ModuleManager.Instance.GetModule<HeroModule>();
        module.RefreshHeroAllProperty();
    }

    /// <summary>
    /// Removes the item without touching notices or refreshing hero properties.
    /// </summary>
    public void RemoveEquipItemData(long equipId)
    {
        if (dicAllEquipList.ContainsKey(equipId))
        {
            dicAllEquipList.Remove(equipId);
        }
    }
    #endregion

    /// <summary>
    /// 设置装备数值
    /// </summary>
    public void SetHeroEquipsProperties()
    {
        // Covers six team positions and indexes the team list directly, so that list must have at
        // least six entries. A hero id of 0 marks an empty position.
        for (int j=0;j<6;j++)
        {
            long heroId = battleTeamModule.GetTeamHeroList()[j];
            if(heroId==0)
            {
                continue;
            }
            // Clears the hero's equip-sourced stats first, so that calling this again replaces
            // them instead of adding them twice.
            heroModule.ClearHeroItemData(heroId,PropertiesRelationSystem.equip);
            HeroItemData heroItemData = heroModule.GetHeroItemData(heroId);
            Dictionary<int,int> setNumDic=new Dictionary<int,int>();
            foreach (var item in heroItemData.dicHeroEquips)
            {
                if (item.Value == 0)
                {
                    continue;
                }
                // These two slot keys are skipped by value: equipment in them adds no stats and no
                // set count here.
                if (item.Key == 1000105 || item.Key == 1000106)
                {
                    continue;
                }
                EquipItemData equipsItemData = GetEquipItemData(item.Value);
                // Skips slot ids this module does not know and items with TemplateId 0.
                if (equipsItemData == null || equipsItemData.TemplateId == 0)
                {
                    continue;
                }
                // Base properties and refine stats are both added under the equip relation, with
                // their int keys cast to EnumSpriteProperties.
                foreach (var itemProperty in equipsItemData.dicProperty)
                {
                    heroModule.AddHeroItemData(heroId, PropertiesRelationSystem.equip, (EnumSpriteProperties)itemProperty.Key, itemProperty.Value);
                }
                foreach (var itemRefine in equipsItemData.dicRefine)
                {
                    heroModule.AddHeroItemData(heroId, PropertiesRelationSystem.equip, (EnumSpriteProperties)itemRefine.Key, itemRefine.Value);
                }

                // A SetID of 0 is not counted; every other SetID counts the pieces this hero wears
                // from that set.
                if (equipsItemData.equipmentPrototype.SetID != 0)
                {
                    if (setNumDic.ContainsKey(equipsItemData.equipmentPrototype.SetID))
                    {
                        setNumDic[equipsItemData.equipmentPrototype.SetID]++;
                    }
                    else
                    {
                        setNumDic.Add(equipsItemData.equipmentPrototype.SetID, 1);
                    }
                }
            }
            foreach (var item in setNumDic)
            {
                SetPrototype setPrototype = PrototypeManager.Instance.GetPrototype<SetPrototype>(item.Key);
                // Tiers add up: 4 pieces of one set apply the two-, three- and four-piece bonuses,
                // 3 pieces apply the first two, and a single piece applies none. The set prototype
                // is dereferenced only from two pieces upward.
                if(item.Value>=2)
                {
                    foreach(var attribute in  setPrototype.dicTwoPart)
                    {
                        heroModule.AddHeroItemData(heroId, PropertiesRelationSystem.equip, (EnumSpriteProperties)attribute.Key, attribute.Value);
                    }
                }
                if (item.Value >= 3)
                {
                    foreach (var attribute in setPrototype.dicThreePart)
                    {
                        heroModule.AddHeroItemData(heroId, PropertiesRelationSystem.equip, (EnumSpriteProperties)attribute.Key, attribute.Value);
                    }
                }
                if (item.Value >= 4)
                {
                    foreach (var attribute in setPrototype.dicFourPart)
                    {
                        heroModule.AddHeroItemData(heroId, PropertiesRelationSystem.equip, (EnumSpriteProperties)attribute.Key, attribute.Value);
                    }
                }
            }
        }
    }




    #region 服务器返回

    /// <summary>
    /// 穿戴装备返回
    /// </summary>
    /// <param name="jd"></param>
    public void GotDoEquipData(Dictionary<string, object> jd)
    {
        // Hero slot maps are updated before the equipment records. The optional "unEquipHero" and
        // "unEquipment" records are applied the same way as the main ones when they are present.
        HeroItemData equipHero = HeroItemData.GetHeroItemData(jd["equipHero"] as Dictionary<string, object>);
        heroModule.SetHeroEquips(equipHero.HeroId, equipHero);
        if (jd.ContainsKey("unEquipHero"))
        {
            HeroItemData unEquipHero = HeroItemData.GetHeroItemData(jd["unEquipHero"] as Dictionary<string, object>);
            heroModule.SetHeroEquips(unEquipHero.HeroId, unEquipHero);
        }

        EquipItemData equipment = EquipItemData.GetEquipItemData(jd["equipment"] as Dictionary<string, object>);
        SetEquipItemData(equipment.EquipId, equipment);
        if (jd.ContainsKey("unEquipment"))
        {
            EquipItemData unEquipment = EquipItemData.GetEquipItemData(jd["unEquipment"] as Dictionary<string, object>);
            SetEquipItemData(unEquipment.EquipId, unEquipment);
        }
    }

    /// <summary>
    /// 卸载装备返回
    /// </summary>
    /// <param name="jd"></param>
    public void GotUnEquipData(Dictionary<string, object> jd)
    {
        // The hero's new slot map is applied first, then the released equipment record.
        HeroItemData equipHero = HeroItemData.GetHeroItemData(jd["equipHero"] as Dictionary<string, object>);
        heroModule.SetHeroEquips(equipHero.HeroId, equipHero);

        EquipItemData unEquipment = EquipItemData.GetEquipItemData(jd["equipment"] as Dictionary<string, object>);
        SetEquipItemData(unEquipment.EquipId, unEquipment);
    }

    public List<int> GotStrengEquipData(Dictionary<string, object> jd)
    {
        // Returns the values of "strengList" parsed to int through ToString, or an empty list when
        // the key is absent.
        EquipItemData equipment = EquipItemData.GetEquipItemData(jd["equipment"] as Dictionary<string, object>);
        SetEquipItemData(equipment.EquipId, equipment);
        //strengList
        List<int> list = new List<int>();
        if (jd.ContainsKey("strengList"))
        {
            List<object> strengList = jd["strengList"] as List<object>;
            for (int i = 0; i < strengList.Count; i++)
            {
                list.Add(int.Parse(strengList[i].ToString()));
            }
        }
        return list;
    }

    /// <summary>
    /// 自动装备
    /// </summary>
    /// <param name="jd"></param>
    public bool GotAutoEquipData(Dictionary<string, object> jd, long heroId)
    {
        // Keeps a reference to the hero's slot map as it was before the reply is applied, for the
        // comparison at the end.
        HeroItemData sourceHeroItemData = heroModule.GetHeroItemData(heroId);
        Dictionary<int, long> sourseHeroEquips = sourceHeroItemData.dicHeroEquips;

        HeroItemData equipHero = HeroItemData.GetHeroItemData(jd["equipHero"] as Dictionary<string, object>);
        heroModule.SetHeroEquips(equipHero.HeroId, equipHero);

        //处理装备
        List<object> equipList = new List<object>();
        if (jd.ContainsKey("equipList"))
        {
            equipList = jd["equipList"] as List<object>;
            for (int i = 0; i < equipList.Count; i++)
            {
                Dictionary<string, object> equipsJd = equipList[i] as Dictionary<string, object>;
                EquipItemData equipsItemData = EquipItemData.GetEquipItemData(equipsJd);
                SetEquipItemData(equipsItemData.EquipId, equipsItemData);
            }
        }

        //处理宝物
        List<object> talismanList = new List<object>();
        // Talisman records go to BagModule.SetTalismanData, keyed by ItemId.
        BagModule module = ModuleManager.Instance.GetModule<BagModule>();
        if (jd.ContainsKey("talismanList"))
        {
            talismanList = jd["talismanList"] as List<object>;
            for (int i = 0; i < talismanList.Count; i++)
            {
                Dictionary<string, object> talismanJd = talismanList[i] as Dictionary<string, object>;
                TreasureItemData treasureItemData = TreasureItemData.GetTreasureItemData(talismanJd);
                module.SetTalismanData(treasureItemData.ItemId, treasureItemData);
            }
        }
        // Returns true when the slot count differs, an old slot is missing, or an old slot now
        // holds a different id. Example: old {1:10, 2:11} and new {1:10, 2:12} gives true;
        // identical maps give false.
        if (sourseHeroEquips.Count != equipHero.dicHeroEquips.Count)
        {
            return true;
        }
        else
        {
            foreach (var item in sourseHeroEquips)
            {
                if (equipHero.dicHeroEquips.ContainsKey(item.Key))
                {
                    if (equipHero.dicHeroEquips[item.Key] != item.Value)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void AutoStrengthenEquip(Dictionary<string, object> jd)
    {
        // Cleared even when "upList" is absent, so such a reply leaves the list empty.
        autoStrengthenList.Clear();
        List<object> upList = new List<object>();
        if (jd.ContainsKey("upList"))
        {
            upList = jd["upList"] as List<object>;
            for (int i = 0; i < upList.Count; i++)
            {
                Dictionary<string, object> equipStrengthenJd = upList[i] as Dictionary<string, object>;
                EquipAutoStrengthenItemData equipStrengthenItemData = EquipAutoStrengthenItemData.GetEquipStrengthenItemData(equipStrengthenJd);
                autoStrengthenList.Add(equipStrengthenItemData);
            }
        }
        List<object> equipList = new List<object>();
        if (jd.ContainsKey("equipList"))
        {
            equipList = jd["equipList"] as List<object>;
            for (int i = 0; i < equipList.Count; i++)
            {
                Dictionary<string, object> equipsJd = equipList[i] as Dictionary<string, object>;
                // Null equipment entries are skipped here, in contrast to GotAutoEquipData.
                if(equipsJd==null)
                {
                    continue;
                }
                EquipItemData equipsItemData = EquipItemData.GetEquipItemData(equipsJd);
                SetEquipItemData(equipsItemData.EquipId, equipsItemData);
            }
        }

    }

    public void SendSellEquipMessage()
    {
        // With nothing selected, a text tip is shown and no message is sent; the shard version
        // below does the same.
        if (sellEquipList.Count == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000759));
            return;
        }
        Notification notification = new Notification("SellEquipment", this, null);
        notification["notification_connect_ui"] = true;
        notification["equipIDList"] = sellEquipList;
        notification.Send(true, true);
    }

    public void SendSellEquipShardMessage()
    {
        if (sellEquipShardList.Count == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000759));
            return;
        }
        Notification notification = new Notification("SellEquipmentShard", this, null);
        notification["notification_connect_ui"] = true;
        notification["sellList"] = sellEquipShardList;
        notification.Send(true, true);
    }

    public void GotCompoundEquipData(Dictionary<string, object> jd)
    {
        // Through SetEquipShardItemData, a shard whose count drops to 0 after composing is
        // removed, and the compose notice is updated.
        Dictionary<string, object> shardJd = jd["shard"] as Dictionary<string, object>;
        EquipShardItemData equipShardItemData = EquipShardItemData.GetEquipShardItemData(shardJd);
        SetEquipShardItemData(equipShardItemData.ShardId, equipShardItemData);
    }

    public void GotDoEquipRinseData(Dictionary<string, object> jd)
    {
        // The rinse reply carries the full updated record, which replaces the stored one and
        // triggers a hero property refresh.
        EquipItemData equipmentJd = EquipItemData.GetEquipItemData(jd["equipment"] as Dictionary<string, object>);
        SetEquipItemData(equipmentJd.EquipId, equipmentJd);
    }

    #endregion

    /// <summary>
    /// （显示伙伴装备界面，分解界面）获取装备数量
    /// </summary>
    /// <param name="pid"></param>
    /// <returns></returns>
    public int GetEquipNum(int pid)
    {
        int num = 0;
        // Counts worn and unworn copies of the template. The null check gives 0 after OnRelease.
        if (dicAllEquipList != null)
            num = dicAllEquipList.Count(p => (p.Value.TemplateId == pid));
        return num;
    }

    /// <summary>
    /// （显示碎片合成界面）需要获取具体合数值
    /// </summary>
    /// <param name="pid"></param>
    /// <returns></returns>
    public int GetSrcEquipNum(int pid)
    {
        int num = 0;
        foreach (var item in dicAllEquipList)
        {
            // Counts only unused copies: no hero, StrengLevel 1 and no refine entries. Example: of
            // three copies, one worn, one at level 2 and one new, the count is 1.
            if (item.Value.TemplateId == pid && item.Value.EquipHeroId == 0
                && item.Value.StrengLevel == 1 && item.Value.dicRefine.Count < 1)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// （显示碎片合成界面，分解界面）获取装备碎片数量
    /// </summary>
    /// <param name="pid"></param>
    /// <returns></returns>
    public int GetEquipShardNum(int pid)
    {
        int num = 0;
        // pid is looked up as a shard id. Returns that shard's Num, or 0 when the shard is absent
        // or after OnRelease.
        if (dicAllEquipShardList != null && dicAllEquipShardList.ContainsKey(pid))
        {
            return dicAllEquipShardList[pid].Num;
        }
        return num;
    }
}
