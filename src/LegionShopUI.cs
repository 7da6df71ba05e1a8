/*
 * Runs the legion shop screen, which sells gems and props that members buy with their own
 * contribution points. OnLoad gets the legion module, the shop table, the row prefab and the
 * bottom control bar, and subscribes to player-data and shop-reply notifications. OnLoadData fills
 * the header labels and builds the list for currListType. Buttons in each row call
 * SendOperateLegionShopMessage, and every server reply reloads the legion data and rebuilds the
 * affected list. Each LegionShopUICell reads currListType back from this screen, so the tab must
 * be set before its rows are created.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 军团商店界面
/// </summary>
public class LegionShopUI : BaseUI
{
    #region Private variable
    /// <summary>
    /// Returns to the main legion screen through OpenMutexUI.
    /// </summary>
    public UIButton button_Close;

    //升级
    public UIButton button_UpLevel;

    //资源部分
    public UILabel label_Silver;
    public UILabel label_Gold;
    public UILabel label_FightPower;

    public UILabel label_Level;
    public UILabel label_AllDevote;

    public UILabel label_UpNeed;
    public UILabel label_Devote;

    //复选框
    public UICheckbox checkBox_Gem;
    public UICheckbox checkBox_Props;
    //商店刷新倒计时
    public UILabel label_RefreshTime;

    //商店列表
    public UIPanel panel_List;
    /// <summary>
    /// Row prefab loaded once in OnLoad and cloned for every shop entry.
    /// </summary>
    GameObject objShopCell;

    //最下面带把
    public UIPanel panel_Down;

    private LegionModule legionModule;
    /// <summary>
    /// Shop table loaded in OnLoad; only the props tab builds its rows from it.
    /// </summary>
    private Dictionary<int, LegionShopPrototype> dicLegionShopPrototype;

    /// <summary>
    /// Id of the countdown registered when the gem tab is chosen; OnUpdate reads it and OnRelease
    /// removes it.
    /// </summary>
    int legionCDTimeId = 0;

    /// <summary>
    /// Tab currently shown; rows read it when they fill in, and OnLoadData opens this tab first.
    /// </summary>
    public EnumLegionShopType currListType = EnumLegionShopType.gem;
    #endregion


    #region Override and virtual function
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionShopUI;
    }

    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();
        // The whole shop table is fetched by its id; RefreshShopPropsList walks every entry of it.
        dicLegionShopPrototype = PrototypeManager.Instance.GetPrototypeTable<LegionShopPrototype>(1060);

        objShopCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiShangChengCell") as GameObject;

        GameObject objDown = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiControllCell") as GameObject;
        // The shared control bar is cloned under panel_Down; a legion state other than normal gets
        // the manager variant of the hall bar.
        GameObject objDown1 = NGUITools.AddChild(panel_Down.gameObject, objDown);
        LegionControllCell controllCell = objDown1.GetComponent<LegionControllCell>();
        if (legionModule.legionData.MyLegionState == EnumLegionState.normal)
        {
            controllCell.SetControllType(EnumLegionControllType.hall);
        }
        else
        {
            controllCell.SetControllType(EnumLegionControllType.hall_manager);
        }

        UIManager.SetButtonEventHandler(button_UpLevel.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_UpLevel, null, null);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(checkBox_Gem.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumLegionShopType.gem, null);
        UIManager.SetButtonEventHandler(checkBox_Props.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumLegionShopType.props, null);

        // These subscriptions have matching RemoveNotification calls in OnRelease; without them a
        // closed screen would still get callbacks.
        MessageController.Instance.AddNotification("refresh_Player_Data", RefreshPlayerData);
        MessageController.Instance.AddNotification("LegionShop", ResponseOperateLegionShopData);

        if (legionModule.legionData.MyLegionState == EnumLegionState.normal)
        {
            button_UpLevel.gameObject.SetActive(false);
        }

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // Header labels first, then currencies, then the list, so the rows see the tab already
        // set.
        Show();

        RefreshPlayerData(null);
        //商店
        SetCheckOnTabState(currListType);
        base.OnLoadData();
    }

    protected override void OnUpdate(float deltaTime)
    {
        // The refresh countdown label is rewritten every frame, but only while the gem tab is
        // shown, because only that tab has a refresh timer.
        if (currListType == EnumLegionShopType.gem)
        {
            label_RefreshTime.text = "刷新倒计时 " + CountDownTimeModule.Instance.GetRemainingTimeClockText(legionCDTimeId);
        }
        base.OnUpdate(deltaTime);
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("refresh_Player_Data", RefreshPlayerData);
        MessageController.Instance.RemoveNotification("LegionShop", ResponseOperateLegionShopData);
        CountDownTimeModule.Instance.RemoveCountDownTime(legionCDTimeId);
        base.OnRelease();
    }
    #endregion

    #region Membership function
    void Show()
    {
        // Fills the shop level and contribution labels. Upgrade cost is shown as "---" when NextID
        // is 0, meaning no next level, because dicUpgradeRequire is only read when a next level
        // exists.
        label_Level.text = "" + legionModule.legionShopData.legionBuildPrototype.BuildLevel;
        label_AllDevote.text = "" + legionModule.legionData.LegionDevote;
        label_UpNeed.text = "---";
        if (legionModule.legionShopData.legionBuildPrototype.NextID != 0)
        {
            label_UpNeed.text = "" + legionModule.legionShopData.legionBuildPrototype.dicUpgradeRequire[(int)EnumBaseProperties.LegionDevote];

        }
        // The member's own contribution, as distinct from the legion-wide total in
        // label_AllDevote.
        label_Devote.text = "" + legionModule.myLegionMembersItemData.Devote;
    }

    /// <summary>
    /// 刷新玩家的货币信息
    /// </summary>
    public void RefreshPlayerData(Notification notify)
    {
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);

        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);

        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);

    }

    private void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Reopens the main legion screen rather than closing this one.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionUI);
    }
    private void ButtonOnClick_UpLevel(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // The shop may not pass the hall's level. For example, with shop level 3 and hall level 3,
        // the tip is shown and nothing is sent.
        if (legionModule.legionShopData.legionBuildPrototype.BuildLevel >= legionModule.legionHallData.legionBuildPrototype.BuildLevel)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000770));
            return;
        }
        // A NextID of 0 means the shop is at its top level, which gives a different tip.
        if (legionModule.legionShopData.legionBuildPrototype.NextID != 0)
        {
            int needDevt = legionModule.legionShopData.legionBuildPrototype.dicUpgradeRequire[(int)EnumBaseProperties.LegionDevote];
            // The cost is checked against the legion's pooled contribution, not the member's own.
            // The server reply arrives through ResponseOperateLegionShopData.
            if (legionModule.legionData.LegionDevote >= needDevt)
            {
                SendOperateLegionShopMessage(EnumLegionOperateShopType.upgrade, "");
            }
            else
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30104));
            }
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30105));
        }
    }

    /// <summary>
    /// 商店列表
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    void CheckOnFrameCheckbox(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // param1 is the tab value bound in OnLoad. Clicking the tab already shown does nothing, so
        // the list is not rebuilt and no extra countdown is registered.
        if (currListType == (EnumLegionShopType)(int)param1)
        {
            return;
        }
        SetCheckOnTabState((EnumLegionShopType)(int)param1);
    }

    private void SetCheckOnTabState(EnumLegionShopType param)
    {
        // Set before the rows are built, because each LegionShopUICell.Show switches on it.
        currListType = param;
        switch (param)
        {
            case EnumLegionShopType.gem:
                label_RefreshTime.gameObject.SetActive(true);
                // Starts a second-based countdown from the server's remaining refresh seconds;
                // OnUpdate turns it into the label text.
                legionCDTimeId = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_Second, legionModule.legionShopData.ShopRefreshTimeSecond, null, null);
                RefreshShopGemList(null);
                break;
            case EnumLegionShopType.props:
                label_RefreshTime.gameObject.SetActive(false);
                RefreshShopPropsList(null);
                break;
        }
    }

    private void RefreshShopGemList(Notification notify)
    {
        // Gem rows come from the server-sent list in legionShopData, so they reflect the stock
        // left today.
        ClearShopListItem();
        UIDraggablePanel draggablePanel = panel_List.GetComponent<UIDraggablePanel>();
        draggablePanel.SetDragAmount(0f, 0f, false);
        float _y = 0;
        foreach (var item in legionModule.legionShopData.dicLegionShopList)
        {
            GameObject obj = NGUITools.AddChild(panel_List.gameObject, objShopCell);
            LegionShopUICell legionShopUICell = obj.GetComponent<LegionShopUICell>();
            legionShopUICell.Source = item.Value;
            obj.transform.localPosition = new Vector3(0, _y, 0);
            // Rows stack downward 105 units apart: 0, -105, -210 and so on.
            _y += -105.0f;
        }
    }
    private void RefreshShopPropsList(Notification notify)
    {
        ClearShopListItem();
        UIDraggablePanel draggablePanel = panel_List.GetComponent<UIDraggablePanel>();
        draggablePanel.SetDragAmount(0f, 0f, false);
        float _y = 0;
        // Prop rows come from the static shop table; the server data only feeds the level and
        // purchase counts the row reads later.
        foreach (var item in dicLegionShopPrototype)
        {
            GameObject obj = NGUITools.AddChild(panel_List.gameObject, objShopCell);
            LegionShopUICell legionShopUICell = obj.GetComponent<LegionShopUICell>();
            LegionShopItemData source = null;
            // UnlockLimit names a building prototype, and its BuildLevel becomes the row's
            // required shop level.
            LegionBuildPrototype proType = PrototypeManager.Instance.GetPrototype<LegionBuildPrototype>(item.Value.UnlockLimit);
            foreach (var itemInfo in item.Value.dicItemID)
            {
                // The price is taken from the first key of dicPrice as the currency id, with its
                // value as the cost.
                List<int> currKeys = new List<int>(item.Value.dicPrice.Keys);
                int currId = currKeys[0];
                int currValue = item.Value.dicPrice[currKeys[0]];
                //                         id    num
                source = new LegionShopItemData(itemInfo.Key, itemInfo.Value, item.Value.DayLimit, currId, currValue, proType.BuildLevel);
            }
            legionShopUICell.Source = source;
            obj.transform.localPosition = new Vector3(0, _y, 0);
            _y += -105.0f;

        }
    }
    private void ClearShopListItem()
    {
        // Finds every existing row under the list panel so it can be rebuilt.
        LegionShopUICell[] cells = panel_List.GetComponentsInChildren<LegionShopUICell>();
        for (int i = 0; i < cells.Length; i++)
        {
            // DestroyImmediate removes the rows before the caller adds new ones in the same call.
            DestroyImmediate(cells[i].gameObject);
        }
    }

    public void SendOperateLegionShopMessage(EnumLegionOperateShopType type, string itemId)
    {
        // Builds a "LegionShop" request carrying the legion id, the operation name and the item id
        // (empty for an upgrade).
        Notification notification = new Notification("LegionShop", this, null);
        notification["notification_connect_ui"] = true;
        notification["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        notification["legionType"] = type.ToString();
        notification["itemID"] = itemId;
        // Keeps the operation type with the request so the reply handler can tell which list to
        // rebuild.
        notification["notification_context_parameter"] = type;
        notification.Send(true);
    }

    private void ResponseOperateLegionShopData(Notification notify)
    {
        // The reply holds the whole legion state. All four parts are reloaded so the levels,
        // contributions and purchase counts the rows read are current.
        Dictionary<string, object> jsonObj = notify.Content as Dictionary<string, object>;

        legionModule.LoadLegionData(jsonObj);
        legionModule.LoadLegionShopData(jsonObj);
        legionModule.LoadLegionMembersListData(jsonObj);
        legionModule.LoadLegionHistoryListData(jsonObj);

        Show();

        EnumLegionOperateShopType type = (EnumLegionOperateShopType)notify["notification_context_parameter"];
        switch (type)
        {
            case EnumLegionOperateShopType.buy3:
                RefreshShopGemList(null);
                break;
            case EnumLegionOperateShopType.upgrade:
                // An upgrade can unlock props, so the props list is rebuilt only if it is showing.
                // The gem list and tab stay as they are.
                if (currListType == EnumLegionShopType.props)
                    RefreshShopPropsList(null);

                break;
            case EnumLegionOperateShopType.buy:
                RefreshShopPropsList(null);
                break;
        }
    }
    #endregion


    /// <summary>
    /// Operations sent in a shop request; the names travel as text in legionType, and the value
    /// comes back for the reply switch.
    /// </summary>
    public enum EnumLegionOperateShopType
    {
        //升级
        upgrade = 0,
        //兑换3系宝石
        buy3 = 1,
        //购买道具
        buy = 2,
    }
}

/// <summary>
/// One shop row. Setting Source fills it in, and its exchange button checks the limits locally
/// before asking LegionShopUI to send a buy.
/// </summary>
public class LegionShopUICell : MonoBehaviour
{
    public UIButton button_Exchange;
    public UIButton button_CantExchange;
    public UISprite sprite_Icon;
    public UISprite sprite_BackIcon;
    public UISprite sprite_Kind;
    public UILabel label_Name;
    public UILabel label_Devote;
    public UILabel label_Num;
    public UILabel label_DescNum;

    LegionModule legionModule;
    LegionShopUI legionShopUI;

    private LegionShopItemData source;

    public LegionShopItemData Source
    {
        get { return source; }
        set
        {
            this.source = value;
            Show();
        }
    }

    void Awake()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();
        // Looks up the open shop screen; the row needs it for currListType and to send requests.
        legionShopUI = UIManager.Instance.GetUI<LegionShopUI>(EnumUIType.theLegionShopUI);

        UIManager.SetButtonEventHandler(button_Exchange.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Exchange, null, null);
        UIManager.SetButtonEventHandler(sprite_Icon.gameObject, EnumButtonEvent.OnClick, SpriteIcon_Click, null, null);

    }

    void Show()
    {
        // Name, icons, amount and price all come from the item's base prototype and the row data.
        BasePrototype basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(Source.ItemId);

        AtlasManager.SetSpriteName(sprite_Icon, basePrototype.Icon);
        AtlasManager.SetSpriteName(sprite_BackIcon, basePrototype.BackIcon1);

        label_Name.text = "" + basePrototype.Name;
        label_Num.text = "" + Source.ItemNum;
        label_Devote.text = "" + Source.CoinValue;


        switch (legionShopUI.currListType)
        {
            case EnumLegionShopType.gem:

                // For gems, RemainNum is the legion's stock left today.
                label_DescNum.text = "公会今日还剩[00ff00]" + Source.RemainNum + "[-]个";

                break;
            case EnumLegionShopType.props:
                // A locked prop shows the shop level it needs instead of a count.
                if (legionModule.legionShopData.legionBuildPrototype.BuildLevel < Source.LimitLevel)
                {
                    label_DescNum.text = "需要公会等级[00ff00]" + Source.LimitLevel + "[-]级";
                }
                else
                {
                    if (legionModule.myLegionMembersItemData.buyPropsDic.ContainsKey("" + Source.ItemId))
                    {
                        int thisNum = legionModule.myLegionMembersItemData.buyPropsDic["" + Source.ItemId];
                        // For props, RemainNum is the per-member daily cap. For example, with a
                        // cap of 5 and 2 already bought, the row shows 3.
                        int currMyNum = (Source.RemainNum - thisNum);
                        label_DescNum.text = "个人今日可换[00ff00]" + currMyNum + "[-]个";
                    }
                    else
                    {
                        label_DescNum.text = "个人今日可换[00ff00]" + Source.RemainNum + "[-]个";
                    }
                    break;
                }


                break;
        }
    }

    private void ButtonOnClick_Exchange(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Checks run in order: shop level, the member's own contribution against the price, then
        // stock at zero. The first failure shows its tip and stops.
        if (legionModule.legionShopData.legionBuildPrototype.BuildLevel < Source.LimitLevel)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30207));
            return;
        }

        if (legionModule.myLegionMembersItemData.Devote < Source.CoinValue)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30112));
            return;
        }

        if (Source.RemainNum == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30113));
            return;
        }

        switch (legionShopUI.currListType)
        {
            case EnumLegionShopType.gem:
                // Each member may take a given gem only once a day; any entry in buyGemDic blocks
                // it.
                if (legionModule.myLegionMembersItemData.buyGemDic.ContainsKey("" + Source.ItemId))
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30114));
                }
                else
                {
                    legionShopUI.SendOperateLegionShopMessage(LegionShopUI.EnumLegionOperateShopType.buy3, "" + Source.ItemId);
                }

                break;
            case EnumLegionShopType.props:
                if (legionModule.myLegionMembersItemData.buyPropsDic.ContainsKey("" + Source.ItemId))
                {
                    int thisNum = legionModule.myLegionMembersItemData.buyPropsDic["" + Source.ItemId];
                    int currMyNum = (Source.RemainNum - thisNum);
                    // A prop is blocked once today's purchases reach the cap; with no entry in
                    // buyPropsDic, nothing has been bought yet.
                    if (thisNum >= Source.RemainNum)
                    {
                        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30115));
                        return;
                    }
                }
                legionShopUI.SendOperateLegionShopMessage(LegionShopUI.EnumLegionOperateShopType.buy, "" + Source.ItemId);
                break;
        }
    }
    private void SpriteIcon_Click(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        BasePrototype basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(Source.ItemId);
        string prototypeName = basePrototype.Name;
        // Items whose names contain any of these three words open no detail popup.
        if (prototypeName.Contains("元宝") || prototypeName.Contains("铜板") || prototypeName.Contains("声望"))
            return;

        UIManager.Instance.OpenMutexUI(false, EnumUIType.theAwardDescUI, basePrototype.PrototypeId);
    }
}
