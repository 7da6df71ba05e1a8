using System.Collections.Generic;

/// <summary>
/// 节日活动: the festival the server says is running (with its start and end), and the data of its
/// pages. Requests go out as festivalActive (festival info), FESTIVAL_FIRECRACKER (放鞭炮),
/// FESTIVAL_DIANZAN (五一点赞), FESTIVAL_CHONGZHIJIAMA / FESTIVAL_WUYICHONGZHIJIAMA (充值送元宝
/// 领取), FESTIVAL_EXCHANGEDIAMOND (钻石礼盒) and FESTIVAL_EXCHANGEFOOLDAYMAGICBOX (整蛊魔盒).
/// The last two are answered to their screens, which hand the answer back through
/// ResponseZuanShiLihe and ResponseTrickyMagicBox.
/// </summary>
public class OfficialFestivalModule : BaseObject
{
    public OfficialFestivalCongZhiData festivalCongZhiData;        //充值送元宝
    public OfficialFestivalFangBianPaoData fangBianPaoData;        //放鞭炮, 五一点赞
    public OfficialFestivalQingRenJieData festivalQingRenJieData;  //钻石礼盒, 整蛊魔盒, 十连抽

    /// <summary>
    /// 情人节抽将返还的元宝 (set by ShopModule from the draw answer)
    /// </summary>
    public int ValentineGold;

    private EnumOfficialFestivalType currFestivalType = EnumOfficialFestivalType.NULL;
    private long festivalStartTime;   //毫秒
    private long festivalEndTime;     //毫秒

    public OfficialFestivalModule()
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        // Created once and updated in place, so the screens can read them before the first answer.
        festivalCongZhiData = new OfficialFestivalCongZhiData();
        fangBianPaoData = new OfficialFestivalFangBianPaoData();

        MessageController.Instance.AddNotification(MessageControllerString.festivalActive, ResponseGetFestivalInfo);
        MessageController.Instance.AddNotification("FESTIVAL_FIRECRACKER", ResponseFangBianPao);
        MessageController.Instance.AddNotification("FESTIVAL_DIANZAN", ResponseFangBianPao);
        MessageController.Instance.AddNotification("FESTIVAL_CHONGZHIJIAMA", ResponseChongZhiJiaMa);
        MessageController.Instance.AddNotification("FESTIVAL_WUYICHONGZHIJIAMA", ResponseChongZhiJiaMa);
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification(MessageControllerString.festivalActive, ResponseGetFestivalInfo);
        MessageController.Instance.RemoveNotification("FESTIVAL_FIRECRACKER", ResponseFangBianPao);
        MessageController.Instance.RemoveNotification("FESTIVAL_DIANZAN", ResponseFangBianPao);
        MessageController.Instance.RemoveNotification("FESTIVAL_CHONGZHIJIAMA", ResponseChongZhiJiaMa);
        MessageController.Instance.RemoveNotification("FESTIVAL_WUYICHONGZHIJIAMA", ResponseChongZhiJiaMa);
        base.OnRelease();
    }

    /// <summary>
    /// 当前的节日: the festival from the last festivalActive answer while the server time is inside
    /// its start and end, else NULL (so a festival that ends while its page is open reads as over).
    /// </summary>
    public EnumOfficialFestivalType GetCurrFestivalType()
    {
        if (currFestivalType == EnumOfficialFestivalType.NULL)
        {
            return EnumOfficialFestivalType.NULL;
        }
        long now = GameTimeManager.Instance.getServerTimeMilliSecond();
        if (now < festivalStartTime || now >= festivalEndTime)
        {
            return EnumOfficialFestivalType.NULL;
        }
        return currFestivalType;
    }

    /// <summary>
    /// Reads every part of a festival answer that is present: "festivalType", "startTime" and
    /// "endTime" (milliseconds), and the "congZhi", "fangBianPao" and "qingRenJie" maps.
    /// </summary>
    private void LoadFestivalData(Dictionary<string, object> dict)
    {
        if (dict.ContainsKey("festivalType"))
        {
            currFestivalType = (EnumOfficialFestivalType)int.Parse(dict["festivalType"].ToString());
        }
        if (dict.ContainsKey("startTime"))
        {
            festivalStartTime = long.Parse(dict["startTime"].ToString());
        }
        if (dict.ContainsKey("endTime"))
        {
            festivalEndTime = long.Parse(dict["endTime"].ToString());
        }
        if (dict.ContainsKey("congZhi"))
        {
            festivalCongZhiData.setData(dict["congZhi"] as Dictionary<string, object>);
        }
        if (dict.ContainsKey("fangBianPao"))
        {
            fangBianPaoData.setData(dict["fangBianPao"] as Dictionary<string, object>);
        }
        if (dict.ContainsKey("qingRenJie"))
        {
            festivalQingRenJieData = OfficialFestivalQingRenJieData.GetOfficialFestivalQingRenJieData(dict["qingRenJie"] as Dictionary<string, object>);
        }
    }

    /// <summary>
    /// Shows the items an answer gave, when it gave any.
    /// </summary>
    private void ShowRewardItems(Dictionary<string, object> dict)
    {
        List<GoodsBean> showGoodsBeanList = Utilities.DecodeShowItemList(dict);
        if (showGoodsBeanList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, showGoodsBeanList);
        }
    }

    #region 节日信息
    /// <summary>
    /// 登陆时取节日信息 (LoginModule calls this by name)
    /// </summary>
    public void SendGetAllFestivalInfoMsg()
    {
        SendGetFestivalInfoMsg(false);
    }

    /// <summary>
    /// 取节日信息; isOpenUI opens the festival screen when the answer comes back.
    /// </summary>
    public void SendGetFestivalInfoMsg(bool isOpenUI)
    {
        Notification notify = new Notification(MessageControllerString.festivalActive, this);
        notify["notification_connect_ui"] = isOpenUI;
        notify["notification_context_parameter"] = isOpenUI;
        notify.Send();
    }

    private void ResponseGetFestivalInfo(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        LoadFestivalData(dict);
        MessageController.Instance.SendNotification("refreshfestival", this);

        object isOpenUI = notify["notification_context_parameter"];
        if (isOpenUI != null && (bool)isOpenUI)
        {
            if (GetCurrFestivalType() != EnumOfficialFestivalType.NULL)
            {
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theOfficialFestivalEventsUI);
            }
            else
            {
                //活动已过期
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30198));
            }
        }
    }
    #endregion

    #region 放鞭炮, 五一点赞
    /// <summary>
    /// 放鞭炮(春节)
    /// </summary>
    public void SendFangBianPao(EnumOfficialFestivalFirecracker type)
    {
        Notification notify = new Notification("FESTIVAL_FIRECRACKER", this);
        notify["notification_connect_ui"] = true;
        notify["notification_context_parameter"] = (int)type;
        notify["type"] = (int)type;
        notify.Send();
    }

    /// <summary>
    /// 五一点赞
    /// </summary>
    public void SendDianZan(EnumOfficialFestivalFirecracker type)
    {
        Notification notify = new Notification("FESTIVAL_DIANZAN", this);
        notify["notification_connect_ui"] = true;
        notify["notification_context_parameter"] = (int)type;
        notify["type"] = (int)type;
        notify.Send();
    }

    /// <summary>
    /// The screens refresh on ui_fresh_explore and play the effect of the kind fired, sent as an int.
    /// </summary>
    private void ResponseFangBianPao(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        LoadFestivalData(dict);
        MessageController.Instance.SendNotification(NotificationId.ui_fresh_explore, this, notify["notification_context_parameter"]);
        ShowRewardItems(dict);
    }
    #endregion

    #region 充值送元宝
    /// <summary>
    /// 领取春节充值奖励
    /// </summary>
    public void SendChongZhiJiaMa(int pid)
    {
        Notification notify = new Notification("FESTIVAL_CHONGZHIJIAMA", this);
        notify["notification_connect_ui"] = true;
        notify["pid"] = pid;
        notify.Send();
    }

    /// <summary>
    /// 领取劳动节充值奖励
    /// </summary>
    public void SendWuYiChongZhiJiaMa(int pid)
    {
        Notification notify = new Notification("FESTIVAL_WUYICHONGZHIJIAMA", this);
        notify["notification_connect_ui"] = true;
        notify["pid"] = pid;
        notify.Send();
    }

    private void ResponseChongZhiJiaMa(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        LoadFestivalData(dict);
        MessageController.Instance.SendNotification(NotificationId.ui_fresh_explore, this);
        ShowRewardItems(dict);
    }
    #endregion

    #region 钻石礼盒, 整蛊魔盒
    /// <summary>
    /// 情人节钻石礼盒兑换; answered to OfficialFestivalDiamondGiftBoxUI
    /// </summary>
    public void SendGetZuanShiLiheMsg()
    {
        Notification notify = new Notification("FESTIVAL_EXCHANGEDIAMOND", this);
        notify["notification_connect_ui"] = true;
        notify.Send();
    }

    public void ResponseZuanShiLihe(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        LoadFestivalData(dict);
        ShowRewardItems(dict);
    }

    /// <summary>
    /// 愚人节整蛊魔盒兑换; answered to OfficialFestivalTrickyMagicBoxUI
    /// </summary>
    public void SendGetTrickyMagicBoxMsg()
    {
        Notification notify = new Notification(NotificationId.FESTIVAL_EXCHANGEFOOLDAYMAGICBOX, this);
        notify["notification_connect_ui"] = true;
        notify.Send();
    }

    public void ResponseTrickyMagicBox(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        LoadFestivalData(dict);
        ShowRewardItems(dict);
    }
    #endregion
}
