/*
 * Shows the world boss lobby before a fight starts: the boss model, its level, the killName text
 * and a countdown to the start. OnLoad builds the model the same way as the battle screen and
 * disables Begin. OnUpdate polls the countdown id stored in BossModule and refreshes the countdown
 * text until bossLockData.startTime passes server time. It then enables Begin and sets that shared
 * id to -1. Begin asks BossModule for boss info, and ranking replies come back through the top-ten
 * notification.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossUI : BaseUI
{
    public UIButton button_Rank;
    public UIButton button_Back;
    public UIButton button_Begin;

    public UILabel label_LastSkillName;
    public UILabel label_BossLevel;
    public UILabel label_LeaveTime;
    public UILabel label_FightValue;
    public UILabel label_Silver;
    public UILabel label_Gold;
    public UISprite sprite_Back;
    public UISprite sprite_Title;
    public UISprite sprite_Left;
    public UISprite sprite_Right;
    public UISprite sprite_Down;
    public GameObject point;
    private BossModule bossModule;
    private RankingListModule rankingModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBossUI;
    }
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(button_Rank.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Rank);
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Back);
        UIManager.SetButtonEventHandler(button_Begin.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Begin);
        MessageController.Instance.AddNotification("getWorldBossTopTen", ResponseBossRankingList);
        label_FightValue.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        bossModule = ModuleManager.Instance.GetModule<BossModule>();
        rankingModule = ModuleManager.Instance.GetModule<RankingListModule>();
        // bossLockData must already be filled in before this screen loads.
        label_LastSkillName.text = bossModule.bossLockData.killName;
        label_BossLevel.text = bossModule.bossLevel.ToString();
        OfficialFestivalModule officialFestivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
        EnumOfficialFestivalType currFestivalType = officialFestivalModule.GetCurrFestivalType();
        GameObject obj = null;
        sprite_Title.gameObject.SetActive(false);
        sprite_Left.gameObject.SetActive(false);
        sprite_Right.gameObject.SetActive(false);
        sprite_Down.gameObject.SetActive(false);
        if (currFestivalType == EnumOfficialFestivalType.chunjie)
        {
            obj = Utilities.CreateUIModel(8, this.MainPanel.gameObject, "Prefabs/Role/Nianshou", Vector3.zero, new Vector3(16f, 194f, 0f), new Vector2(160, 200), new Vector3(1f, 1f, 0.5f));
            // Here the festival model sits only 10 above the anchor, compared with 28.48 on the
            // battle screen.
            obj.transform.localPosition = point.transform.localPosition+new Vector3(0,10,4);
            obj.transform.localScale = new Vector3(obj.transform.localScale.x * 1.2f, obj.transform.localScale.y * 1.2f, obj.transform.localScale.y * 1.2f);
            sprite_Title.gameObject.SetActive(true);
            sprite_Left.gameObject.SetActive(true);
            sprite_Right.gameObject.SetActive(true);
            sprite_Down.gameObject.SetActive(true);
            AtlasManager.SetSpriteName(sprite_Back, "TheHuoDongUI_NoAlpha|BG_06");
        }
        else
        {
            obj = Utilities.CreateUIModel(8, this.MainPanel.gameObject, "Prefabs/Role/hunshimowang", Vector3.zero, new Vector3(0f, 180f, 0f), new Vector2(160, 200), new Vector3(1f, 1f, 0.5f));
            obj.transform.localPosition = point.transform.localPosition;
            obj.transform.localScale = new Vector3(obj.transform.localScale.x * 0.85f, obj.transform.localScale.y * 0.85f,1f);
        }
        
        // Same unlit cutout material swap as the battle screen, keeping the model's main texture.
        SkinnedMeshRenderer oldSmr = obj.GetComponentInChildren<SkinnedMeshRenderer>();
        Material newSmr = new Material(Shader.Find("Unlit/Transparent Cutout"));
        if (oldSmr.material != null)
        {
            newSmr.mainTexture = oldSmr.material.mainTexture;
            oldSmr.material=newSmr;
        }
        
        // Begin is enabled only in OnUpdate, and only while countDowntimeID is not -1 when the
        // start time passes.
        button_Begin.isEnabled = false;
        base.OnLoad();
    }
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }
	protected override void OnStart(){}
	protected override void OnRelease(){
        MessageController.Instance.RemoveNotification("getWorldBossTopTen", ResponseBossRankingList);
        base.OnRelease ();
    }
    protected override void OnUpdate(float deltaTime)
    {
        // The id lives in BossModule, so clearing it here also affects any other code that reads
        // it. Once it is -1, later frames leave Begin as it is.
        if (bossModule.countDowntimeID != -1)
        {
            if (bossModule.bossLockData.startTime <= GameTimeManager.Instance.getServerTimeMilliSecond())
            {
                button_Begin.isEnabled = true;
                bossModule.countDowntimeID = -1;
            }
            else
            {
                button_Begin.isEnabled = false;
                // Before the start time, Begin stays disabled every frame and the label shows the
                // remaining time.
                label_LeaveTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(bossModule.countDowntimeID);
            }
        }
    }
    private void ButtonOnClick_Rank(ButtonScript obj, object args, object param1, object param2)
    {
        rankingModule.SendBossRankingList();
    }
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theCampaignUI);
    }
    private void ButtonOnClick_Begin(ButtonScript obj, object args, object param1, object param2)
    {
        bossModule.GetBossInfo(true);
    }
    private void ResponseBossRankingList(Notification notify)
    {
        // The reply dictionary is handed to RankingListModule as is, or null if the content is not
        // a dictionary.
        Dictionary<string, object> respond = notify.Content as Dictionary<string, object>;
        rankingModule.ResponseBossRankingList(respond);
    }
    #region audio
    protected override void OnPlayOpenUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103199);
    }
    protected override void OnPlayCloseUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103185);
    }
    protected virtual void OnPlayCloseUIEffectAudio()
    {

    }
    #endregion
}
