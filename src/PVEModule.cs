/*
 * Keeps the client-side state of three kinds of PVE dungeon (chapters with their small levels,
 * elite levels and activity levels) and swaps battle results with the server through
 * MessageController notifications. Full snapshots arrive through LoadServerSource or the
 * "getallpve" reply. Each loader clears its dictionary and refills it from a fixed JSON key. The
 * send methods post the currently selected level ids. Their reply handlers replace single entries,
 * refill the drop lists and raise "battle_MessageBack". OnLoad registers the handlers and
 * OnRelease removes them and nulls every collection, so nothing that touches them may run after
 * release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PVEModule : BaseObject, ILoadServerSourceData
{
    public const int PveElite_METHOD_ID = 103974;
    public const int TREE_MONEY_METHOD_ID = 103976;
    public const int BOOK_HOUSE_METHOD_ID = 103977;

    public const int TREE_MONEY_PID = 10513;
    public const int BOOK_HOUSE_PID = 10512;

    //记录当前的关卡Level和章节Level
    public int currBattleBigLevel;
    /// <summary>
    /// Sent as "gameLevelID" by both normal battle sends, together with currBattleStarLevel as
    /// "starLevel", and read by the parameterless IsPassPveSmall; callers must pick the level
    /// before sending.
    /// </summary>
    public int currBattleSmallLevel;
    public int currBattleStarLevel;

    /// <summary>
    /// Sorted by TemplateID so that GetPVEBigLevelList can return chapters in descending id order
    /// just by walking the keys backwards.
    /// </summary>
    private SortedDictionary<int, PVEBigItemData> dicPVEBigLevelList;
    /// <summary>
    /// Unordered, unlike the other level maps; GetPVESmallLevelList hands out this same instance.
    /// </summary>
    private Dictionary<int, PVESmallItemData> dicPVESmallLevelList;

    //战斗掉落
    public List<GoodsBean> pveNormalDropList;

    //战斗神秘掉落
    public List<GoodsBean> pveNormalSpecialDropList;

    /// <summary>
    /// Set from "mystery" in either normal battle reply and read by SetShowMystery; only the two
    /// dialog buttons clear it, so it stays true while SetShowMystery declines to show the dialog.
    /// </summary>
    public bool isShowMystery = false;

    /// <summary>
    /// Loaded from "dungeonMapEntity" on a full load and refreshed by the ContinuousFight reply
    /// when it carries "lastContinuousTime"; ContinuousPayNum changes only on a full load.
    /// </summary>
    public long LastContinuousTime = 0;
    public int ContinuousPayNum = 0;

    /// <summary>
    /// Reset to false at the start of every successful dungeonStart reply, so it is true only right
    /// after a reply whose next chapter reports isMeetLevel.
    /// </summary>
    public bool isNewLevelOpen = false;

    #region 精英关卡数据
    //记录当前的精英关卡Level
    public int CurrBattleEliteLevel;

    //战斗掉落
    public List<GoodsBean> pveEliteDropList;

    /// <summary>
    /// Overwritten by every elite load and every elite battle reply; NoticeElitePveUI shows the
    /// badge only while it is above zero.
    /// </summary>
    public int pveEliteAttackNum { get; set; }

    public int pveEliteMaxPayNum { get; set; }
    public int pveElitePayNum { get; set; }

    /// <summary>
    /// Written by a full load and by a successful dungeonStart reply when "starNum" is present; the
    /// ContinuousFight reply leaves it alone.
    /// </summary>
    public int pveAllStarNum { get; set; }

    /// <summary>
    /// Keyed by TemplateID and built from a bare list of ids; CheckEliteLevelPass needs both
    /// membership here and an id no higher than pveElitePassMaxLevel.
    /// </summary>
    private SortedDictionary<int, PVEEliteItemData> dicPVEEliteList;

    //已经解锁的精英关卡Level
    private int pveElitePassMaxLevel;
    #endregion

    #region 活动关卡数据
    //记录当前的活动关卡Level
    public int CurrBattleActivityLevel;

    //战斗掉落
    public List<GoodsBean> pveActivityDropList;
    /// <summary>
    /// Holds the damage of the most recent activity battle sent, converted from the int argument of
    /// SendDungeonActivityStartMessage.
    /// </summary>
    public float treeDamage;

    /// <summary>
    /// Sorted ascending by TemplateID; GetPVEActivityList returns it directly, and
    /// NoticeActivityPveUI sums AttackNum over it.
    /// </summary>
    private SortedDictionary<int, PVEActivityItemData> dicPVEActivityList;
    #endregion

    /// <summary>
    /// Created once in the constructor, but it is public and may be replaced, so every drag method
    /// checks it for null first.
    /// </summary>
    public PveLevelDragData pveDragData;
    /// <summary>
    /// Starts true; only IsEnableDragData changes it.
    /// </summary>
    public bool isHaveDragData { get; private set; }

    /// <summary>
    /// Builds every collection up front so that getters and reply handlers work before any server
    /// data arrives, and seeds valid current level ids through SetDefaultLevelData.
    /// </summary>
    public PVEModule()
    {
        AutoRegisterToModuleManager = true;

        dicPVEBigLevelList = new SortedDictionary<int, PVEBigItemData>();
        dicPVESmallLevelList = new Dictionary<int, PVESmallItemData>();
        dicPVEEliteList = new SortedDictionary<int, PVEEliteItemData>();
        dicPVEActivityList = new SortedDictionary<int, PVEActivityItemData>();

        pveNormalDropList = new List<GoodsBean>();
        pveNormalSpecialDropList = new List<GoodsBean>();
        pveEliteDropList = new List<GoodsBean>();
        pveActivityDropList = new List<GoodsBean>();

        pveDragData = new PveLevelDragData();
        isHaveDragData = true;

        SetDefaultLevelData();
    }

    private HeroModule heroModule;

    //******引用模块
    LimitLevelsToBuyVipModule limitLevelsToBuyVipModule;
    /// <summary>
    /// Fetches the hero and limit-level modules before registering handlers, because the
    /// dungeonStart and ContinuousFight replies call into both without null checks.
    /// </summary>
    protected override void OnLoad()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        limitLevelsToBuyVipModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyVipModule>();

        MessageController.Instance.AddNotification("dungeonStart", ResponseDungeonStartData);
        MessageController.Instance.AddNotification("ContinuousFight", ResponseMoreDungeonStarteData);
        MessageController.Instance.AddNotification("dungeonEliteStart", ResponseDungeonEliteStartData);
        MessageController.Instance.AddNotification("dungeonActiveStart", ResponseDungeonActivityStartData);
        MessageController.Instance.AddNotification("getActiveDungeonInfo", ResponseGetActiveDungeonInfoData);
        MessageController.Instance.AddNotification("getEliteDungeonInfo", ResponseGetEliteDungeonInfoData);
        MessageController.Instance.AddNotification("getallpve", ResponseGetAllPVEData);
        base.OnLoad();
    }

    /// <summary>
    /// Removes the same seven notification/delegate pairs added in OnLoad, then drops every map and
    /// drop list; any later getter, loader or reply handler would hit a NullReferenceException.
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("dungeonStart", ResponseDungeonStartData);
        MessageController.Instance.RemoveNotification("ContinuousFight", ResponseMoreDungeonStarteData);
        MessageController.Instance.RemoveNotification("dungeonEliteStart", ResponseDungeonEliteStartData);
        MessageController.Instance.RemoveNotification("dungeonActiveStart", ResponseDungeonActivityStartData);
        MessageController.Instance.RemoveNotification("getActiveDungeonInfo", ResponseGetActiveDungeonInfoData);
        MessageController.Instance.RemoveNotification("getEliteDungeonInfo", ResponseGetEliteDungeonInfoData);
        MessageController.Instance.RemoveNotification("getallpve", ResponseGetAllPVEData);

        dicPVEBigLevelList = null;
        dicPVESmallLevelList = null;
        dicPVEEliteList = null;
        dicPVEActivityList = null;

        pveNormalDropList = null;
        pveNormalSpecialDropList = null;
        pveEliteDropList = null;
        pveActivityDropList = null;
        base.OnRelease();
    }

    /// <summary>
    /// Needs all four entity keys in jsonData; a missing key makes the dictionary indexer throw
    /// KeyNotFoundException before the badges update. The badge refresh comes last because it reads
    /// pveEliteAttackNum and the activity entries that the loaders have just set.
    /// </summary>
    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        LoadPVEBigLevelData(jsonData);
        LoadPVESmallLevelData(jsonData);
        LoadPVEEliteData(jsonData);
        LoadPVEActivityData(jsonData);

        NoticeElitePveUI();
        NoticeActivityPveUI();
    }

    /// <summary>
    /// Does nothing; held data stays until the next load clears and replaces it.
    /// </summary>
    public void ResetServerSource()
    {

    }

    /// <summary>
    /// Starting ids for chapter, small level and star level, used until a caller selects another
    /// level.
    /// </summary>
    private void SetDefaultLevelData()
    {
        currBattleBigLevel = 10111;
        currBattleSmallLevel = 10101;
        currBattleStarLevel = 1;
    }

    /// <summary>
    /// 设置大关卡数据
    /// </summary>
    /// <param name="bigLevel"></param>
    public void SetBigLevelData(int bigLevel)
    {
        // Changes only the chapter; the small level and star level keep their previous values.
        currBattleBigLevel = bigLevel;
    }

    /// <summary>
    /// True only when the latest server data contains that chapter id; before any load every id
    /// gives false.
    /// </summary>
    public bool IsCanBattleThisBigLevel(int level)
    {
        if (dicPVEBigLevelList.ContainsKey(level))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same chapter id as SetDefaultLevelData with a caller-chosen small level and star
    /// level 1.
    /// </summary>
    public void SetSpecialHideLevelData(int hideSmallId)
    {
        currBattleBigLevel = 10111;
        currBattleSmallLevel = hideSmallId;
        currBattleStarLevel = 1;
    }

    /// <summary>
    /// Passed means the stored StarLevel is at least the asked star. Example: an entry with
    /// StarLevel 2 gives true for stars 1 or 2 and false for 3. An id not loaded gives false.
    /// </summary>
    public bool IsPassPveSmall(int smallLevel, int starLevel)
    {
        PVESmallItemData smallItem = GetPVESmallItemData(smallLevel);
        if (smallItem != null && (smallItem.StarLevel >= starLevel))
        {
            return true;
        }
        return false;
    }

    public bool IsPassPveSmall()
    {
        return IsPassPveSmall(currBattleSmallLevel, currBattleStarLevel);
    }

    /// <summary>
    /// Counts a chapter as passed only when its own CheckPassLevelType reports AllPassLevel;
    /// unknown ids give false.
    /// </summary>
    public bool isPassPveBigLevel(int bigLevel)
    {
        PVEBigItemData bigItem = GetPVEBigItemData(bigLevel);
        if (bigItem != null && (bigItem.CheckPassLevelType() == EnumPVEBigLevelPassType.AllPassLevel))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Carries no parameters; ResponseGetAllPVEData handles the reply.
    /// </summary>
    public void SendGetAllPVEDataMessage()
    {
        Notification notification = new Notification("getallpve", this, null);
        notification.Send(true);
    }

    /// <summary>
    /// Reloads chapters, small levels and elite data but, unlike LoadServerSource, neither activity
    /// data nor the badges. If Content is not a dictionary, the "as" cast yields null and the first
    /// loader throws.
    /// </summary>
    private void ResponseGetAllPVEData(Notification notify)
    {
        Dictionary<string, object> ht = notify.Content as Dictionary<string, object>;
        LoadPVEBigLevelData(ht);
        LoadPVESmallLevelData(ht);
        LoadPVEEliteData(ht);
    }

    private void LoadPVEBigLevelData(Dictionary<string, object> jd)
    {
        // Each "as" cast yields null on a wrong JSON shape, and the next indexer or Count then
        // throws; a repeated TemplateID in the list makes Add throw ArgumentException.
        Dictionary<string, object> tempht1 = jd["dungeonActMapEntity"] as Dictionary<string, object>;
        List<object> dicPVEact = tempht1["dungeActList"] as List<object>;

        // Clearing first drops chapters that are absent from the new snapshot instead of keeping
        // stale ones.
        dicPVEBigLevelList.Clear();
        for (int i = 0; i < dicPVEact.Count; i++)
        {
            Dictionary<string, object> bigLevelht = dicPVEact[i] as Dictionary<string, object>;
            PVEBigItemData PVEBigItemdata = PVEBigItemData.GetPVEBigItemData(bigLevelht);
            dicPVEBigLevelList.Add(PVEBigItemdata.TemplateID, PVEBigItemdata);
        }
    }

    private void LoadPVESmallLevelData(Dictionary<string, object> jd)
    {
        // The counters go through ToString and then Parse, so any boxed numeric JSON type works; a
        // missing key or a non-numeric value throws.
        Dictionary<string, object> tempht2 = jd["dungeonMapEntity"] as Dictionary<string, object>;

        //总星星数量，用来判断显示哪些模块功能
        pveAllStarNum = int.Parse(tempht2["starNum"].ToString());

        //连点战斗计数
        ContinuousPayNum = int.Parse(tempht2["continuousPayNum"].ToString());

        //连点战斗最新时间
        LastContinuousTime = long.Parse(tempht2["lastContinuousTime"].ToString());

        Dictionary<string, object> dicPVEDungeon = tempht2["dungeonMap"] as Dictionary<string, object>;

        dicPVESmallLevelList.Clear();
        // The outer keys of "dungeonMap" are ignored; each entry is re-keyed by the TemplateID
        // parsed from its value.
        foreach (var item in dicPVEDungeon)
        {
            Dictionary<string, object> smallLevelht = item.Value as Dictionary<string, object>;

            // Passes false, as the nowDungeon branch of the battle reply does; only the
            // nextDungeon branch passes true.
            PVESmallItemData pveSmallItemddata = PVESmallItemData.GetPVESmallItemData(smallLevelht, false);
            dicPVESmallLevelList.Add(pveSmallItemddata.TemplateID, pveSmallItemddata);
        }
    }

    /// <summary>
    /// 获取倒序排列的PVEBigItemData 列表
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, PVEBigItemData> GetPVEBigLevelList()
    {
        // Builds a new map by inserting keys from highest to lowest, for example sorted keys 1, 2,
        // 3 are inserted as 3, 2, 1. The item objects themselves are shared with the module's own
        // map.
        Dictionary<int, PVEBigItemData> dicInvertPriority = new Dictionary<int, PVEBigItemData>();
        List<int> listKeys = new List<int>(dicPVEBigLevelList.Keys);
        for (int i = listKeys.Count - 1; i >= 0; i--)
        {
            PVEBigItemData pveActivityItemdata = dicPVEBigLevelList[listKeys[i]];
            dicInvertPriority.Add(listKeys[i], pveActivityItemdata);
        }
        return dicInvertPriority;
    }

    public Dictionary<int, PVESmallItemData> GetPVESmallLevelList()
    {
        // Returns the live map, so changes made by callers change module state.
        return dicPVESmallLevelList;
    }

    /// <summary>
    /// Inserts or replaces under the caller's key; the reply handlers always pass the item's own
    /// TemplateID, which keeps keys and items consistent.
    /// </summary>
    public void SetPVEBigItemData(int pveBigId, PVEBigItemData pveBigItemData)
    {
        if (dicPVEBigLevelList.ContainsKey(pveBigId))
        {
            dicPVEBigLevelList[pveBigId] = pveBigItemData;
        }
        else
        {
            dicPVEBigLevelList.Add(pveBigId, pveBigItemData);
        }

    }

    public void SetPVESmallItemData(int pveSmallId, PVESmallItemData pveSmallItemData)
    {
        if (dicPVESmallLevelList.ContainsKey(pveSmallId))
        {
            dicPVESmallLevelList[pveSmallId] = pveSmallItemData;
        }
        else
        {
            dicPVESmallLevelList.Add(pveSmallId, pveSmallItemData);
        }
    }

    /// <summary>
    /// Gives null for unknown ids, and for every id before the first load.
    /// </summary>
    public PVEBigItemData GetPVEBigItemData(int pveBigId)
    {
        if (dicPVEBigLevelList.ContainsKey(pveBigId))
        {
            return dicPVEBigLevelList[pveBigId];
        }
        return null;
    }

    public  PVESmallItemData GetPVESmallItemData(int pveSmallId)
    {
        if (dicPVESmallLevelList.ContainsKey(pveSmallId))
        {
            return dicPVESmallLevelList[pveSmallId];
        }
        return null;
    }

    /// <summary>
    /// The win flag goes both into the request and into the context parameter, which the reply
    /// handler reads back to decide whether to apply the reply at all.
    /// </summary>
    public void SendDungeonStartMessage(bool isVictory, int roundIndex)
    {
        Notification notification = new Notification("dungeonStart", this, null);

        notification["notification_connect_ui"] = true;
        notification["gameLevelID"] = currBattleSmallLevel;
        notification["starLevel"] = currBattleStarLevel;
        notification["win"] = isVictory;
        notification["stage"] = roundIndex;

        //这里用返回传回是否成功
        notification["notification_context_parameter"] = isVictory;
        // The cancel callback shared by all three battle sends turns a cancelled request into
        // "battle_MessageCancelCallback".
        notification.Send(true, true, SendDungeonStartMessageCancelCallback);
    }

    private void ResponseDungeonStartData(Notification notify)
    {
        //每次获得掉落前 都把掉落列表清空
        pveNormalDropList.Clear();
        // Both drop lists are emptied even on a lost battle, so the drops from an earlier battle
        // are never shown again.
        pveNormalSpecialDropList.Clear();

        // Reads back the isVictory value stored in the context parameter by
        // SendDungeonStartMessage, not a field of the server reply.
        bool isSuccess = bool.Parse(notify["notification_context_parameter"].ToString());
        if (isSuccess)
        {
            // Every state change below runs only for a won battle; each key is optional and is
            // applied only when present.
            Dictionary<string, object> ht = notify.Content as Dictionary<string, object>;
            //打到哪个小关卡数据
            if (ht.ContainsKey("nowDungeon"))
            {
                Dictionary<string, object> tempht = ht["nowDungeon"] as Dictionary<string, object>;
                PVESmallItemData smallItemdata = PVESmallItemData.GetPVESmallItemData(tempht, false);
                SetPVESmallItemData(smallItemdata.TemplateID, smallItemdata);
            }

            //打到哪个小关卡数据
            if (ht.ContainsKey("nextDungeon"))
            {
                Dictionary<string, object> tempht = ht["nextDungeon"] as Dictionary<string, object>;
                // The next small level is parsed with true, unlike the current one, and upserted
                // so that it appears in the map.
                PVESmallItemData smallItemdata = PVESmallItemData.GetPVESmallItemData(tempht, true);
                SetPVESmallItemData(smallItemdata.TemplateID, smallItemdata);
            }

            if (ht.ContainsKey("nowDungeonAct"))
            {
                Dictionary<string, object> tempht = ht["nowDungeonAct"] as Dictionary<string, object>;
                PVEBigItemData bigItemdata = PVEBigItemData.GetPVEBigItemData(tempht);
                SetPVEBigItemData(bigItemdata.TemplateID, bigItemdata);
            }

            isNewLevelOpen = false;
            if (ht.ContainsKey("nextDungeonAct"))
            {
                Dictionary<string, object> tempht = ht["nextDungeonAct"] as Dictionary<string, object>;
                PVEBigItemData bigItemdata = PVEBigItemData.GetPVEBigItemData(tempht);
                SetPVEBigItemData(bigItemdata.TemplateID, bigItemdata);

                // A new chapter counts as opened only through the "nextDungeonAct" entry, and only
                // through its isMeetLevel value.
                isNewLevelOpen = bigItemdata.isMeetLevel;
            }

            //获得哪个物品
            if (ht.ContainsKey("showMap"))
            {
                List<object> tempht1 = ht["showMap"] as List<object>;
                for (int i = 0; i < tempht1.Count; i++)
                {
                    // Each element of "showMap" must be a dictionary; one that is not reaches
                    // GetGoodsBean as null.
                    GoodsBean goodsBean = GoodsBean.GetGoodsBean(tempht1[i] as Dictionary<string, object>);
                    pveNormalDropList.Add(goodsBean);
                }
            }

            //特殊物品获得列表
            if (ht.ContainsKey("specialShowMap"))
            {
                List<object> tempht1 = ht["specialShowMap"] as List<object>;
                for (int i = 0; i < tempht1.Count; i++)
                {
                    GoodsBean goodsBean = GoodsBean.GetGoodsBean(tempht1[i] as Dictionary<string, object>);
                    pveNormalSpecialDropList.Add(goodsBean);
                }
            }

            //更新领队信息
            if (ht.ContainsKey("lead"))
            {
                Dictionary<string, object> tempht1 = ht["lead"] as Dictionary<string, object>;
                HeroItemData temp = HeroItemData.GetHeroItemData(tempht1);
                // The leader's new data goes into HeroModule, keyed by its HeroId.
                heroModule.SetHeroItemData(temp.HeroId, temp);
            }

            if (ht.ContainsKey("maxGameLevelID"))
            {
                // A value of 0 skips the newbie-guide update; any other value is passed on as the
                // highest game level.
                int maxGameLevelID = int.Parse(ht["maxGameLevelID"].ToString());
                if (maxGameLevelID != 0)
                {
                    NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
                    newbieGuideModule.SetGameLevel(maxGameLevelID);

                    GameDebug.Log("maxGameLevelID ===" + maxGameLevelID);
                }


            }

            //总星星数量，用来判断显示哪些模块功能
            if (ht.ContainsKey("starNum"))
            {
                pveAllStarNum = int.Parse(ht["starNum"].ToString());
            }

            //随机事件，返回true，显示神秘商店
            if (ht.ContainsKey("mystery"))
            {

                // bool.Parse accepts "True" or "true" in any case, which covers the text a boxed
                // bool gives from ToString; other text throws.
                isShowMystery = bool.Parse(ht["mystery"].ToString());
            }

            //限时领主                 --大章节通关
            if (ht.ContainsKey("actLimitRewardMapEntity"))
            {
                // Passes the whole reply, not just the "actLimitRewardMapEntity" value, so that
                // module reads its own key.
                limitLevelsToBuyVipModule.LoadLimitLevelVipRewardData(ht);
            }
        }
        else
        {
            GameDebug.Log("ResponseDungeonStart 战斗失败了！！");
        }

        //英雄是否升级
        if (heroModule.isMajorHeroUpLevel)
        {
            // Runs after both won and lost battles; this path passes true, while the
            // ContinuousFight reply passes false.
            NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
            newbieGuideModule.SetFightLevelUp(true);
        }
        //最短战斗场景切换条件消息，消息发不会重复了，处理最先的
        Notification notify2 = new Notification("battle_MessageBack", this, null);
        // Sent only after all state above is updated, so listeners of "battle_MessageBack" see the
        // new data.
        notify2.Send(false);

        // Re-runs the activation check on every elite entry after the small-level data has
        // changed.
        RefreshPVEEliteItemData();
    }

    /// <summary>
    /// 点击硬币，活动宝箱多次战斗
    /// </summary>
    /// <param name="continuousCount"></param>
    public void SendMoreDungeonStartMessage(int continuousCount)
    {
        // Uses the same current small level and star level as a single battle, but sends no win
        // flag or stage.
        Notification notification = new Notification("ContinuousFight", this, null);
        notification["notification_connect_ui"] = true;

        notification["gameLevelID"] = currBattleSmallLevel;
        notification["starLevel"] = currBattleStarLevel;

        //这里传入的是连续战斗的次数
        notification["notification_context_parameter"] = continuousCount;
        // The context parameter now holds the battle count, which the reply reads back.
        notification.Send(true, true, SendDungeonStartMessageCancelCallback);
    }

    /// <summary>
    /// Unlike the single-battle reply, this path checks no success flag, ignores chapter and
    /// next-level data and sends no "battle_MessageBack"; it opens the reward UI itself.
    /// </summary>
    private void ResponseMoreDungeonStarteData(Notification notify)
    {
        //每次获得掉落前 都把掉落列表清空
        pveNormalDropList.Clear();
        pveNormalSpecialDropList.Clear();

        Dictionary<string, object> ht = notify.Content as Dictionary<string, object>;

        //获得哪个物品
        if (ht.ContainsKey("showMap"))
        {
            List<object> tempht1 = ht["showMap"] as List<object>;
            for (int i = 0; i < tempht1.Count; i++)
            {
                GoodsBean goodsBean = GoodsBean.GetGoodsBean(tempht1[i] as Dictionary<string, object>);
                pveNormalDropList.Add(goodsBean);
                GameDebug.Log(goodsBean);
            }
        }

        //随机事件，返回true，显示神秘商店
        if (ht.ContainsKey("mystery"))
        {
            isShowMystery = bool.Parse(ht["mystery"].ToString());
        }

        //战斗掉落
        if (ht.ContainsKey("specialShowMap"))
        {
            List<object> tempht1 = ht["specialShowMap"] as List<object>;
            for (int i = 0; i < tempht1.Count; i++)
            {
                GoodsBean goodsBean = GoodsBean.GetGoodsBean(tempht1[i] as Dictionary<string, object>);
                pveNormalSpecialDropList.Add(goodsBean);
            }
        }

        //打到哪个小关卡数据
        if (ht.ContainsKey("nowDungeon"))
        {
            Dictionary<string, object> tempht = ht["nowDungeon"] as Dictionary<string, object>;
            PVESmallItemData smallItemdata = PVESmallItemData.GetPVESmallItemData(tempht, false);
            SetPVESmallItemData(smallItemdata.TemplateID, smallItemdata);
        }

        //连点战斗，更新时间
        if (ht.ContainsKey("lastContinuousTime"))
        {
            LastContinuousTime = long.Parse(ht["lastContinuousTime"].ToString());
        }

        // Reads back the count stored by SendMoreDungeonStartMessage; it goes to the reward UI and
        // gates the level-up flag below.
        int continuousCount = int.Parse(notify["notification_context_parameter"].ToString());

        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEContinuousFIghtRewardUI, continuousCount);

        // A single battle never touches the guide. Example: a count of 5 with the main hero
        // levelled calls SetFightLevelUp(false), while a count of 1 skips it.
        if (continuousCount > 1 && heroModule.isMajorHeroUpLevel)
        {
            //英雄是否升级
            NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
            newbieGuideModule.SetFightLevelUp(false);
        }
    }

    /// <summary>
    /// The elite list holds bare ids, not dictionaries; each item is built from its id alone and
    /// keyed by the TemplateID that item reports.
    /// </summary>
    private void LoadPVEEliteData(Dictionary<string, object> jd)
    {
        Dictionary<string, object> tempht2 = jd["dungeonEliteEntity"] as Dictionary<string, object>;
        List<object> dicPVEElite = tempht2["eliteList"] as List<object>;

        dicPVEEliteList.Clear();
        for (int i = 0; i < dicPVEElite.Count; i++)
        {
            // Each id is parsed from its text, so both boxed ints and numeric strings are
            // accepted.
            int itemId = int.Parse(dicPVEElite[i].ToString());
            PVEEliteItemData pveEliteItemddata = PVEEliteItemData.GetPVEEliteItemData(itemId);
            dicPVEEliteList.Add(pveEliteItemddata.TemplateID, pveEliteItemddata);
            GameDebug.Log(pveEliteItemddata);
        }

        pveEliteAttackNum = int.Parse(tempht2["attackNum"].ToString()); //今日剩余次数
        pveEliteMaxPayNum = int.Parse(tempht2["maxPayNum"].ToString()); //最大购买次数
        pveElitePayNum = int.Parse(tempht2["payNum"].ToString());   //今日已购买次数
        pveElitePassMaxLevel = int.Parse(tempht2["maxEliteID"].ToString());  //直接是打过的最大精英关卡Id
    }

    /// <summary>
    /// 是否是通关的精英rv
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CheckEliteLevelPass(int id)
    {
        // A max id of 0 means no elite level is passed, whatever the map contains.
        if (pveElitePassMaxLevel == 0)
        {
            return false;
        }

        // Example: with maxEliteID 5, a loaded id 3 gives true, a loaded id 6 gives false, and an
        // id 3 that is not in the map gives false.
        if (dicPVEEliteList.ContainsKey(id) && id <= pveElitePassMaxLevel)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 获取倒序排列的PVEEliteItemData 列表
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, PVEEliteItemData> GetPVEEliteList()
    {
        // Same backwards walk as GetPVEBigLevelList: the highest elite id is inserted first, and
        // the items are the module's own objects.
        Dictionary<int, PVEEliteItemData> dicInvertPriority = new Dictionary<int, PVEEliteItemData>();
        List<int> listKeys = new List<int>(dicPVEEliteList.Keys);
        for (int i = listKeys.Count - 1; i >= 0; i--)
        {
            PVEEliteItemData pveEliteItemdata = dicPVEEliteList[listKeys[i]];
            dicInvertPriority.Add(listKeys[i], pveEliteItemdata);
        }
        return dicInvertPriority;
    }

    public void SetPVEEliteItemData(int pveEliteId, PVEEliteItemData pveEliteItemData)
    {
        if (dicPVEEliteList.ContainsKey(pveEliteId))
        {
            dicPVEEliteList[pveEliteId] = pveEliteItemData;
        }
        else
        {
            dicPVEEliteList.Add(pveEliteId, pveEliteItemData);
        }
    }

    public PVEEliteItemData GetPVEEliteItemData(int pveEliteId)
    {
        if (dicPVEEliteList.ContainsKey(pveEliteId))
        {
            return dicPVEEliteList[pveEliteId];
        }
        return null;
    }

    /// <summary>
    /// Every elite entry is rechecked whatever its current state; only item values change, so
    /// enumerating the map while doing so does not throw.
    /// </summary>
    public void RefreshPVEEliteItemData()
    {
        foreach (var item in dicPVEEliteList)
        {
            if (!item.Value.isActive)
            {
                item.Value.CheckEliteIsActive();

                if (item.Value.isActive)
                {
                    //出现触发对话框的条件

                }
            }
            else
            {
                item.Value.CheckEliteIsActive();
            }
        }
    }

    /// <summary>
    /// No context parameter is set, so the elite reply cannot tell a win from a loss and applies
    /// whatever the server returns.
    /// </summary>
    public void SendDungeonEliteStartMessage(bool isVictory, int roundIndex)
    {
        Notification notification = new Notification("dungeonEliteStart", this, null);

        notification["notification_connect_ui"] = true;
        notification["eliteID"] = CurrBattleEliteLevel;
        notification["win"] = isVictory;
        notification["stage"] = roundIndex;
        notification.Send(true, true, SendDungeonStartMessageCancelCallback);
    }

    private void ResponseDungeonEliteStartData(Notification notify)
    {
        //每次获得掉落前 都把掉落列表清空
        pveEliteDropList.Clear();

        Dictionary<string, object> ht = notify.Content as Dictionary<string, object>;

        //打到哪个小关卡数据
        if (ht.ContainsKey("openEliteID"))
        {
            // The newly opened elite gets a fresh item built from its id, which replaces any
            // existing entry under that id.
            int openEliteID = int.Parse(ht["openEliteID"].ToString());
            SetPVEEliteItemData(openEliteID, new PVEEliteItemData(openEliteID));
        }

        //获得哪个物品
        if (ht.ContainsKey("showMap"))
        {
            List<object> tempht1 = ht["showMap"] as List<object>;
            for (int i = 0; i < tempht1.Count; i++)
            {
                GoodsBean goodsBean = GoodsBean.GetGoodsBean(tempht1[i] as Dictionary<string, object>);
                pveEliteDropList.Add(goodsBean);
            }
        }

        //次数剩余更新
        pveEliteAttackNum = int.Parse(ht["attackNum"].ToString());

        //直接是打过的最大精英关卡Id
        pveElitePassMaxLevel = int.Parse(ht["maxEliteID"].ToString());

        //出现精英本，在主城主按钮上会有提示数量
        NoticeElitePveUI();

        //最后出战斗UI打开，这样其它的消息才会执行
        Notification notify2 = new Notification("battle_MessageBack", this, null);
        // Raised after the elite state and badge are updated, so other messages waiting on it see
        // current data.
        notify2.Send(false);
    }

    public void SendGetEliteDungeonInfoMessage()
    {
        Notification notification = new Notification("getEliteDungeonInfo", this, null);
        notification["notification_connect_ui"] = true;
        // No cancel callback is passed here, unlike the battle sends.
        notification.Send(true, true, null);
    }

    private void ResponseGetEliteDungeonInfoData(Notification notify)
    {
        Dictionary<string, object> ht = notify.Content as Dictionary<string, object>;
        // The info reply must contain "dungeonEliteEntity" in the same shape as a full load, or
        // LoadPVEEliteData throws.
        LoadPVEEliteData(ht);

        // Opens the shared buy-count UI in its elite mode after the counts are refreshed.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBuyCountUI, EnumPVEBuyCountType.buyPveElite);
    }

    private void LoadPVEActivityData(Dictionary<string, object> jd)
    {
        Dictionary<string, object> tempht2 = jd["dungeonActiveEntity"] as Dictionary<string, object>;
        // Same clear-and-refill rule as the other loaders; a repeated TemplateID throws on Add.
        List<object> dicPVEActivity = tempht2["dungeonList"] as List<object>;

        dicPVEActivityList.Clear();
        for (int i = 0; i < dicPVEActivity.Count; i++)
        {
            Dictionary<string, object> activityht = dicPVEActivity[i] as Dictionary<string, object>;
            PVEActivityItemData pveActivityItemddata = PVEActivityItemData.GetPVEActivityItemData(activityht);
            dicPVEActivityList.Add(pveActivityItemddata.TemplateID, pveActivityItemddata);
        }
    }

    /// <summary>
    /// Returns the live sorted map in ascending id order, not a reversed copy like the chapter and
    /// elite getters.
    /// </summary>
    public SortedDictionary<int, PVEActivityItemData> GetPVEActivityList()
    {
        return dicPVEActivityList;
    }

    public void SetPVEActivityItemData(int pveActivityId, PVEActivityItemData pveActivityItemData)
    {
        if (dicPVEActivityList.ContainsKey(pveActivityId))
        {
            dicPVEActivityList[pveActivityId] = pveActivityItemData;
        }
        else
        {
            dicPVEActivityList.Add(pveActivityId, pveActivityItemData);
        }
    }

    public PVEActivityItemData GetPVEActivityItemData(int pveActivityId)
    {
        if (dicPVEActivityList.ContainsKey(pveActivityId))
        {
            return dicPVEActivityList[pveActivityId];
        }
        return null;
    }

    public void SendDungeonActivityStartMessage(bool isVictory, int roundIndex, int damage)
    {
        // The damage is stored before sending, so it holds the value of the last request even if
        // the reply never arrives.
        treeDamage = damage;

        Notification notification = new Notification("dungeonActiveStart", this, null);

        notification["notification_connect_ui"] = true;
        notification["activeID"] = CurrBattleActivityLevel;
        notification["damage"] = damage;
        notification["stage"] = roundIndex;
        notification["win"] = isVictory;
        notification.Send(true, true, SendDungeonStartMessageCancelCallback);
    }

    private void ResponseDungeonActivityStartData(Notification notify)
    {
        //每次获得掉落前 都把掉落列表清空
        pveActivityDropList.Clear();

        Dictionary<string, object> ht = notify.Content as Dictionary<string, object>;

        //打到哪个小关卡数据
        if (ht.ContainsKey("active"))
        {
            // The server sends the updated activity entry, which replaces the stored one before
            // the badge total is recalculated.
            Dictionary<string, object> tempht = ht["active"] as Dictionary<string, object>;
            PVEActivityItemData activtyItemdata = PVEActivityItemData.GetPVEActivityItemData(tempht);
            SetPVEActivityItemData(activtyItemdata.TemplateID, activtyItemdata);
        }

        //获得哪个物品
        if (ht.ContainsKey("showMap"))
        {
            List<object> tempht1 = ht["showMap"] as List<object>;
            for (int i = 0; i < tempht1.Count; i++)
            {
                GoodsBean goodsBean = GoodsBean.GetGoodsBean(tempht1[i] as Dictionary<string, object>);
                pveActivityDropList.Add(goodsBean);
            }
        }

        // Recounted after the upsert so that the badge reflects the attempts left in the updated
        // entry.
        NoticeActivityPveUI();

        //最后出战斗UI打开，这样其它的消息才会执行
        Notification notify2 = new Notification("battle_MessageBack", this, null);
        notify2.Send(false);
    }

    /// <summary>
    /// Serves as the cancel callback for all three battle sends and ignores both arguments, only
    /// announcing that the battle message was cancelled.
    /// </summary>
    private void SendDungeonStartMessageCancelCallback(object obj, EventArgs ea)
    {
        Notification notify = new Notification("battle_MessageCancelCallback", this, null);
        notify.Send(false);
    }

    /// <summary>
    /// PVE 精英本 提示，显示可攻击次数
    /// </summary>
    public void NoticeElitePveUI()
    {
        // A count of zero or less removes the badge; otherwise the badge shows the remaining elite
        // attempts.
        if (pveEliteAttackNum > 0)
        {
            UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_PveElite, -1500L, pveEliteAttackNum);
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_PveElite);
        }
    }

    /// <summary>
    /// PVE 活动本 提示，显示可攻击次数
    /// </summary>
    public void NoticeActivityPveUI()
    {
        // The badge number is the sum over all activity entries. Example: AttackNum values of 2, 0
        // and 1 show a badge of 3; all zeros remove it.
        int num = 0;
        foreach (var item in dicPVEActivityList)
        {
            num += item.Value.AttackNum;
        }

        if (num > 0)
        {
            UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_PveActivity, -1600L, num);
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_PveActivity);
        }
    }

    public void SendGetActiveDungeonInfoMessage()
    {
        Notification notification = new Notification("getActiveDungeonInfo", this, null);
        notification["notification_connect_ui"] = true;
        // The reply goes to ResponseGetActiveDungeonInfoData, which reloads the activity data.
        notification.Send(true, true, null);
    }

    private void ResponseGetActiveDungeonInfoData(Notification notify)
    {
        Dictionary<string, object> ht = notify.Content as Dictionary<string, object>;
        // Replaces all activity entries but does not recount the activity badge, unlike
        // LoadServerSource and the activity battle reply.
        LoadPVEActivityData(ht);

        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBuyCountUI, EnumPVEBuyCountType.buyPveActivity);
    }

    /// <summary>
    /// 检测是否随机事件-返回true，显示神秘商店
    /// </summary>
    public void SetShowMystery()
    {
        // Shows nothing while any of the three guide conditions holds, and the flag is left set
        // for a later call.
        NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();

       //当 有新手引导开启UI，或者说正在通过新手引导强制战斗时，战斗推出会弹出对话框 这个功能模块暂时先关闭
        if (!Game.Instance.GuideScene.isOpenGuideUI && !newbieGuideModule.isNewGuideOpenUI &&
              Game.Instance.GuideScene.guidState != NewbieGuideState.NewbieGuide_Start)
        {
            GameDebug.Log("神秘商人 = " + isShowMystery);        
            // The main-hero level is stored as text and parsed here. Example: at level 15 with the
            // flag set, no dialog appears and isShowMystery stays true.
            if (isShowMystery && int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel)) >= 16)
            {
                //16级才开启  神秘商人
                UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(30156), ButtonShowMysteryOK, ButtonShowMysteryCancel);
            }
        }
    }

    private void ButtonShowMysteryOK(ButtonScript obj, object args, object param1, object param2)
    {
        // The flag is cleared before the request, so the same event does not bring the dialog
        // back.
        isShowMystery = false;
        OfficialEventsModule guildBossdModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        guildBossdModule.SendGetOfficialEventsDataMessage(EnumOfficialEventsType.trader);
    }

    private void ButtonShowMysteryCancel(ButtonScript obj, object args, object param1, object param2)
    {
        // Declining also clears the flag, so the dialog does not return until a later battle reply
        // sets it again.
        isShowMystery = false;
    }

    #region pve飘浮数据
    /// <summary>
    /// Each drag method forwards to pveDragData and does nothing when it is null.
    /// </summary>
    public void SaveDragData(int smalltemplateId, Vector3 smallpos)
    {
        if (pveDragData != null)
        {
            pveDragData.SaveDragData(smalltemplateId, smallpos);
        }
    }

    /// <summary>
    /// True with a store present clears isHaveDragData and resets the store; true with no store
    /// changes nothing; false sets the flag again but does not bring back reset data.
    /// </summary>
    public void IsEnableDragData(bool isCancel)
    {
        if (isCancel && pveDragData != null)
        {
            isHaveDragData = false;
            pveDragData.ResetPveDragData();
        }
        else if (!isCancel)
        {
            isHaveDragData = true;
        }
    }

    public void SetBigDragTempData(int templateId, Vector3 pos)
    {
        if (pveDragData != null)
        {
            pveDragData.SetBigDragTempData(templateId, pos);
        }
    }

    /// <summary>
    /// Gives null when there is no drag store; otherwise returns whatever the store holds for that
    /// type and template id.
    /// </summary>
    public PveDragData GetPveDragData(int pveType, int tempLateId)
    {
        if (pveDragData != null)
        {
            return pveDragData.GetPveDragData(pveType, tempLateId);
        }

        return null;
    }
    #endregion
}
