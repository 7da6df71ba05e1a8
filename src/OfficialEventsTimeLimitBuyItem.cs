/*
 * Shows one entry of the limited-time purchase list and lets the player buy it. InitData must run
 * first: it fetches the events module, stores the entry, sets the buy and already-bought buttons
 * from the module's BuyList, and fills the name, description, price, count and sprites from the
 * item prototype. Refresh re-runs only the button check. A click either opens recharge when gold
 * is short or sends a LimitShopBuy request for one unit.
 */
using System;
using UnityEngine;

/// <summary>
/// 限时抢购物品
/// </summary>
public class OfficialEventsTimeLimitBuyItem : MonoBehaviour
{
    public UIButton BtnBuy;
    public UIButton BtnAlreadyBuy;
    public UILabel LblName;
    public UILabel LblDesc;
    public UILabel LblPrice;
    public UILabel LblNum;
    public UISprite SpIcon;
    public UISprite SpBg;

    private OfficialEventsModule eventsModule;
    private TimeLimitBuyItemData data;

    void Start()
    {
        UIManager.SetButtonEventHandler(BtnBuy.gameObject, EnumButtonEvent.OnClick, BtnBuy_Click);
    }

    private void BtnBuy_Click(ButtonScript obj, object args, object param1, object param2)
    {
        // Gold is stored as a string property, so it is parsed before it can be compared with the
        // entry's Price.
        int leaveMoney = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));

        // Gold exactly equal to the price is enough; only a strictly smaller balance sends the
        // player to recharge.
        if (leaveMoney < data.Price)
        {
            RechargeModule.OpenRechargeUI();
        }
        else
        {
            Notification notification = new Notification("LimitShopBuy", this);
            notification["notification_connect_ui"] = true;
            notification["num"] = 1;
            notification["pid"] = data.Id;
            notification.Send(true);
        }
    }

    public void InitData(TimeLimitBuyItemData item)
    {
        eventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        this.data = item;
        checkExist();
        BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(this.data.ItemId);
        LblName.text = Utilities.GetQualityColorStr(prototype.Quality) + prototype.Name + "[-]";
        LblDesc.text = prototype.Desc;
        LblPrice.text = this.data.Price.ToString();
        LblNum.text = this.data.Num.ToString();

        AtlasManager.SetSpriteName(SpIcon, prototype.Icon);
        AtlasManager.SetSpriteName(SpBg, prototype.BackIcon1);
    }

    public void Refresh()
    {
        // Guards calls that arrive before InitData, when neither the entry nor the events module
        // has been set.
        if (data == null)
        {
            return;
        }
        checkExist();
    }

    /// <summary>
    /// 判断是否抢购过
    /// </summary>
    private void checkExist()
    {
        OfficialEventsTimeLimitBuyData buyData = eventsModule.officialEventsTimeLimitBuy;

        // An entry counts as bought when its pid is in the module's BuyList; the two buttons are
        // always toggled as a pair so that exactly one is active.
        if (buyData.BuyList.Contains(data.Id))
        {
            BtnBuy.gameObject.SetActive(false);
            BtnAlreadyBuy.gameObject.SetActive(true);
        }
        else
        {
            BtnBuy.gameObject.SetActive(true);
            BtnAlreadyBuy.gameObject.SetActive(false);
        }
    }
}
