/*
 * Backs the in-game shop: the item supermarket list, hero card draws with their free-draw
 * countdowns, store purchases and the VIP gift badge. OnLoad loads the prototype tables and
 * subscribes handlers to the "storeInfo", "DrawHero", "storeBuy" and "firstPay_Notice"
 * notifications. Each Send… method posts a request with its context in the notification, and the
 * matching Response… handler reads that context back. The handlers refresh shared state
 * (buyItemsDic, buyVipGiftList, draw counters, countdown ids, showBuyHeroList) and then open UI or
 * update store notice badges. OnLoad must run before the lookup methods, since it fills the
 * prototype tables they read.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopModule : BaseObject, ILoadServerSourceData
{
    /// <summary>
    /// Filled in OnLoad; GetShopItemProps filters it on every call and never modifies it.
    /// </summary>
    private Dictionary<int, ItemShopPrototype> itemShopPrototypeDic;
    /// <summary>
    /// Rebuilt from the server's "buyItems" map on each store info response; each string key maps
    /// to an int parsed from its value.
    /// </summary>
    public Dictionary<string, int> buyItemsDic;
    public Dictionary<int, VIPPackagePrototype> vipPackagePrototypeDic;
    /// <summary>
    /// Package prototype ids from the server's "vipGiftList"; CheckIsHaveVipGift treats a package
    /// as still claimable only when its id is absent here.
    /// </summary>
    public List<int> buyVipGiftList;
    /// <summary>
    /// One entry per draw type, created by InitShopBuyHeroData during OnLoad.
    /// </summary>
    public Dictionary <EnumBuyHeroType, BuyHeroItemData> dicBuyHeroData = new Dictionary <EnumBuyHeroType, BuyHeroItemData>();
    /// <summary>
    /// Id of the running middle free-draw countdown, or -1 once it has completed;
    /// SetBuyHeroTimeData removes the old id before registering a new one.
    /// </summary>
    public int cdTimeheroMiddleCountDownId = -1;
    public int cdTimeheroHighCountDownId = -1;
    /// <summary>
    /// Heroes from the last draw response, one entry per hero received, so a reward with Num 3
    /// appears three times.
    /// </summary>
    public List<HeroPrototype> showBuyHeroList = new List<HeroPrototype>();
    public EnumBuyHeroType currBuyHeroType = EnumBuyHeroType.buyHeroLow;
    public string heroEffectPath = "Temp/Effect/";
    /// <summary>
    /// Only index 1 is read here, for the appear effect preloaded once per drawn hero.
    /// </summary>
    public string[] heroCreateEffect = { "trans_door", "appear_light" };
    /// <summary>
    /// Indexed directly by hero Quality in PreLoadData, so a quality must be 0–6; quality 4, for
    /// example, gives "Temp/Effect/level_light_blue".
    /// </summary>
    public string[] heroQualityEffect = { "0", "level_light_grey", "level_light_white", "level_light_green", "level_light_blue", "level_light_purple", "level_light_orange" };
    HeroModule heroModule;

    public ShopModule()
    {
        buyItemsDic = new Dictionary<string, int>();
        buyVipGiftList = new List<int>();

        AutoRegisterToModuleManager = true;
    }

    public enum EnumShopBuyType
    {
        item,
        gift,
    }
    public int SureDrawHighNum { get; private set; }
    public int FirstBule { get; private set; }
    public int FirstPurple { get; private set; }
    /// <summary>
    /// Loads the prototype tables and hero module before the draw table is initialised, because the
    /// other members read these fields.
    /// </summary>
    protected override void OnLoad()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        itemShopPrototypeDic = PrototypeManager.Instance.GetPrototypeTable<ItemShopPrototype>(1025);
        vipPackagePrototypeDic = PrototypeManager.Instance.GetPrototypeTable<VIPPackagePrototype>(1073);
        MessageController.Instance.AddNotification("storeInfo", new ControllerHandler(this.ResponseShopInfoData));
        MessageController.Instance.AddNotification("DrawHero", new ControllerHandler(this.ResponseBuyHeroData));
        MessageController.Instance.AddNotification("storeBuy", new ControllerHandler(ResponseShopBuyData));
        MessageController.Instance.AddNotification("firstPay_Notice", new ControllerHandler(ResponseFirstNoticeData));
        InitShopBuyHeroData();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        buyItemsDic = null;
        buyVipGiftList = null;
        MessageController.Instance.RemoveNotification("storeInfo", new ControllerHandler(this.ResponseShopInfoData));
        MessageController.Instance.RemoveNotification("DrawHero", new ControllerHandler(this.ResponseBuyHeroData));
        MessageController.Instance.RemoveNotification("storeBuy", new ControllerHandler(ResponseShopBuyData));
        MessageController.Instance.RemoveNotification("firstPay_Notice", new ControllerHandler(ResponseFirstNoticeData));
        base.OnRelease();
    }

    #region ILoadServerSourceData
    public void LoadServerSource(Dictionary<string, object> jsonData)
    {

    }

    public void ResetServerSource()
    {

    }

    #endregion

    #region 道具超市 数据处理

    /// <summary>
    /// 获取道具超市
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, ItemShopPrototype> GetShopItemProps()
    {
        // Starts with the entries whose ActiveID is 0, then during a festival swaps some of them
        // for festival variants.
        var dic = new Dictionary<int, ItemShopPrototype>();
        foreach (var item in itemShopPrototypeDic)
        {
            if (item.Value.ActiveID == 0)
            {
                dic.Add(item.Key, item.Value);
            }
        }

        OfficialFestivalModule festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
        if (festivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.yuanxiaojie)
        {
            // A festival entry replaces the entry whose key equals its ChangeShop, and only when
            // that key is still present; e.g. festival key 501 with ChangeShop 101 removes 101 and
            // adds 501, keeping the list length unchanged.
            foreach (var item in itemShopPrototypeDic)
            {
                if (item.Value.ActiveID == 1105003)
                {
                    if (dic.ContainsKey(item.Value.ChangeShop))
                    {
                        dic.Remove(item.Value.ChangeShop);
                        dic.Add(item.Key, item.Value);
                    }
                }
            }

        }
        else if (festivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.ertongjie)
        {
            foreach (var item in itemShopPrototypeDic)
            {
                if (item.Value.ActiveID == 1105006)
                {
                    if (dic.ContainsKey(item.Value.ChangeShop))
                    {
                        dic.Remove(item.Value.ChangeShop);
                        dic.Add(item.Key, item.Value);
                    }
                }
            }
        }

            return dic;
    }
    

    #endregion

    #region 抽卡数据处理 - 刷新武将

    /// <summary>
    /// 初始化抽卡数据
    /// </summary>
    void InitShopBuyHeroData()
    {
        // Uses Add, so a second call on the same instance throws on the duplicate keys.
        dicBuyHeroData.Add(EnumBuyHeroType.buyHeroHighMore, new BuyHeroItemData(EnumBuyHeroType.buyHeroHighMore));
        dicBuyHeroData.Add(EnumBuyHeroType.buyHeroHighOnce, new BuyHeroItemData(EnumBuyHeroType.buyHeroHighOnce));
        dicBuyHeroData.Add(EnumBuyHeroType.buyHeroMiddle, new BuyHeroItemData(EnumBuyHeroType.buyHeroMiddle));
        dicBuyHeroData.Add(EnumBuyHeroType.buyHeroLow, new BuyHeroItemData(EnumBuyHeroType.buyHeroLow));
    }

    /// <summary>
    /// 解析抽卡数据
    /// </summary>
    /// <param name="jd"></param>
    public void LoadShopBuyHeroData(Dictionary<string, object> jd)
    {
        // Expects "heroDrawEntity" with all five fields; a missing key throws KeyNotFoundException
        // and a non-numeric value throws FormatException.
        Dictionary<string, object> heroDrawEntity = jd["heroDrawEntity"] as Dictionary<string, object>;
        SureDrawHighNum = int.Parse(heroDrawEntity["drawNum"].ToString());
        FirstBule = int.Parse(heroDrawEntity["firstBule"].ToString());
        FirstPurple = int.Parse(heroDrawEntity["firstPurple"].ToString());
        // These are absolute server timestamps in milliseconds; SetBuyHeroTimeData compares them
        // with the current server time.
        long middleTime = long.Parse(heroDrawEntity["lastBetterDrawTime"].ToString());
        long highTime = long.Parse(heroDrawEntity["lastBestDrawTime"].ToString());
        SetBuyHeroTimeData(middleTime, highTime);
    }

    /// <summary>
     /// 设置抽卡倒计时事件 - 抽卡 免费事件
     /// </summary>
     /// <param name="middleTime"></param>
     /// <param name="highTime"></param>
    public void SetBuyHeroTimeData(long middleTime, long highTime)
    {
        bool isFreeHigh = true;//免费刷卡 高级
        bool isFreeMiddle = true;//免费刷卡 中级

        //中级刷卡倒计时
        long backMiddleTime = middleTime - GameTimeManager.Instance.getServerTimeMilliSecond();
        if (backMiddleTime >= 0)
        {
            CountDownTimeModule.Instance.RemoveCountDownTime(cdTimeheroMiddleCountDownId);
            // The "middle" or "high" tag comes back as args.paramObject, so one completion handler
            // can tell the two timers apart.
            cdTimeheroMiddleCountDownId = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, backMiddleTime, BuyHeroCountDownComplete, "middle");
            isFreeMiddle = false;
        }

        //高级刷卡倒计时
        long backHighTime = highTime - GameTimeManager.Instance.getServerTimeMilliSecond();
        if (backHighTime >= 0)
        {
            CountDownTimeModule.Instance.RemoveCountDownTime(cdTimeheroHighCountDownId);
            cdTimeheroHighCountDownId = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, backHighTime, BuyHeroCountDownComplete, "high");
            isFreeHigh = false;
        }

        // The free-draw badge shows when at least one of the two draws has no pending countdown,
        // and is removed only when both are cooling down.
        if(isFreeHigh || isFreeMiddle)
        {
            UINoticeCentre.Instance.AddNoticeStoreUI(EnumNoticeUI.Notice_FreeBuyGeneral, -1000, 0);
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeStoreUI(EnumNoticeUI.Notice_FreeBuyGeneral);
        }
    }

    /// <summary>
    /// 抽卡倒计时结束事件
    /// </summary>
    void BuyHeroCountDownComplete(object obj, CountDownTimeEventArgs args)
    {
        string type = args.paramObject.ToString();
        if (type.Equals("middle"))
        {
            // Resetting to -1 marks that no countdown is pending for this draw type.
            cdTimeheroMiddleCountDownId = -1;
        }
        else if(type.Equals("high"))
        {
            cdTimeheroHighCountDownId = -1;
        }

        UINoticeCentre.Instance.AddNoticeStoreUI(EnumNoticeUI.Notice_FreeBuyGeneral, -1000, 0);
        // Lets other listeners react to a free draw becoming available, passing the tier tag as
        // content.
        MessageController.Instance.SendNotification("BuyHeroCountDownComplete", this, type, false);
    }


    #endregion

    #region 商城 B1 信息

    /// <summary>
    /// 加载商城信息
    /// </summary>
    /// <param name="jd"></param>
    public void LoadShopInfoData(Dictionary<string, object> jd)
    {
        // With "storeInfo", ResponseShopInfo rebuilds the purchase state and rechecks the VIP
        // badge itself; without it, only the badge is rechecked against the current lists.
        if(jd.ContainsKey("storeInfo"))
        {
            Dictionary<string, object> jsonData = jd["storeInfo"] as Dictionary<string, object>;
            ResponseShopInfo(jsonData);
        }
        else
        {
            CheckIsHaveVipGift();
        }

        // Any reward list in the response is shown in a popup after the store state has been
        // updated.
        List<GoodsBean> showItem = Utilities.DecodeShowItemList(jd);
        if (showItem != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, showItem);
        }
    }
    //B1.响应 - 商家数据
    public void ResponseShopInfo(Dictionary<string, object> dicData)
    {
        // Both collections are cleared before refilling, so each response fully replaces the
        // earlier state.
        buyItemsDic.Clear();
        // A missing "buyItems" or "vipGiftList" key throws, and a value of another type becomes
        // null through the as-cast, which makes the following foreach throw.
        Dictionary<string, object> buyItemsDicData = dicData["buyItems"] as Dictionary<string, object>;
        foreach (var v in buyItemsDicData)
        {
            buyItemsDic.Add(v.Key, int.Parse(v.Value.ToString()));
        }

        buyVipGiftList.Clear();
        List<object> buyVipGiftListData = dicData["vipGiftList"] as List<object>;
        foreach (var v in buyVipGiftListData)
        {
            buyVipGiftList.Add(int.Parse(v.ToString()));
        }

        //Vip 礼包
        CheckIsHaveVipGift();
    }


    //B1.请求 - 商家信息
    public void SendShopInfoDataMessage(EnumShopUIListType shopuiType)
    {
        Notification notification = new Notification("storeInfo", this);
        notification["notification_connect_ui"] = true;
        // Travels with the request and comes back on the response, where ResponseShopInfoData uses
        // it to pick the shop tab to open.
        notification["notification_context_parameter"] = shopuiType;
        notification.Send(true, true);
    }

    public void SendShopInfoTipsDataMessage()
    {
        Notification notification = new Notification("storeInfo", this);
        notification["notification_connect_ui"] = true;
        // Sends the same request as SendShopInfoDataMessage, fixing the context parameter to
        // EnumShopUIListType.none.
        notification["notification_context_parameter"] = EnumShopUIListType.none;
        notification.Send(true, true);
    }
    

    void ResponseShopInfoData(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        LoadShopInfoData(content);

        //唤起界面
        EnumShopUIListType shopUIType = (EnumShopUIListType)((int)(notify["notification_context_parameter"]));
        // The shop UI opens only when the returned context parameter is non-zero; a zero value
        // just refreshes data and badges.
        if ((int)shopUIType != 0)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theShopUI, shopUIType);
        }
    }
    #endregion

    #region  B2.请求 - 抽卡

    public void SendBuyHeroMessage(int sendType,EnumBuyHeroType buyType)
    {
        // Stops before sending when the hero bag lacks room; CheckHeroBagCount has already shown
        // the tip.
        if(!CheckHeroBagCount(buyType))
        {
            return;
        }
        GameDebug.Log("SendBuyHeroMessage buyType = " + buyType);
        // Remembers the requested draw type for code that runs after the response.
        currBuyHeroType = buyType;
        Notification notification = new Notification("DrawHero", this);
        notification["notification_connect_ui"] = true;
        notification["drawType"] = (int)buyType;
        NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        // In the BuyHero newbie guide step, a middle draw is sent with drawType 7 in place of its
        // enum value.
        if (newbieGuideModule.GetNewbieType() == NewbieGuideType.NewbieGuide_BuyHero)
        {
            if (buyType == EnumBuyHeroType.buyHeroMiddle)
            {
                notification["drawType"] = 7;
            }
        }

        // sendType comes back in the response: 0 switches scene, 1 creates the draw display in
        // place, other values do neither.
        notification["notification_context_parameter"] = sendType;
        notification.Send(true, true);

        //抽卡统计
        GameController.Instance.AddBuyHeroCount(buyType);
    }

    void ResponseBuyHeroData(Notification notify)
    {
        GameDebug.Log("购买武将成功！！！！");
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        // Refreshes draw counters and free-draw countdowns from the response before the shown
        // heroes are processed.
        LoadShopBuyHeroData(content);

        List<object> showMap = content["showMap"] as List<object>;
        showBuyHeroList.Clear();
        for (int i = 0; i < showMap.Count; i++)
        {
            var goods = GoodsBean.GetGoodsBean(showMap[i] as Dictionary<string, object>);
            var proto = PrototypeManager.Instance.GetPrototype<HeroPrototype>(goods.Pid);
            // Adds the same prototype Num times, so each received hero gets its own display entry.
            for (int k = 0; k < goods.Num; k++)
            {
                showBuyHeroList.Add(proto);
            }
            GameDebug.Log("pid = " + goods.Pid + " num = " + goods.Num + " name = " + proto.Name + " prefab = " + proto.PrefabPath);
        }

        OfficialFestivalModule festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
        if (festivalModule != null)
        {
            // ValentineGold is reset first so that a response without "valentineGold" leaves 0 and
            // not the previous draw's value.
            festivalModule.ValentineGold = 0;
            if (content.ContainsKey("valentineGold"))
            {
                festivalModule.ValentineGold= int.Parse(content["valentineGold"].ToString());
            }
        }

        // Pools are filled before the scene change or display creation below, so the draw display
        // can take instances from them.
        PreLoadData(showBuyHeroList);

        int type = int.Parse(notify["notification_context_parameter"].ToString());
        if (type == 0)
        {
            Game.Instance.ChangeSceneDirect(6);
        }
        else if(type == 1)
        {
            BuyHeroControll.Instance.CreateBuyHeroToParent();
        }

        // Reports the draw button result, which the guide mask listens for.
        Notification notification = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_BuyHero);
        notification.Send(false);

       
    }

    public void PreLoadData(List <HeroPrototype> buyHeroList)
    {
        // Counts heroes per prefab path so each prefab gets one pool entry holding the number of
        // instances it needs; e.g. heroes with prefabs A, A, B give A→2 and B→1.
        Dictionary<string, int> prefabNum = new Dictionary<string, int>();
        for (int i = 0; i < buyHeroList.Count; i++)
        {
            if (!prefabNum.ContainsKey(buyHeroList[i].PrefabPath))
            {
                prefabNum.Add(buyHeroList[i].PrefabPath, 1);
            }
            else
            {
                prefabNum[buyHeroList[i].PrefabPath]++;
            }

        }

        //销毁之前的回收池
        ObjectPoolManager.Instance.DespawnAll("buyHero");
        Transform parent = Game.Instance.gameObject.transform.FindChild("buyHeroPoolManager");
        if (parent != null)
        {
            GameObject.DestroyImmediate(parent.gameObject);
        }

        GameObject go = new GameObject();
        go.name = "buyHeroPoolManager";
        ObjectPoolManager.Instance.CreatePool("buyHero", go);
        go.transform.parent = Game.Instance.gameObject.transform;

        foreach (KeyValuePair<string, int> item in prefabNum)
        {
            ObjectPoolManager.Instance.New("buyHero", item.Key, item.Value);
        }


        //预处理颜色特效
        Dictionary<int, int> qualityNum = new Dictionary<int, int>();
        // Counts heroes per quality so the matching glow effects are preloaded in the same
        // amounts; qualities 4, 4, 5 preload two blue and one purple effect.
        for (int i = 0; i < buyHeroList.Count; i++)
        {
            if (!qualityNum.ContainsKey(buyHeroList[i].Quality))
            {
                qualityNum.Add(buyHeroList[i].Quality, 1);
            }
            else
            {
                qualityNum[buyHeroList[i].Quality]++;
            }

        }
        foreach (KeyValuePair<int, int> item in qualityNum)
        {
            ObjectPoolManager.Instance.New("buyHero", heroEffectPath + heroQualityEffect[item.Key], item.Value);
        }

        //预处理出现特效
        ObjectPoolManager.Instance.New("buyHero", heroEffectPath + heroCreateEffect[1], buyHeroList.Count);
    }


    /// <summary>
    /// 刷卡武将领取状态
    /// </summary>
    bool CheckHeroBagCount(EnumBuyHeroType buyType)
    {
        NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        // The bag check is skipped while the guide UI is open or the guide is at its start state,
        // so guided draws are never blocked.
        if (!Game.Instance.GuideScene.isOpenGuideUI && !newbieGuideModule.isNewGuideOpenUI && Game.Instance.GuideScene.guidState != NewbieGuideState.NewbieGuide_Start)
        {
            int num = heroModule.GetHeroListGuidNum();
            if (buyType == EnumBuyHeroType.buyHeroHighMore)
            {
                // A HighMore draw needs at least 10 free slots, others at least 1; e.g. a max of
                // 100 with 92 heroes leaves 8, which blocks HighMore but allows a single draw.
                if (heroModule.heroMaxGuidNum - num < 10)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30055));
                    return false;
                }
            }
            else
            {
                if (heroModule.heroMaxGuidNum - num < 1)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30055));
                    return false;
                }
            }
        }

        return true;
    }

    #endregion

    #region  B3.请求 - 神秘商家 商品购买

    public void SendShopBuyMessage(EnumShopBuyType type, string itemId, string num)
    {
        Debug.Log(string.Format("BuyType:{0} itemID:{1} itemNum:{2}", type, itemId, num));
        Notification notification = new Notification("storeBuy", this);
        notification["notification_connect_ui"] = true;
        notification["itemID"] = itemId;
        notification["itemNum"] = num;
        // storeType is the enum member name, "item" or "gift"; itemId and num are passed as the
        // given strings.
        notification["storeType"] = type.ToString();
        notification.Send(true, true);
    }

    void ResponseShopBuyData(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        // A purchase response goes through the same loader as a store info response, so buy
        // counts, VIP list and reward popup are all refreshed before completion is broadcast.
        LoadShopInfoData(content);
        MessageController.Instance.SendNotification("SendShopBuyMessageComplete", this, null, false);
    }

    /// <summary>
    /// 批量购买道具
    /// </summary>
    /// <param name="source">超市道具原型</param>
    /// <param name="basePrototype">道具原型</param>
    /// <param name="hasBuyCount">已购买次数</param>
    /// <param name="buyCount">可购买次数</param>
    public void OpenBatchBuyItemUI(ItemShopPrototype source, BasePrototype basePrototype,int hasBuyCount,int buyCount,BagCheckFull checkFull)
    {
        // hasBuyCount of zero or less shows the tip and opens nothing.
        if (hasBuyCount <= 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30060));
            return;
        }

        // The bag-full check uses the prototype of source.ItemId; when it reports full, the UI is
        // not opened and no statistic is recorded.
        var itemProto = PrototypeManager.Instance.GetPrototype<BasePrototype>(source.ItemId);
        if (checkFull.CheckBagFull(itemProto) == true)
            return;
        // The prototype of the money type only supplies the currency icon shown in the batch buy
        // UI.
        var proto = PrototypeManager.Instance.GetPrototype<BasePrototype>(source.MoneyType);
        // The UI is opened first and then fetched, so SetBuyPropsSelectNumberData fills the
        // instance that is now open.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theBatchBuyUI);
        BatchBuyItemUI ui = UIManager.Instance.GetUI<BatchBuyItemUI>(EnumUIType.theBatchBuyUI);
        ui.SetBuyPropsSelectNumberData(source.ItemId,Utilities.GetQualityColorStr( basePrototype.Quality) + basePrototype.Name,Utilities.GetUserGoodsNum(source.ItemId), hasBuyCount, buyCount, source.Price, source.PricePlus,proto.Icon);
        GameController.Instance.AddBuyPropsCount(source.ItemId);
    }
    #endregion

    void ResponseFirstNoticeData(Notification notify)
    {
        // Shows a fixed message box and does not read the notification content.
        UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30209));
    }

    /// <summary>
    /// 检测玩家是否有可领取vip礼包
    /// </summary>
    void CheckIsHaveVipGift()
    {
        bool isHaveVip = false;
        // A null or empty gift list turns the badge on without looking at VIP levels.
        if (buyVipGiftList == null || buyVipGiftList.Count < 1)
        {
            isHaveVip = true;
        }
        else
        {
            int vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
            foreach (var item in vipPackagePrototypeDic)
            {
                // A package counts when its id is not in the list and the player's VIP level
                // reaches its VipLevel; e.g. at VIP 3, with packages at levels 1, 2 and 5 and the
                // first two listed, none qualifies and the badge is removed.
                if(!buyVipGiftList.Contains(item.Value.PrototypeId) && vipLevel>=item.Value.VipLevel)
                {
                    isHaveVip = true;
                    break;
                }
            }
        }

        if(isHaveVip)
        {
            UINoticeCentre.Instance.AddNoticeStoreUI(EnumNoticeUI.Notice_VipGift,-3200,1);
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeStoreUI(EnumNoticeUI.Notice_VipGift);
        }
    }
}
