/*
 * Runs the chunjie firecracker event panel. It shows the player's gold and silver, the remaining
 * and free counts for copper and gold firecrackers, the event times, and a per-frame countdown to
 * the end time. The four fire buttons share one handler, with the firecracker kind as param1.
 * After the festival and bag checks, that handler asks festivalModule to send the request. The
 * "ui_fresh_explore" notification redraws the panel and, when it carries a kind, plays the
 * matching sound and particle effect.
 */
using UnityEngine;
using System;

public class OfficialFestivalFangBianPaoUI : BaseUI
{
    //当前元宝
    public UILabel Lbl_CurrentYuanBao;
    //当前铜板
    public UILabel Lbl_CurrentTongBan;
    //开始时间
    public UILabel Lbl_StartTime;
    //结束时间
    public UILabel Lbl_EndTime;
    //剩余时间
    public UILabel Lbl_RemainTime;
    //剩余次数
    public UILabel Lbl_RemainCopperTime;
    public UILabel Lbl_RemainGoldTime;
    //免费次数
    public UILabel Lbl_FreeCopper;
    public UILabel Lbl_FreeGold;
    //铜板价格
    public UILabel Lbl_CopperPrice;
    public UILabel Lbl_GoldPrice;
    //查看奖励
    public UIButton Btn_ViewReward;
    //放
    public UIButton Btn_Copper;
    //放十个
    public UIButton Btn_Copper10;
    public UIButton Btn_Gold;
    public UIButton Btn_Gold10;

    public GameObject Go_Copper;
    public GameObject Go_Gold;

    public GameObject Go_FreeCopper;
    public GameObject Go_FreeGold;

    BagCheckFull bagCheckFull;

    OfficialFestivalModule festivalModule;
    FestivalActivePrototype festivalPrototype;
    /// <summary>
    /// The event end as returned by GetTimeStamp; OnUpdate subtracts the server time in
    /// milliseconds from it, so it is treated as milliseconds.
    /// </summary>
    long endTime;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialFestivalFangBianPaoUI;
    }

    protected override void OnLoad()
    {
        bagCheckFull = this.gameObject.AddComponent<BagCheckFull>();
        festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
        festivalPrototype = PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>(1105001);
        // EndTime is parsed once at load with DateTime.Parse, which throws on a string it cannot
        // parse.
        endTime = GameTimeManager.Instance.GetTimeStamp(DateTime.Parse(festivalPrototype.EndTime));
        GameDebug.Log(endTime);
        // Each fire button registers the same handler and passes its
        // EnumOfficialFestivalFirecracker kind as param1.
        UIManager.SetButtonEventHandler(this.Btn_Copper.gameObject, EnumButtonEvent.OnClick, Btn_FangBianPao_Click, EnumOfficialFestivalFirecracker.Copper, null);
        UIManager.SetButtonEventHandler(this.Btn_Copper10.gameObject, EnumButtonEvent.OnClick, Btn_FangBianPao_Click, EnumOfficialFestivalFirecracker.Copper10, null);
        UIManager.SetButtonEventHandler(this.Btn_Gold.gameObject, EnumButtonEvent.OnClick, Btn_FangBianPao_Click, EnumOfficialFestivalFirecracker.Gold, null);
        UIManager.SetButtonEventHandler(this.Btn_Gold10.gameObject, EnumButtonEvent.OnClick, Btn_FangBianPao_Click, EnumOfficialFestivalFirecracker.Gold10, null);
        UIManager.SetButtonEventHandler(this.Btn_ViewReward.gameObject, EnumButtonEvent.OnClick, Btn_ViewReward_Click, null, null);

        MessageController.Instance.AddNotification("ui_fresh_explore", FreshExplore);
        base.OnLoad();
    }

    protected override void OnLoadData()
    {
        show();
        base.OnLoadData();
    }

    protected override void OnUpdate(float deltaTime)
    {
        // Converted from milliseconds to seconds for the clock text, for example 90,061,000 ms
        // gives 90061 s; once the end time is reached, the label is fixed at "00:00:00".
        long remainTime =endTime - GameTimeManager.Instance.getServerTimeMilliSecond();
        if (remainTime > 0)
        {
            Lbl_RemainTime.text = GameTimeManager.Instance.getTimeClockText(remainTime / 1000);
        }
        else
        {
            Lbl_RemainTime.text = "00:00:00";
        }
        base.OnUpdate(deltaTime);
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ui_fresh_explore", FreshExplore);
        base.OnRelease();
    }

    private void show()
    {
        this.Lbl_CurrentYuanBao.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        this.Lbl_CurrentTongBan.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        // The labels named for remaining counts show RedMaxCount and GoldMaxCount from the
        // module's firecracker data.
        this.Lbl_RemainCopperTime.text = festivalModule.fangBianPaoData.RedMaxCount.ToString();
        this.Lbl_RemainGoldTime.text = festivalModule.fangBianPaoData.GoldMaxCount.ToString();
        this.Lbl_StartTime.text = festivalPrototype.StartTime;
        this.Lbl_EndTime.text = festivalPrototype.EndTime;
        // While free uses remain, the cost icon and the price are hidden and the free count is
        // shown instead; at 0 the price shows again.
        if (festivalModule.fangBianPaoData.RedFreeCount > 0)
        {
            this.Go_Copper.SetActive(false);
            this.Lbl_CopperPrice.gameObject.SetActive(false);
            this.Go_FreeCopper.gameObject.SetActive(true);
            this.Lbl_FreeCopper.text = festivalModule.fangBianPaoData.RedFreeCount.ToString();
        }
        else
        {
            this.Go_Copper.SetActive(true);
            this.Lbl_CopperPrice.gameObject.SetActive(true);
            this.Go_FreeCopper.gameObject.SetActive(false);
        }
        if (festivalModule.fangBianPaoData.GoldFreeCount > 0)
        {
            this.Go_Gold.SetActive(false);
            this.Lbl_GoldPrice.gameObject.SetActive(false);
            this.Go_FreeGold.gameObject.SetActive(true);
            this.Lbl_FreeGold.text = festivalModule.fangBianPaoData.GoldFreeCount.ToString();
        }
        else
        {
            this.Go_Gold.SetActive(true);
            this.Lbl_GoldPrice.gameObject.SetActive(true);
            this.Go_FreeGold.gameObject.SetActive(false);
        }
    }

    private void Btn_FangBianPao_Click(ButtonScript obj, object args, object param1, object param2)
    {
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.chunjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198), ButtonFestivalOver, ButtonFestivalOver);
            return;
        }
        // When any of the props, equip, treasure or generals bags is full, no request is sent.
        if (bagCheckFull.CheckBagFull(BagType.BagType_Props, BagType.BagType_Equip, BagType.BagType_Treasure, BagType.BagType_Generals))
        {
            return;
        }
        if (param1 != null)
        {
            // param1 holds the boxed kind from registration; it is unboxed as int and cast back to
            // the enum.
            festivalModule.SendFangBianPao((EnumOfficialFestivalFirecracker)((int)param1));
        }
    }
    private void Btn_ViewReward_Click(ButtonScript obj, object args, object param1, object param2)
    {
        if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.chunjie)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198), ButtonFestivalOver, ButtonFestivalOver);
            return;
        }
        // Opens the HuangLingTanBao UI in its firecracker reward-preview mode.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theHuangLingTanBaoUI, HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_FangBianPao);
    }

    private void ButtonFestivalOver(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
        UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialFestivalEventsUI);
    }

    private void FreshExplore(Notification notify)
    {
        show();
        // A null Content only redraws the counts, with no sound or effect.
        if (notify.Content != null)
        {
            EnumOfficialFestivalFirecracker fireType = (EnumOfficialFestivalFirecracker)((int)notify.Content);
            playEffect(fireType);
        }
    }

    private void playEffect(EnumOfficialFestivalFirecracker fireType)
    {
        // The single and ten-shot variants of each kind share one sound and effect; any other
        // value plays nothing.
        switch (fireType)
        {
            case EnumOfficialFestivalFirecracker.Copper:
            case EnumOfficialFestivalFirecracker.Copper10:
                AudioManager.Instance.PlayGameAudio(1031678);
                UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_CoinseFirecracker, null);
                break;
            case EnumOfficialFestivalFirecracker.Gold:
            case EnumOfficialFestivalFirecracker.Gold10:
                AudioManager.Instance.PlayGameAudio(1031679);
                UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_SyceeFirecracker, null);
                break;
        }
    }
}
