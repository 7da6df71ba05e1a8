/*
 * Defeat panel shown after a PVE battle. OnLoad fetches the normal, elite and activity level data
 * for the levels PVEModule marks as current, and SetUI stores which of the three kinds was fought.
 * Show fills the name, difficulty and star row from the matching data, plus the player's fight
 * power. The buttons then leave through Game.ChangeScene for the level list, the PVE screen, or
 * one of the hero, team, equipment and great-soldier screens.
 */
using System;
using UnityEngine;

public class BattleOverLoseUI : BaseUI
{
    public UIButton button_Confire;//确定
    public UILabel label_Name;//PVE名称
    public UILabel label_PVEStarLevel; //关卡难度
    public UILabel label_Desc;//描述
    public UILabel label_FightPower;//战斗力
    public UISprite[] sprite_Star;//星级
    public UISprite[] sprite_StarBack;
    public UIButton button_HeroUp;
    public UIButton button_Buzhen;
    public UIButton button_EquipUp;
    public UIButton button_Mingjian;

    PVEModule pveModule;
    PVESmallItemData pveSmallItemData;
    PVEEliteItemData pveEliteItemData;
    PVEActivityItemData pveActivityItemData;

    /// <summary>
    /// Stays normal when SetUI receives no parameters, so Show and the confirm button then take the
    /// normal branch.
    /// </summary>
    EnumPVEType currPVEType = EnumPVEType.normal;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBattleOverLoseUI;
    }

    protected override void OnLoad()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        // All three lookups run whatever kind was fought; Show reads only the one that matches
        // currPVEType.
        pveSmallItemData = pveModule.GetPVESmallItemData(pveModule.currBattleSmallLevel);
        pveEliteItemData = pveModule.GetPVEEliteItemData(pveModule.CurrBattleEliteLevel);
        pveActivityItemData = pveModule.GetPVEActivityItemData(pveModule.CurrBattleActivityLevel);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
        UIManager.SetButtonEventHandler(button_HeroUp.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroUp, null, null);
        UIManager.SetButtonEventHandler(button_Buzhen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Buzhen, null, null);
        UIManager.SetButtonEventHandler(button_EquipUp.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_EquipUp, null, null);
        UIManager.SetButtonEventHandler(button_Mingjian.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Mingjian, null, null);
        base.OnLoad();
    }
    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }
        // The first parameter picks which branch Show and the confirm button take.
        currPVEType = (EnumPVEType)(int)uiParams[0];
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Show();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {

        base.OnRelease();
    }

    private void Show()
    {
        if (currPVEType == EnumPVEType.normal)
        {
            label_Name.text = pveSmallItemData.dungeonPrototype.Name;
            // The current star level picks one of three fixed difficulty texts; any other value
            // leaves the label untouched.
            if (pveModule.currBattleStarLevel == (int)EnumPVENormalStarLevel.EASY)
            {
                label_PVEStarLevel.text = "简单";
            }
            else if (pveModule.currBattleStarLevel == (int)EnumPVENormalStarLevel.NORMAL)
            {
                label_PVEStarLevel.text = "普通";
            }
            else if (pveModule.currBattleStarLevel == (int)EnumPVENormalStarLevel.DIFFICULT)
            {
                label_PVEStarLevel.text = "困难";
            }
            // Back sprites past the level's MaxStarLevel are hidden together with their stars, and
            // filled stars past the star level of this battle are hidden too. For example, with
            // five sprites, MaxStarLevel 3 and star level 2, slots 3 and 4 vanish entirely and
            // slot 2 shows only its back.
            for (int i = 0; i < sprite_StarBack.Length; i++)
            {
                if (i >= pveSmallItemData.dungeonPrototype.MaxStarLevel)
                {
                    sprite_StarBack[i].gameObject.SetActive(false);
                    sprite_Star[i].gameObject.SetActive(false);
                }
                if (i >= pveModule.currBattleStarLevel)
                {
                    sprite_Star[i].gameObject.SetActive(false);
                }
            }
        }
        else if (currPVEType == EnumPVEType.elite)
        {
            // Elite levels show neither a difficulty nor stars, so the label and every star and
            // back sprite are hidden; the activity branch below does the same.
            label_Name.text = pveEliteItemData.dungeonElitePrototype.Name;
            label_PVEStarLevel.gameObject.SetActive(false);
            for (int i = 0; i < sprite_Star.Length; i++)
            {
                sprite_Star[i].gameObject.SetActive(false);
                sprite_StarBack[i].gameObject.SetActive(false);
            }
        }
        else if (currPVEType == EnumPVEType.activity)
        {
            label_Name.text = pveActivityItemData.activeDungeonPrototype.Name;
            for (int i = 0; i < sprite_Star.Length; i++)
            {
                sprite_Star[i].gameObject.SetActive(false);
                sprite_StarBack[i].gameObject.SetActive(false);
            }
            label_PVEStarLevel.gameObject.SetActive(false);
        }

        // Fight power is copied as text from the player property store for every level kind.
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
    }

    void ButtonOnClick_Confire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // A normal confirm returns to the level list only when IsBattleOverOpen reports false for
        // the current big level; when it reports true this handler does nothing more. Elite and
        // activity go back to the PVE screen on their own tab.
        switch (currPVEType)
        {
            case EnumPVEType.normal:
                LimitLevelsToBuyVipModule limitLevelsToBuyVipModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyVipModule>();
                if (!limitLevelsToBuyVipModule.IsBattleOverOpen(pveModule.currBattleBigLevel))
                {
                    Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.thePVELevelUI, new System.Object[] { });
                }
                
                break;
            case EnumPVEType.elite:
                Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.thePVEUI, new System.Object[] { EnumPVEType.elite });
                break;
            case EnumPVEType.activity:
                Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.thePVEUI, new System.Object[] { EnumPVEType.activity});
                break;
        }
    }

    void ButtonOnClick_HeroUp(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.theHeroUI, new System.Object[] { });
    }

    void ButtonOnClick_Buzhen(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.theTeamUI, new System.Object[] { });
    }

    void ButtonOnClick_EquipUp(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.theEquipUI, new System.Object[] { });
    }

    private void ButtonOnClick_Mingjian(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // The great-soldier screen opens only when LevelLimitManager's check passes; otherwise the
        // click does nothing.
        if (LevelLimitManager.Instance.CheckOpenGreatSoliderLevel())
            Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.theGreatSoldierUI, new System.Object[] { });
    }

    protected override void OnPlayOpenUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103192);
    }

    protected override void OnPlayCloseUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103185);
    }

    protected virtual void OnPlayOpenUIEffectAudio()
    {
        AudioManager.Instance.PlayGameAudio(1031369);
    }

    /// <summary>
    /// Overridden with an empty body, so the base close-effect behaviour does not run for this
    /// panel.
    /// </summary>
    protected override void OnPlayCloseUIEffectAudio()
    {

    }
}
