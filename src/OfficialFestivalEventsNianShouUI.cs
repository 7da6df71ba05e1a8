/*
 * Shows the chunjie nianshou boss event. OnLoad fills the times and texts from a festival detail
 * prototype and the time prototype it refers to, and OnLoadData places a 3D model in the panel.
 * The challenge button stays disabled, with a countdown label, until the boss module's lock start
 * time passes. Outside chunjie a click shows a message that closes this UI and the events UI;
 * otherwise it requests boss info from bossModule.
 */
using UnityEngine;
//春节活动之年兽
public class OfficialFestivalEventsNianShouUI : BaseUI
{
    public UIButton button_Begin;       //挑战按钮
    public UILabel label_LeaveTime;  //剩余时间
    public UILabel label_desc;      //说明
    public UILabel label_contents;  //活动内容
    public UILabel label_startTime;     //开始时间
    public UILabel label_endTime;      //结束时间
    private BossModule bossModule;
    private OfficialFestivalModule festivalModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialFestivalNianShouUI;
    }

    protected override void OnLoad()
    {
        //挑战按钮
        UIManager.SetButtonEventHandler(button_Begin.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Begin);
        //boss模块
        bossModule = ModuleManager.Instance.GetModule<BossModule>();
        festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();

        FestivalActiveDetailPrototype activePrototype = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106001);
        if (activePrototype != null)
        {
            // The detail prototype's FestivalID, cast to int, selects the FestivalActivePrototype
            // that holds the start and end times.
            FestivalActivePrototype timePrototype = PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>((int)activePrototype.FestivalID);
            label_startTime.text = timePrototype.StartTime;
            label_endTime.text = timePrototype.EndTime;
            label_desc.text = activePrototype.Desc;
            label_contents.text = activePrototype.Contents;
        }

        // The button starts disabled while the boss module is not open; OnUpdate may enable it
        // later.
        if (!bossModule.isOpen)
            button_Begin.isEnabled = false;

        base.OnLoad();
    }

    protected override void OnLoadData()
    {
        // The model is parented to MainPanel and created on each OnLoadData call.
        GameObject model = Utilities.CreateUIModel(9, MainPanel.gameObject, "Prefabs/Role/Nianshou", new Vector3(90, 90, 80), true);
        model.transform.localPosition = new Vector3(17.78f, -179f, 0f);
        model.transform.rotation = Quaternion.Euler(new Vector3(20, -163, 0));

        base.OnLoadData();
    }

    private void ButtonOnClick_Begin(ButtonScript obj, object args, object param1, object param2)
    {
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.chunjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198), ButtonFestivalOver, ButtonFestivalOver);
            return;
        }
        bossModule.GetBossInfo(true);
    }

    private void ButtonFestivalOver(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
        UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialFestivalEventsUI);
    }

    protected override void OnUpdate( float deltaTime )
    {
        // A countDowntimeID of -1 means no countdown is running. Once the server time reaches
        // bossLockData.startTime, the button is enabled and the id is reset to -1, so later frames
        // skip this block.
        if (bossModule.countDowntimeID != -1)
        {
            if (bossModule.bossLockData.startTime <= GameTimeManager.Instance.getServerTimeMilliSecond())
            {
                //是否开启
                button_Begin.isEnabled = true;
                bossModule.countDowntimeID = -1;
            }
            else
            {
                button_Begin.isEnabled = false;
                //剩余时间
                label_LeaveTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(bossModule.countDowntimeID);
            }

        }
    }
}
