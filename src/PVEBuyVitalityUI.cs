/*
 * Shows how many of the matching consumable the bag holds and what the next purchase costs, then
 * lets the player use one or buy one. The PVEBuyVitalityType chosen in SetUI drives everything.
 * Its integer value is the bag item id, the BasePrototype id and the key into the shop's
 * bought-items dictionary, and it selects which ItemShopPrototype supplies the price and purchase
 * limits. Show fills the labels and caches the counters that the Buy and Use handlers check. A
 * finished purchase arrives as a notification that re-runs Show, so the listener added in OnLoad
 * must be removed in OnRelease.
 */
using UnityEngine;

/// <summary>
/// PVE购买体力UI
/// </summary>
public class PVEBuyVitalityUI : BaseUI
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public UIButton button_Close;

    /// <summary>
    /// 购买按钮
    /// </summary>
    public UIButton button_Buy;

    /// <summary>
    /// 使用按钮
    /// </summary>
    public UIButton button_Use;

    /// <summary>
    /// 图标
    /// </summary>
    public UISprite sprite_Icon;

    /// <summary>
    /// 图标底板
    /// </summary>
    public UISprite sprite_BackIcon;

    /// <summary>
    /// 钻石
    /// </summary>
    public UILabel label_Money;

    /// <summary>
    /// 数量
    /// </summary>
    public UILabel label_Num;

    /// <summary>
    /// 描述
    /// </summary>
    public UILabel label_Desc;

    /// <summary>
    /// 背包模块
    /// </summary>
    private BagModule bagModule;

    /// <summary>
    /// 道具数量
    /// </summary>
    private int propsCount = 0; 

    /// <summary>
    /// 商城模块
    /// </summary>
    private ShopModule shopModule;
     
    /// <summary>
    /// 道具商城原型
    /// </summary>
    private ItemShopPrototype itemShopPrototype; 

    /// <summary>
    /// 购买次数
    /// </summary>
    private int buyCount = 0;

    /// <summary>
    /// 剩余购买次数
    /// </summary>
    private int hasBuyCount = 0;

    /// <summary>
    /// Defaults to vitality. SetUI overwrites it only when a parameter is passed, so otherwise the
    /// value from an earlier opening of this instance stays.
    /// </summary>
    private PVEBuyVitalityType currVitalityType = PVEBuyVitalityType.Vitatly;

	public override EnumUIType GetUIType()
	{
		return EnumUIType.thePVEBuyVitalityUI;
	}

	protected override void OnLoad()
	{ 
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        shopModule = ModuleManager.Instance.GetModule<ShopModule>();

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);

        UIManager.SetButtonEventHandler(button_Buy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Buy);

        UIManager.SetButtonEventHandler(button_Use.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Use);
 
        // The purchase result comes back through this notification rather than from
        // SendShopBuyMessage. ResponseBuyVitalityData refreshes the window from it, and OnRelease
        // removes the same handler pair.
        MessageController.Instance.AddNotification("SendShopBuyMessageComplete", ResponseBuyVitalityData);

		base.OnLoad();
	}

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // The first parameter is unboxed to int before the cast to the enum, so it must be an
            // int-valued boxed argument; a string or long here throws InvalidCastException.
            currVitalityType = (PVEBuyVitalityType)(int)uiParams[0];
        }

        base.SetUI(uiParams);
    }

	protected override void OnLoadData()
	{
        // Each type reads its own shop prototype. Show needs it for the purchase limits and the
        // price, so it has to be set before Show runs.
        switch (currVitalityType)
        {
            case PVEBuyVitalityType.Vitatly:
                itemShopPrototype = PrototypeManager.Instance.GetPrototype<ItemShopPrototype>(10258);
                break;
            case PVEBuyVitalityType.Energy:
                itemShopPrototype = PrototypeManager.Instance.GetPrototype<ItemShopPrototype>(10259);
                break;
        }

        Show();

		base.OnLoadData();
	}

	protected override void OnRelease()
	{ 
        MessageController.Instance.RemoveNotification("SendShopBuyMessageComplete", ResponseBuyVitalityData);

		base.OnRelease();
	}

    private void Show()
    {
        //设置 物品数量
        propsCount = bagModule.GetPropsDataItemNum((int)currVitalityType);

        BasePrototype baseProto = PrototypeManager.Instance.GetPrototype<BasePrototype>((int)currVitalityType);

        //设置 icon
        AtlasManager.SetSpriteName(sprite_Icon, baseProto.Icon);
        AtlasManager.SetSpriteName(sprite_BackIcon, baseProto.BackIcon1);

        //设置数量
        label_Num.text = "" + propsCount;

        //设置 描述
        switch (currVitalityType)
        {
            case PVEBuyVitalityType.Vitatly:
                label_Desc.text = LanguageManager.Instance.GetText(1000742);
                break;
            case PVEBuyVitalityType.Energy:
                label_Desc.text = LanguageManager.Instance.GetText(1000743);
                break;
        }  

        //计算剩余购买次数
        int vip = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        int buyTimesLimit = 0;

        // buyLimitList is indexed by VIP level. A level past the end of the list leaves the limit
        // at 0, so no purchase is allowed.
        if (vip < itemShopPrototype.buyLimitList.Count)
        {
            buyTimesLimit = itemShopPrototype.buyLimitList[vip];
        }

        // Keys are the item id as a string, the same id string that ButtonOnClick_Buy sends.
        // Example: a limit of 5 with 7 already bought gives -2, which the clamp below raises to 0.
        if (shopModule.buyItemsDic.ContainsKey("" + (int)currVitalityType))
        {
            buyCount = shopModule.buyItemsDic["" + (int)currVitalityType];

            hasBuyCount = buyTimesLimit - buyCount;
        }
        else
        {
            buyCount = 0;

            hasBuyCount = buyTimesLimit;
        }

        if (hasBuyCount < 0)
        {
            hasBuyCount = 0;
        }

        //设置 价格
        if (itemShopPrototype.PricePlus == 0)
        {
            // With PricePlus at 0 the flat Price is shown. Otherwise the price rises with each
            // purchase made: Price 20, PricePlus 10 and buyCount 3 give 20 + 10 × 3 = 50.
            label_Money.text = "" + itemShopPrototype.Price;
        }
        else
        {
            // buyCount is 0 when the item has no entry yet.
            label_Money.text = "" + (itemShopPrototype.Price + itemShopPrototype.PricePlus * buyCount);
        }
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.thePVEBuyVitalityUI);
    }

    private void ButtonOnClick_Buy(ButtonScript obj, object args, object param1, object param2)
    {
        //计算金币是否够
        int gold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));

        // The cost is read back from the label that Show filled, so that label must hold only the
        // integer price. Gold is checked before the remaining count, so a player short of gold
        // goes to recharge even when no purchases are left.
        if (gold < int.Parse(label_Money.text))
        {
            UIManager.Instance.CloseMutexUI(GetUIType());

            RechargeModule.OpenRechargeUI();

            return;
        }

        //剩余购买次数
        if (hasBuyCount > 0)
        { 
            // Buys exactly one item. The window changes only when the completion notification
            // reaches ResponseBuyVitalityData.
            shopModule.SendShopBuyMessage(ShopModule.EnumShopBuyType.item, "" + (int)currVitalityType, "1");
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30143));
        }
    }

    private void ButtonOnClick_Use(ButtonScript obj, object args, object param1, object param2)
    {
        PropsItemData propsData = bagModule.GetPropsData((int)currVitalityType);

        // propsCount is the bag count cached by the last Show. Both it and a live bag entry must
        // show that an item is available before one is used and the window closes.
        if (propsCount > 0 && propsData != null)
        {
            bagModule.UsePropItem(propsData, 1);

            UIManager.Instance.CloseMutexUI(EnumUIType.thePVEBuyVitalityUI);
        }
        else
        {
            switch (currVitalityType)
            {
                case PVEBuyVitalityType.Vitatly:
                    //提示体力不足
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30144));
                    break;
                case PVEBuyVitalityType.Energy:
                    //提示能量不足
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000744));
                    break;
            }
        }
    }

    private void ResponseBuyVitalityData(Notification notify)
    {
        Show();

        //体力补充成功
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000823));
    }
}
