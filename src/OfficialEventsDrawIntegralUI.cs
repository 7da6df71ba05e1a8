/*
 * Shows the points-draw event: start and end times, the points left over, and how many draws can
 * be made, all read from the module's shared draw data. OnLoad wires the button and subscribes to
 * "ui_fresh_draw_integral", which OnRelease removes again. OnLoadData and each refresh
 * notification both call show, so the labels follow the shared data whenever another part of the
 * game sends that message. The button only opens the card-flip UI; no draw happens here.
 */
using System;

/// <summary>
/// 积分奖励
/// </summary>
public class OfficialEventsDrawIntegralUI : BaseUI
{
    private OfficialEventsModule officialEventsModule;

    public UIButton Button_FanPai;
    public UILabel label_StartTime;
    public UILabel label_EndTime;
    public UILabel label_integralTotal;
    public UILabel label_drawNum;

    private OfficialEventsDrawIntegralData officialEventsDrawIntegralData;

    //这里是返回对应UI类型，继承的子类当中需要重写
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsCreditsRewardUI;
    }

    //UI第一次初始化
    protected override void OnLoad()
    {
        //按钮点击来查看详情
        UIManager.SetButtonEventHandler(Button_FanPai.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_FanPai);

        MessageController.Instance.AddNotification("ui_fresh_draw_integral", freshDrawIntegral);

        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        // The data object is held by the module, so show always reads its latest values.
        officialEventsDrawIntegralData = officialEventsModule.officialEventsDrawIntegralData;
        base.OnLoad();
    }

    //初始化传入的数据
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    //UI加载数据
    protected override void OnLoadData()
    {
        show();
        base.OnLoadData();
    }

    private void show()
    {
        DateTime tempStartDateTime = GameTimeManager.Instance.getDateTime(officialEventsDrawIntegralData.StartTime);
        DateTime tempEndDateTime = GameTimeManager.Instance.getDateTime(officialEventsDrawIntegralData.EndTime);
        // Times are formatted as month/day hour:minute, e.g. "03/15 20:00".
        label_StartTime.text = string.Format("{0:MM/dd HH:mm}" , tempStartDateTime);
        label_EndTime.text = string.Format("{0:MM/dd HH:mm}" , tempEndDateTime);
        // Each draw counts 10 from the total, e.g. IntegralTotal 35 with DrawNum 2 leaves 15.
        int restNum = officialEventsDrawIntegralData.IntegralTotal - (officialEventsDrawIntegralData.DrawNum * 10);
        label_integralTotal.text = restNum.ToString();
        label_drawNum.text = officialEventsDrawIntegralData.CanDrawNum.ToString();
    }

    //UI释放
    protected override void OnRelease()
    {
        // Must match the AddNotification in OnLoad so no handler outlives this UI.
        MessageController.Instance.RemoveNotification("ui_fresh_draw_integral", freshDrawIntegral);
     
        base.OnRelease();
    }

    private void ButtonOnClick_FanPai(ButtonScript obj, object args, object param1, object param2)
    {
        // The false argument is passed as given; the target is the card-flip UI.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theFuLiFanPaiUI);
    }

    //刷新积分抽奖
    private void freshDrawIntegral(Notification notification)
    {
        show();
    }
}
