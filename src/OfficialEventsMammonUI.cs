/*
 * Runs the Mammon gift event screen, which has two paid buttons, each with its own cost and
 * currency, plus a cooldown until the next allowed click, a remaining count and the silver
 * balance. Both buttons share BtnMoney_Click and are told apart by the 0 or 1 given at
 * registration. A click that passes the cooldown and balance checks sends eventFortunaGifts with
 * that index. The reply updates officialMammonGiveGiftData from "109538", may open the show-item
 * screen, and redraws through show. OnUpdate ticks the cooldown text every frame in server
 * seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfficialEventsMammonUI : BaseUI
{
    public UILabel LblCountDown;
    public UILabel LblLeftCost;
    public UILabel LblRightCost;
    public UILabel LblSilver;
    public UILabel LblCountTips;
    public UILabel LblStartTime;
    public UILabel LblEndTime;
    public UIButton BtnLeft;
    public UIButton BtnRight;
    public UISprite SpLeft;
    public UISprite SpRight;
    public UILabel LblCount;

    private OfficialEventsMammonGiveGiftData data;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsMammonUI;
    }

    protected override void OnLoad()
    {
        // The trailing 0 and 1 come back as param1, which tells BtnMoney_Click whether the left or
        // the right side was pressed.
        UIManager.SetButtonEventHandler(BtnLeft.gameObject, EnumButtonEvent.OnClick, BtnMoney_Click, 0);
        UIManager.SetButtonEventHandler(BtnRight.gameObject, EnumButtonEvent.OnClick, BtnMoney_Click, 1);

        MessageController.Instance.AddNotification("eventFortunaGifts", ResponseLoadList);

        // Reads the module's data at load; the reply handler reads it again after SetData.
        data = ModuleManager.Instance.GetModule<OfficialEventsModule>().officialMammonGiveGiftData;

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("eventFortunaGifts", ResponseLoadList);

        base.OnRelease();
    }

    protected override void OnLoadData()
    {
        show();

        base.OnLoadData();
    }

    private void BtnMoney_Click(ButtonScript obj, object args, object param1, object param2)
    {
        // This is an unboxing cast, so param1 must be the boxed int registered in OnLoad.
        int index = (int)param1;

        // NextClickTime is in server seconds. While it lies in the future every click is refused
        // with a tip and nothing is sent.
        if (data.NextClickTime > GameTimeManager.Instance.getServerTimeSecond())
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000824));
            return;
        }

        // The balances come back as strings and are parsed; int.Parse throws if the text is not a
        // whole number.
        int silver = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
        int gold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        // Each side checks only the currency its cost type names. For example, LeftCostType Silver
        // with LeftCost 500 and silver 300 shows the silver tip. A cost type that is neither
        // Silver nor Gold skips the balance check, and the request is sent.
        if (index == 0)
        {
            if (data.LeftCostType == (int)EnumBaseProperties.Silver)
            {
                if (silver < data.LeftCost)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(20004));
                    return;
                }
            }
            else if (data.LeftCostType == (int)EnumBaseProperties.Gold)
            {
                if (gold < data.LeftCost)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(20005));
                    return;
                }
            }
        }
        else if (index == 1)
        {
            if (data.RightCostType == (int)EnumBaseProperties.Silver)
            {
                if (silver < data.RightCost)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(20004));
                    return;
                }
            }
            else if (data.RightCostType == (int)EnumBaseProperties.Gold)
            {
                if (gold < data.RightCost)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(20005));
                    return;
                }
            }
        }
        Notification notification = new Notification("eventFortunaGifts", this, null);

        notification["useType"] = index;

        //代表连接界面
        notification["notification_connect_ui"] = true;
        notification.Send();
    }

    protected override void OnUpdate(float deltaTime)
    {
        if (GameTimeManager.Instance.getServerTimeSecond() < data.NextClickTime)
        {
            // Both values are already in seconds, so unlike the explore countdown there is no
            // division by 1000.
            long diff = data.NextClickTime - GameTimeManager.Instance.getServerTimeSecond();
            LblCountDown.text = GameTimeManager.Instance.getTimeClockText(diff);
        }
        else
        {
            LblCountDown.text = string.Empty;
        }
        base.OnUpdate(deltaTime);
    }

    private void ResponseLoadList(Notification notify)
    {
        var _dic = notify.Content as Dictionary<string, object>;
        if (_dic.ContainsKey("109538"))
        {
            var _data109538 = _dic["109538"] as Dictionary<string, object>;
            ModuleManager.Instance.GetModule<OfficialEventsModule>().officialMammonGiveGiftData.SetData(_data109538);
        }
        // Read again after SetData so that data refers to whatever object the module holds now.
        data = ModuleManager.Instance.GetModule<OfficialEventsModule>().officialMammonGiveGiftData;
        //开宝箱界面
        var itemList = Utilities.DecodeShowItemList(_dic);
        if (itemList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, itemList);
        }
        show();
    }
    private void show()
    {
        DateTime dt_StartTime = GameTimeManager.Instance.getDateTime(data.StartTime);
        DateTime dt_EndTime = GameTimeManager.Instance.getDateTime(data.EndTime);
        LblStartTime.text = string.Format("{0:yyyy-MM-dd}", dt_StartTime);
        LblEndTime.text = string.Format("{0:yyyy-MM-dd}", dt_EndTime);

        // Each side's sprite follows its cost type; any other type leaves the sprite as it was.
        if (data.LeftCostType == (int)EnumBaseProperties.Silver)
        {
            AtlasManager.SetSpriteName(SpLeft, "activity_077");
        }
        else if (data.LeftCostType == (int)EnumBaseProperties.Gold)
        {
            AtlasManager.SetSpriteName(SpLeft, "activity_076");
        }

        if (data.RightCostType == (int)EnumBaseProperties.Silver)
        {
            AtlasManager.SetSpriteName(SpRight, "activity_077");
        }
        else if (data.RightCostType == (int)EnumBaseProperties.Gold)
        {
            AtlasManager.SetSpriteName(SpRight, "activity_076");
        }

        LblLeftCost.text = data.LeftCost.ToString();
        LblRightCost.text = data.RightCost.ToString();
        LblCount.text = data.RemainCount.ToString();

        // Visibility is set only when show runs; between calls, OnUpdate changes only the text.
        if (GameTimeManager.Instance.getServerTimeSecond() >= data.NextClickTime)
        {
            LblCountDown.gameObject.SetActive(false);
        }
        else
        {
            LblCountDown.gameObject.SetActive(true);
        }
        
        // Only the silver balance is shown, even when a side costs gold.
        LblSilver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
    }
}
