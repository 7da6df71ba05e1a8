/*
 * Shows two shop items, the vitatly and energy potions, for the ertongjie festival: their current
 * price, how many more the player may buy, and buttons that open an item-info view or a batch-buy
 * dialog. OnLoad resolves the modules and prototypes and registers the button and message
 * handlers. OnLoadData calls Show, which fills the labels from the shop module's purchase counts
 * and the player's VIP level and caches the remaining and bought counts in fields. The buy buttons
 * pass those cached counts to the shop's batch-buy UI. A "buyPropsNumberComplete" message leads to
 * a bag check and then a shop buy request, and "SendShopBuyMessageComplete" reruns Show so prices
 * and counts refresh.
 */
using UnityEngine;

public class OfficialFestivalErTongJieUI : BaseUI
{
    public UILabel label_StartTime;
    public UILabel label_EndTime;
    public UILabel label_Desc;

    public UILabel label_VitatlyGold;
    public UILabel label_EnergyGold;

    public UIButton button_Vitatly;
    public UIButton button_Energy;

    public UILabel label_VitatlyNum;
    public UILabel label_EnergyNum;

    public UIButton button_VitatlyBuy;
    public UIButton button_EnergyBuy;

    /// <summary>
    /// Added to this GameObject in OnLoad and shared by both buy dialogs and by the bag check made
    /// before a purchase request is sent.
    /// </summary>
    BagCheckFull checkFull;
    private ShopModule shopModule;
    private OfficialFestivalModule festivalModule;
    private FestivalActivePrototype festivalActivePrototype;
    private FestivalActiveDetailPrototype festivalActiveDetailPrototype;
    private BagModule bagModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialFestivalErTongJieUI;
    }

    /// <summary>
    /// Shop entries for the two potions; their ItemId keys shopModule.buyItemsDic and the bag
    /// lookup, and selects the BasePrototype below.
    /// </summary>
    ItemShopPrototype vitatlyPrototype, energyPrototype;
    /// <summary>
    /// Item prototypes holding the display data (icon, back icon, name, description, quality)
    /// passed to the item-info view and the batch-buy dialog.
    /// </summary>
    BasePrototype vitatlyBasePrototype, energyBasePrototype;
    //药水剩余购买次数
    int vitatlyHasBuyCount = 0, vitatlyBuyCount = 0, energyHasBuyCount = 0, energyBuyCount = 0;

    protected override void OnLoad()
    {
        shopModule = ModuleManager.Instance.GetModule<ShopModule>();
        festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        //活动时间 
        festivalActivePrototype = PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>(1105006);
        //活动详情
        festivalActiveDetailPrototype = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106014);
        //生命药水
        vitatlyPrototype = PrototypeManager.Instance.GetPrototype<ItemShopPrototype>(102513);
        // Depends on the shop entry above being found, since its ItemId selects the item
        // prototype.
        vitatlyBasePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(vitatlyPrototype.ItemId);
        //时间药水
        energyPrototype = PrototypeManager.Instance.GetPrototype<ItemShopPrototype>(102514);
        energyBasePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(energyPrototype.ItemId);

        // One BagCheckFull component serves the whole UI and is handed to the shop module with
        // each batch-buy request.
        checkFull = this.gameObject.AddComponent<BagCheckFull>();

        UIManager.SetButtonEventHandler(button_Vitatly.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Vitatly);
        UIManager.SetButtonEventHandler(button_Energy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Energy);
        UIManager.SetButtonEventHandler(button_VitatlyBuy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_VitatlyBuy);
        UIManager.SetButtonEventHandler(button_EnergyBuy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_EnergyBuy);

        // Both handlers are removed again in OnRelease, so they only run while this UI is loaded.
        MessageController.Instance.AddNotification("buyPropsNumberComplete", ResponseBuyPropsNumberComplete);
        MessageController.Instance.AddNotification("SendShopBuyMessageComplete", ResponseShopBuyData);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // Fills all labels and the cached counts read by BuyVitatly and BuyEnergy;
        // ResponseShopBuyData calls it again after each purchase.
        Show();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("buyPropsNumberComplete", ResponseBuyPropsNumberComplete);
        MessageController.Instance.RemoveNotification("SendShopBuyMessageComplete", ResponseShopBuyData);

        base.OnRelease();
    }

    /// <summary>
    /// 显示
    /// </summary>
    private void Show()
    {
        label_StartTime.text = festivalActivePrototype.StartTime;
        label_EndTime.text = festivalActivePrototype.EndTime;
        label_Desc.text = festivalActiveDetailPrototype.Desc;
        // The player's VIP level, read as a string property and parsed; it is used as an index
        // into each item's buyLimitList.
        int vipNum = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));

        // An empty buyLimitList means no per-VIP limit: the remaining count is set to 99999 and
        // label_VitatlyNum is left unchanged.
        if (vitatlyPrototype.buyLimitList.Count == 0)
        {
            vitatlyHasBuyCount = 99999;
            // buyItemsDic is keyed by the item id as a string; when the key is missing,
            // vitatlyBuyCount keeps its earlier value, which is 0 on the first Show.
            if (shopModule.buyItemsDic.ContainsKey("" + vitatlyPrototype.ItemId))
            {
                vitatlyBuyCount = shopModule.buyItemsDic["" + vitatlyPrototype.ItemId];
            }
            //判断是否涨价
            if (vitatlyPrototype.PricePlus == 0)
            {
                label_VitatlyGold.text = "" + vitatlyPrototype.Price;
            }
            else
            {
                // The price grows linearly with earlier purchases: for example Price 20, PricePlus
                // 5 and 3 bought give 20 + 5 * 3 = 35.
                label_VitatlyGold.text = "" + (vitatlyPrototype.Price + vitatlyPrototype.PricePlus * vitatlyBuyCount);
            }
        }
        else
        {
            int vitatlyNum = 0;
            // The VIP level picks the limit from the list, for example list [1, 2, 3] and VIP 1
            // give a limit of 2; a VIP level past the end of the list leaves the limit at 0.
            if (vipNum < vitatlyPrototype.buyLimitList.Count)
            {
                vitatlyNum = vitatlyPrototype.buyLimitList[vipNum];
            }

            if (shopModule.buyItemsDic.ContainsKey("" + vitatlyPrototype.ItemId))
            {
                vitatlyBuyCount = shopModule.buyItemsDic["" + vitatlyPrototype.ItemId];
                // Remaining purchases are the limit minus those already bought, for example a
                // limit of 5 with 2 bought leaves 3.
                vitatlyHasBuyCount = vitatlyNum - vitatlyBuyCount;
            }
            else
            {
                vitatlyHasBuyCount = vitatlyNum;
            }

            // Clamped so that a bought count above the current limit shows 0 rather than a
            // negative number.
            if (vitatlyHasBuyCount < 0)
                vitatlyHasBuyCount = 0;

            label_VitatlyNum.text = "" + vitatlyHasBuyCount;

            //判断是否涨价
            if (vitatlyPrototype.PricePlus == 0)
            {
                label_VitatlyGold.text = "" + vitatlyPrototype.Price;
            }
            else
            {
                label_VitatlyGold.text = "" + (vitatlyPrototype.Price + vitatlyPrototype.PricePlus * vitatlyBuyCount);
            }
        }

        // The energy potion goes through the same steps as the vitatly potion, using its own
        // prototype, fields and labels.
        if (energyPrototype.buyLimitList.Count == 0)
        {
            energyHasBuyCount = 99999;
            if (shopModule.buyItemsDic.ContainsKey("" + energyPrototype.ItemId))
            {
                energyBuyCount = shopModule.buyItemsDic["" + energyPrototype.ItemId];
            }
            //判断是否涨价
            if (energyPrototype.PricePlus == 0)
            {
                label_EnergyGold.text = "" + energyPrototype.Price;
            }
            else
            {
                label_EnergyGold.text = "" + (energyPrototype.Price + energyPrototype.PricePlus * energyBuyCount);
            }
        }
        else
        {
            int energyNum = 0;
            if (vipNum < energyPrototype.buyLimitList.Count)
            {
                energyNum = energyPrototype.buyLimitList[vipNum];
            }

            if (shopModule.buyItemsDic.ContainsKey("" + energyPrototype.ItemId))
            {
                energyBuyCount = shopModule.buyItemsDic["" + energyPrototype.ItemId];
                energyHasBuyCount = energyNum - energyBuyCount;
            }
            else
            {
                energyHasBuyCount = energyNum;
            }

            if (energyHasBuyCount < 0)
                energyHasBuyCount = 0;

            label_EnergyNum.text = "" + energyHasBuyCount;

            //判断是否涨价
            if (energyPrototype.PricePlus == 0)
            {
                label_EnergyGold.text = "" + energyPrototype.Price;
            }
            else
            {
                label_EnergyGold.text = "" + (energyPrototype.Price + energyPrototype.PricePlus * energyBuyCount);
            }
        }
    }

    private void ButtonOnClick_Vitatly(ButtonScript obj, object args, object param1, object param2)
    {
        // Every click handler starts with this check: outside ertongjie it shows text 30198 in a
        // message box, and both of its buttons run ButtonFestivalOver.
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.ertongjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198), ButtonFestivalOver, ButtonFestivalOver);
            return;
        }

        //有多少生命药水
        int vitatlyNum = bagModule.GetPropsDataItemNum(this.vitatlyPrototype.ItemId);

        // Opens the prop info view with the potion's display data and the quantity the player
        // currently holds, read from bagModule.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePropInfoUI, vitatlyBasePrototype.Icon,
            vitatlyBasePrototype.BackIcon1, vitatlyBasePrototype.Name, vitatlyBasePrototype.Desc, vitatlyBasePrototype.Quality, vitatlyNum);
    }

    private void ButtonOnClick_Energy(ButtonScript obj, object args, object param1, object param2)
    {
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.ertongjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198), ButtonFestivalOver, ButtonFestivalOver);
            return;
        }

        //有多少时间药水
        int energyNum = bagModule.GetPropsDataItemNum(this.energyPrototype.ItemId);

        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePropInfoUI, energyBasePrototype.Icon,
            energyBasePrototype.BackIcon1, energyBasePrototype.Name, energyBasePrototype.Desc, energyBasePrototype.Quality, energyNum);
    }

    private void ButtonOnClick_VitatlyBuy(ButtonScript obj, object args, object param1, object param2)
    {
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.ertongjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198), ButtonFestivalOver, ButtonFestivalOver);
            return;
        }
        BuyVitatly();
    }

    private void ButtonOnClick_EnergyBuy(ButtonScript obj, object args, object param1, object param2)
    {
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.ertongjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198), ButtonFestivalOver, ButtonFestivalOver);
            return;
        }
        BuyEnergy();
    }

    private void ButtonFestivalOver(ButtonScript obj, object args, object param1, object param2)
    {
        // Closes this UI and then the events list UI it is shown in.
        UIManager.Instance.CloseMutexUI(GetUIType());
        UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialFestivalEventsUI);
    }

    /// <summary>
    /// 购买生命药水
    /// </summary>
    private void BuyVitatly()
    {
        // Passes the remaining and bought counts cached by the last Show, so the dialog works from
        // the same figures the labels display.
        shopModule.OpenBatchBuyItemUI(vitatlyPrototype, vitatlyBasePrototype, vitatlyHasBuyCount, vitatlyBuyCount, checkFull);
    }

    /// <summary>
    /// 购买时间药水
    /// </summary>
    private void BuyEnergy()
    {
        shopModule.OpenBatchBuyItemUI(energyPrototype, energyBasePrototype, energyHasBuyCount, energyBuyCount, checkFull);
    }

    #region 返回购买药水个数的消息
    /// <summary>
    /// 返回购买药水个数的消息
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseBuyPropsNumberComplete(Notification notify)
    {
        // The notification carries the item id and the chosen quantity; both are forwarded as
        // strings, and only the id is parsed, to find the item prototype for the bag check.
        string itemid = notify["id"].ToString();
        string num = notify["number"].ToString();

        BasePrototype vitatlyShowPrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(int.Parse(itemid));

        // When CheckBagFull reports the bag full for this item, no purchase request is sent; the
        // id is not compared with the two potions, so any item id that arrives is handled the same
        // way.
        if (checkFull.CheckBagFull(vitatlyShowPrototype))
        {
            return;
        }
        else
        {
            shopModule.SendShopBuyMessage(ShopModule.EnumShopBuyType.item, itemid, num);
        }
    }
    #endregion

    #region 返回购买药水成功的消息
    /// <summary>
    /// 返回购买药水成功的消息
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseShopBuyData(Notification notify)
    {
        // Rereads shopModule.buyItemsDic and recomputes both prices and remaining counts.
        Show();
    }
    #endregion
}
