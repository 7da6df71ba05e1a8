/*
 * Holds the client-side arena state. LoadServerSource loads the luck ranking lists and the
 * exchange shop from startup server data. The challenge list, the top list and the player's own
 * rank are filled when parsed JSON is passed to the public Response methods. The Send methods post
 * notifications; RankBattle and getOtherPlayerBattleArray replies come back through handlers
 * registered in OnLoad and removed in OnRelease. Requesting a challenger's info or lineup records
 * that id in strChallenger. SendRankBattle, GetChallengerName, GetChallengerLevel and
 * ResponseRankBattleReward then match strChallenger against competitiveList, so the challenge list
 * has to be loaded before a battle's results can be applied. Opponent team data is parsed here but
 * stored in EnemyTeamModule.
 */
using System.Collections;
using System.Collections.Generic;
using System;

 public class ArenaModule : BaseObject , ILoadServerSourceData
{
    #region data
    /// <summary>
    /// 自己的排名
    /// </summary>
    public long ranking;

    /// <summary>
    /// 下期排名预览倒计时
    /// </summary>
    public long rewarDcountdown;

    /// <summary>
    /// 排名竞技幸运排名本轮
    /// </summary>
    public List<LuckRankingItemData> thisTimeRankingList;

    /// <summary>
    /// 排名竞技幸运排名下轮
    /// </summary>
    public List<LuckRankingItemData> lastTimeRankinglist;

    /// <summary>
    /// 排名竞技积分排行版
    /// </summary>
    public SortedList<long, RankingItemData> rankingList;

    /// <summary>
    /// 排名竞技当前挑战列表
    /// </summary>
    public SortedList<long, RankingItemData> competitiveList;

    /// <summary>
    /// 排名竞技兑换奖品列表
    /// </summary>
    public Dictionary<int, ExchangeShopItemData> exchangeShopList;

    /// <summary>
    /// 排名竞技兑换回复
    /// </summary>
    public List<GoodsBean> arenaInfoRewardList;

    /// <summary>
    /// 排名竞技抽卡回复
    /// </summary>
    public List<DrawInfoItemData> drawInfoList;

    /// <summary>
    /// 排名竞技战斗日志的挑战者Id
    /// </summary>
    public string strChallenger;

    #endregion

    /// <summary>
    /// 构造函数
    /// </summary>
    public ArenaModule()
    {
        // Every collection exists from construction, so the getters return empty collections, not
        // null, before any server data arrives. Only strChallenger stays null until a challenger
        // is chosen.
        thisTimeRankingList = new List<LuckRankingItemData>();
        lastTimeRankinglist = new List<LuckRankingItemData>();
        rankingList = new SortedList<long, RankingItemData>();
        competitiveList = new SortedList<long, RankingItemData>();
        exchangeShopList = new Dictionary<int, ExchangeShopItemData>();
        arenaInfoRewardList = new List<GoodsBean>();
        drawInfoList = new List<DrawInfoItemData>();
        AutoRegisterToModuleManager = true;
    }

    /// <summary>
    /// 加载竞技数据
    /// </summary>
    /// <param name="jsonData"></param>
    public void LoadServerSource(Dictionary<string, object> jsonData)
    { 
        // A missing luckRankList key throws KeyNotFoundException before anything loads. A missing
        // arenaShop key throws after the luck lists have already been replaced.
        Dictionary<string, object> luckRankData = jsonData["luckRankList"] as Dictionary<string, object>;
        LoadArenaData(luckRankData);
  
        Dictionary<string, object> arenaData = jsonData["arenaShop"] as Dictionary<string, object>;
        LoadExchangeShopData(arenaData);
    }

    /// <summary>
    /// 重置服务器端数据
    /// </summary>
    public void ResetServerSource()
    {
         
    }

    /// <summary>
    /// 加载竞技数据
    /// </summary>
    /// <param name="jd"></param>
    private void LoadArenaData(Dictionary<string, object> jd)
    { 
        // Each list is cleared before its key is checked, so a payload without that key leaves the
        // list empty. lastTimeRankinglist is filled from nextRankList and returned by
        // GetNextLuckRanking. thisTimeRankingList is filled from lastRankList and returned by
        // GetThisTimeLuckRanking.
        lastTimeRankinglist.Clear();
        if (jd.ContainsKey("nextRankList"))
        {            
            List<object> luckList = jd["nextRankList"] as List<object>;

            for (int i = 0; i < luckList.Count; i++)
            {
                Dictionary<string, object> perEntity = luckList[i] as Dictionary<string, object>;
                LuckRankingItemData luckRankingData = LuckRankingItemData.GetluckRankingItemData(perEntity);
                lastTimeRankinglist.Add(luckRankingData);
            }
        }

        thisTimeRankingList.Clear();
        if (jd.ContainsKey("lastRankList"))
        {            
            List<object> luckList = jd["lastRankList"] as List<object>;

            for (int i = 0; i < luckList.Count; i++)
            {
                Dictionary<string, object> perEntity = luckList[i] as Dictionary<string, object>;
                LuckRankingItemData luckRankingData = LuckRankingItemData.GetluckRankingItemData(perEntity);
                thisTimeRankingList.Add(luckRankingData);
            }
        }
    }


    private void LoadExchangeShopData(Dictionary<string, object> jd)
    {
        // Unlike the luck lists, the shop is cleared only when shopList is present, so a payload
        // without it keeps the previous shop. Entries are keyed by TemplateId, and a repeated
        // TemplateId makes Add throw ArgumentException.
        if (jd.ContainsKey("shopList"))
        {
            List<object> shopList = jd["shopList"] as List<object>;
            exchangeShopList.Clear();
            for (int i = 0; i < shopList.Count; i++)
            {
                Dictionary<string, object> perEntity = shopList[i] as Dictionary<string, object>;
                ExchangeShopItemData shopItemData = ExchangeShopItemData.GetShopItemData(perEntity);
                exchangeShopList.Add(shopItemData.TemplateId, shopItemData);
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void OnLoad()
    {
        // Only these two replies arrive through registered handlers. The other Response methods
        // are public and take parsed JSON directly.
        MessageController.Instance.AddNotification("RankBattle", ResponseRankBattleReward);
        MessageController.Instance.AddNotification("getOtherPlayerBattleArray", ResponseOtherPlayerBattleArray);
        base.OnLoad();
    }

    /// <summary>
    /// 释放
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("RankBattle", ResponseRankBattleReward);
        MessageController.Instance.RemoveNotification("getOtherPlayerBattleArray", ResponseOtherPlayerBattleArray);
        base.OnRelease();
    }

    /// <summary>
    /// 获得本轮排名奖励列表
    /// </summary>
    /// <returns></returns>
    public List<LuckRankingItemData> GetThisTimeLuckRanking()
    {
        return thisTimeRankingList;
    }

    /// <summary>
    /// 获得下一轮排名奖励列表
    /// </summary>
    /// <returns></returns>
    public List<LuckRankingItemData> GetNextLuckRanking()
    {
        return lastTimeRankinglist;
    }

    /// <summary>
    /// 获得排名列表
    /// </summary>
    /// <returns></returns>
    public SortedList<long,RankingItemData> GetRankingList()
    {
        return rankingList;
    }

    /// <summary>
    /// 获得当前挑战列表
    /// </summary>
    /// <returns></returns>
    public SortedList<long,RankingItemData> GetCompetitiveList()
    {
        return competitiveList;
    }

    /// <summary>
    /// 获得兑换商城的物品数据
    /// </summary>
    /// <returns></returns>
    public ExchangeShopItemData GetExchangeItemData(int templateId)
    {
        // Returns null for a template that is not in the loaded shop, including one that
        // SetArenaShopInfo removed after its count reached zero.
        ExchangeShopItemData shopItemData = null;
        if (exchangeShopList.ContainsKey(templateId))
        {
            shopItemData = exchangeShopList[templateId];
        }
        return shopItemData;
    }

    /// <summary>
    /// 设置挑战者信息
    /// </summary>
    /// <param name="strPlayId"></param>
    public void SetChallengerInfo(string strPlayId)
    {
        strChallenger = strPlayId;
    }

    /// <summary>
    /// 获取战斗界面返回的战斗奖励列表
    /// </summary>
    /// <returns></returns>
    public List<GoodsBean> GetArenaBattleRewardList()
    {
        return arenaInfoRewardList;
    }

    /// <summary>
    /// 获取战报列表
    /// </summary>
    /// <returns></returns>
    public List<DrawInfoItemData> GetDrawInfoList()
    {
        return drawInfoList;
    }

    /// <summary>
    /// 获取挑战者Name
    /// </summary>
    /// <param name="strName"></param>
    /// <returns></returns>
    public bool GetChallengerName(out string strName)
    {
        strName = string.Empty;
        // Scans the challenge list for the entry whose PlayerID equals strChallenger. If none
        // matches, the result is false with an empty name. For example, this happens when the
        // challenger was picked through SendGetOtherPlayerBattleArray and is not in the current
        // list.
        foreach (KeyValuePair<long, RankingItemData> per in competitiveList)
        {
            if (per.Value.PlayerID == strChallenger)
            {
                strName = per.Value.Name;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取挑战者level
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public bool GetChallengerLevel(out int level)
    {
        // Uses the same search as GetChallengerName, and level stays 0 when no entry matches.
        level = 0;
        foreach (KeyValuePair<long, RankingItemData> per in competitiveList)
        {
            if (per.Value.PlayerID == strChallenger)
            {
                level = per.Value.Level;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 发信获取竞技排行列表信息
    /// </summary>
    public void SendGetArenaListInfo()
    {
        Notification notify = new Notification("getPkList", this, null);
        notify["notification_connect_ui"] = true;
        notify.Send();
    }

    /// <summary>
    /// 响应获取竞技排行列表信息
    /// </summary>
    /// <param name="jsonData"></param>
    public void ResponseGetArenaInfoList(Dictionary<string, object> jsonData)
    {  
        // The list is cleared even when arenaList is absent, so such a response empties the
        // challenge list. Entries are keyed by Ranking, so iteration runs in ascending rank. Two
        // entries with the same rank make Add throw ArgumentException.
        competitiveList.Clear();

        if (jsonData.ContainsKey("arenaList"))
        {
            List<object> perData = jsonData["arenaList"] as List<object>;
            for (int i = 0; i < perData.Count; i++)
            {
                Dictionary<string, object> perList = perData[i] as Dictionary<string, object>;
                RankingItemData rankingItemData = RankingItemData.GetRankingItemData(perList);
                competitiveList.Add(rankingItemData.Ranking, rankingItemData);
            }
        }

        // When rank is missing, ranking keeps its previous value.
        if (jsonData.ContainsKey("rank"))
        {
            ranking = long.Parse(jsonData["rank"].ToString());
        }
    }

    /// <summary>
    /// 获取挑战者的信息
    /// </summary>
    public void SendGetChallengerInfo(string strPlayerId)
    {
        // strChallenger is set to the requested id right after sending, so later battle and reward
        // handling refers to this player.
        Notification notify = new Notification("getPkInfo", this, null);
        notify["notification_connect_ui"] = true;
        notify["pkID"] = strPlayerId;
        notify.Send();
        SetChallengerInfo(strPlayerId);
    }

    /// <summary>
    /// 获取挑战者的信息
    /// </summary>
    /// <param name="jd"></param>
    public bool ResponseChallengerInfo(Dictionary<string, object> jd)
    {
        // Everything parsed here goes to EnemyTeamModule; this method stores nothing on
        // ArenaModule itself.
        EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        // The enemy skin map is replaced on every call. When heroSkinEntity or its heroSkin entry
        // is missing, an empty map is passed. Keys and values are parsed as integers, so a key
        // 1001 with value 3 becomes the entry 1001 to 3, and non-numeric text makes int.Parse
        // throw.
        Dictionary<int, int> playerHeroSkinListSrc = new Dictionary<int, int>();
        if (jd.ContainsKey("heroSkinEntity"))
        {
            playerHeroSkinListSrc.Clear();
            Dictionary<string, object> dic = jd["heroSkinEntity"] as Dictionary<string, object>;

            if (dic.ContainsKey("heroSkin"))
            {
                Dictionary<string, object> perSkinList = dic["heroSkin"] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> per in perSkinList)
                {
                    GameDebug.Log("英雄当前皮肤  = " + per.Key + "  value = " + per.Value);
                    playerHeroSkinListSrc.Add(int.Parse(per.Key), int.Parse(per.Value.ToString())); 
                }
            }
        }
        enemyTeamModule.SetAllHeroSkinList(playerHeroSkinListSrc);


        // Without pkInfo, the enemy team's heroes, equipment and stats stay as they were, and only
        // the skin map above has changed.
        if (jd.ContainsKey("pkInfo"))
        {
            Dictionary<string, object> pkData = jd["pkInfo"] as Dictionary<string, object>;

            // Each collection starts empty and is filled only when its key exists. A missing
            // section is therefore passed on as an empty collection, not skipped.
            List<EnemyItemData> heroList = new List<EnemyItemData>();
            if (pkData.ContainsKey("heroList"))
            {
                List<object> subData = pkData["heroList"] as List<object>;
                for (int i = 0; i < subData.Count; i++)
                {
                    Dictionary<string, object> perData = subData[i] as Dictionary<string, object>;
                    EnemyItemData heroData = EnemyItemData.GetHeroItemData(perData);
                    heroList.Add(heroData);
                }
            }

            Dictionary<long, TreasureItemData> talismanList = new Dictionary<long, TreasureItemData>();
            if (pkData.ContainsKey("talismanList"))
            {
                List<object> subData = pkData["talismanList"] as List<object>;
                for (int i = 0; i < subData.Count; i++)
                {
                    Dictionary<string, object> perData = subData[i] as Dictionary<string, object>;
                    TreasureItemData treasureData = TreasureItemData.GetTreasureItemData(perData);
                    // Talismans and equipment are keyed by their item ids, and a repeated id makes
                    // Add throw ArgumentException.
                    talismanList.Add(treasureData.ItemId, treasureData);
                }
            }

            Dictionary<long, EquipItemData> equipmentList = new Dictionary<long, EquipItemData>();
            if (pkData.ContainsKey("equipmentList"))
            {
                List<object> subData = pkData["equipmentList"] as List<object>;
                for (int i = 0; i < subData.Count; i++)
                {
                    Dictionary<string, object> perData = subData[i] as Dictionary<string, object>;
                    EquipItemData equipItemData = EquipItemData.GetEquipItemData(perData);
                    equipmentList.Add(equipItemData.EquipId, equipItemData);
                }
            }

            List<long> troops = new List<long>();
            if (pkData.ContainsKey("troops"))
            {
                List<object> subData = pkData["troops"] as List<object>;
                // Only the first six troop entries are read. Eight entries give a list of six;
                // fewer than six are kept as they are.
                for (int i = 0; i < subData.Count && i < 6; i++)
                {
                    troops.Add(long.Parse(subData[i].ToString()));
                }
            }

            List<long> teamList = new List<long>();
            if (pkData.ContainsKey("teamList"))
            {
                List<object> subData = pkData["teamList"] as List<object>;
                for (int i = 0; i < subData.Count; i++)
                {
                    teamList.Add(long.Parse(subData[i].ToString()));
                }
            }

            List<HeroProItemData> heroProDataList = new List<HeroProItemData>();
            if (pkData.ContainsKey("destinyPrototype"))
            {
                List<object> subData = pkData["destinyPrototype"] as List<object>;
                for (int i = 0; i < subData.Count; i++)
                {
                    Dictionary<string, object> perData = subData[i] as Dictionary<string, object>;
                    HeroProItemData heroProData = HeroProItemData.GetHeroProItemData(perData);
                    heroProDataList.Add(heroProData);
                }
            }

            Dictionary<int, GreatSoldierItemData> greatSoldierList = new Dictionary<int, GreatSoldierItemData>();
            if (pkData.ContainsKey("manualList"))
            { 
                List<object> subData = pkData["manualList"] as List<object>;
                for (int i = 0; i < subData.Count; i++)
                {
                    Dictionary<string, object> perData = subData[i] as Dictionary<string, object>;
                    GreatSoldierItemData perGreatSoldierData = GreatSoldierItemData.GetItemGreatSoldierData(perData);
                    // A great soldier is kept only when its template is not already in the map,
                    // its prototype Quality is above 3 and its Race is nonzero. For each template,
                    // the first qualifying entry wins.
                    if (!greatSoldierList.ContainsKey(perGreatSoldierData.TemplateID) && perGreatSoldierData.GreatSoldierPro.Quality > 3 && perGreatSoldierData.GreatSoldierPro.Race != 0)
                    {
                        greatSoldierList.Add(perGreatSoldierData.TemplateID, perGreatSoldierData);
                    }
                }
            }

            // When absent, vipLevel defaults to 0, groupName to empty and fightValue to 0.
            int viplevel = 0;
            if (pkData.ContainsKey("vipLevel"))
            {
                viplevel = int.Parse(pkData["vipLevel"].ToString());
            }

            string name = string.Empty;
            if (pkData.ContainsKey("groupName"))
            {
                name = pkData["groupName"].ToString();
            }

            int fightValue = 0;
            if (pkData.ContainsKey("fightValue"))
            {
                fightValue = int.Parse(pkData["fightValue"].ToString());
            }

            // RefreshHeroProperties is called after every setter above. Fight value, VIP level and
            // legion name are assigned after it.
            enemyTeamModule.SetHeroList(heroList);
            enemyTeamModule.SetHeroInfo(troops, teamList);
            enemyTeamModule.SetEquipList(equipmentList);
            enemyTeamModule.SetTreasureList(talismanList);
            enemyTeamModule.SetDestinyAndGreatSolider(heroProDataList, greatSoldierList);
            enemyTeamModule.RefreshHeroProperties();
            enemyTeamModule.FightValue = fightValue;
            enemyTeamModule.VipLevel = viplevel;
            enemyTeamModule.Legion = name;
        }

        // The code check runs after the payload has been applied, so data already written to
        // EnemyTeamModule stays even when false is returned. Only code 20113 yields false; a
        // missing or different code yields true.
        if (jd.ContainsKey("code"))
        {
            int errorCode = int.Parse(jd["code"].ToString());
            if (errorCode == 20113)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 发送获取挑战结果
    /// </summary>
    /// <param name="isWin"></param>
    /// <param name="battleString"></param>
    public void SendRankBattle(bool isWin, string battleString)
    {
        Notification notify = new Notification("RankBattle", this, null);
        notify["notification_connect_ui"] = true;
        notify["pkID"] = strChallenger;
        notify["win"] = isWin;
        // battleString is sent only when the challenger id does not contain npc. strChallenger
        // must already have been set by SendGetChallengerInfo or SendGetOtherPlayerBattleArray.
        if (!strChallenger.Contains("npc"))
        {
            notify["battleString"] = battleString;
        }
        notify.Send();
    }

    /// <summary>
    /// 响应获取排名竞技的奖励
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseRankBattleReward(Notification notify)
    {
        // A result is applied only when strChallenger is in the current challenge list. Otherwise
        // the reward and draw lists keep their previous contents and battle_MessageBack is not
        // sent.
        bool isInList = false;
        foreach (KeyValuePair<long, RankingItemData> per in competitiveList)
        {
            if (per.Value.PlayerID == strChallenger)
            {
                isInList = true;
                break;
            }
        }

        if (!isInList)
        {
            return;
        }

        // Both lists are cleared before refilling, so a response without showMap or drawList
        // leaves the matching list empty.
        arenaInfoRewardList.Clear();

        Dictionary<string, object> notifyContent = notify.Content as Dictionary<string, object>;
        if (notifyContent.ContainsKey("showMap"))
        {
            List<object> dictList = notifyContent["showMap"] as List<object>;

            for (int i = 0; i < dictList.Count; i++)
            {
                Dictionary<string, object> dic = dictList[i] as Dictionary<string, object>;
                GoodsBean goodsBean = GoodsBean.GetGoodsBean(dic);
                arenaInfoRewardList.Add(goodsBean);
            }
        }

        drawInfoList.Clear();
        if (notifyContent.ContainsKey("drawList"))
        {
            List<object> drawList = notifyContent["drawList"] as List<object>;
            for (int i = 0; i < drawList.Count; i++)
            {
                Dictionary<string, object> dicData = drawList[i] as Dictionary<string, object>;
                DrawInfoItemData drawInfoItemData = DrawInfoItemData.GetDrawItemData(dicData);
                drawInfoList.Add(drawInfoItemData);
            }
        }

        // This is sent only after both lists are rebuilt, so anything that reads
        // GetArenaBattleRewardList or GetDrawInfoList afterwards sees this battle's results.
        Notification noti = new Notification("battle_MessageBack", this, null);
        noti.Send(false);
    }

    /// <summary>
    /// 发信获取排名竞技各个排名的玩家信息（前3名）
    /// </summary>
    public void SendGetTopInfoList()
    {
        Notification notify = new Notification("pkTopList", this, null);
        notify["notification_connect_ui"] = true;
        notify.Send();
    }

    /// <summary>
    /// 收到获取排名竞技的前3名玩家
    /// </summary>
    /// <param name="jsonData"></param>
    public void ResponseGetTopInfoList(Dictionary<string, object> jsonData)
    {
        // Follows the same pattern as ResponseGetArenaInfoList, but for rankingList. The list is
        // cleared first and keyed and ordered by rank, and a duplicate rank makes Add throw
        // ArgumentException.
        rankingList.Clear();
        if (jsonData.ContainsKey("arenaList"))
        {
            List<object> perData = jsonData["arenaList"] as List<object>;
            for (int i = 0; i < perData.Count; i++)
            {
                Dictionary<string, object> perList = perData[i] as Dictionary<string, object>;
                RankingItemData rankingItemData = RankingItemData.GetRankingItemData(perList);
                rankingList.Add(rankingItemData.Ranking, rankingItemData);
            }
        }
    }

    /// <summary>
    /// 设置排名竞技兑换商店的信息
    /// </summary>
    /// <param name="shopItemData"></param>
    private void SetArenaShopInfo(ExchangeShopItemData shopItemData)
    {
        // A count of 0 removes the template from the shop. Any other count overwrites the stored
        // entry's Num, and a template not already loaded is ignored. For example, with template 7
        // at Num 5, a reply of pid 7 num 4 sets Num to 4, and a reply of num 0 removes the entry.
        if (shopItemData.Num == 0)
        {
            exchangeShopList.Remove(shopItemData.TemplateId);
        }
        else
        { 
            ExchangeShopItemData itemData = null;
            if (exchangeShopList.TryGetValue(shopItemData.TemplateId, out itemData))
            {
                itemData.SetExchangeShopNum(shopItemData.Num);
            }
        }
    }

    /// <summary>
    /// 发送兑换商城的物品
    /// </summary>
    /// <param name="exchangeId"></param>
    /// <param name="num"></param>
    public void SendExchangeShopItem(int exchangeId, int num)
    {
        Notification notify = new Notification("ExchangeArenaGoods", this, null);
        notify["notification_connect_ui"] = true;
        // pid carries the exchange id and num carries the requested count.
        notify["pid"] = exchangeId;
        notify["num"] = num;
        notify.Send();
    }

    /// <summary>
    /// 响应兑换商城物品
    /// </summary>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    public ExchangeShopItemData ResponseExchangeShopItem(Dictionary<string, object> jsonData)
    {
        if (jsonData.ContainsKey("showMap"))
        {
            // Goods are deduplicated by pid, keeping the first occurrence, so each distinct item
            // shows exactly one tip.
            Dictionary<int, GoodsBean> showMapDic = new Dictionary<int, GoodsBean>();
            List<object> dictList = jsonData["showMap"] as List<object>;
            for (int i = 0; i < dictList.Count; i++)
            {
                Dictionary<string, object> perData = dictList[i] as Dictionary<string, object>;
                GoodsBean goodsBean = GoodsBean.GetGoodsBean(perData);
                if (!showMapDic.ContainsKey(goodsBean.pid))
                {
                    showMapDic.Add(goodsBean.pid, goodsBean);
                }
            }

            foreach (KeyValuePair<int, GoodsBean> per in showMapDic)
            {
                // A count of 1 shows the localized prefix text followed by the item name. Any
                // other count also appends the count and a second localized text.
                if (per.Value.num == 1)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000783) + per.Value.basePrototype.Name);
                }
                else 
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000783) + per.Value.basePrototype.Name
                        +per.Value.Num + LanguageManager.Instance.GetText(1000784));
                }
            }
        }

        // The parsed shop entry is applied to exchangeShopList and also returned to the caller.
        // Null is returned when arenaShopInfo is absent, even if tips were already shown.
        if (jsonData.ContainsKey("arenaShopInfo"))
        {
            Dictionary<string, object> dic = jsonData["arenaShopInfo"] as Dictionary<string, object>;
            ExchangeShopItemData shopItemData = ExchangeShopItemData.GetShopItemData(dic);
            SetArenaShopInfo(shopItemData);
            return shopItemData;
        }
        return null;
    }

    /// <summary>
    /// 发信获取其他玩家的阵容信息
    /// </summary>
    /// <param name="playerId"></param>
    public void SendGetOtherPlayerBattleArray(string playerId)
    {
        Notification notify = new Notification("getOtherPlayerBattleArray", this, null);
        notify["notification_connect_ui"] = true;
        notify["pkID"] = playerId;
        notify.Send();
        // Like SendGetChallengerInfo, this records the player id as strChallenger.
        SetChallengerInfo(playerId);
    }

    private void ResponseOtherPlayerBattleArray(Notification notify)
    {
        Dictionary<string, object> notifyContent = notify.Content as Dictionary<string, object>;
        // The boolean result is not consulted, so the other-team UI opens even when the code was
        // 20113.
        ResponseChallengerInfo(notifyContent);
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theOtherTeamUI);
    }
}
