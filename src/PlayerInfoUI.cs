/*
 * Player info panel built on the BaseUI lifecycle. OnLoad resolves four modules, wires five
 * buttons and subscribes to two notifications, which OnRelease removes. OnLoadData stores a
 * freshly computed fight power before Show fills every label, so the panel shows the new value.
 * "refresh_Player_Data" re-runs Show, and a once-per-second timer notification rewrites the four
 * recovery countdown labels that Show resets to 00:00:00. The buttons open the rename or VIP
 * reward UI, close this panel, or ask the recharge module for recharge data.
 */
using UnityEngine;
using System;

public class PlayerInfoUI : BaseUI
{
	public UIButton button_ModifyName;
	public UIButton button_Close;
	public UIButton button_Confire;
    public UIButton button_Vip;

	public UILabel  label_Name;
    public UILabel label_Level;

    public UISprite sprite_Vip;

	public UISprite sprite_Head;
    public UISprite sprite_HeadBack;
	
	public UILabel label_FightPower;

	public UILabel label_Exp;
	public UISlider slider_Exp;

	public UILabel label_HeroCount;

	public UILabel label_Silver;
	public UILabel label_Gold;
	public UILabel label_WillSoul;
	public UILabel label_SoulJade;

	public UILabel label_Vitatly;
	public UILabel label_RecoverVitatlyTime;
    public UILabel label_RecoverAllVitatlyTime;

	public UILabel label_Energy;
	public UILabel label_RecoverEnergyTime;
    public UILabel label_RecoverAllEnergyTime;

    public PlayFrameAnimation vipAnimation;

    public UILabel lable_PlayerId;
    public UILabel lable_PlatformID;

    //微端充值
    public UIButton button_Recharge;
    public UISprite sprite_FirstRecharge;

    /// <summary>
    /// Filled in OnLoad; Show, ResponseShowRecoverTime and the handlers rely on OnLoad having run
    /// first.
    /// </summary>
    private HeroModule heroModule;
    private VipModule vipModule;
    private BattleTeamModule battleTeamModule;
    private PlayerModule playerModule;
	
	public override EnumUIType GetUIType()
	{
		return EnumUIType.thePlayerInfoUI;
	}

	protected override void OnLoad()
	{
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        playerModule = ModuleManager.Instance.GetModule<PlayerModule>();

        UIManager.SetButtonEventHandler(button_ModifyName.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ModifyName, null, null);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
        UIManager.SetButtonEventHandler(button_Vip.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_View, null, null);
        UIManager.SetButtonEventHandler(button_Recharge.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Recharge, null, null);

        MessageController.Instance.AddNotification("refresh_Player_Data", RefreshPlayerData);
        MessageController.Instance.AddNotification("GameTimerCount_OneSecond", ResponseShowRecoverTime);
        
		base.OnLoad();
	}

	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}

	protected override void OnLoadData()
	{
		// The value is stored as a string because PlayerPropertyData keeps strings; the fight
		// power label in Show reads it back.
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.FightPower, Utilities.CalcFightValue()+"");

		Show();
		
		base.OnLoadData();
	}

	protected override void OnRelease()
	{
        MessageController.Instance.RemoveNotification("refresh_Player_Data", RefreshPlayerData);
        MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", ResponseShowRecoverTime);
		base.OnRelease();
	}

	void Show()
	{
        // Name, level, ids, head icons, VIP sprite, fight power and experience are set only when a
        // major hero exists; otherwise those labels keep their earlier text.
        if (heroModule.GetMajorHeroItemData() != null)
        {
            int qualityId = heroModule.GetMajorHeroItemData().heroPrototype.Quality;
            // The quality colour prefix is closed by NGUI's "[-]" tag so only the name is
            // coloured.
            label_Name.text = Utilities.GetQualityColorStr(qualityId) + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName) + "[-]";
            label_Level.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);

            lable_PlayerId.text = LoginData.Instance.PlayerID;
            lable_PlatformID.text = Utilities.GetPlatformType();

            AtlasManager.SetSpriteName(sprite_Head, heroModule.GetMajorHeroItemData().heroPrototype.Icon);
            AtlasManager.SetSpriteName(sprite_HeadBack, heroModule.GetMajorHeroItemData().heroPrototype.BackIcon1);
            AtlasManager.SetSpriteName(sprite_Vip, vipModule.GetVipSpriteName());

            label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);

            // Experience is measured from the start of the current level. For example,
            // current-level exp 1000, GetNextHasExp 1300 and GetNextExp 1500 give 300 and 500, so
            // the label reads "300/500" and the slider 0.6.
            float expCurrentLevel = heroModule.GetMajorHeroItemData().GetCurLevelExp();
            float explastLevel = heroModule.GetMajorHeroItemData().GetNextHasExp() - expCurrentLevel;
            float allexp = heroModule.GetMajorHeroItemData().GetNextExp() - expCurrentLevel;

            label_Exp.text = explastLevel + "/" + allexp;
            slider_Exp.sliderValue = explastLevel / allexp;
        }
       
		label_HeroCount.text = battleTeamModule.GetTroopsHeroCount() + "/" + battleTeamModule.GetTroopsCanHeroCount();
		
		label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
		label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
		label_WillSoul.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.WillSoul);
		label_SoulJade.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.SoulJade);

		// float.Parse throws a FormatException if the stored property is not a number; the parsed
		// values are only used to build the "current/max" text.
		float vitatly = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vitatly));
		float maxVitatly = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.VitatlyMax));
		label_Vitatly.text = vitatly + "/" + maxVitatly;
		// Placeholder shown until the next one-second timer notification fills in the real
		// countdown.
		label_RecoverVitatlyTime.text = "00:00:00";
        label_RecoverAllVitatlyTime.text = "00:00:00";
        

		float energy = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy));
		float maxemergy = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.EnergyMax));
		label_Energy.text = energy + "/" + maxemergy;
		label_RecoverEnergyTime.text = "00:00:00";
        label_RecoverAllEnergyTime.text = "00:00:00";
               
        // The VIP animation is shown at VIP level 5 and above and hidden below it.
        if (vipModule.GetVipLevel() >= 5)
        {
            vipAnimation.gameObject.SetActive(true);
        }
        else
        {
            vipAnimation.gameObject.SetActive(false);
        }

        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        // The first-recharge marker stays visible while the recharge module reports IsStartBuy as
        // false.
        Utilities.SetObjIsActive(sprite_FirstRecharge.gameObject, !rechargeModule.IsStartBuy);
	}

    /// <summary>
    /// Runs on every "GameTimerCount_OneSecond" notification and formats the four countdowns kept
    /// by playerModule into clock text.
    /// </summary>
    private void ResponseShowRecoverTime(Notification notify)
    {
        label_RecoverVitatlyTime.text = GameTimeManager.Instance.getTimeClockText(playerModule.countDownVitatlyTime);
        label_RecoverAllVitatlyTime.text = GameTimeManager.Instance.getTimeClockText(playerModule.countDownVitatlyMaxTime);

        label_RecoverEnergyTime.text = GameTimeManager.Instance.getTimeClockText(playerModule.countDownEnergyTime);
        label_RecoverAllEnergyTime.text = GameTimeManager.Instance.getTimeClockText(playerModule.countDownEnergyMaxTime);
    }
	
	/// <summary>
	/// Public so the "refresh_Player_Data" notification can redraw the whole panel through Show.
	/// </summary>
	public void RefreshPlayerData(Notification notify)
	{
		Show();
	}

	void ButtonOnClick_ModifyName(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.OpenMutexUI(false, EnumUIType.thePlayerModifyNameUI);
	}

	void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// The close and confirm buttons both close only this panel, in the same way.
		UIManager.Instance.CloseMutexUI(new EnumUIType[]{EnumUIType.thePlayerInfoUI});
	}

	void ButtonOnClick_Confire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.CloseMutexUI(new EnumUIType[]{EnumUIType.thePlayerInfoUI});
	}


    /// <summary>
    /// 查看vip界面
    /// </summary>
    void ButtonOnClick_View(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theVIPRewardViewUI);
    }

    /// <summary>
    /// 充值
    /// </summary>
    void ButtonOnClick_Recharge(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        // The recharge module is looked up at click time rather than kept in a field.
        rechargeModule.SendRechargeInfoDataMessage(true, true);
    }
}
