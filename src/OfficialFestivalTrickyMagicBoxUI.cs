/*
 * Shows progress for the zhenggumohe event, where each full 2222 of GoldNum earns 22 of the
 * reward. RefreshUI runs on OnLoadData with no notification, and again whenever
 * FESTIVAL_EXCHANGEFOOLDAYMAGICBOX is posted. In that second case it first hands the message to
 * the module's ResponseTrickyMagicBox, so festivalQingRenJieData is updated before the labels read
 * it. The claim button only sends SendGetTrickyMagicBoxMsg and does not redraw the view itself.
 * Both buttons are gated on the current festival being yurenjie.
 */
using UnityEngine;

public class OfficialFestivalTrickyMagicBoxUI : BaseUI
{
    public UILabel lable_ActivityStartTime;                 // 活动开始时间
    public UILabel lable_ActivityEndTime;                   // 活动结束时间
    public UILabel lable_ActivityDesc;                      // 活动说明
    public UIButton button_GetReward;                       // 领取奖励按钮
    public UIButton button_RewardPreview;                   // 奖励预览按钮

    public UILabel lable_AgainPayGold;                      // 再充多少元宝
    public UILabel lable_AgainGetNum;                       // 再充能领取钻石数
   
    public UILabel lable_slider;                            // 进度条上面的文字
    public UISlider slider_Pay;                             // 进度条
    public UILabel lable_GetRewardNum;                      // 可领取奖励数

    public UILabel lable_AccumulatePay;                     // 已累计充值

    private OfficialFestivalModule festivalModule;
    /// <summary>
    /// One progress step of GoldNum; it is also the slider's full value and the divisor in all the
    /// reward maths below.
    /// </summary>
    private int getMaxReward = 2222;                        // 显示满元宝进度
    /// <summary>
    /// Reward granted for each full step of getMaxReward.
    /// </summary>
    private int bitReward = 22;                             // 2222元宝可领取相应奖励

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialFestivalZhengGuMoHeUI;
    }

    protected override void OnLoad()
    {
        festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();

        UIManager.SetButtonEventHandler(button_GetReward.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GetReward, null, null);
        UIManager.SetButtonEventHandler(button_RewardPreview.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_RewardPreview, null, null);

        MessageController.Instance.AddNotification(NotificationId.FESTIVAL_EXCHANGEFOOLDAYMAGICBOX, RefreshUI);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
    
    protected override void OnLoadData()
    {
        RefreshUI(null);

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification(NotificationId.FESTIVAL_EXCHANGEFOOLDAYMAGICBOX, RefreshUI);
        base.OnRelease();
    }

    private void RefreshUI(Notification notify)
    {
        // 解析消息
        if (notify != null)
        {
            // The OnLoadData call passes null, so only real notifications are parsed into the
            // module before the display reads from it.
            festivalModule.ResponseTrickyMagicBox(notify);
        }

        // 显示
        if (festivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.yurenjie)
        {
            // 活动说明
            FestivalActiveDetailPrototype activityDetail = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106013);
            if (activityDetail != null)
            {
                lable_ActivityDesc.text = activityDetail.Desc;
            }

            // 活动时间
            FestivalActivePrototype activity = PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>((int)EnumOfficialFestival.officialFestival_yurenjie);
            if (activity != null)
            {
                lable_ActivityStartTime.text = activity.StartTime;
                lable_ActivityEndTime.text = activity.EndTime;
            }

            // The claim button starts disabled on every refresh and is enabled only once at least
            // one full step has been reached.
            button_GetReward.isEnabled = false;
            // 得到数据
            if(festivalModule.festivalQingRenJieData != null)
            {
                lable_AccumulatePay.text = "" + festivalModule.festivalQingRenJieData.AllGoldNum;
                // The integer division runs before the multiply, so only whole steps count.
                // GoldNum 5000 gives 5000 / 2222 = 2, times 22 = 44.
                long getReward = festivalModule.festivalQingRenJieData.GoldNum / getMaxReward*bitReward;
                lable_slider.text = festivalModule.festivalQingRenJieData.GoldNum + "/" + getMaxReward;
                // The float casts keep the fraction, so 1111 gives 0.5 and 2222 gives 1.
                slider_Pay.sliderValue = (float)festivalModule.festivalQingRenJieData.GoldNum / (float)getMaxReward;
                lable_GetRewardNum.text = "" + getReward;
                if (getReward > 0)
                {
                    // 可领取按钮
                    button_GetReward.isEnabled = true;

                    // 再充多少元宝
                    long pay = getMaxReward - festivalModule.festivalQingRenJieData.GoldNum % getMaxReward;
                    lable_AgainPayGold.text = "" + pay;

                    // 再充多久钻石
                    getReward = (festivalModule.festivalQingRenJieData.GoldNum + pay) / getMaxReward * bitReward;
                    lable_AgainGetNum.text = "" + getReward;
                }
                else
                {
                    // 再充多少元宝
                    long pay = getMaxReward - festivalModule.festivalQingRenJieData.GoldNum % getMaxReward;
                    lable_AgainPayGold.text = "" + pay;

                    // 再充多久钻石
                    getReward = (festivalModule.festivalQingRenJieData.GoldNum + pay) / getMaxReward * bitReward;
                    lable_AgainGetNum.text = "" + getReward;
                }
            }
            else
            {
                // Without data the view shows zero progress and the first step: 2222 to pay for
                // 22.
                lable_AccumulatePay.text = "0";
                lable_slider.text = 0 + "/" + getMaxReward;
                slider_Pay.sliderValue = 0;
                lable_GetRewardNum.text = "0";

                lable_AgainPayGold.text = "" + getMaxReward;
                lable_AgainGetNum.text = "" + bitReward;
            }
           
        }
    }


    private void ButtonOnClick_GetReward(ButtonScript obj, object args, object param1, object param2)
    {
        // This expiry check uses the same festival as the display condition in RefreshUI.
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.yurenjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198)/*活动已过期,请刷新界面*/, ButtonFestivalOver, ButtonFestivalOver);
            return;
        }

        festivalModule.SendGetTrickyMagicBoxMsg();
    }

    private void ButtonOnClick_RewardPreview(ButtonScript obj, object args, object param1, object param2)
    {
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.yurenjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198)/*活动已过期,请刷新界面*/, ButtonFestivalOver, ButtonFestivalOver);
            return;
        }
        // Opens the shared reward preview view in its zhenggumohe mode, passed as an extra UI
        // parameter.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theHuangLingTanBaoUI, HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZhengGuMoHe);
    }

    private void ButtonFestivalOver(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
        UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialFestivalEventsUI);
    }
}
