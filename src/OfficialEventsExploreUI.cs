/*
 * Shows the explore event screen, with gold balance, free and gold draw counts, start and end
 * times and a live countdown, and turns button clicks into explore requests on
 * OfficialEventsModule. OnLoad caches the module and its officialEventsExploreData, wires three
 * buttons and subscribes to "ui_fresh_explore", whose handler reruns OnLoadData so every label
 * rereads the data. OnRelease drops that subscription. The click handlers only read the counts to
 * pick a request type; this class never changes them.
 */
using System;
using UnityEngine;

public class OfficialEventsExploreUI : BaseUI
{
    OfficialEventsModule officialEventsModule;

    #region UI
    public UILabel label_CurrMoney;

    public UILabel label_DaoJiShi;
    public UILabel label_FreeTimes;
    public UILabel label_TotalTimes;
    public UILabel label_StartTime;
    public UILabel label_EndTime;

    public UIButton button_one;
    public UIButton button_five;
    public UIButton button_yulan;

    public GameObject Panel_MianFei;
    public GameObject Panel_FuFei;

    #endregion

    OfficialEventsExploreData officialEventsExploreData;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsExploreUI;
    }


    protected override void OnLoad()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();

        UIManager.SetButtonEventHandler(button_yulan.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_yulan);
        UIManager.SetButtonEventHandler(button_one.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_one);
        UIManager.SetButtonEventHandler(button_five.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_five);

        // Paired with the RemoveNotification in OnRelease, so FreshExplore stays registered only
        // while the screen is loaded.
        MessageController.Instance.AddNotification("ui_fresh_explore", FreshExplore);

        officialEventsExploreData = officialEventsModule.officialEventsExploreData;

        base.OnLoad();
    }
    

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }


    protected override void OnLoadData()
    {
        label_CurrMoney.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        label_FreeTimes.text = string.Empty + officialEventsExploreData.FreeNum;
        label_TotalTimes.text = string.Empty + officialEventsExploreData.GoldNum;

        // Exactly one panel is visible: Panel_MianFei while FreeNum is above 0, and Panel_FuFei
        // once it is 0 or less.
        if (officialEventsModule.officialEventsExploreData.FreeNum > 0)
        {
            Panel_MianFei.SetActive(true);
            Panel_FuFei.SetActive(false);
        }
        else
        {
            Panel_MianFei.SetActive(false);
            Panel_FuFei.SetActive(true);
        }

        DateTime dt_StartTime = GameTimeManager.Instance.getDateTime(officialEventsExploreData.StartTime);
        DateTime dt_EndTime = GameTimeManager.Instance.getDateTime(officialEventsExploreData.EndTime);

        label_StartTime.text = string.Format("{0:MM/dd HH:mm}", dt_StartTime);
        label_EndTime.text = string.Format("{0:MM/dd HH:mm}", dt_EndTime);

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ui_fresh_explore", FreshExplore);

        base.OnRelease();
    }


    void FreshExplore(Notification notify)
    {
        OnLoadData();
    }

    protected override void OnUpdate(float deltaTime)
    {
        // Runs every frame. EndTime is in server milliseconds, so the remainder is divided by 1000
        // before formatting; 90500 ms left shows as 90 seconds, with the fraction dropped.
        long timeDiff = officialEventsExploreData.EndTime - GameTimeManager.Instance.getServerTimeMilliSecond();

        if (timeDiff > 0)
        {
            label_DaoJiShi.text = GameTimeManager.Instance.getTimeClockText(timeDiff / 1000);
        }
        else
        {
            // At or after the end time the countdown stays at zero rather than going negative.
            label_DaoJiShi.text = "00:00:00";
        }

        base.OnUpdate(deltaTime);
    }


    private void ButtonOnClick_yulan(ButtonScript obj, object args, object param1, object param2)
    {
        // Opens HuangLingTanBaoUI and passes it the reward-preview value as its parameter.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theHuangLingTanBaoUI, HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_HuangLingTanBao);
    }

    private void ButtonOnClick_one(ButtonScript obj, object args, object param1, object param2)
    {
        // Free draws are spent first. FreeNum 1 with GoldNum 3 sends "free", FreeNum 0 with
        // GoldNum 3 sends "gold", and both at 0 only shows the tip and sends nothing.
        if (officialEventsModule.officialEventsExploreData.FreeNum > 0)
        {
            officialEventsModule.SendExploreMessage("free");
        }
        else if (officialEventsModule.officialEventsExploreData.GoldNum > 0)
        {
            officialEventsModule.SendExploreMessage("gold");
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30127));
        }
    }

    private void ButtonOnClick_five(ButtonScript obj, object args, object param1, object param2)
    {
        // The five-draw looks only at GoldNum and needs at least 5; with GoldNum 4 it shows the
        // tip even if free draws remain.
        if (officialEventsModule.officialEventsExploreData.GoldNum >= 5)
        {
            officialEventsModule.SendExploreMessage("five");
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30126));
        }
    }
}
