/*
 * Screen for the daily eating event. The button and tip text it shows depend on the current
 * festival type from OfficialFestivalModule. Show hides all three buttons, then shows one when the
 * server hour falls in the noon window (12–13) or the evening window (18–19) and that window's
 * flag in the module's chicken data is not yet set. Every button sends the same "eventChicken"
 * request. The response updates the module data, may show a tip for a Vitatly item, plays an
 * effect, and calls Show again so the button for a used window disappears.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfficialEventsChickenUI : BaseUI {

    public UIButton button_Eat;

    public UIButton button_EatYuanXiao;

    public UIButton button_EatTanguo;

    public UILabel label_Tips;

    private OfficialEventsModule officialEventsModule;

    private OfficialFestivalModule officialFestivalModule;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsChickenUI;
    }

    protected override void OnLoad()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        officialFestivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();

        // All three buttons share one handler, and at most one of them is visible at a time.
        UIManager.SetButtonEventHandler(button_Eat.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Eat);
        UIManager.SetButtonEventHandler(button_EatYuanXiao.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Eat);
        UIManager.SetButtonEventHandler(button_EatTanguo.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Eat);
        MessageController.Instance.AddNotification("eventChicken", this.ResponseGetOfficialEventsChickenData);
     
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Show();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("eventChicken", this.ResponseGetOfficialEventsChickenData);
        base.OnRelease();
    }

    private void Show()
    {
        //先关闭掉
        button_Eat.gameObject.SetActive(false);
        button_EatYuanXiao.gameObject.SetActive(false);
        button_EatTanguo.gameObject.SetActive(false);

        // The tip text is chosen by festival type; any other type falls through to the last text
        // id.
        if (officialFestivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.yuanxiaojie)
        {
            label_Tips.text = LanguageManager.Instance.GetText(30193);
        }
        else if(officialFestivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.ertongjie)
        {
            label_Tips.text = LanguageManager.Instance.GetText(30225);
        }
        else
        {
            label_Tips.text = LanguageManager.Instance.GetText(30192);
        }

        long serverTime = GameTimeManager.Instance.getServerTimeMilliSecond();

        // The hour comes from server time through GameTimeManager, not from the device clock.
        System.DateTime currDateTime = GameTimeManager.Instance.getDateTime(serverTime);

        GameDebug.Log("饭烧鸡时间 = " + currDateTime.Hour);

        // The window covers hours 12 and 13, that is 12:00 through 13:59. For example, 13:45 has
        // Hour 13 and counts, while 14:00 does not.
        if (currDateTime.Hour >= 12 && currDateTime.Hour <= 13)
        {
            // Missing chicken data counts as not eaten, so the button can appear before any
            // response has arrived. First is the flag for the noon window.
            if (officialEventsModule.officialEventsChickenData == null ||
                 officialEventsModule.officialEventsChickenData.First == false)
            {
                SetEatButtonShow();
            }
        }

        // The evening window runs from 18:00 through 19:59 and uses the Second flag. The two
        // windows never overlap, so SetEatButtonShow runs at most once per Show.
        if (currDateTime.Hour >= 18 && currDateTime.Hour <= 19)
        {
            if (officialEventsModule.officialEventsChickenData == null ||
                    officialEventsModule.officialEventsChickenData.Second == false)
            {
                SetEatButtonShow();
            }
        }

    }

    private void ButtonOnClick_Eat(ButtonScript obj, object args, object param1, object param2)
    {
        SendGetOfficialEventsChickenDataMessage();
    }


    private void SetEatButtonShow()
    {
        // This uses the same festival branching as the tip text, so the visible button always
        // matches the tip.
        if (officialFestivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.yuanxiaojie)
        {
            button_EatYuanXiao.gameObject.SetActive(true);
        }
        else if (officialFestivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.ertongjie)
        {
            button_EatTanguo.gameObject.SetActive(true);
        }
        else
        {
            button_Eat.gameObject.SetActive(true);
        }

    }

    public void  SendGetOfficialEventsChickenDataMessage()
    {
        Notification n = new Notification("eventChicken", this);
        n["notification_connect_ui"] = true;
        n.Send(true, true, null);
    }
    
    private void ResponseGetOfficialEventsChickenData(Notification notify)
    {
        Dictionary<string, object> reciveDict = notify.Content as Dictionary<string, object>;
        // The module data is updated before the Show call below, so the button state reflects this
        // response.
        officialEventsModule.LoadOfficialEventsChickenData(reciveDict);

        if (reciveDict != null && reciveDict.ContainsKey("showMap"))
        {
            bool hasVipItem = false;
            int vipItemNum = 0;
            List<GoodsBean> itemList = Utilities.DecodeShowItemList(reciveDict);
            // The loop finds the first item whose pid equals the Vitatly property id. Its count is
            // placed between two text entries in the tip message; if no such item is found, no tip
            // is shown.
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].pid == (int)EnumBaseProperties.Vitatly)
                {
                    hasVipItem = true;
                    vipItemNum = itemList[i].Num;
                    break;
                }
            }
            if (hasVipItem)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000800) + vipItemNum + LanguageManager.Instance.GetText(100051));
            }
        }

        // The effect plays on every response, including ones without "showMap".
        UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_EatPeach, null);
        Show();
    }


}
