/*
 * Drives the world boss battle screen. It shows the boss model, HP, timers, rank and damage, and
 * turns button clicks into BossModule and RankingListModule requests. OnLoad wires the buttons,
 * subscribes to two notifications and starts two repeating invokes; OnRelease undoes all three and
 * switches auto attack off. RefrushData copies BossModule's state into the labels when the refresh
 * notification arrives. It also registers countdowns whose ids OnUpdate polls each frame. The same
 * block that runs a fight in place, without a scene change, appears in OnUpdate, RefrushData and
 * the auto attack handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossBattleUI : BaseUI
{
    public UIButton button_Rank;
    public UIButton button_Back;
    public UIButton button_Relive;
    public UIButton button_Attack;
    public UIButton button_InspireSilver;
    public UIButton button_InspireGold;
    public UIButton button_AutoAttack;

    public UILabel label_BossHp;
    public UILabel label_BossTime;
    public UILabel label_InspireCountdown;
    public UILabel label_AttackCount;
    public UILabel label_AttackBounsLayer;
    public UILabel label_BossLevel;
    public UILabel label_CurrentRank;
    public UILabel label_Damage;
    public UILabel label_AutoAttack;
    public UILabel label_CancelAutoAttack;
    public UISprite sprite_Attack;
    public UILabel label_AttackCountdown;
    public UILabel label_FightValue;
    public UILabel label_Silver;
    public UILabel label_Gold;
    public UILabel label_ReliveCost;
    public UISlider slider_HPBar;
    /// <summary>
    /// Anchor whose local position places the boss model.
    /// </summary>
    public GameObject point;
    /// <summary>
    /// Anchor that floating damage numbers and attacker names are spawned around.
    /// </summary>
    public GameObject showPoint;
    private BossModule bossModule;
    private RankingListModule rankingModule;
    private GameObject model;

    public UISprite sprite_Back;
    public UISprite sprite_Title;
    public UISprite sprite_Left;
    public UISprite sprite_Right;
    public UISprite sprite_Down;

    /// <summary>
    /// Ids handed out by CountDownTimeModule, or -1 when that timer is not shown; OnUpdate skips
    /// any timer whose id is -1.
    /// </summary>
    private int inspireTimeID = -1;
    private int attackTimeID = -1;
    private int endTimeID = -1;
    private bool canAttack = true;

    /// <summary>
    /// Setting this shows either the attack sprite or the cooldown label, and enables Relive only
    /// while attack is on cooldown. Assign the property rather than the field so the view stays in
    /// step.
    /// </summary>
    private bool CanAttack
    {
        get
        {
            return canAttack;
        }
        set
        {
            label_AttackCountdown.gameObject.SetActive(value == false);
            sprite_Attack.gameObject.SetActive(value);
            button_Relive.isEnabled = !value;
            canAttack = value;
        }
    }

    private bool canInspire = true;
    /// <summary>
    /// Only the inspire countdown label follows this flag; the silver inspire handler reads it to
    /// refuse a click during cooldown.
    /// </summary>
    private bool CanInspire
    {
        get
        {
            return canInspire;
        }
        set
        {
            label_InspireCountdown.gameObject.SetActive(value == false);
            canInspire = value;
        }
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBossBattleUI;
    }
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(button_Rank.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Rank);
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Back);
        UIManager.SetButtonEventHandler(button_Relive.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Relive);
        UIManager.SetButtonEventHandler(button_Attack.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Attack);
        UIManager.SetButtonEventHandler(button_InspireSilver.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_InspireSilver);
        UIManager.SetButtonEventHandler(button_InspireGold.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_InspireGold);
        UIManager.SetButtonEventHandler(button_AutoAttack.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_AutoAttack);
        label_FightValue.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        // Starts in the "auto attack off" look; the auto attack handler swaps these two labels on
        // each click.
        label_AutoAttack.gameObject.SetActive(true);
        label_CancelAutoAttack.gameObject.SetActive(false);
        bossModule = ModuleManager.Instance.GetModule<BossModule>();
        rankingModule = ModuleManager.Instance.GetModule<RankingListModule>();
        OfficialFestivalModule officialFestivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
        EnumOfficialFestivalType currFestivalType = officialFestivalModule.GetCurrFestivalType();
        GameObject obj=null;
        // All festival decorations are hidden first and shown again only in the chunjie branch.
        sprite_Title.gameObject.SetActive(false);
        sprite_Left.gameObject.SetActive(false);
        sprite_Right.gameObject.SetActive(false);
        sprite_Down.gameObject.SetActive(false);
        if (currFestivalType == EnumOfficialFestivalType.chunjie)
        {
            // The festival model sits 28.48 above the anchor and 4 back on z, then is scaled by
            // 1.2; its z scale is taken from the y scale.
            obj = Utilities.CreateUIModel(8, this.MainPanel.gameObject, "Prefabs/Role/Nianshou", Vector3.zero, new Vector3(16f, 194f, 0f), new Vector2(160, 200), new Vector3(1f, 1f, 0.5f));
            obj.transform.localPosition = point.transform.localPosition+new Vector3(0,28.48f,4);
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
            // The default model is shrunk to 0.85 on x and y, with z scale reset to 1.
            obj.transform.localScale = new Vector3(obj.transform.localScale.x * 0.85f, obj.transform.localScale.y * 0.85f, 1f);
        }

        // Gives the first skinned mesh found under the model an unlit transparent cutout material
        // that keeps its main texture, so scene lighting does not shade it.
        SkinnedMeshRenderer oldSmr = obj.GetComponentInChildren<SkinnedMeshRenderer>();
        Material newSmr = new Material(Shader.Find("Unlit/Transparent Cutout"));
        if (oldSmr.material != null)
        {
            newSmr.mainTexture = oldSmr.material.mainTexture;
            oldSmr.material = newSmr;
        }
        // Subscribes before the direct RefrushData call below, so a refresh arriving afterwards is
        // not missed.
        MessageController.Instance.AddNotification("ui_bossBattle_refrushData", RefrushData);
        MessageController.Instance.AddNotification("getWorldBossTopTen", ResponseBossRankingList);
        // Without unlock data, RefrushData is skipped because it reads bossUnLockData. The labels
        // show zeros, the base relive cost of 10, and both actions ready.
        if (bossModule.bossUnLockData != null)
        {
            RefrushData(null);
        }
        else
        {
            label_AttackCount.text = "0";
            label_AttackBounsLayer.text = "0";
            label_BossLevel.text = bossModule.bossLevel.ToString();
            label_CurrentRank.text = "0";
            label_Damage.text = "0";
            CanAttack = true;
            CanInspire = true;

            label_ReliveCost.text = "10";
        }
        // Both methods start now and repeat: the show list every 3 s, the damage popups every 0.3
        // s. They are found by name, so renaming either breaks the call; CancelInvoke in OnRelease
        // stops both.
        InvokeRepeating("GetWorldBossShowList", 0, 3);
        InvokeRepeating("ShowDamage", 0f,0.3f);
        // If the boss fight has already ended, the account screen opens right away.
        if (bossModule.isOver)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theBossAccountUI);
        }
        base.OnLoad();
    }
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }
	protected override void OnStart(){}
	protected override void OnRelease(){
		// Clears auto attack so no further fights are started once this screen is gone.
		this.bossModule.isAutoAttack=false;
        MessageController.Instance.RemoveNotification("ui_bossBattle_refrushData", RefrushData);
        MessageController.Instance.RemoveNotification("getWorldBossTopTen", ResponseBossRankingList);
        CancelInvoke();
        base.OnRelease ();
    }
    protected override void OnUpdate(float deltaTime)
    {
        // A timer ends when the BossModule timestamp falls to or below server time, not when the
        // countdown runs out; the id only supplies the clock text. Ids are only set in
        // RefrushData, which reads bossUnLockData at that point.
        if (inspireTimeID != -1)
        {
            if (bossModule.bossUnLockData.lastInspireTime <= GameTimeManager.Instance.getServerTimeMilliSecond())
            {
                inspireTimeID = -1;
                CanInspire = true;
            }
            else
            {
                label_InspireCountdown.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(inspireTimeID);
            }
        }

        if (attackTimeID != -1)
        {
            if (bossModule.bossUnLockData.lastAttackTime <= GameTimeManager.Instance.getServerTimeMilliSecond())
            {
                attackTimeID = -1;
                // Becoming ready here lets the auto attack check at the end of this same frame
                // start the next fight.
                CanAttack = true;
            }
            else
            {
                label_AttackCountdown.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(attackTimeID);
            }
        }

        if (endTimeID != -1)
        {
            if (bossModule.bossUnLockData.endTime <= GameTimeManager.Instance.getServerTimeMilliSecond())
            {
                // The label keeps its last text once the end time passes.
                endTimeID = -1;
            }
            else
            {
                string strRemaining = CountDownTimeModule.Instance.GetRemainingTimeClockText(endTimeID);
                // Drops the first three characters of the clock text; for a text shaped like
                // "hh:mm:ss" this would leave "mm:ss".
                strRemaining = strRemaining.Remove(0, 3);
                label_BossTime.text = strRemaining;
            }
        }

        // Auto attack fires only when enabled, off cooldown and with isMessageBack set. The last
        // check keeps a new fight from starting before the previous request has been answered.
        if (bossModule.isAutoAttack && CanAttack&&bossModule.isMessageBack)
        {
            // The current scene is swapped for a fresh BossScene only while Fight runs, then
            // restored, so the fight happens without leaving this screen.
            BossScene scene = new BossScene();
            BaseScene temp = Game.Instance.CurrentScene;
            Game.Instance.CurrentScene = scene;
            scene.Fight();
            scene = null;
            // Puts attack on cooldown until RefrushData or OnUpdate sees lastAttackTime has
            // passed.
            CanAttack = false;
            Game.Instance.CurrentScene = temp;
        }
    }

    /// <summary>
    /// 设置伤害展示
    /// </summary>
    void GetWorldBossShowList()
    {
        bossModule.WorldBossShowList();
    }
    /// <summary>
    /// 展示伤害
    /// </summary>
    void ShowDamage()
    {
        if (bossModule.damageList.Count > 0)
        {
            // At most five entries are shown per tick. With 12 queued entries, three ticks show 5,
            // 5 and 2, about 0.9 s in all.
            int length = bossModule.damageList.Count > 5 ? 5 : bossModule.damageList.Count;
            for (int i = 0; i < length; i++)
            {
                float randomX = UnityEngine.Random.Range(-80f, 80f);
                float randomY = UnityEngine.Random.Range(-100f, 100f);
                // The damage is floored and shown negative. The attacker's name appears 60 units
                // below it at the same random offset.
                EffectManager.Instance.ShowDamageNumber(-1 * Mathf.FloorToInt((float)bossModule.damageList[i].damage), this.showPoint, false, false, new Vector3(randomX, randomY, 0f));
                EffectManager.Instance.ShowEffectText(bossModule.damageList[i].name, this.showPoint, true, false, new Vector3(randomX, randomY - 60f, 0f));
            }
            // Removes exactly the entries just shown, leaving the rest for later ticks.
            bossModule.damageList.RemoveRange(0, length);
        }

    }
    private void ButtonOnClick_Rank(ButtonScript obj, object args, object param1, object param2)
    {
        // The reply comes back through the "getWorldBossTopTen" notification handled by
        // ResponseBossRankingList.
        rankingModule.SendBossRankingList();
    }
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theCampaignUI);
    }
    private void ButtonOnClick_Relive(ButtonScript obj, object args, object param1, object param2)
    {
        // Compares the Gold property with the cost shown in label_ReliveCost. With a label of "30"
        // and 25 gold, the recharge screen opens instead of a revive request.
        int silver = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        if (silver < int.Parse(label_ReliveCost.text))
        {
            RechargeModule.OpenRechargeUI();
            return;
        }
        bossModule.WorldBossRevive();
    }
    private void ButtonOnClick_Attack(ButtonScript obj, object args, object param1, object param2)
    {
        if (CanAttack)
        {
            // Cleared before the scene change so repeated clicks cannot start a second fight.
            CanAttack = false;
            Game.Instance.ChangeScene((int)SceneID.BossBattle);
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30077));
        }
    }
    private void ButtonOnClick_InspireSilver(ButtonScript obj, object args, object param1, object param2)
    {
        // Silver inspire needs at least 1000 silver, parsed as a long, and must be off cooldown;
        // it is sent as Inspire(0).
        long silver = long.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
        if (silver < 1000)
        {
            UIManager.Instance.OpenMessageTips("[ff0000]"+LanguageManager.Instance.GetText(20004)+"[-]");
            return;
        }
        if (CanInspire)
        {
            bossModule.Inspire(0);
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30078));
        }
    }
    private void ButtonOnClick_InspireGold(ButtonScript obj, object args, object param1, object param2)
    {
        // Gold inspire needs at least 20 gold, otherwise the recharge screen opens; it is sent as
        // Inspire(1).
        int gold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        if (gold < 20)
        {
            RechargeModule.OpenRechargeUI();
            return;
        }
        bossModule.Inspire(1);
    }
    private void ButtonOnClick_AutoAttack(ButtonScript obj, object args, object param1, object param2)
    {
        VipModule vipModule = ModuleManager.Instance.GetModule<VipModule>();
        // Auto attack is refused below VIP level 3.
        if (vipModule.GetVipLevel() < 3)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30079));
            return;
        }
        if (bossModule.isAutoAttack)
        {
            label_AutoAttack.gameObject.SetActive(true);
            label_CancelAutoAttack.gameObject.SetActive(false);
            bossModule.isAutoAttack = false;
        }
        else
        {
            label_AutoAttack.gameObject.SetActive(false);
            label_CancelAutoAttack.gameObject.SetActive(true);
            bossModule.isAutoAttack = true;
        }

        // When just switched on and ready, the first fight starts at once. Unlike the OnUpdate
        // path, isMessageBack is not checked here.
        if (bossModule.isAutoAttack && CanAttack)
        {
            BossScene scene = new BossScene();
            BaseScene temp = Game.Instance.CurrentScene;
            Game.Instance.CurrentScene = scene;
            scene.Fight();
            scene = null;
            CanAttack = false;
            Game.Instance.CurrentScene = temp;
        }
    }
    private void RefrushData(Notification notify)
    {
        
        // Max HP is bossLevel × 1,000,000 + 1,000,000. At level 2 that is 3,000,000, so 1,500,000
        // HP gives a slider value of 0.5.
        label_BossHp.text = bossModule.bossUnLockData.bossHp + " / " + (bossModule.bossLevel * 1000000 + 1000000).ToString();
        slider_HPBar.sliderValue = bossModule.bossUnLockData.bossHp / (float)(bossModule.bossLevel * 1000000 + 1000000);
        // The end countdown is registered only while the end time is still ahead. Otherwise
        // endTimeID keeps whatever value it had.
        if (bossModule.bossUnLockData.endTime > GameTimeManager.Instance.getServerTimeMilliSecond())
        {
            long remainingTime = bossModule.bossUnLockData.endTime- GameTimeManager.Instance.getServerTimeMilliSecond();
            endTimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, remainingTime);
            label_BossTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(endTimeID);
        }

        //鼓舞
        if (bossModule.bossUnLockData.lastInspireTime <= GameTimeManager.Instance.getServerTimeMilliSecond())
        {
            inspireTimeID = -1;
            CanInspire = true;
        }
        else
        {
            // Each refresh registers a fresh countdown from the remaining milliseconds and stores
            // its id for OnUpdate.
            CanInspire = false;
            long remainingTime = bossModule.bossUnLockData.lastInspireTime- GameTimeManager.Instance.getServerTimeMilliSecond();
            inspireTimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, remainingTime);
            label_InspireCountdown.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(inspireTimeID);
        }
        //攻击冷却
        if (bossModule.bossUnLockData.lastAttackTime <= GameTimeManager.Instance.getServerTimeMilliSecond())
        {
            attackTimeID = -1;
            CanAttack = true;
        }
        else
        {
            CanAttack = false;
            long remainingTime = bossModule.bossUnLockData.lastAttackTime- GameTimeManager.Instance.getServerTimeMilliSecond();
            attackTimeID = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, remainingTime);
            label_AttackCountdown.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(attackTimeID);
        }
        label_AttackCount.text = bossModule.bossUnLockData.attackNum.ToString();
        label_AttackBounsLayer.text = bossModule.attackBouns.ToString();
        label_BossLevel.text = bossModule.bossLevel.ToString();
        label_CurrentRank.text = bossModule.bossUnLockData.rank.ToString();
        label_Damage.text = bossModule.bossUnLockData.damage.ToString();
        // Relive cost grows by 10 per revive: a reviveNum of 0 costs 10 and 2 costs 30. The relive
        // handler reads this label back as its price.
        label_ReliveCost.text = (bossModule.bossUnLockData.reviveNum * 10 + 10).ToString();

        //自动战斗
        if (bossModule.isAutoAttack && CanAttack&&bossModule.isMessageBack)
        {
            BossScene scene = new BossScene();
            BaseScene temp = Game.Instance.CurrentScene;
            Game.Instance.CurrentScene = scene;
            scene.Fight();
            scene = null;
            CanAttack = false;
            Game.Instance.CurrentScene = temp;
        }

        // Fight power, silver and gold are re-read on every refresh, since inspiring and reviving
        // can change them.
        label_FightValue.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
    }
    private void ResponseBossRankingList(Notification notify)
    {
        // Content that is not a dictionary arrives as null and is passed on unchanged.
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
    #endregion
}
