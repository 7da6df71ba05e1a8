/*
 * Shows the description and dates of the fenhongdahe event and offers two shortcut buttons into
 * the snatch and arena views. OnLoad caches the festival module and binds both buttons, and
 * OnLoadData fills the labels once through ShowUI. Each button first checks that the current
 * festival is still qingrenjie. If it is not, the button shows an expiry message whose buttons
 * close this view and the events view.
 */
using UnityEngine;

public class OfficialFestivalPinkGiftBoxUI : BaseUI
{
    public UILabel lable_ActivityStartTime;                 // 活动开始时间
    public UILabel lable_ActivityEndTime;                   // 活动结束时间
    public UILabel lable_ActivityDesc;                      // 活动说明

    public UIButton button_Santch;
    public UIButton button_Arena;

    private OfficialFestivalModule festivalModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialFestivalFenHongLiHeUI;
    }

    protected override void OnLoad()
    {
        festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();

        UIManager.SetButtonEventHandler(button_Santch.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Santch, null, null);
        UIManager.SetButtonEventHandler(button_Arena.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Arena, null, null);
        base.OnLoad();
    }

    /// <summary>
    /// SetUI and OnRelease only forward to BaseUI; no notification is registered here, so there is
    /// nothing to remove.
    /// </summary>
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        ShowUI();

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    private void ShowUI()
    {
        // The labels are filled only while the festival is qingrenjie. Otherwise, or when a
        // prototype lookup returns null, they keep the text they already had.
        if (festivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.qingrenjie)
        {
            // 活动说明
            FestivalActiveDetailPrototype activityDetail = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>((int)EnumOfficialFestivalDetail.officialFestivalDetail_fenhongdahe);
            if (activityDetail != null)
            {
                lable_ActivityDesc.text = activityDetail.Desc;
            }

            // 活动时间
            FestivalActivePrototype activity = PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>((int)EnumOfficialFestival.officialFestival_qingrenjie);
            if (activity != null)
            {
                lable_ActivityStartTime.text = activity.StartTime;
                lable_ActivityEndTime.text = activity.EndTime;
            }
        }
    }

    private void ButtonOnClick_Santch(ButtonScript obj, object args, object param1, object param2)
    {
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.qingrenjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198)/*活动已过期,请刷新界面*/, ButtonFestivalOver, ButtonFestivalOver);
            return;
        }

        // When the level check fails, this handler opens nothing.
        if (LevelLimitManager.Instance.CheckOpenSnatchLevel())
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theSnatchUI, EnumUIType.theOfficialFestivalEventsUI);
            
        }
    }

    private void ButtonOnClick_Arena(ButtonScript obj, object args, object param1, object param2)
    {
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.qingrenjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198)/*活动已过期,请刷新界面*/, ButtonFestivalOver, ButtonFestivalOver);
            return;
        }
        // 开启竞技场   ArenaUI
        if (LevelLimitManager.Instance.CheckOpenAreanLevel())
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theArenaUI, EnumUIType.theOfficialFestivalEventsUI);
        }
    }

    /// <summary>
    /// Serves as both the confirm and the cancel callback of the expiry message box, so either
    /// choice closes this view and the parent events view.
    /// </summary>
    private void ButtonFestivalOver(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
        UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialFestivalEventsUI);
    }
}
