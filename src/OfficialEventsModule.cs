/*
 * Keeps the client-side state of the game's official events and turns server payloads into that
 * state and into icon notices. A full refresh enters through the eventAll response, which calls
 * LoadAllOfficialEventsData: it first reads the ordered list of open events, then passes the
 * events dictionary to one loader per event. Each loader looks up its payload under the event
 * enum's numeric value written as a string. Per-event requests build a Notification and send it;
 * the matching response handler reloads that section, broadcasts a ui_fresh-style message and
 * often opens the item-display UI. Objects filled in place by setData or SetData are created in
 * OnLoad, so OnLoad must run before any loader, and OnRelease removes the handlers that OnLoad
 * added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// No loader clears a field when its key is missing from a payload, so each section keeps its last
/// known value across partial payloads such as single-event responses.
/// </summary>
public class OfficialEventsModule : BaseObject, ILoadServerSourceData
{
    //--------------------------官方活动---------------------------------------------
    public List<EnumOfficialEventsType> allOfficialEventsList;   //活动列表
    /// <summary>
    /// Like the other fields filled through a static Get factory (shop, trader, VIP, king, level,
    /// weal, kill-monster and double-exp sections), this is not created in OnLoad and stays null
    /// until a payload carrying its key arrives.
    /// </summary>
    public OfficialEventsChickenData officialEventsChickenData;  //奶牛积分活动
    public OfficialEventsShopData officialEventsShopData;        //商店返利活动
    public OfficialEventsTraderData officialEventsTraderData;//商人返利
    public OfficialEventsVipRewardData officialEventsVipRewardData;//当日vip奖励活动
    public OfficialEventsVipGrowUpData officialEventsVipGrowUpData;//vip等级成长活动
    public OfficialEventsDoubleExpData officialEventsDoubleExpData;//双倍经验活动
    public OfficialEventsKillMonsterData officialEventsKillMonsterData;//杀怪王活动
    public OfficialEventsWealData officialEventsWealData;//充值档位活动
    public OfficialEventsKingOfFightData officialEventsKingOfFightData;//战斗国王活动
    public OfficialEventsKingOfLegionData officialEventsKingOfLegionData;//军团国王活动
    public OfficialEventsKingOfWarData officialEventsKingOfWarData;//战争国王活动
    public OfficialEventsKingOfLevelData officialEventsKingOfLevelData;//等级国王活动
    public OfficialEventsLevelToRewardData officialEventsLevelToRewardData;//等级领取奖励
    /// <summary>
    /// Like the other section objects created in OnLoad, this one is updated in place through
    /// setData or SetData, so the field keeps the same instance across updates.
    /// </summary>
    public OfficialEventsMonthCardData officialEventsMonthCardData;//月卡
    public OfficialEventsExploreData officialEventsExploreData;//探月石
    public OfficialEventsTimeLimitData officialEventsTimeLimitData;//限时神将
    /// <summary>
    /// Ranking entries for the time-limit event, rebuilt only when a payload contains
    /// timeLimitList.
    /// </summary>
    public List<OfficialEventsTimeLimitData> officialEventsTimeLimitDataRankList;//限时神将积分榜
    public OfficialEventsPayData officialEventsPayData;//充值有礼
    public OfficialEventsExpenseData officialEventsExpenseData;//冲费有礼数据
    public OfficialEventsPayRewardData officialEventsPayRewardData;//充值抽奖
    public OfficialEventsWealRechargeData officialEventsWealRechargeData;//累计充值
    public OfficialEventsTimeLimitBuyData officialEventsTimeLimitBuy;//限时抢购
    public OfficialEventsVipDiscountShopData officialEventsVipDiscountShopData;//vip折扣商店
    /// <summary>
    /// Holds one prototype per drawn hero copy, so a hero drawn three times appears three times;
    /// rebuilt on every time-limit draw response and then handed to ShopModule for preloading.
    /// </summary>
    public List<HeroPrototype> showTimeListDrawHeroList = new List<HeroPrototype>();  //限时神将活动将得武将
    public OfficialEventsDrawIntegralData officialEventsDrawIntegralData;//抽奖积分
    public OfficialEventsExchangeData officialEventsExchangeData;//兑换商店活动
    public OfficialEventsDailyRechargeData officialDailyRechargeData;//每日充值活动
    public OfficialEventsDailyCostData officialDailyCostData;//每日消费活动
    public OfficialEventsMammonGiveGiftData officialMammonGiveGiftData;//聚宝盆有礼活动
    public OfficialEventsKingOfJJCData officialJJCData;//竞技场排行
    public OfficialEventsLoginRewardData officialLoginRewardData;//累计登入
    public OfficialEventsLuckRewardData officialLuckRewardData;//幸运钻石
    public OfficialEventsAllPeopleGiftData officialAllPeopleGiftData;//全民福利
    public OfficialEventsModule()
    {
        // The only setup done in the constructor; the state objects and message handlers are
        // created later, in OnLoad.
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        // Fresh instances on every load drop any state from an earlier load; the in-place section
        // objects created here must exist before a loader calls setData or SetData on them.
        allOfficialEventsList = new List<EnumOfficialEventsType>();
        officialEventsMonthCardData = new OfficialEventsMonthCardData();

        officialEventsExploreData = new OfficialEventsExploreData();
        officialEventsTimeLimitData = new OfficialEventsTimeLimitData();
        officialEventsTimeLimitDataRankList = new List<OfficialEventsTimeLimitData>();
        officialEventsPayData = new OfficialEventsPayData();
        officialEventsExpenseData = new OfficialEventsExpenseData();
        officialEventsPayRewardData = new OfficialEventsPayRewardData();
        officialEventsDrawIntegralData = new OfficialEventsDrawIntegralData();
        officialEventsExchangeData = new OfficialEventsExchangeData();
        officialEventsTimeLimitBuy = new OfficialEventsTimeLimitBuyData();
        officialEventsVipDiscountShopData = new OfficialEventsVipDiscountShopData();
        officialDailyRechargeData = new OfficialEventsDailyRechargeData();
        officialDailyCostData = new OfficialEventsDailyCostData();
        officialAllPeopleGiftData = new OfficialEventsAllPeopleGiftData();
        officialMammonGiveGiftData = new OfficialEventsMammonGiveGiftData();
        officialLoginRewardData = new OfficialEventsLoginRewardData();
        officialLuckRewardData = new OfficialEventsLuckRewardData();
        //类型消息
        MessageController.Instance.AddNotification("eventAll", ResponseGetOfficialEventsData);
        //探月，充值，免费探月
        MessageController.Instance.AddNotification("explore", ResponseExploreData);
        //购买月卡
        MessageController.Instance.AddNotification("EVENT_MONTH_CARD_BUY", ResponseMonthCardBuyData);
        //领取月卡
        MessageController.Instance.AddNotification("EVENT_MONTH_CARD_REWARD", ResponseMonthCardRewardData);
        //充值有礼
        MessageController.Instance.AddNotification("pay", ResponseEventPayRewardData);
        //消费有礼
        MessageController.Instance.AddNotification("consume", ResponseEventExpenseRewardData);
        //限时神将抽奖
        MessageController.Instance.AddNotification("TimeLimitDrawHero", ResponseEventTimeLimitDrawHeroData);
        //请求限时神将排名信息
        MessageController.Instance.AddNotification("TimeLimitScoreList", ResponseEventTimeLimitScoreListData);
        //充值抽奖
        MessageController.Instance.AddNotification("drawPay", ResponseEventDrawPayData);
        //积分抽奖
        MessageController.Instance.AddNotification("drawIntegral", ResponseEventDrawIntegralData);
        //兑换
        MessageController.Instance.AddNotification("exchange", ResponseEventExchangeData);
        //限时抢购
        MessageController.Instance.AddNotification("LimitShopGoodsList", ResponseTimeLimitBuyList);
        // The two limited-purchase messages share one data object; both the list response and the
        // buy response call setData on officialEventsTimeLimitBuy.
        MessageController.Instance.AddNotification("LimitShopBuy", ResponseTimeLimitBuyItem);


        //vip折扣商店
        MessageController.Instance.AddNotification("EventVipAgioShop",ResponseVipDiscountShop);
        // Base loading runs only after the fields exist and all handlers are registered.
        base.OnLoad();
    }

    /// <summary>
    /// Removes exactly the name and handler pairs added in OnLoad; a pair left registered would
    /// keep delivering server messages to this module after release.
    /// </summary>
    protected override void OnRelease()
    {
        //类型消息
        MessageController.Instance.RemoveNotification("eventAll", ResponseGetOfficialEventsData);
        //探月，充值，免费探月
        MessageController.Instance.RemoveNotification("explore", ResponseExploreData);
        //购买月卡
        MessageController.Instance.RemoveNotification("EVENT_MONTH_CARD_BUY", ResponseMonthCardBuyData);
        //领取月卡
        MessageController.Instance.RemoveNotification("EVENT_MONTH_CARD_REWARD", ResponseMonthCardRewardData);
        //充值有礼
        MessageController.Instance.RemoveNotification("pay", ResponseEventPayRewardData);
        //消费有礼
        MessageController.Instance.RemoveNotification("consume", ResponseEventExpenseRewardData);
        //限时神将抽奖
        MessageController.Instance.RemoveNotification("TimeLimitDrawHero", ResponseEventTimeLimitDrawHeroData);
        //请求限时神将排名信息
        MessageController.Instance.RemoveNotification("TimeLimitScoreList", ResponseEventTimeLimitScoreListData);
        //充值抽奖
        MessageController.Instance.RemoveNotification("drawPay", ResponseEventDrawPayData);
        //积分抽奖
        MessageController.Instance.RemoveNotification("drawIntegral", ResponseEventDrawIntegralData);
        //兑换
        MessageController.Instance.RemoveNotification("exchange", ResponseEventExchangeData);
        //限时抢购
        MessageController.Instance.RemoveNotification("LimitShopGoodsList", ResponseTimeLimitBuyList);
        MessageController.Instance.RemoveNotification("LimitShopBuy", ResponseTimeLimitBuyItem);

        
        //vip折扣商店
        MessageController.Instance.RemoveNotification("EventVipAgioShop",ResponseVipDiscountShop);

        // Only the order list is nulled; the section objects keep their last values until the next
        // OnLoad replaces them.
        allOfficialEventsList = null;
        base.OnRelease();
    }

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {

    }

    public void ResetServerSource()
    {
        return;
    }

    //--------------------获取官方活动-------------------
    public void LoadAllOfficialEventsData(Dictionary<string, object> dict)
    {
        //决定加载哪些活动
        LoadOfficialEventsData(dict);

        // The events dictionary maps each open event's key string to its payload; the indexer
        // throws KeyNotFoundException if the server omits it, and by then the order list has
        // already been replaced. Each loader below handles its own key being absent.
        Dictionary<string, object> eventsList = dict["events"] as Dictionary<string, object>;

        //奶牛积分活动
        LoadOfficialEventsChickenData(eventsList);
        //充值档位
        LoadOfficialEventsWealData(eventsList);
        //探月
        LoadOfficialEventsExploreData(eventsList);
        //月卡
        LoadOfficialEventsMonthCardData(eventsList);
        //商店返利
        LoadOfficialEventsShopData(eventsList);
        //商人返利活动
        LoadOfficialEventsStraderData(eventsList);
        //VIP每日登录活动
        LoadOfficialEventsVipRewardData(eventsList);
        //VIP成长返利
        LoadOfficialEventsVipGrowUpData(eventsList);
        //限时神将
        LoadOfficialEventsTimeLimitData(eventsList);
        //充值有礼
        LoadOfficialEventsPayData(eventsList);
        //充值返利
        LoadOfficialEventsExpenseData(eventsList);
        //充值抽奖
        LoadOfficialEventsPayRewardData(eventsList);
        //抽奖积分
        LoadOfficialEventsDrawIntegralData(eventsList);
        //兑换
        LoadOfficialEventsExchangeData(eventsList);
        //达到等级领取
        LoadOfficialEventsLevelToRewardData(eventsList);
        //等级国王
        LoadOfficialEventsKingOfLevelData(eventsList);
        //战争国王
        LoadOfficialEventsKingOfWarData(eventsList);
        //军团国王
        LoadOfficialEventsKingOfLegionData(eventsList);
        //战斗力国王
        LoadOfficialEventsKingOfFightData(eventsList);
        //杀怪王活动
        LoadOfficialEventsKillMonsterData(eventsList);
        //双倍经验活动
        LoadOfficialEventsDoubleExpData(eventsList);
        //累计充值
        LoadOfficialEventsWealRechargeData(eventsList);
        //限时抢购
        LoadOfficialEventsTimeLimitBuyData(eventsList);
        //vip折扣商店
        LoadOfficialEventsVipDiscountShop(eventsList);
        //每日充值
        LoadOfficialEventsDailyRechargeData(eventsList);
        //每日消费
        LoadOfficialEventsDailyCostData(eventsList);
        // 全民福利
        LoadOfficialEventsAllPeopleGiftData(eventsList);
        //聚宝盆有礼
        LoadOfficialEventsMammonData(eventsList);
        //竞技场排行
        LoadOfficialEventsKingOfJJCData(eventsList);
        //累计登入
        LoadOfficialEventsLoginRewardData(eventsList);
        //幸运钻石
        LoadOfficialEventsLuckRewardData(eventsList);
    }

    /// <summary>
    /// 根据枚举拿到活动的key
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public string GetEnumOfficialEventsType(EnumOfficialEventsType type)
    {
        // Concatenating with an empty string turns the enum's integer value into decimal text, so
        // a member whose value is 12 becomes the key "12"; every loader uses this to find its
        // payload.
        return string.Empty+(Int32)type;
    }
    /// <summary>
    /// 加载打开的活动
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsData(Dictionary<string, object> jd)
    {
        // order must be a list; each item is turned into a string and parsed, so both 7 and "7"
        // work, while non-numeric text makes Int32.Parse throw. The cast accepts any integer, even
        // one with no named enum member.
        List<object> list = jd["order"] as List<object>;
        // Clearing first means the list reflects only the latest order payload; duplicates appear
        // only if the server repeats an entry.
        allOfficialEventsList.Clear();
        foreach (var item in list)
        {
            EnumOfficialEventsType type = (EnumOfficialEventsType)(Int32.Parse(item.ToString()));
            allOfficialEventsList.Add(type);
        }
        return;
    }

    /// <summary>
    /// 加载奶牛积分活动
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsChickenData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.chicken);
        // The factory result replaces the field; when the key is absent the previous data, which
        // may still be null, stays in use.
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsChickenData = OfficialEventsChickenData.GetOfficialEventsChickenData(dict);
        }
        //UI通知 //时间控制
        UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_Carbonado);
        // The hour comes from server time converted by GameTimeManager, not from the device clock.
        long serverNow = GameTimeManager.Instance.getServerTimeMilliSecond();
        DateTime newTime = GameTimeManager.Instance.getDateTime(serverNow);
        // Hours 12 through 13 inclusive cover 12:00 to 13:59; at 13:45 Hour is 13 and this branch
        // runs, at 14:00 it does not. The notice shows only when data exists and First is false.
        if (newTime.Hour >= 12 && newTime.Hour <= 13)
        {
            if (officialEventsChickenData != null && officialEventsChickenData.First == false)
            {
                UINoticeCentre.Instance.AddNoticeActiveUI(EnumNoticeUI.Notice_Carbonado, -2300, 1);
            }
            else
            {
                UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_Carbonado);
            }
        }
        // The second window, 18:00 to 19:59, checks the Second flag the same way; the windows
        // cannot overlap, so at most one of the two branches runs per call.
        if (newTime.Hour >= 18 && newTime.Hour <= 19)
        {
            if (officialEventsChickenData != null && officialEventsChickenData.Second == false)
            {
                UINoticeCentre.Instance.AddNoticeActiveUI(EnumNoticeUI.Notice_Carbonado, -2300, 1);
            }
            else
            {
                UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_Carbonado);
            }
        }
    }

    /// <summary>
    /// 充值福利
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsWealData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.welfare);
        // Same pattern as the other factory loaders: a new object replaces the field when the key
        // is present, otherwise the old one, or null, is kept. No notice is touched here.
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsWealData = OfficialEventsWealData.GetOfficialEventsWealData(dict);
        }
    }

    /// <summary>
    /// 累计充值活动
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsWealRechargeData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.wealRecharge);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsWealRechargeData = OfficialEventsWealRechargeData.GetOfficialEventsWealRechargeData(dict);
        }
    }

    /// <summary>
    /// 达到等级领取
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsLevelToRewardData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.getLevel);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsLevelToRewardData = OfficialEventsLevelToRewardData.GetOfficialEventsLevelToRewardData(dict);
        }
    }

    /// <summary>
    /// 等级国王争霸赛
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsKingOfLevelData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.levelKing);
        // The king-style sections (level, legion, arena, war, fight) and the kill-monster and
        // double-exp sections below load the same way and never change notices.
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsKingOfLevelData = OfficialEventsKingOfLevelData.GetOfficialEventsKingOfLevelData(dict);
        }
    }

    /// <summary>
    /// 军团国王争霸赛
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsKingOfLegionData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.legionKing);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsKingOfLegionData = OfficialEventsKingOfLegionData.GetOfficialEventsKingOfLegionData(dict);
        }
    }

    /// <summary>
    /// 竞技场排行冲榜
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsKingOfJJCData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.JJC);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialJJCData = OfficialEventsKingOfJJCData.GetOfficialEventsKingOfJJCData(dict);
        }
    }

    /// <summary>
    /// 战斗国王争霸赛
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsKingOfWarData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.warKing);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsKingOfWarData = OfficialEventsKingOfWarData.GetOfficialEventsKingOfWarData(dict);
        }
    }

    /// <summary>
    /// 战斗力国王争霸赛
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsKingOfFightData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.fightKing);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsKingOfFightData = OfficialEventsKingOfFightData.GetOfficialEventsKingOfFightData(dict);
        }
    }

    /// <summary>
    /// 杀怪王活动
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsKillMonsterData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.killMonster);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsKillMonsterData = OfficialEventsKillMonsterData.GetOfficialEventsKillMonsterData(dict);
        }
    }

    /// <summary>
    /// 双倍经验活动
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsDoubleExpData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.doubleExp);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsDoubleExpData = OfficialEventsDoubleExpData.GetOfficialEventsDoubleExpData(dict);
        }
    }

    /// <summary>
    /// 探月数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsExploreData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.explore);
        if (jd.ContainsKey(key))
        {
            // Updated in place on the instance created in OnLoad.
            officialEventsExploreData.setData(jd[key] as Dictionary<string, object>);
        }
        //UI通知
        if (officialEventsExploreData != null && officialEventsExploreData.FreeNum > 0)
        {
            UINoticeCentre.Instance.AddNoticeActiveUI(EnumNoticeUI.Notice_Treasure, -2500, officialEventsExploreData.FreeNum);
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_Treasure);
        }
    }

    /// <summary>
    /// Shared by the full refresh, the month card reward response and ResponseMonthCardResult, each
    /// passing a dictionary that may hold the month card key.
    /// </summary>
    public void LoadOfficialEventsMonthCardData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.monthCard);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsMonthCardData.setData(dict);
        }
        //UI通知
        if (officialEventsMonthCardData != null && officialEventsMonthCardData.Stat == 1 && officialEventsMonthCardData.Receive == 0)
        {
            UINoticeCentre.Instance.AddNoticeActiveUI(EnumNoticeUI.Notice_MonthCar, -2600, 1); 
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_MonthCar);//关闭图标提示
        }
    }

    public void LoadOfficialEventsShopData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.shop);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsShopData = OfficialEventsShopData.GetOfficialEventsShopData(dict);
        }
    }

    public void LoadOfficialEventsStraderData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.trader);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsTraderData = OfficialEventsTraderData.GetOfficialEventsTraderData(dict);
        }
    }

    /// <summary>
    /// Called from the full refresh, the draw response and the score list response, each of which
    /// may carry the time-limit key.
    /// </summary>
    public void LoadOfficialEventsTimeLimitData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.timeLimit);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsTimeLimitData.setData(dict);
        }
        //UI通知 
        if (officialEventsTimeLimitData != null && officialEventsTimeLimitData.Free > 0)
        {
            UINoticeCentre.Instance.AddNoticeActiveUI(EnumNoticeUI.Notice_TimeLimitGod,-3000,1);  
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_TimeLimitGod);//关闭图标提示
        }
    }

    /// <summary>
    /// A null payload returns at once; a payload without timeLimitList leaves the previous ranking
    /// untouched, while a present but empty or non-list value clears it to nothing.
    /// </summary>
    public void LoadOfficialEventsTimeLimitRankListData(Dictionary<string, object> jd)
    {
        if (jd == null)
        {
            return;
        }
        //加载数据
        if (jd.ContainsKey("timeLimitList"))
        {
            officialEventsTimeLimitDataRankList.Clear();

            List<object> list = jd["timeLimitList"] as List<object>;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Dictionary<string, object> dict = list[i] as Dictionary<string, object>;
                    // Each entry becomes a new OfficialEventsTimeLimitData built from its
                    // dictionary, so list order follows the server's order.
                    officialEventsTimeLimitDataRankList.Add(new OfficialEventsTimeLimitData(dict));
                }
            }
        }
    }
    /// <summary>
    /// 充值有礼数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsPayData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.pay);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsPayData.setData(dict);
        }
        //UI通知
        bool flag = false;
        if (officialEventsPayData!=null && officialEventsPayData.PayTotal > 0)
        {
            // Scans every ChargeGiftPrototype in table 1086. Example: PayTotal 500 with tiers of
            // Gold 100 (claimed) and 300 (unclaimed) sets flag at the 300 tier and stops; a
            // PayTotal of 0 skips the scan and removes the notice.
            Dictionary<int, ChargeGiftPrototype> list = PrototypeManager.Instance.GetPrototypeTable<ChargeGiftPrototype>(1086);
            foreach (var item in list)
            {
                if (officialEventsPayData.PayTotal >= item.Value.Gold && !isRewardPay(item.Value.PrototypeId))
                {
                    flag = true;
                    break;
                }
            }
        }
        if (flag)
        {
            UINoticeCentre.Instance.AddNoticeActiveUI(EnumNoticeUI.Notice_PayGifts, -2900, 1);
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_PayGifts);//关闭图标提示
        }
    }

    /// <summary>
    /// 充值抽奖数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsPayRewardData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.drawPay);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsPayRewardData.setData(dict);
        }
        else if (jd.ContainsKey("drawPay"))
        {
            Dictionary<string, object> dict = jd["drawPay"] as Dictionary<string, object>;
            officialEventsPayRewardData.setData(dict);
        }
        //UI通知
        bool flag = false;
        // The first prototype id is built by text concatenation: 1092 followed by 1 parses to
        // 10921, and the next checks use 10922 and 10923. Exactly these three consecutive
        // prototypes are tested, in order, stopping at the first one reached and unclaimed.
        int initPid = int.Parse(1092 + string.Empty + 1);
        ChargeActivePrototype prototype = PrototypeManager.Instance.GetPrototype<ChargeActivePrototype>(initPid);
        // A tier qualifies when PayTotal is at least its Gold and isReward reports it unclaimed;
        // e.g. PayTotal 300 against Gold 200 on an unclaimed tier sets flag.
        if (officialEventsPayRewardData != null && officialEventsPayRewardData.PayTotal >= prototype.Gold && officialEventsPayRewardData.isReward(initPid) == false)
        {
            flag = true;
        }
        if (flag == false)
        {
            prototype = PrototypeManager.Instance.GetPrototype<ChargeActivePrototype>(initPid + 1);
            if (officialEventsPayRewardData != null && officialEventsPayRewardData.PayTotal >= prototype.Gold && officialEventsPayRewardData.isReward(initPid + 1) == false)
            {
                flag = true;
            }
        }
        if (flag == false)
        {
            prototype = PrototypeManager.Instance.GetPrototype<ChargeActivePrototype>(initPid + 2);
            if (officialEventsPayRewardData != null && officialEventsPayRewardData.PayTotal >= prototype.Gold && officialEventsPayRewardData.isReward(initPid + 2) == false)
            {
                flag = true;
            }
        }
        // State equal to 1 also lights the notice even when no tier qualifies.
        if (officialEventsPayRewardData != null && officialEventsPayRewardData.State == 1 && flag == false)
        {
            flag = true;
        }
        if (flag)
        {
            UINoticeCentre.Instance.AddNoticeActiveUI(EnumNoticeUI.Notice_PayLottery, -2800, 1);
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_PayLottery);//关闭图标提示
        }
        
    }

    /// <summary>
    /// 抽奖积分数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsDrawIntegralData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.drawIntegral);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsDrawIntegralData.setData(dict);
        }
        //UI通知
        if (officialEventsDrawIntegralData != null && officialEventsDrawIntegralData.CanDrawNum > 0)
        {
            UINoticeCentre.Instance.AddNoticeActiveUI(EnumNoticeUI.Notice_Lottery, -2700, officialEventsDrawIntegralData.CanDrawNum);   
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_Lottery);//关闭图标提示
        }
    }

    /// <summary>
    /// 限时抢购数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsTimeLimitBuyData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.timeLimitBuy);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            // Stored in place; no notice is tied to this section.
            officialEventsTimeLimitBuy.setData(dict);
        }
    }
    
    /// <summary>
    /// 登入有礼数据；
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsLoginRewardData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.loginReward);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialLoginRewardData.SetData(dict);
        }
    }

    /// <summary>
    /// vip折扣商店数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsVipDiscountShop(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.vipDiscountShop);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsVipDiscountShopData.setData(dict);
        }
    }

    /// <summary>
    /// 兑换商店数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsExchangeData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.exchange);
        // When the exchange key is missing the exchange notice is removed; when it is present the
        // notice is neither added nor removed here.
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsExchangeData.setData(dict);
        }
        //UI通知
        else
        {
            UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_Exchange);//关闭图标提示
        }
        
    }

    /// <summary>
    /// 每日充值活动数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsDailyRechargeData(Dictionary<string, object> jd)
    {
        // The daily recharge, daily cost, lucky reward, all-people gift and Mammon sections below
        // all update in place through SetData and touch no notice.
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.dailyRecharge);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> data = jd[key] as Dictionary<string, object>;
            officialDailyRechargeData.SetData(data);
        }
    }
    

    /// <summary>
    /// 每日消费活动数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsDailyCostData(Dictionary<string, object> jd)
    {
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.dailyCost);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> data = jd[key] as Dictionary<string, object>;
            officialDailyCostData.SetData(data);
        }
    }

    /// <summary>
    /// 幸运钻石数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsLuckRewardData(Dictionary<string, object> jd)
    {
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.LuckyReward);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> data = jd[key] as Dictionary<string, object>;
            officialLuckRewardData.SetData(data);
        }
    }

    /// <summary>
    ///全民福利数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsAllPeopleGiftData(Dictionary<string, object> jd)
    {
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.wholeReward);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> data = jd[key] as Dictionary<string, object>;
            officialAllPeopleGiftData.SetData(data);
        }
    }
    /// <summary>
    /// 聚宝盆有礼数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsMammonData(Dictionary<string, object> jd)
    {
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.MammonGiveGift);
        if (jd.ContainsKey(key))
        {
            Dictionary<string,object> data = jd[key] as Dictionary<string,object>;
            officialMammonGiveGiftData.SetData(data);
        }
    }

    /// <summary>
    /// 消费有礼
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsExpenseData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.expense);
        if (jd.ContainsKey(key))
        {
            GameDebug.Log("设置数据");
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsExpenseData.setData(dict);
        }
        //UI通知
        UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_ConsumeGifts);//关闭图标提示
        if (officialEventsExpenseData != null)
        {
            bool flag = false;
            Dictionary<int, ConsumeGiftPrototype> list = PrototypeManager.Instance.GetPrototypeTable<ConsumeGiftPrototype>(1087);
            foreach (var item in list)
            {
                if (officialEventsExpenseData.ExpenseTotal >= item.Value.Gold && !isRewardExpense(item.Value.PrototypeId))
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                UINoticeCentre.Instance.AddNoticeActiveUI(EnumNoticeUI.Notice_ConsumeGifts, -3100, 1);
            }
            else
            {
                UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_ConsumeGifts);//关闭图标提示
            }
        }
    }

    /// <summary>
    /// 每日VIP奖励
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsVipRewardData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.vipDaily);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsVipRewardData = OfficialEventsVipRewardData.GetOfficialEventsVipRewardData(dict);
        }
        //UI通知
        UINoticeCentre.Instance.RemoveNoticeActiveUI(EnumNoticeUI.Notice_VIP);//关闭图标提示
        if (officialEventsVipRewardData != null && officialEventsVipRewardData.IsReward == false)
        {
            UINoticeCentre.Instance.AddNoticeActiveUI(EnumNoticeUI.Notice_VIP, -2200, 1);
        }

    }

    /// <summary>
    /// VIP成长奖励
    /// </summary>
    /// <param name="jd"></param>
    public void LoadOfficialEventsVipGrowUpData(Dictionary<string, object> jd)
    {
        //加载数据
        string key = GetEnumOfficialEventsType(EnumOfficialEventsType.vipGrow);
        if (jd.ContainsKey(key))
        {
            Dictionary<string, object> dict = jd[key] as Dictionary<string, object>;
            officialEventsVipGrowUpData = OfficialEventsVipGrowUpData.GetOfficialEventsVipGrowUpData(dict);
        }
    }

    /// <summary>
    /// Returns false when the pay data or its RewardList is missing, so an unloaded section treats
    /// every tier as unclaimed.
    /// </summary>
    public bool isRewardPay(int pid)
    {
        if (officialEventsPayData != null && officialEventsPayData.RewardList != null)
        {
            return officialEventsPayData.RewardList.Contains(pid);
        }
        return false;
    }

    /// <summary>
    /// Same rule for the expense section: missing data or RewardList means the pid counts as
    /// unclaimed.
    /// </summary>
    public bool isRewardExpense(int pid)
    {
        if (officialEventsExpenseData != null && officialEventsExpenseData.RewardList != null)
        {
            return officialEventsExpenseData.RewardList.Contains(pid);
        }
        return false;
    }
   
    #region 消息交互
    //--------------向后台发送请求-------------
    public void SendGetOfficialEventsDataMessage(EnumOfficialEventsType openType)
    {
        Notification notify = new Notification("eventAll", this);
        notify["notification_connect_ui"] = true;
        // openType travels on the notification as notification_context_parameter; the eventAll
        // response reads it back to choose the page the events UI opens with.
        notify["notification_context_parameter"] = openType;
        notify.Send(true);
    }
    //------------从后台接收数据和返回值----------
    private void ResponseGetOfficialEventsData(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        LoadAllOfficialEventsData(dict);
        // NULL is the default when no context value is present; otherwise the value is unboxed as
        // int, then cast to the enum.
        EnumOfficialEventsType openType = EnumOfficialEventsType.NULL;
        object tmp=notify["notification_context_parameter"];
        if (tmp!=null)
        {
            openType = (EnumOfficialEventsType)((int)tmp);
        }
        // An empty order list means no events are open, so a message tip from text id 1000788 is
        // shown instead of the events UI.
        if (allOfficialEventsList.Count > 0)
        {
            // The events UI is opened with true as the first argument and openType as its
            // parameter, while the item popups in this module pass false.
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theOfficialEventsUI,openType);
        }
        else
        {
            //提示后台数据有问题
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000788));
            return;
        }
    }
    #endregion

    #region 探月石，充值，免费探月
    public void SendExploreMessage(string type)
    {
        Notification notify = new Notification("explore", this);
        notify["notification_connect_ui"] = true;
        // type is passed through unchanged as exploreType; this module does not check its value.
        notify["exploreType"] = type;
        notify.Send(true);
    }
    /// <summary>
    /// 结果返回
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseExploreData(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        // The explore loader also refreshes the explore notice before ui_fresh_explore tells open
        // views to redraw.
        LoadOfficialEventsExploreData(dict);
        MessageController.Instance.SendNotification("ui_fresh_explore", this);
        //道具显示
        List<GoodsBean> showGoodsBeanList = Utilities.DecodeShowItemList(dict);
        if (showGoodsBeanList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, showGoodsBeanList);
        }

    }
    #endregion

    #region 月卡
    /// <summary>
    /// 发送购买月卡
    /// </summary>
    public void SendMonthCardBuyMessage()
    {
        Notification notify = new Notification("EVENT_MONTH_CARD_BUY", this);
        notify["notification_connect_ui"] = true;
        notify.Send(true);
    }
    /// <summary>
    /// 购买月卡后返回
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseMonthCardBuyData(Notification notify)
    {
        // This handler passes the buy response to RechargeModule as an order creation and does not
        // touch month card data; ResponseMonthCardResult is the method here that loads the card
        // state after a purchase.
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        rechargeModule.ResponseCreateOrderData(notify);
    }
    /// <summary>
    /// 返回购买月卡
    /// </summary>
    /// <param name="dicData"></param>
    public void ResponseMonthCardResult(Dictionary<string, object> dicData)
    {
        // The card state is loaded before the connecting UI closes and before the month card UI,
        // if open, is told of success, so that UI reads the new Stat and Receive values.
        LoadOfficialEventsMonthCardData(dicData);
        UIManager.Instance.CloseConnectingUI();
        OfficialEventsMonthCardUI ui = UIManager.Instance.GetUI<OfficialEventsMonthCardUI>(EnumUIType.theOfficialEventsMonthCardUI);
        if (ui != null)
        {
            ui.OnBuyMonthCardSuccess();
        }
    }

    /// <summary>
    /// 领取月卡奖励
    /// </summary>
    public void SendMonthCardRewardMessage()
    {
        Notification notify = new Notification("EVENT_MONTH_CARD_REWARD", this);
        notify["notification_connect_ui"] = true;
        notify.Send(true);
    }
    /// <summary>
    /// 领取月卡结果返回
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseMonthCardRewardData(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        LoadOfficialEventsMonthCardData(dict);
        //道具显示
        List<GoodsBean> showGoodsBeanList = Utilities.DecodeShowItemList(dict);
        if (showGoodsBeanList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, showGoodsBeanList);
        }
        // After a month card reward the same ui_fresh_explore message as the explore response is
        // sent, after the item popup is opened.
        MessageController.Instance.SendNotification("ui_fresh_explore", this);
    }
    #endregion

    #region 充值有礼
    /// <summary>
    /// 发送领取充值有礼
    /// </summary>
    public void SendEventPayRewardMessage(int pid)
    {
        Notification notify = new Notification("pay", this);
        notify["notification_connect_ui"] = true;//连接界面
        // The reward id goes to the server as the decimal string of pid.
        notify["rewardID"] = string.Empty + pid;//唯一标识
        notify.Send(true);
    }
    /// <summary>
    /// 领取活动后返回
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseEventPayRewardData(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        // Reloading through LoadOfficialEventsPayData also recomputes the pay-gift notice from the
        // new RewardList.
        LoadOfficialEventsPayData(dict);
        MessageController.Instance.SendNotification("ui_fresh_event_pay", this);//充值有礼领取成功
        //道具显示
        List<GoodsBean> showGoodsBeanList = Utilities.DecodeShowItemList(dict);
        if (showGoodsBeanList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, showGoodsBeanList);
        }
    }
    #endregion

    #region 消费有礼
    /// <summary>
    /// 发送领取消费有礼
    /// </summary>
    public void SendEventExpenseRewardMessage(int pid)
    {
        Notification notify = new Notification("consume", this);
        notify["notification_connect_ui"] = true;//连接界面
        notify["rewardID"] = string.Empty + pid;//唯一标识
        notify.Send(true);
    }
    /// <summary>
    /// 领取活动后返回
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseEventExpenseRewardData(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        // Reloading through LoadOfficialEventsExpenseData also recomputes the consume-gift notice
        // from the new RewardList.
        LoadOfficialEventsExpenseData(dict);
        MessageController.Instance.SendNotification("ui_fresh_event_expense", this);
        //道具显示
        List<GoodsBean> showGoodsBeanList = Utilities.DecodeShowItemList(dict);
        if (showGoodsBeanList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, showGoodsBeanList);
        }
    }
    #endregion

    #region 限时神将
    /// <summary>
    /// 发送限时神将抽奖
    /// </summary>
    /// <param name="drawType"></param>
    public void SendEventTimeLimitDrawHeroMessage(int drawType, int sendType)
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        // A full hero bag stops the draw before any request is sent, showing text 30055.
        if (heroModule.HeroBagIsFull)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30055));
            return;
        }
        GameDebug.Log("drawType:" + drawType);
        Notification notify = new Notification("TimeLimitDrawHero", this);
        notify["notification_connect_ui"] = true;
        // sendType is stored as context and read back in the response: 0 switches to the lottery
        // scene, any other value shows the result in the current scene.
        notify["notification_context_parameter"] = sendType;

        ShopModule shopModule = ModuleManager.Instance.GetModule<ShopModule>();
        // ShopModule's buy type is set before sending; drawType 0 marks a free draw, any other
        // value a paid one, and drawType itself goes to the server unchanged.
        if (drawType == 0)
        {//限时神将抽免费
            shopModule.currBuyHeroType = EnumBuyHeroType.timeLimitDrawHeroFree;
        }
        else
        {
            shopModule.currBuyHeroType = EnumBuyHeroType.timeLimitDrawHeroBuy;
        }
        GameDebug.Log("send shopModule.currBuyHeroType:" + shopModule.currBuyHeroType);
        notify["drawType"] = drawType;//是否免费抽
        notify.Send(true);
    }
    /// <summary>
    /// 响应抽奖结果
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseEventTimeLimitDrawHeroData(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        // The time-limit section and ranking load before the hero list is built, so the notice and
        // rankings are current when the result shows.
        LoadOfficialEventsTimeLimitData(dict);
        LoadOfficialEventsTimeLimitRankListData(dict);

        // showMap must be present and be a list; each entry is a goods record whose Pid is looked
        // up as a hero prototype. Example: entries with Num 2 and Num 1 produce three list items,
        // the first hero twice.
        List<object> showDraw = dict["showMap"] as List<object>;
        showTimeListDrawHeroList.Clear();
        for (int i = 0; i < showDraw.Count; ++i)
        {
            GoodsBean goods = GoodsBean.GetGoodsBean(showDraw[i] as Dictionary<string, object>);
            HeroPrototype hp = PrototypeManager.Instance.GetPrototype<HeroPrototype>(goods.Pid);
            for (int j = 0; j < goods.Num; j++)
            {
                showTimeListDrawHeroList.Add(hp);
            }
            GameDebug.Log("pid = " + goods.Pid + " num = " + goods.Num + " name = " + hp.Name + " prefab = " + hp.PrefabPath);
        }

        //预加载武将资源
        ShopModule shopModule = ModuleManager.Instance.GetModule<ShopModule>();
        // Hero resources are preloaded from the finished list before either display path runs.
        shopModule.PreLoadData(showTimeListDrawHeroList);
        // The stored context is read through its string form and parsed back to int; 0 picks the
        // scene change.
        int sendType = int.Parse(notify["notification_context_parameter"].ToString());
        if (sendType == 0)
        {
            //活动切换到抽奖场景
            CameraManager.Instance.SetCameraNearClippingPlanes(0);
            CameraManager.Instance.SetCameraFarClippingPlanes(0);
            Game.Instance.ChangeSceneDirect(SceneType.lottery);
        }
        else
        {
            //活动还是在本场景里
            BuyHeroControll.Instance.CreateBuyHeroToParent();
        }

    }

    /// <summary>
    /// 请求限时神将排名数据
    /// </summary>
    public void SendEventTimeLimitScoreListMessage()
    {
        Notification notify = new Notification("TimeLimitScoreList", this);
        notify["notification_connect_ui"] = true;
        GameDebug.Log("SendEventTimeLimitScoreListMessage");
        // Uses a three-argument Send overload, unlike the other requests in this module.
        notify.Send(true, true, null);
    }

    /// <summary>
    /// 限时神将排名积分数据
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseEventTimeLimitScoreListData(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        // Reloads both the time-limit section and the ranking, then sends the rank refresh before
        // the general time-limit refresh.
        LoadOfficialEventsTimeLimitData(dict);
        LoadOfficialEventsTimeLimitRankListData(dict);
        MessageController.Instance.SendNotification("ui_fresh_time_limit_rank", this);
        MessageController.Instance.SendNotification("ui_fresh_time_limit", this);
    }
    #endregion

    #region 充值抽奖
    /// <summary>
    /// 发送抽奖
    /// </summary>
    public void SendEventDrawPayMessage(string drawType, string rewardId)
    {
        Notification notify = new Notification("drawPay", this);
        notify["notification_connect_ui"] = true;//连接界面
        // drawType and rewardID are each sent only when non-null and non-empty, so a request may
        // carry either one, both, or neither.
        if(drawType!=null && !string.Empty.Equals(drawType) && !string.Empty.Equals(drawType))
        {
            notify["drawType"] = drawType;//抽奖类型，如果光发抽奖发类型，不用发这个
        }
        if (rewardId != null && !string.Empty.Equals(rewardId) && !string.Empty.Equals(rewardId))
        {
            notify["rewardID"] = rewardId;//抽取奖品的唯一标识，如果是发一键领取，不用发这个
        }
        // drawType is kept as context even when null, so the response can tell a first draw from
        // the others.
        notify["notification_context_parameter"] = drawType;//这个地方服务器不要，但是用来区分
        notify.Send(true);
    }
    /// <summary>
    /// 点击抽奖后返回
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseEventDrawPayData(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        LoadOfficialEventsPayRewardData(dict);

        // The string cast also accepts null, so a request sent with a null drawType reaches the
        // item-display branch.
        string drawType = (string)notify["notification_context_parameter"];
        MessageController.Instance.SendNotification("ui_fresh_pay_reward", this);

        // For drawType "first" only a text tip (id 30061) is shown; any other draw type shows the
        // decoded items, if there are any.
        if ("first".Equals(drawType))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30061));
        }
        else
        {
            //道具显示
            List<GoodsBean> showGoodsBeanList = Utilities.DecodeShowItemList(dict);
            if (showGoodsBeanList != null)
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, showGoodsBeanList);
            }
        }
    }
    #endregion

    #region 积分抽奖
    /// <summary>
    /// 发送抽奖
    /// </summary>
    public void SendEventDrawIntegralMessage()
    {
        Notification notify = new Notification("drawIntegral", this);
        notify["notification_connect_ui"] = true;//连接界面
        notify.Send(true);
    }
    /// <summary>
    /// 点击抽奖后返回
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseEventDrawIntegralData(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        LoadOfficialEventsDrawIntegralData(dict);
        // Two lists are decoded, the item display list and a second list read from the
        // showGoodsBeanList key; both go with ui_fresh_draw_integral, and no item UI is opened
        // here.
        List<GoodsBean> showList = Utilities.DecodeShowItemList(dict);
        List<GoodsBean> freshList = Utilities.DecodeGoodsBeanList(dict, "showGoodsBeanList");
        MessageController.Instance.SendNotification("ui_fresh_draw_integral",showList,freshList);
    }
    #endregion

    #region 兑换
    /// <summary>
    /// 发送兑换
    /// </summary>
    public void SendEventExchangeMessage(int pid,int index)
    {

        Notification notify = new Notification("exchange", this);
        notify["notification_connect_ui"] = true;//连接界面
        // index is kept as context and passed back as the extra argument of ui_fresh_exchange.
        notify["notification_context_parameter"] = index;
        notify["exchangeID"] = string.Empty + pid;//唯一标示
        notify.Send(true);
    }

    public void SendEventFreshExchangeMessage(int pid, int index)
    {
        Notification notify = new Notification("exchange", this);
        notify["notification_connect_ui"] = true;//连接界面
        notify["notification_context_parameter"] = index;
        notify["exchangeID"] = string.Empty + pid;//唯一标示
        // Same request as SendEventExchangeMessage plus exchangeType refresh; both share the one
        // exchange response handler.
        notify["exchangeType"] = "refresh";
        notify.Send(true);
    }
    /// <summary>
    /// 兑换后返回
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseEventExchangeData(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        // The context must be the boxed int set by one of the exchange send methods, since the
        // unboxing cast throws for any other type.
        int id = (int)notify["notification_context_parameter"];
        LoadOfficialEventsExchangeData(dict);
        MessageController.Instance.SendNotification("ui_fresh_exchange", this, id);

        //道具显示
        List<GoodsBean> showGoodsBeanList = Utilities.DecodeShowItemList(dict);
        if (showGoodsBeanList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, showGoodsBeanList);
        }
    }
    #endregion
    #region 限时抢购数据
    /// <summary>
    /// 返回可购买商品列表
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseTimeLimitBuyList(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        // The list response stores the data and sends loadTimeLimitList; the buy response below
        // also stores it, shows any items, then sends refreshTimeLimitList.
        officialEventsTimeLimitBuy.setData(dict);
        MessageController.Instance.SendNotification("loadTimeLimitList", this);
    }
    /// <summary>
    /// 返回购买后数据
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseTimeLimitBuyItem(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        officialEventsTimeLimitBuy.setData(dict);
        //道具显示
        List<GoodsBean> showGoodsBeanList = Utilities.DecodeShowItemList(dict);
        if (showGoodsBeanList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, showGoodsBeanList);
        }

        MessageController.Instance.SendNotification("refreshTimeLimitList", this);
    }
    #endregion
    #region vip折扣商店
    /// <summary>
    /// 请求vip折扣商店数据或购买道具
    /// </summary>
    /// <param name="shopType">0：请求数据 1：购买道具</param>
    /// <param name="itemId">道具Id</param>
    public void SendGetVipDiscountShopInfo(int shopType,int itemId=0)
    {
        Notification notify = new Notification("EventVipAgioShop",this);
        // shopType is kept as context so the response knows whether it answers an init or a buy
        // request.
        notify["notification_context_parameter"] = shopType;
        notify["notification_connect_ui"] = true;

        string tag = string.Empty;
        // 0 sends shopType init; 1 sends buy with num fixed at 1 and pid set to itemId. Any other
        // value adds neither num nor pid.
        switch (shopType)
        {
            case 0: tag = "init";
                break;
            case 1: tag = "buy"; 
                    notify["num"] = 1; 
                    notify["pid"]=itemId;
                break;
        }
        notify["shopType"] = tag;
        notify.Send(true);
    }
    private void ResponseVipDiscountShop(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object >;
        //shopType
        int itemId = (int)notify["notification_context_parameter"];
        officialEventsVipDiscountShopData.setData(dict);
        switch (itemId)
        {
            case 0: MessageController.Instance.SendNotification("loadVipDiscountList", this);
                break;
            case 1: MessageController.Instance.SendNotification("refreshVipDiscountList", this);
                break;
        }
        
    }
    #endregion
}
