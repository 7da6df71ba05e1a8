/*
 * Tracks the player's recharge state and runs payment orders as request/reply messages with the
 * server, then hands each created order to the native pay call. Each Send method builds a
 * Notification with its parameters and sends it; OnLoad subscribes the matching Response handlers
 * for the seven message names, and OnRelease unsubscribes the same seven. The main path is:
 * SendCreateOrderMessage, then ResponseCreateOrderData stores the order and calls
 * DeviceUtil.CallPay, then a later order query whose reply refreshes VIP, event and pay data and
 * clears the pending order. LoadRechargeData fills FirstPayList and PayTotal, and GetRechargeList
 * uses them to order the visible items. The file also holds RechargeUIOption, which carries UI
 * flags through the payInfo round trip, and BuyHeroItemData, which maps a hero-buy type to fixed
 * display strings.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 充值模块
/// </summary>
public class RechargeModule : BaseObject,ILoadServerSourceData
{
    /// <summary>
    /// 是否开启购买
    /// </summary>
    public bool IsStartBuy { get; private set; }

    /// <summary>
    /// 总购买一元的次数
    /// </summary>
    public int PayTotal { get; private set; }

    /// <summary>
    /// 首充列表
    /// </summary>
    public List<int> FirstPayList;

    /// <summary>
    /// 订单信息
    /// </summary>
    public Dictionary<string, OrderInfo> orderInfoDict;

    /// <summary>
    /// 充值项目
    /// </summary>
    private Dictionary<int, ChargePrototype> chargePrototypeDic;

    /// <summary>
    /// 充值订单列表 (用于只会显示一次的充值金额不足窗口即将弹出的时候提示)
    /// </summary>
    public Dictionary<string, int> dicRechargeOrderList;

    /// <summary>
    /// apple app充值订单列表 为了发testFlight的app用的
    /// </summary>
    public Dictionary<string, string> dicAppRechargeOrderParamList = new Dictionary<string, string>();

    /// <summary>
    /// 构造充值模块
    /// </summary>
    public RechargeModule()
    {
        AutoRegisterToModuleManager = true;

        // orderInfoDict and dicRechargeOrderList are created here so they exist before any handler
        // runs. FirstPayList and chargePrototypeDic are only set in OnLoad, so LoadRechargeData
        // and GetRechargeList depend on OnLoad having run.
        orderInfoDict = new Dictionary<string, OrderInfo>();
        dicRechargeOrderList = new Dictionary<string, int>();
    }

    void ILoadServerSourceData.LoadServerSource(Dictionary<string, object> jsonData)
    {
          
    }

    void ILoadServerSourceData.ResetServerSource()
    {
        
    }

    /// <summary>
    /// 载入时回调
    /// </summary>
    protected override void OnLoad()
    {
        FirstPayList = new List<int>();
        // Loads the full charge prototype table once; GetRechargeList filters and orders it on
        // every call.
        chargePrototypeDic = PrototypeManager.Instance.GetPrototypeTable<ChargePrototype>();
       
        // Each handler added here has a matching RemoveNotification in OnRelease with the same
        // name and delegate; when adding a message, update both lists.
        MessageController.Instance.AddNotification("payInfo", ResponseRechargeInfoData);
        MessageController.Instance.AddNotification("createPayOrder", ResponseCreateOrderData);
        MessageController.Instance.AddNotification("queryPayOrder", ResponseQueryPayOrderData);

        MessageController.Instance.AddNotification("payAppstore", ResponseCheckPayAppstoreData);
        MessageController.Instance.AddNotification("createJinliOrder", ResponseCreateJinliOrder);
        MessageController.Instance.AddNotification("createVivoOrder", ResponseCreateVivoOrder);
        MessageController.Instance.AddNotification("CreateCoolPadHandler", ResponseCreateCoolpadOrder);
    
        base.OnLoad();
    }

    /// <summary>
    /// 释放时回调
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("payInfo", ResponseRechargeInfoData);
        MessageController.Instance.RemoveNotification("createPayOrder", ResponseCreateOrderData);
        MessageController.Instance.RemoveNotification("queryPayOrder", ResponseQueryPayOrderData);

        MessageController.Instance.RemoveNotification("payAppstore", ResponseCheckPayAppstoreData);
        MessageController.Instance.RemoveNotification("createJinliOrder", ResponseCreateJinliOrder);
        MessageController.Instance.RemoveNotification("createVivoOrder", ResponseCreateVivoOrder);
        MessageController.Instance.RemoveNotification("CreateCoolPadHandler", ResponseCreateCoolpadOrder);
        base.OnRelease();
    }

    /// <summary>
    /// Merges an order by OrderID. A known ID keeps its stored object and copies the new data into
    /// it through setData, so other references to that object stay valid. An unknown ID stores the
    /// new object. Both ResponseCreateOrderData and ResponseQueryPayOrderData come through here.
    /// </summary>
    public void addOrderInfoDict(OrderInfo orderInfo)
    {
        if (orderInfoDict == null) orderInfoDict = new Dictionary<string, OrderInfo>();

        if (orderInfoDict.ContainsKey(orderInfo.OrderID))
        {
            orderInfoDict[orderInfo.OrderID].setData(orderInfo);
        }
        else
        {
            orderInfoDict[orderInfo.OrderID] = orderInfo;
        }
    }
    #region 新充值界面

    /// <summary>
    /// 载入充值数据
    /// </summary>
    public void LoadRechargeData(Dictionary<string, object> jd)
    {
        // When "pay" is present, PayTotal is parsed, FirstPayList is rebuilt from scratch and
        // buying is enabled. When it is missing, only IsStartBuy turns false, and PayTotal and
        // FirstPayList keep their earlier values.
        if (jd.ContainsKey("pay"))
        {
            Dictionary<string, object> payData = jd["pay"] as Dictionary<string, object>;
            PayTotal = int.Parse(payData["payTotal"].ToString());
            // Clearing before the refill makes a repeated load replace the list instead of
            // appending duplicate IDs.
            FirstPayList.Clear();
            List<object> firstPayList = payData["firstPayList"] as List<object>;
            foreach (object t in firstPayList)
            {
                // Elements arrive as generic objects, so each one goes through ToString and
                // int.Parse; a non-numeric element throws FormatException.
                FirstPayList.Add(int.Parse(t.ToString()));
            }

            IsStartBuy = true;
        }
        else
            IsStartBuy = false;
    }

    /// <summary>
    /// 得到充值列表
    /// </summary>
    public Dictionary<int, ChargePrototype> GetRechargeList()
    {
        // Builds the ordered list of items to show. Items with IsShow other than 1, or whose
        // VIPLimit is above the current VIP level, are dropped. An item goes to list2 only when
        // IsDouble is true and its ID is not in FirstPayList; every other kept item goes to list1.
        VipModule vipModule = ModuleManager.Instance.GetModule<VipModule>();
        List<ChargePrototype> list1 = new List<ChargePrototype>();
        List<ChargePrototype> list2 = new List<ChargePrototype>();
        foreach (KeyValuePair<int, ChargePrototype> data in chargePrototypeDic)
        {
            if (data.Value.IsShow != 1) continue;

            if (data.Value.VIPLimit > vipModule.GetVipLevel()) continue;
            if (FirstPayList.Contains(data.Value.PrototypeId) || data.Value.IsDouble == false)
                list1.Add(data.Value);
            else
                list2.Add(data.Value);
        }

        // list2 is sorted by Rmb ascending and list1 by Rmb descending. Example: double items 30
        // and 6 not yet bought, plus items 98 and 6 in list1, are inserted as 6, 30, then 98, 6.
        list2.Sort((x, y) => x.Rmb.CompareTo(y.Rmb));
        list1.Sort((x, y) => y.Rmb.CompareTo(x.Rmb));

        // Entries are added in the sorted order, list2 first. Dictionary.Add throws
        // ArgumentException if two shown prototypes share a PrototypeId.
        Dictionary<int, ChargePrototype> dict = new Dictionary<int, ChargePrototype>();
        foreach (ChargePrototype t in list2)
        {
            dict.Add(t.PrototypeId, t);
        }

        foreach (ChargePrototype t in list1)
        {
            dict.Add(t.PrototypeId, t);
        }

        return dict;
    }

    /// <summary>
    /// 发送充值载入数据消息（不打开界面）
    /// </summary>
    public void SendGetRechargeInfoDataMessage()
    {
        SendRechargeInfoDataMessage(false);
    }

    /// <summary>
    /// 发送充值载入数据消息
    /// </summary>
    public void SendRechargeInfoDataMessage(bool isOpenUI, bool isCloseOtherUI = false)
    {
        // The option travels with the request as the context parameter, and
        // ResponseRechargeInfoData reads it back to decide whether to change scene.
        RechargeUIOption option = new RechargeUIOption();
        option.IsShowUI = isOpenUI;
        option.IsCloseOtherUI = isCloseOtherUI;

        Notification notify = new Notification("payInfo", this, null);
        // The same connect-UI flag is set on most requests in this class. The query request is the
        // exception: it sets the flag from Utilities.IsShowRechargeTips.
        notify["notification_connect_ui"] = true;
        notify["notification_context_parameter"] = option;

        notify.Send();
    }

    /// <summary>
    /// 响应载入充值信息数据
    /// </summary>
    private void ResponseRechargeInfoData(Notification notify)
    {
        Dictionary<string, object> dd = notify.Content as Dictionary<string, object>;
        // Loads the data before the UI step, so the first-recharge button state below reflects the
        // new FirstPayList.
        LoadRechargeData(dd);

        // This cast assumes the request came from SendRechargeInfoDataMessage, which always
        // attaches a RechargeUIOption.
        RechargeUIOption option = (RechargeUIOption)notify["notification_context_parameter"];
        if (option.IsShowUI)
        {
            Game.Instance.ChangeSceneDirect(3, EnumUIType.theRechargeUI, option.IsCloseOtherUI);
        }

        MainUI theUI = UIManager.Instance.GetUI<MainUI>(EnumUIType.theMainUI);
        if (theUI != null)
        {
            // The first-recharge button is shown only when no first purchase is recorded, that is,
            // when the list is null or empty.
            if (FirstPayList == null || FirstPayList.Count == 0)
                theUI.button_FirstRecharge.gameObject.SetActive(true);
            else
                theUI.button_FirstRecharge.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// 发送创建订单消息
    /// </summary>
    public void SendCreateOrderMessage(int itemType, int price, string parse)
    {
        // "t", "pm" and "parse" carry the item type, price and parse string as the request fields.
        // The same three keys are used by SendCreateJinliOrderMessage and
        // SendCreateVivoOrderMessage.
        Notification notify = new Notification("createPayOrder", this, null);
        notify["notification_connect_ui"] = true;
        notify["t"] = itemType;
        notify["pm"] = price;
        notify["parse"] = parse;
        notify.Send();
    }

    /// <summary>
    /// 响应创建订单数据
    /// </summary>
    public void ResponseCreateOrderData(Notification notify)
    {
        Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
        // A reply without "orderInfo" does nothing: no order is stored and no pay call is made.
        if (data.ContainsKey("orderInfo"))
        {
            OrderInfo orderInfo = new OrderInfo(data["orderInfo"] as Dictionary<string, object>);
            addOrderInfoDict(orderInfo);

            string orderId = orderInfo.OrderID;
            GameDebug.Log("创建订单成功，开始调用第三方支付，订单id:" + orderId);

            GameDebug.Log("订单ID：" + orderInfo.OrderID + " 付款金额:" + orderInfo.PayMoney + " 购买类型：" + orderInfo.Type);

            // The prototype is looked up by the order's Type as returned by the server, not by the
            // type that was requested.
            ChargePrototype chargePrototype = PrototypeManager.Instance.GetPrototype<ChargePrototype>(orderInfo.Type);

            // The prototype's Rmb is multiplied by 100 before it goes to CallPay, so Rmb 6 is
            // passed as 600.
            int rmb = chargePrototype.Rmb * 100;
            //获取服务器ID
            string idServer = LoginData.Instance.currSelectServerId.ToString();
            
            // Builds key=value pairs joined by "&" with no trailing separator, for example
            // "balance=..&viplevel=..&level=..&legion=..&nick=..&playerid=..&server=..".
            string productInfo=string.Empty;

            productInfo += "balance=" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver) + "&";
            productInfo += "viplevel=" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip) + "&";
            productInfo += "level=" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel) + "&";
            productInfo += "legion=" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID) + "&";
            productInfo += "nick=" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName) + "&";
            productInfo += "playerid=" + LoginData.Instance.PlayerID + "&";
            productInfo += "server=" + LoginData.Instance.currSelectServerId;

            //调用原生代码
            if (Game.Instance.gamePlatformType == EnumPlatformType.PLATFORM_LOVE4_ANDROID || Game.Instance.gamePlatformType == EnumPlatformType.ONLINE_TEST_ANDROID)
                DeviceUtil.Instance.CallPay(orderId, LoginData.Instance.PlayerID, "" + orderInfo.Type, chargePrototype.Name, 1, rmb, idServer, chargePrototype.Name);
            else
                DeviceUtil.Instance.CallPay(orderId, LoginData.Instance.PlayerID, "" + orderInfo.Type, chargePrototype.Name, 1, rmb, idServer, productInfo);

            // Marks the order as pending; ResponseQueryPayOrderData removes it by the same ID. The
            // guard keeps Add from throwing on a repeated order ID.
            if (!dicRechargeOrderList.ContainsKey(orderId))
                dicRechargeOrderList.Add(orderId, 0);

        }
    }

    /// <summary>
    /// 发送查询充值订单信息消息
    /// </summary>
    public void SendQueryPayOrderMessage(string orderId)
    {
        Notification notify = new Notification("queryPayOrder", this, null);
        // Whether the query is sent with the connect-UI flag depends on
        // Utilities.IsShowRechargeTips.
        if(Utilities.IsShowRechargeTips())
            notify["notification_connect_ui"] = true;
        else
            notify["notification_connect_ui"] = false;
        
        notify["orderID"] = orderId;
        // The order ID is also stored as the context parameter so the reply handler can read it
        // back and clear the pending entry.
        notify["notification_context_parameter"] = orderId;
        notify.Send();
    }

    /// <summary>
    /// 响应查询充值结果
    /// </summary>
    private void ResponseQueryPayOrderData(Notification notify)
    {
        Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
        // Each optional key in the reply is sent to its owner: "109520" to the month-card handler,
        // "vipInfo" to the VIP module (which gets the whole notification), "orderInfo" to the
        // order store, "drawPay" to the event pay rewards and "pay" to LoadRechargeData. Keys that
        // are missing are skipped.
        if (data.ContainsKey("109520"))
        {
            OfficialEventsModule officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
            officialEventsModule.ResponseMonthCardResult(data);
        }

        if (data.ContainsKey("vipInfo"))
        {
            VipModule vipModule = ModuleManager.Instance.GetModule<VipModule>();
            vipModule.ResponseGetVipInfoData(notify);
        }

        if(data.ContainsKey("orderInfo"))
        {
            OrderInfo orderInfo = new OrderInfo(data["orderInfo"] as Dictionary<string, object>);
            addOrderInfoDict(orderInfo);

            // The firstPay_Notice notification is sent only when the returned order is flagged as
            // a first payment.
            if (orderInfo.FirstPay == true)
            {
                MessageController.Instance.SendNotification("firstPay_Notice", this, null, false);
            }
        }

        if (data.ContainsKey("drawPay"))
        {
            OfficialEventsModule officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
            officialEventsModule.LoadOfficialEventsPayRewardData(data);
        }

        if (data.ContainsKey("pay"))
            LoadRechargeData(data);

        // The refresh notifications, the tip and the pending-order removal run on every reply,
        // including one that has none of the keys above.
        MessageController.Instance.SendNotification("recharge_reward_refresh", this, null, false);
        MessageController.Instance.SendNotification("refreshRechargeUI", this, null, false);

        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30188));

        //删除订单，不在提示短时间购买超出金额
        string orderId = notify["notification_context_parameter"].ToString();
        // Dictionary.Remove returns false and does not throw when the ID is missing, so a query
        // for an unknown order is harmless here.
        dicRechargeOrderList.Remove(orderId);

        GameController.Instance.AddUIButtonSequence("3303");
    }

    /// <summary>
    /// 打开充值界面
    /// </summary>
    public static void OpenRechargeUI()
    {
        // Static entry point that goes through the registered module instance. It does nothing if
        // the module is not registered.
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        if (rechargeModule != null)
            rechargeModule.OpenGoldNotEnough();
    }

    /// <summary>
    /// 没钱打开窗口
    /// </summary>
    private void OpenGoldNotEnough()
    {
        // The confirm button calls ButtonJumpToRechargeUI; the second callback is null.
        UIManager.Instance.OpenDoubleMessageBox("[ff0000]" + LanguageManager.Instance.GetText(20005) + "[-]",
                                                    ButtonJumpToRechargeUI, null);
    }

    /// <summary>
    /// 点击跳转到充值界面
    /// </summary>
    void ButtonJumpToRechargeUI(ButtonScript obj, object args, object param1, object param2)
    {
        // Requests fresh recharge data with the UI flag on, so the recharge screen opens once the
        // payInfo reply has been loaded.
        SendRechargeInfoDataMessage(true);
    }

    /// <summary>
    /// 发送验证appstore支付消息
    /// </summary>
    public void SendCheckPayAppstoreMessage(string orderId)
    {
        Notification notify = new Notification("payAppstore", this, null);
        notify["notification_connect_ui"] = true;
        notify["orderID"] = orderId;
        // The receipt must already be stored in dicAppRechargeOrderParamList under this order ID;
        // otherwise the indexer throws KeyNotFoundException before anything is sent.
        notify["receipt"] = dicAppRechargeOrderParamList[orderId];
        notify["notification_context_parameter"] = orderId;

        notify.Send();
    }

    /// <summary>
    /// 响应支付Appstore验证
    /// </summary>
    private void ResponseCheckPayAppstoreData(Notification notify)
    {
       string orderId = notify["notification_context_parameter"].ToString();
       // Verification itself is not read here. The reply only triggers the normal order query, and
       // that query's reply does the state updates.
       SendQueryPayOrderMessage(orderId);
    }

    /// <summary>
    /// 发送创建充值订单消息
    /// </summary>
    public void SendCreateJinliOrderMessage(int itemType, int price, string parse)
    {
        Notification notify = new Notification("createJinliOrder", this, null);
        notify["notification_connect_ui"] = true;
        notify["t"] = itemType;
        notify["pm"] = price;
        notify["parse"] = parse;
        notify.Send();
    }

    /// <summary>
    /// Reads the three fields from the "jinliOrder" block, and each missing field stays an empty
    /// string. CallPay is made even when the block is absent; in that case every field is empty.
    /// </summary>
    private void ResponseCreateJinliOrder(Notification notify)
    {
        string orderNo = string.Empty;
        string submitTime = string.Empty;
        string orderID = string.Empty;
        //获取服务器ID
        string idServer = LoginData.Instance.currSelectServerId.ToString();

        Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
        if (data.ContainsKey("jinliOrder"))
        {
            Dictionary<string, object> dict = data["jinliOrder"] as Dictionary<string, object>;
            if (dict.ContainsKey("orderNo"))
                orderNo = dict["orderNo"].ToString();
            if (dict.ContainsKey("submitTime"))
                submitTime = dict["submitTime"].ToString();
            if (dict.ContainsKey("orderID"))
                orderID = dict["orderID"].ToString();
        }

        GameDebug.Log("金立订单号：" + orderNo + " 订单创建时间：" + submitTime + " 自己订单号：" + orderID);

        // In this path the second and third CallPay arguments carry the external order number and
        // submit time, not the player ID and item type used in ResponseCreateOrderData.
        DeviceUtil.Instance.CallPay(orderID, orderNo, submitTime, "", 1, 0, idServer, "");
    }

    /// <summary>
    /// 发送创建充值订单消息
    /// </summary>
    public void SendCreateVivoOrderMessage(int itemType, int price, string parse, ChargePrototype cp)
    {
        Notification notify = new Notification("createVivoOrder", this, null);
        notify["notification_connect_ui"] = true;
        notify["t"] = itemType;
        notify["pm"] = price;
        notify["parse"] = parse;
        // The ChargePrototype passed in comes back in the reply through the context parameter, and
        // supplies the name and Rmb for the pay call.
        notify["notification_context_parameter"] = cp;
        notify.Send();
        
    }

    private void ResponseCreateVivoOrder(Notification notify)
    {
        string orderID = string.Empty;
        string vivoOrder = string.Empty;
        string signature = string.Empty;

        //获取服务器ID
        string idServer = LoginData.Instance.currSelectServerId.ToString();

        // The cast relies on SendCreateVivoOrderMessage having attached the prototype; a null cp
        // there makes the CallPay line below throw.
        ChargePrototype chargePrototype = (ChargePrototype)notify["notification_context_parameter"];

        Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
        if (data.ContainsKey("vivoOrder"))
        {
            Dictionary<string, object> dict = data["vivoOrder"] as Dictionary<string, object>;
            if (dict.ContainsKey("orderID"))
                orderID = dict["orderID"].ToString();
            if (dict.ContainsKey("vivoOrder"))
                vivoOrder = dict["vivoOrder"].ToString();
            if (dict.ContainsKey("signature"))
                signature = dict["signature"].ToString();
        }

        GameDebug.Log("VIVO订单号：" + vivoOrder + " 自己订单号：" + orderID + " 签名：" + signature);

        // Passes the external order number and the signature in the slots that
        // ResponseCreateOrderData uses for the player ID and item type. Rmb is passed unscaled
        // here.
        DeviceUtil.Instance.CallPay(orderID, vivoOrder, signature, chargePrototype.Name, 1, chargePrototype.Rmb, idServer, chargePrototype.Name);

    }

    /// <summary>
    /// 发送酷派充值订单消息
    /// </summary>
    public void SendCreateCoolpadOrder(int itemType)
    {
        // Only the item type is sent; no price or parse string is included for this order kind.
        Notification notify = new Notification("CreateCoolPadHandler", this, null);
        notify["notification_connect_ui"] = true;
        notify["t"] = itemType;
        notify.Send();

    }

    private void ResponseCreateCoolpadOrder(Notification notify)
    {
        Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
        // Unlike the "jinliOrder" path, the pay call happens only when the "coolPadOrder" block is
        // present.
        if (data.ContainsKey("coolPadOrder"))
        {
            Dictionary<string, object> dict = data["coolPadOrder"] as Dictionary<string, object>;

            string orderNo = string.Empty;
            string orderID = string.Empty;

            if (dict.ContainsKey("orderNo"))
                orderNo = dict["orderNo"].ToString();

            if (dict.ContainsKey("orderID"))
                orderID = dict["orderID"].ToString();

            GameDebug.Log("Coolpad订单号：" + orderNo + " 自己订单号：" + orderID);

            // Only the two order IDs are filled in; the other arguments are empty strings or zero.
            DeviceUtil.Instance.CallPay(orderID, orderNo, string.Empty, string.Empty, 0, 0, string.Empty, string.Empty);
        }
    }
    #endregion
}

/// <summary>
/// 充值UI选项
/// </summary>
public class RechargeUIOption
{
    /// <summary>
    /// 是否打开充值界面
    /// </summary>
    public bool IsShowUI { get; set; }

    /// <summary>
    /// 是否关闭其他界面
    /// </summary>
    public bool IsCloseOtherUI { get; set; }

    /// <summary>
    /// constructor
    /// </summary>
    public RechargeUIOption()
    { }
}


/// <summary>
/// 招募英雄信息
/// </summary>
public class BuyHeroItemData
{
    /// <summary>
    /// Sets fixed display data for each hero-buy type. A type outside the four cases leaves
    /// BackIcon, Name and Money null. Money is a display string, and the low tier has an empty one.
    /// </summary>
    public BuyHeroItemData(EnumBuyHeroType type)
    {
        this.BuyHeroType = type;
        switch (this.BuyHeroType)
        {
            case EnumBuyHeroType.buyHeroLow:
                this.BackIcon = "choujiang_lv";
                this.Name = "良将";
                this.Money = "";
                break;
            case EnumBuyHeroType.buyHeroMiddle:
                this.BackIcon = "choujiang_lan";
                this.Name = "战将";
                this.Money = "80";
                break;
            case EnumBuyHeroType.buyHeroHighOnce:
                this.BackIcon = "choujiang_zi_1";
                this.Name = "神将";
                this.Money = "280";
                break;
            case EnumBuyHeroType.buyHeroHighMore:
                this.BackIcon = "choujiang_zi_10";
                this.Name = "神将";
                this.Money = "2680";
                break;            
        }
    }

    public EnumBuyHeroType BuyHeroType { get; private set; }

    public string BackIcon { get; private set; }

    public string Name { get; private set; }

    public string Money { get; private set; }
}
