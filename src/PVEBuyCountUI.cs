/*
 * Lets the player buy one more attempt for either the current elite stage or the current activity
 * stage, as chosen by the first SetUI argument. Show fills in the VIP icon, the price of the next
 * purchase, the purchases made and the purchase limit. Confirm sends the matching request unless
 * the limit is reached. Each reply handler stores the new counts in PVEModule, broadcasts an OK
 * notification, closes this window and then calls PVEModule's notice method for that stage type.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVEBuyCountUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Confire;
    public UIButton button_Cancle;
    public UILabel label_Desc;
    public UILabel label_Money;
    public UILabel label_BuyNum;
    public UILabel label_SurBuyNum;
    public UISprite sprite_Vip;

    PVEModule pveModule;
    VipModule vipModule;

    /// <summary>
    /// Chosen from the first SetUI argument; both Show and confirm switch on it.
    /// </summary>
    EnumPVEBuyCountType currBuyType;
    /// <summary>
    /// Filled only by Show for activity purchases. SendBuyActivityCountMessage reads it.
    /// </summary>
    PVEActivityItemData pveActivityItemData;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePVEBuyCountUI;
    }

    protected override void OnLoad()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire);
        UIManager.SetButtonEventHandler(button_Cancle.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Cancle);


        MessageController.Instance.AddNotification("recoverDungeonEliteNum", ResponseBuyEliteCountData);
        MessageController.Instance.AddNotification("dungeonActiveRecover", ResponseBuyActivityCountData);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // With no arguments, the method returns before base.SetUI, and currBuyType keeps its
        // earlier or default value.
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }

        currBuyType = (EnumPVEBuyCountType)uiParams[0];

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Show();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("recoverDungeonEliteNum", ResponseBuyEliteCountData);
        MessageController.Instance.RemoveNotification("dungeonActiveRecover", ResponseBuyActivityCountData);

        base.OnRelease();
    }

    private void Show()
    {
        AtlasManager.SetSpriteName(sprite_Vip,vipModule.GetVipSpriteName());

        label_Desc.text = "购买一次攻打次数";

        switch (currBuyType)
        {
            case EnumPVEBuyCountType.buyPveElite://精英关卡
                SetPveEliteInfo();
                break;
            case EnumPVEBuyCountType.buyPveActivity://活动关卡
                pveActivityItemData = pveModule.GetPVEActivityItemData(pveModule.CurrBattleActivityLevel);
                SetPveActivityInfo();
                break;
        }

    }

    private void SetPveEliteInfo()
    {
        // The price is for the next purchase; for example, after two purchases it asks GetVIPPrice
        // for purchase 3.
        label_Money.text = "" + vipModule.GetVIPPrice(PVEModule.PveElite_METHOD_ID, pveModule.pveElitePayNum + 1);
        label_BuyNum.text = "" + pveModule.pveElitePayNum;
        label_SurBuyNum.text = "" + pveModule.pveEliteMaxPayNum;
    }

    private void SetPveActivityInfo()
    {
        int vipId = 0;

        // The price table id follows the activity template. A template matching neither constant
        // leaves vipId at 0.
        if (pveActivityItemData.TemplateID == PVEModule.TREE_MONEY_PID)
        {
            vipId = PVEModule.TREE_MONEY_METHOD_ID;
        }
        if (pveActivityItemData.TemplateID == PVEModule.BOOK_HOUSE_PID)
        {
            vipId = PVEModule.BOOK_HOUSE_METHOD_ID;
        }

        label_Money.text = "" + vipModule.GetVIPPrice(vipId, pveActivityItemData.PayNum + 1);
        label_BuyNum.text = "" + pveActivityItemData.PayNum;
        label_SurBuyNum.text = "" + pveActivityItemData.MaxPayNum;
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.thePVEBuyCountUI);
    }

    private void ButtonOnClick_Cancle(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.thePVEBuyCountUI);
    }

    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        switch (currBuyType)
        {
            case EnumPVEBuyCountType.buyPveElite://精英关卡
                SendBuyEliteCountMessage();
                break;
            case EnumPVEBuyCountType.buyPveActivity://活动关卡
                SendBuyActivityCountMessage();
                break;
        }
    }

    private void SendBuyEliteCountMessage()
    {
        // Equal counts mean the limit is reached, so a tip shows and nothing is sent.
        if (pveModule.pveEliteMaxPayNum == pveModule.pveElitePayNum)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30142));
            return;
        }

        Notification notification = new Notification("recoverDungeonEliteNum", this, null);
        notification["notification_connect_ui"] = true;
        notification.Send();
    }

    private void ResponseBuyEliteCountData(Notification notify)
    {
        Dictionary<string, object> body = notify.Content as Dictionary<string, object>;

        // The server's counts replace the local ones before the OK notification goes out, so its
        // listeners see the new values.
        pveModule.pveEliteAttackNum = int.Parse(body["attackNum"].ToString());
        pveModule.pveElitePayNum = int.Parse(body["payNum"].ToString());

        MessageController.Instance.SendNotification("BuyEliteNum_Ok", this);

        UIManager.Instance.CloseMutexUI(EnumUIType.thePVEBuyCountUI);

        pveModule.NoticeElitePveUI();
    }

    private void SendBuyActivityCountMessage()
    {
        // The same limit check as the elite case, using the activity entry's counts.
        if (pveActivityItemData.MaxPayNum == pveActivityItemData.PayNum)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30142));
            return;
        }

        Notification notification = new Notification("dungeonActiveRecover", this, null);
        notification["notification_connect_ui"] = true;
        // payType is sent as 0 here, along with the activity template id.
        notification["payType"] = 0;
        notification["activeID"] = pveActivityItemData.TemplateID;
        notification.Send();
    }

    private void ResponseBuyActivityCountData(Notification notify)
    {
        Dictionary<string, object> body = notify.Content as Dictionary<string, object>;
        Dictionary<string, object> pveActivityItem = body["active"] as Dictionary<string, object>;

        // The reply's active entry is parsed into a new item, which replaces the stored one under
        // its TemplateID.
        PVEActivityItemData item = PVEActivityItemData.GetPVEActivityItemData(pveActivityItem);

        pveModule.SetPVEActivityItemData(item.TemplateID, item);
        MessageController.Instance.SendNotification("BuyActivityNum_Ok", this);
        UIManager.Instance.CloseMutexUI(EnumUIType.thePVEBuyCountUI);

        pveModule.NoticeActivityPveUI();
    }

}
