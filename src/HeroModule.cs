/*
 * Keeps the player's heroes and hero shards in memory, filled from the server's heroEntity object
 * and then patched by per-action server replies and local setters. LoadServerSource rebuilds the
 * hero dictionary, the shard dictionary and the bag capacity. The Got*Data handlers parse a single
 * hero or shard object and route it into the Set* methods. Those methods store the item, then post
 * notices, recalculate fight power or run the full property refresh. The list getters read
 * BattleTeamModule's team list to separate deployed heroes from the rest, then filter and order
 * the remainder for selling, swallowing, melting, refining and team changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroModule : BaseObject, ILoadServerSourceData {
    public bool isMajorHeroUpLevel;
    public List<GoodsBean> heroUpLevelList = new List<GoodsBean>();
    private Dictionary<long, HeroItemData> dicAllHeroList = new Dictionary<long, HeroItemData>();
    private Dictionary<int, HeroShardItemData> dicAllHeroShardList = new Dictionary<int, HeroShardItemData>();

    /// <summary>
    /// Bag capacity read from heroEntity.maxHeroNum; it is compared only against heroes outside the
    /// battle team, so team members do not use up slots.
    /// </summary>
    public int heroMaxGuidNum;
    public List<long> sellHeroList = new List<long>();
    public List<long> swallowHeroList = new List<long>();
    public List<long> meltHeroList = new List<long>();

    public EnumBattleType currentBattleType;

    /// <summary>
    /// Read by GetMajorHeroItemData; when no hero with this id is stored that method returns null.
    /// </summary>
    public long majorHeroId;

    public HeroModule() {
        AutoRegisterToModuleManager = true;
    }

    public bool HeroBagIsFull {
        get {
            // Full when heroes outside the team reach capacity; e.g. capacity 100 with 105 owned
            // heroes of which 5 are in the team gives 100 >= 100, so full.
            return GetHeroListGuidNum() >= heroMaxGuidNum;
        }
    }

    public int HeroBagExpandCost {
        get {
            // Linear in capacity: 100 slots cost 25, 120 slots cost 20*5+25 = 125, and capacity 95
            // gives 0.
            return (heroMaxGuidNum - 100) * 5 + 25;
        }
    }

    protected override void OnLoad() {
        base.OnLoad();
    }
    protected override void OnRelease() {
        // Nulls every collection the module owns, so any getter or setter called after release
        // throws NullReferenceException; release has to be the last call.
        dicAllHeroList = null;
        dicAllHeroShardList = null;
        sellHeroList = null;
        swallowHeroList = null;
        meltHeroList = null;
        base.OnRelease();
    }

    #region 解析服务器协议数据
    /// <summary>
    /// Each loader looks up jsonData["heroEntity"] itself; a missing key throws
    /// KeyNotFoundException in the first loader, so shards and capacity are then not reloaded
    /// either.
    /// </summary>
    public void LoadServerSource(Dictionary<string, object> jsonData) {
        LoadHeroListData(jsonData);
        LoadHeroShardListData(jsonData);
        LoadHeroMaxGuidNumData(jsonData);

    }

    public void ResetServerSource() {
    }

    #endregion

    private void LoadHeroListData(Dictionary<string, object> jd) {
        Dictionary<string, object> heroEntity = jd["heroEntity"] as Dictionary<string, object>;
        Dictionary<string, object> heroList = heroEntity["heroList"] as Dictionary<string, object>;
        // Cleared before refilling, so the dictionary ends up holding exactly the server's list
        // and any hero held only locally is dropped.
        dicAllHeroList.Clear();
        foreach (KeyValuePair<string, object> keyValue in heroList) {
            Dictionary<string, object> heroItemData = keyValue.Value as Dictionary<string, object>;
            // Keys are hero ids sent as strings; a non-numeric key makes long.Parse throw midway,
            // leaving the dictionary partly filled.
            long heroId = long.Parse(keyValue.Key);
            HeroItemData hero = HeroItemData.GetHeroItemData(heroItemData);
            dicAllHeroList.Add(heroId, hero);
            // majorHeroId is not reset before the loop, so if neither of these two ids is present
            // it keeps its earlier value.
            if (heroId == 10431L || heroId == 10432L) {
                majorHeroId = heroId;
            }
        }
    }
    private void LoadHeroShardListData(Dictionary<string, object> jd) {
        Dictionary<string, object> heroEntity = jd["heroEntity"] as Dictionary<string, object>;
        List<object> shardMap = heroEntity["shardMap"] as List<object>;
        // Clearing happens only inside this check, so a null or empty shardMap keeps the shards
        // from the previous load instead of emptying them.
        if (shardMap != null && shardMap.Count > 0) {
            dicAllHeroShardList.Clear();
            for (int i = 0; i < shardMap.Count; i++) {
                Dictionary<string, object> heroShardItemData = shardMap[i] as Dictionary<string, object>;
                HeroShardItemData shard = HeroShardItemData.GetHeroShardItemData(heroShardItemData);
                // Keyed by ShardId; two entries with the same id make Dictionary.Add throw.
                dicAllHeroShardList.Add(shard.ShardId, shard);
            }
        }
    }

    void LoadHeroMaxGuidNumData(Dictionary<string, object> jd) {
        Dictionary<string, object> heroEntity = jd["heroEntity"] as Dictionary<string, object>;
        // Going through ToString lets either a numeric or a string JSON value parse; int.Parse
        // throws if the text is not an integer.
        heroMaxGuidNum = int.Parse(heroEntity["maxHeroNum"].ToString());
    }

    public HeroItemData GetMajorHeroItemData() {
        if (dicAllHeroList.ContainsKey(majorHeroId)) {
            return dicAllHeroList[majorHeroId];
        }

        return null;
    }

    public HeroItemData GetHeroItemData(long heroId) {
        if (dicAllHeroList.ContainsKey(heroId)) {
            return dicAllHeroList[heroId];
        }

        return null;
    }

    /// <summary>
    /// Fight power is recalculated only when a hero was actually removed; an unknown id does
    /// nothing.
    /// </summary>
    public void RemoveHeroItemData(long heroId) {
        if (dicAllHeroList.ContainsKey(heroId)) {
            dicAllHeroList.Remove(heroId);
            // 重新计算战斗力
			PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.FightPower, "" + Utilities.CalcFightValue());
        }
    }

    /// <summary>
    /// Copies only the equipment map onto the stored hero, not the rest of heroItemData. The full
    /// property refresh runs whether or not heroId is known, and that refresh computes fight power
    /// again at its end.
    /// </summary>
    public void SetHeroEquips(long heroId, HeroItemData heroItemData) {
        if (dicAllHeroList.ContainsKey(heroId)) {
            dicAllHeroList[heroId].SetHeroEquips(heroItemData.dicHeroEquips);
			PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.FightPower, "" + Utilities.CalcFightValue());
        }
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        heroModule.RefreshHeroAllProperty();
    }

    /// <summary>
    /// Inserts or replaces the hero. Only a newly inserted hero whose prototype Quality is 5 or
    /// more posts a general notice; replacing an existing hero never does. Every call ends in
    /// RefreshHeroAllProperty, so the team, equipment and treasure data are refreshed too.
    /// </summary>
    public void SetHeroItemData(long heroId, HeroItemData heroItemData) {
        if (dicAllHeroList.ContainsKey(heroId)) {
            dicAllHeroList[heroId] = heroItemData;
        } else {
            dicAllHeroList.Add(heroId, heroItemData);
            if (heroItemData.heroPrototype.Quality >= 5) {
                UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_General, heroId, 1);
            }
        }
        RefreshHeroAllProperty();
    }

    /// <summary>
    /// Overwrites one value in the hero's property table for the given system, then recalculates
    /// fight power here; unknown ids are ignored.
    /// </summary>
    public void SetHeroItemData(long heroId, PropertiesRelationSystem system, EnumSpriteProperties property, float value) {
        if (dicAllHeroList.ContainsKey(heroId)) {
            HeroItemData item = dicAllHeroList[heroId];
            item.SetPropertiesBySystem(system, property, value);
            PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.FightPower, "" + Utilities.CalcFightValue());
        }
    }

    /// <summary>
    /// Same insert-or-replace as SetHeroItemData, but with no notice, no property refresh and no
    /// fight-power update.
    /// </summary>
    public void SetTestHeroItemData(long heroId, HeroItemData heroItemData) {
        if (dicAllHeroList.ContainsKey(heroId)) {
            dicAllHeroList[heroId] = heroItemData;
        } else {
            dicAllHeroList.Add(heroId, heroItemData);
        }
    }

    public void SetAllHeroSkinData() {
        foreach (KeyValuePair<long, HeroItemData> pair in dicAllHeroList) {
            pair.Value.SetHeroSkinType();
        }
    }

    /// <summary>
    /// Accumulates onto the existing value rather than overwriting it; unknown ids are ignored, and
    /// this method makes no fight-power call of its own.
    /// </summary>
    public void AddHeroItemData(long heroId, PropertiesRelationSystem system, EnumSpriteProperties property, float value) {
        if (dicAllHeroList.ContainsKey(heroId)) {
            HeroItemData item = dicAllHeroList[heroId];
            item.AddPropertiesBySystem(system, property, value);
        }
    }

    public void ClearHeroItemData(long heroId, PropertiesRelationSystem system) {
        if (dicAllHeroList.ContainsKey(heroId)) {
            HeroItemData item = dicAllHeroList[heroId];
            item.ClearPropertiesBySystem(system);
        }
    }
    /// <summary>
    /// A non-positive Num removes an existing entry, while an id not yet stored is added whatever
    /// its Num. The notice is then set from the incoming data: e.g. Num 30 with ComposeNum 30 posts
    /// a debris notice, and Num 29 removes it.
    /// </summary>
    public void SetHeroShardItemData(int shardId, HeroShardItemData heroShardItemData) {
        if (dicAllHeroShardList.ContainsKey(shardId)) {
            if (heroShardItemData.Num <= 0) {
                dicAllHeroShardList.Remove(shardId);
            } else {
                dicAllHeroShardList[shardId] = heroShardItemData;
            }
        } else {
            dicAllHeroShardList.Add(shardId, heroShardItemData);
        }

        if (heroShardItemData.Num >= heroShardItemData.heroComposePrototype.ComposeNum) {
            UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_GeneralDebris, shardId, 1);
        } else {
            UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_GeneralDebris, shardId);
        }

    }

    // 未排序的英雄碎片列表
    public List<HeroShardItemData> GetHeroShardList() {
        List<HeroShardItemData> heroShardList = new List<HeroShardItemData>(dicAllHeroShardList.Values);

        return heroShardList;
    }

    //英雄碎片排序规则：
    //1、可合成按品阶显示
    //2、不可合成优先显示橙品碎片，再依次显示数量多的碎片
    public List<HeroShardItemData> GetHeroShardSortList() {
        List<HeroShardItemData> heroShardList = new List<HeroShardItemData>(dicAllHeroShardList.Values);
        List<HeroShardItemData> heroShardCanCompose = new List<HeroShardItemData>();
        List<HeroShardItemData> heroShardCannotCompose = new List<HeroShardItemData>();
        // Ready to compose means Num is at least ComposeNum, the same test SetHeroShardItemData
        // uses for its notice.
        for (int i = 0; i < heroShardList.Count; i++) {
            if (heroShardList[i].Num >= heroShardList[i].heroComposePrototype.ComposeNum) {
                heroShardCanCompose.Add(heroShardList[i]);
            } else {
                heroShardCannotCompose.Add(heroShardList[i]);
            }

        }

        // OrderByDescending is stable, so shards of equal quality keep their dictionary order.
        heroShardCanCompose = heroShardCanCompose.OrderByDescending(p => p.heroPrototype.Quality).ToList();

        List<HeroShardItemData> heroShardOrnage = new List<HeroShardItemData>();
        List<HeroShardItemData> heroShardOtherColor = new List<HeroShardItemData>();
        for (int j = 0; j < heroShardCannotCompose.Count; j++) {
            // The Quality >= 5 group is placed ahead of all other non-composable shards, however
            // small its counts.
            if (heroShardCannotCompose[j].heroPrototype.Quality >= 5) {
                heroShardOrnage.Add(heroShardCannotCompose[j]);
            } else {
                heroShardOtherColor.Add(heroShardCannotCompose[j]);
            }
        }

        heroShardOrnage = heroShardOrnage.OrderByDescending(p => p.Num).ToList();
        heroShardOtherColor = heroShardOtherColor.OrderByDescending(p => p.Num).ToList();

        // Example: A composable Q4, B composable Q5, C not composable Q5 Num 3, D not composable
        // Q3 Num 8 gives B, A, C, D; D's larger count does not lift it past C.
        List<HeroShardItemData> heroShardRes = new List<HeroShardItemData>();
        heroShardRes.AddRange(heroShardCanCompose);
        heroShardRes.AddRange(heroShardOrnage);
        heroShardRes.AddRange(heroShardOtherColor);
        return heroShardRes;
    }

    public int GetHeroShardNum(int pid) {
        int num = 0;
        if (dicAllHeroShardList.ContainsKey(pid)) {
            num = dicAllHeroShardList[pid].Num;
        }

        return num;
    }

    /// <summary>
    /// The first element is the team hero whose Type is heroMale or heroFemale, the last one found
    /// if several match. If the team has none, the first element is null, so callers have to allow
    /// a null head.
    /// </summary>
    public List<HeroItemData> GetHeroList() {
        HeroItemData selfHeroItem = null;  // 自己
        List<HeroItemData> teamList = new List<HeroItemData>();  // 编队内武将
        List<HeroItemData> supportList = new List<HeroItemData>();  // 助战

        List<HeroItemData> otherList = new List<HeroItemData>();  // 列表英雄

        BattleTeamModule bModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        List<long> heroList =  bModule.GetTeamHeroList();
        for (int i = 0; i < heroList.Count; i++) {
            // Team ids that have no entry in the hero dictionary are skipped.
            if (dicAllHeroList.ContainsKey(heroList[i])) {
                HeroItemData hero = dicAllHeroList[heroList[i]];
                if (hero.Type == EnumHeroType.heroMale || hero.Type == EnumHeroType.heroFemale) {
                    selfHeroItem= dicAllHeroList[heroList[i]];
                } else if(i < 6){
                    teamList.Add(hero);
                } else {
                    supportList.Add(hero);
                }
            }
        }

        foreach (KeyValuePair<long, HeroItemData> pair in dicAllHeroList) {
            if (!heroList.Contains(pair.Key)) {
                otherList.Add(pair.Value);
            }
        }

        // Each group is sorted by Aptitude, descending, on its own, so a high-aptitude hero
        // outside the team never moves above a team member.
        List<HeroItemData> resultList = new List<HeroItemData>();
        resultList.Add(selfHeroItem);
        teamList = teamList.OrderByDescending(p => p.heroPrototype.Aptitude).ToList();
        resultList.AddRange(teamList);
        supportList = supportList.OrderByDescending(p => p.heroPrototype.Aptitude).ToList();
        resultList.AddRange(supportList);
        otherList = otherList.OrderByDescending(p => p.heroPrototype.Aptitude).ToList();
        resultList.AddRange(otherList);
        return resultList;
    }

    public List<HeroItemData> GetChangeHeroList() {
        Dictionary<long, HeroItemData> heroDic = new Dictionary<long, HeroItemData>();
        BattleTeamModule bModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        foreach (KeyValuePair<long, HeroItemData> pair in dicAllHeroList) {
            // Drops team heroes and any hero sharing a CharactorID with a team hero, so a
            // character already in the team is never offered again; both team lists are fetched
            // again for every entry.
            if (!(bModule.GetTeamHeroList().Contains(pair.Key)) && (!bModule.GetTeamHoerCharactorIDList().Contains(pair.Value.heroPrototype.CharactorID))) {
                heroDic.Add(pair.Key, pair.Value);
            }
        }

        List<HeroItemData> heroList = new List<HeroItemData>(heroDic.Values);
        heroList = heroList.OrderByDescending(p => p.heroPrototype.Aptitude).ToList();

        return heroList;
    }

    /// <summary>
    /// Heroes outside the team whose prototype allows selling, ordered by highest SellPrice first.
    /// </summary>
    public List<HeroItemData> GetHeroSellList() {
        Dictionary<long, HeroItemData> heroDic = new Dictionary<long, HeroItemData>();
        BattleTeamModule bModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        foreach (KeyValuePair<long, HeroItemData> pair in dicAllHeroList) {
            if (!bModule.GetTeamHeroList().Contains(pair.Key)) {
                heroDic.Add(pair.Key, pair.Value);
            }
        }
        List<HeroItemData> listHeroItemData = new List<HeroItemData>();
        foreach (var pair in heroDic) {
            if (pair.Value.heroPrototype.CanSell) {
                listHeroItemData.Add(pair.Value);
            }
        }
        List<HeroItemData> heroList = new List<HeroItemData>();
        listHeroItemData = listHeroItemData.OrderByDescending(p => p.heroPrototype.SellPrice).ToList();
        heroList.AddRange(listHeroItemData);
        return heroList;
    }

    /// <summary>
    /// 获取武将吞噬列表
    /// </summary>
    /// <param name="heroId"> 选中武将id</param>
    /// <returns></returns>
    public List<HeroItemData> GetHeroSwallowList(long heroId) {
        BattleTeamModule bModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        Dictionary<long, HeroItemData> heroDic = new Dictionary<long, HeroItemData>();
        foreach (KeyValuePair<long, HeroItemData> pair in dicAllHeroList) {
            // The selected hero is excluded by comparing HeroId, not the dictionary key.
            if (!bModule.GetTeamHeroList().Contains(pair.Key)
                && pair.Value.heroPrototype.Rank == 0   // 品质为N
                && pair.Value.heroPrototype.CanSwallow   
                && heroId != pair.Value.HeroId)
            {
                heroDic.Add(pair.Key, pair.Value);
            }
        }

        List<HeroItemData> heroList = new List<HeroItemData>(heroDic.Values);
        // AllExp is current plus prototype base experience, so the heroes worth the most
        // experience come first.
        heroList = heroList.OrderByDescending(p => p.AllExp).ToList();

        return heroList;
    }

    /// <summary>
    /// 获取武将自动吞噬列表
    /// </summary>
    /// <param name="MaxNum"> 武将最大吞噬数</param>
    /// <param name="heroId"> 选中武将id</param>
    /// <returns></returns>
    public List<HeroItemData> GetHeroAutoSwallowList(int MaxNum, long heroId) {
        // Candidates are the same as in GetHeroSwallowList. Auto-add heroes fill the list first,
        // by Aptitude. If there are fewer than MaxNum of them, non-auto heroes with Quality at
        // most 3 make up the rest, also by Aptitude. E.g. MaxNum 5 with 3 auto-add and 4 other
        // eligible heroes returns the 3 plus the top 2 others; with 6 auto-add heroes it returns
        // their top 5.
        BattleTeamModule bModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        List<HeroItemData> heroAllData = new List<HeroItemData>();
        foreach (KeyValuePair<long, HeroItemData> pair in dicAllHeroList) {
            if (!bModule.GetTeamHeroList().Contains(pair.Key)
                && pair.Value.heroPrototype.Rank == 0   // 品质为N
                && pair.Value.heroPrototype.CanSwallow
                && heroId != pair.Value.HeroId) {
                heroAllData.Add(pair.Value);
            }
        }

        List<HeroItemData> autoSwallowList = new List<HeroItemData>();

        // 获取可自动吞噬的武将列表
        List<HeroItemData> autoHeroList = heroAllData.Where(p => p.heroPrototype.IsAutoAddHero).ToList();
        if (autoHeroList != null) {
            autoHeroList = autoHeroList.OrderByDescending(p => p.heroPrototype.Aptitude).ToList();
        }

        // A MaxNum of 0 or less always takes this branch, runs no iterations and returns an empty
        // list.
        if (autoHeroList != null && autoHeroList.Count >= MaxNum) {
            for (int i = 0; i < MaxNum; i++) {
                autoSwallowList.Add(autoHeroList[i]);
            }
        } else {
            autoSwallowList.AddRange(autoHeroList);
            heroAllData = heroAllData.Where(p => !p.heroPrototype.IsAutoAddHero).ToList();
            heroAllData = heroAllData.Where(p => p.heroPrototype.Quality <= 3).OrderByDescending(p=>p.heroPrototype.Aptitude).ToList();
            if (heroAllData.Count > 0) {
                int num = MaxNum - autoSwallowList.Count;
                // The loop stops at MaxNum entries or when candidates run out, so the result can
                // be shorter than MaxNum.
                for (int j = 0; j < num && j < heroAllData.Count; j++) {
                    autoSwallowList.Add(heroAllData[j]);
                    num = MaxNum - autoSwallowList.Count;
                    if (num <= 0) {
                        break;
                    }
                }
            }
        }
        return autoSwallowList;
    }

    /// <summary>
    /// 获取武将爆裂列表
    /// </summary>
    /// <param name="meltType"> 列表类型</param>
    /// <returns></returns>
    public List<HeroItemData> GetHeroMeltList(EnumMeltType meltType) {
        List<HeroItemData> heroList = new List<HeroItemData>();
        Dictionary<long, HeroItemData> heroDic = new Dictionary<long, HeroItemData>();
        BattleTeamModule bModule = ModuleManager.Instance.GetModule<BattleTeamModule>();  // 出战队伍
        foreach (KeyValuePair<long, HeroItemData> pair in dicAllHeroList) {
            if (!bModule.GetTeamHeroList().Contains(pair.Key)) {
                heroDic.Add(pair.Key, pair.Value);
            }
        }

        List<HeroItemData> listHeroItemData = new List<HeroItemData>(heroDic.Values);
        // Lowest Quality comes first; List.Sort is not stable, so heroes of equal quality may come
        // out in any order.
        listHeroItemData.Sort(delegate(HeroItemData x, HeroItemData y) {
            return x.heroPrototype.Quality.CompareTo(y.heroPrototype.Quality);
        });

        // Any meltType other than the two handled values yields an empty list.
        foreach(var hero in listHeroItemData) {
            if (meltType == EnumMeltType.meltList) {
                if (hero.ClassLevel <= 0 
                    && hero.heroPrototype.CanResolve ) {
                    heroList.Add(hero);
                }
            } else if (meltType == EnumMeltType.rebirthList) {
                // Rebirth takes a hero that has advanced or levelled past 1, while melting needs
                // ClassLevel 0 or below. A hero with ClassLevel 0 and Level 2 can therefore appear
                // in both lists.
                if (hero.ClassLevel > 0 || hero.Level > 1) {    // 等级大于1级就可以涅磐
                    if (hero.heroPrototype.CanRebirth) {
                        heroList.Add(hero);
                    }
                }
            }
        }

        return heroList;
    }

    // 获得精炼素材列表
    public List<HeroItemData> GetRefiningMatList(int templateID, long curItemId) {
        List<HeroItemData> resultList = new List<HeroItemData>();
        BattleTeamModule bModule = ModuleManager.Instance.GetModule<BattleTeamModule>();  

        // The result keeps dictionary enumeration order and is not sorted.
        foreach (KeyValuePair<long, HeroItemData> pair in dicAllHeroList) {
            if (!bModule.GetTeamHeroList().Contains(pair.Key)
                && curItemId != pair.Value.HeroId    // 排除自身
                && templateID == pair.Value.TemplateId   // 同类型武将
                && pair.Value.Exp == 0   // 排除已强化的
                && pair.Value.heroPrototype.Rank == 0) { // 不能精炼武将的排除掉
                resultList.Add(pair.Value);
            }
        }

        return resultList;
    }

    /// <summary>
    /// Counts heroes not in the battle team; this count is what HeroBagIsFull compares with
    /// capacity.
    /// </summary>
    public int GetHeroListGuidNum() {
        int num = 0;
        BattleTeamModule bModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        List<long> teamList = bModule.GetTeamHeroList();
        foreach (KeyValuePair<long, HeroItemData> pair in dicAllHeroList) {
            if (!teamList.Contains(pair.Key)) {
                num++;
            }
        }

        return num;
    }

    public void SendSellHeroMessage() {
        // An empty selection shows a tip and sends no message.
        if (sellHeroList.Count == 0) {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000759));// "请选择想要售卖的英雄"
            return;
        }
        Notification noti = new Notification("SellHero", this);
        noti["notification_connect_ui"] = true;
        noti["sellList"] = sellHeroList;
        noti.Send(true, true);
	}

    /// <summary>
    /// 武将强化更新数据
    /// </summary>
    /// <param name="jd">后台消息：更新后的武将数据</param>
    public void GotStrengthenHeroData(Dictionary<string, object> jd) {
        // Goes through SetHeroItemData, so the stored hero is replaced whole by the server's
        // version and the full property refresh runs.
        Dictionary<string, object> heroItemData = jd["hero"] as Dictionary<string, object>;
        HeroItemData heroInfo = HeroItemData.GetHeroItemData(heroItemData);
        SetHeroItemData(heroInfo.HeroId, heroInfo);
    }

    /// <summary>
    /// 武将进阶更新数据
    /// </summary>
    /// <param name="jd">后台消息：武将进阶</param>
    public void GotAdvanceHeroData(Dictionary<string, object> jd) {
        Dictionary<string, object> heroItemData = jd["hero"] as Dictionary<string, object>;
        
        HeroItemData heroInfo = HeroItemData.GetHeroItemData(heroItemData);
        GameDebug.Log("进阶后 heroId = " + heroInfo.HeroId + " tId = " + heroInfo.TemplateId);
        // Same path as strengthening. Because SetHeroItemData posts its quality notice only on
        // insert, advancing a hero already held posts none.
        SetHeroItemData(heroInfo.HeroId, heroInfo);
    }

    /// <summary>
    /// 武将碎片合成更新数据
    /// </summary>
    /// <param name="jd">武将碎片信息</param>
    public void GotCompoundHeroData(Dictionary<string, object> jd) {
        Dictionary<string, object> heroShardItemData = jd["heroShard"] as Dictionary<string, object>;
        HeroShardItemData heroShardInfo = HeroShardItemData.GetHeroShardItemData(heroShardItemData);
        // The server's shard replaces the stored one through SetHeroShardItemData, which also
        // updates the compose notice.
        SetHeroShardItemData(heroShardInfo.ShardId, heroShardInfo);
    }
	
	/// <summary>
    /// 刷新武将数据并且刷新装备属性 (包括宝具属性)
    /// </summary>
    public void RefreshHeroAllProperty() {
        // Equipment and treasure properties are recomputed before their refresh notifications go
        // out, and fight power is computed last so it includes both.
        MessageController.Instance.SendNotification("refresh_TeamData", this);
        EquipsModule equipModule = ModuleManager.Instance.GetModule<EquipsModule>();
        equipModule.SetHeroEquipsProperties();
        
        MessageController.Instance.SendNotification("refresh_EquipData", this);

        BagModule bagModule = ModuleManager.Instance.GetModule<BagModule>();
		bagModule.SetHeroTreasureProperties ();

		MessageController.Instance.SendNotification("refresh_TreasureData", this);

        PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.FightPower, "" + Utilities.CalcFightValue());
    }

}
