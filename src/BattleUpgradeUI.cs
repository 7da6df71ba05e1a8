/*
 * A level-up result dialog. SetUI decides where Confirm leads: a first parameter of type
 * EnumPVEType marks a PVE battle, and one of type EnumUIType names the screen to return to. For
 * the treasure snatch screen a shard id follows it. OnLoadData shows either the special or the
 * normal panel from the hero module's level-up list, plays a particle effect and may open a level
 * gift tip. Confirm routes by currUIType first and only falls back to currPVEType when that is
 * none. The arena and snatch buttons are gated by level checks and branch on the current scene id.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleUpgradeUI : BaseUI
{
    public UIPanel panel_Normal;
    public UIPanel panel_Special;
    public UIButton button_SpecialConfirm;
    public UIButton button_Arena;
    public UIButton button_Snatch;
    public UILabel lable_SpecialLevel;
    public UILabel lable_SpecialBattleNum;
    public UILabel lable_SpecialRewardGold;
    public UILabel lable_Endurance;
    public UIButton button_NormalConfirm;
    public UILabel lable_Normallevel;
    public UILabel lable_NormalBattleNum;
    public UILabel lable_NormalRewardGold;

    /// <summary>
    /// Stays none unless SetUI gets an EnumPVEType; Confirm reads it only when currUIType is none.
    /// </summary>
    private EnumPVEType currPVEType = EnumPVEType.none;
    /// <summary>
    /// Set only for the treasure snatch screen; 0 makes Confirm fall back to the snatch screen.
    /// </summary>
    private int plundshardId = 0;

    /// <summary>
    /// -1 means no effect is playing; OnDoDestroy deletes the effect only when the id is above 0.
    /// </summary>
    private int effectId = -1;

    private PVEModule pveModule;
    private EnumUIType currUIType = EnumUIType.none;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theUpgradeUI;
    }

    protected override void OnLoad()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        UIManager.SetButtonEventHandler(button_SpecialConfirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confirm);
        UIManager.SetButtonEventHandler(button_NormalConfirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confirm);
        UIManager.SetButtonEventHandler(button_Arena.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Arena);
        UIManager.SetButtonEventHandler(button_Snatch.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Snatch);
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    protected override void OnDoDestroy()
    {
        if (effectId > 0)
        {
            UIParticleEffectManager.Instance.DelectEffect(effectId);
        }

        base.OnDoDestroy();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams.Length > 0)
        {
            // Only one of currPVEType and currUIType is set per call, chosen by the runtime type
            // of the first parameter.
            if (uiParams[0] is EnumPVEType)
            {
                currPVEType = (EnumPVEType)uiParams[0];
            }
            else if (uiParams[0] is EnumUIType)
            {
                currUIType = (EnumUIType)uiParams[0];
                if (currUIType == EnumUIType.theTreasureSnatchUI)
                {
                    // This expects a boxed int at index 1. A missing element or a value of another
                    // type throws here.
                    plundshardId = (int)uiParams[1];
                }
            }
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));

        BattleTeamModule module = ModuleManager.Instance.GetModule<BattleTeamModule>();
        int silve = 0;
        int will = 0;
        int battleNum = module.GetTroopsCanHeroCount();

        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        // Entries with pid 100054 fill silve and entries with pid 100052 fill will. If a pid
        // appears more than once, the last entry wins, and a pid that never appears leaves its
        // value at 0.
        for (int i = 0; i < heroModule.heroUpLevelList.Count; i++)
        {
            if (heroModule.heroUpLevelList[i].pid == 100054)
            {
                silve = heroModule.heroUpLevelList[i].num;
            }
            else if (heroModule.heroUpLevelList[i].pid == 100052)
            {
                will = heroModule.heroUpLevelList[i].num;
            }
        }

        // A nonzero will selects the special panel, which also shows the endurance label;
        // otherwise the normal panel shows level, battle count and silve only.
        if (will != 0)
        {
            Utilities.SetObjIsActive(panel_Normal.gameObject, false);
            Utilities.SetObjIsActive(panel_Special.gameObject, true);
            lable_SpecialLevel.text = string.Empty + level;
            lable_SpecialBattleNum.text = string.Empty + battleNum;
            lable_SpecialRewardGold.text = string.Empty + silve;
            lable_Endurance.text = string.Empty + will;
        }
        else
        {
            Utilities.SetObjIsActive(panel_Special.gameObject, false);
            Utilities.SetObjIsActive(panel_Normal.gameObject, true);
            lable_Normallevel.text = string.Empty + level;
            lable_NormalBattleNum.text = string.Empty + battleNum;
            lable_NormalRewardGold.text = string.Empty + silve;
        }

        int currentLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));

        // The returned id is kept so OnDoDestroy can remove the effect.
        effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_LevelGrade);

        Dictionary<int, LevelRewardPrototype> levelRewardPrototype = PrototypeManager.Instance.GetPrototypeTable<LevelRewardPrototype>((int)PrototypeType.LevelRewardPrototype);
        // Only the first prototype whose LevelTip equals the level opens the gift tip, because of
        // the break; if none matches, nothing opens.
        foreach (KeyValuePair<int, LevelRewardPrototype> kvp in levelRewardPrototype)
        {
            if (currentLevel == kvp.Value.LevelTip)
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theLevelGiftTipsUI, kvp.Value.LevelTip);
                break;
            }
        }

        base.OnLoadData();
    }

    private void ButtonOnClick_Confirm(ButtonScript obj, object args, object param1, object param2)
    {
        switch (currUIType)
        {
            case EnumUIType.none:
                {
                    if (currPVEType == EnumPVEType.none) //主将升级界面
                    {
                        UIManager.Instance.CloseMutexUI(GetUIType());
                    }
                    else //PVE战斗胜利升级界面
                    {
                        // A non-empty special drop list shows the special reward screen first and
                        // skips the scene change.
                        if (pveModule.pveNormalSpecialDropList.Count > 0)
                        {
                            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBattleOverSpecialRewardUI, currPVEType);
                        }
                        else
                        {
                            // Returns to the main city on the screen matching the battle type; any
                            // other PVE type leaves the dialog open with no action.
                            switch (currPVEType)
                            {
                                case EnumPVEType.normal:
                                    Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.thePVELevelUI);
                                    break;
                                case EnumPVEType.elite:
                                    Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.thePVEUI, EnumPVEType.elite);
                                    break;
                                case EnumPVEType.activity:
                                    Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.thePVEUI, EnumPVEType.activity);
                                    break;
                            }
                        }
                    }


                }
                break;
            case EnumUIType.theArenaUI:
            case EnumUIType.theSnatchUI:
                // Both screens return by passing currUIType itself as the screen to open in the
                // main city.
                Game.Instance.ChangeScene(EnumSceneType.MainCity, currUIType);
                break;
            case EnumUIType.theTreasureSnatchUI:
                // Without a shard id from SetUI, this lands on the general snatch screen.
                if (plundshardId != 0)
                {
                    Game.Instance.ChangeScene(EnumSceneType.MainCity, currUIType, plundshardId);
                }
                else
                {
                    Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.theSnatchUI);
                }
                break;
            case EnumUIType.theSnatchTenTimePreviewUI:
                // For the ten-time preview only this dialog closes, with no scene change.
                UIManager.Instance.CloseMutexUI(GetUIType());
                break;

        }
    }

    private void ButtonOnClick_Arena(ButtonScript obj, object args, object param1, object param2)
    {
        // When the level check fails, the button does nothing.
        if (LevelLimitManager.Instance.CheckOpenAreanLevel() == true)
        {
            if (Game.Instance.ChangeSceneId == 3) //战斗场景
            {
                UIManager.Instance.CloseMutexUI(GetUIType());
                // Inside a battle scene the arena opens as a UI over it, with the campaign screen
                // passed as its parameter.
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theArenaUI, EnumUIType.theCampaignUI);
            }
            else //主城场景
            {
                Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.theArenaUI, EnumUIType.theCampaignUI);
            }
        }
    }

    private void ButtonOnClick_Snatch(ButtonScript obj, object args, object param1, object param2)
    {
        if (LevelLimitManager.Instance.CheckOpenSnatchLevel() == true)
        {
            if (Game.Instance.ChangeSceneId == 3) //战斗场景
            {
                UIManager.Instance.CloseMutexUI(GetUIType());
                // When the dialog came from the ten-time preview, this only closes it.
                if (currUIType != EnumUIType.theSnatchTenTimePreviewUI)
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theSnatchUI, EnumUIType.theCampaignUI);
                }
            }
            else //主城场景
            {
                Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.theSnatchUI, EnumUIType.theCampaignUI);
            }
        }
    }

    protected override void OnPlayOpenUIAudio()
    {
        // The two audio ids are passed unchanged to the audio manager for the open sound and the
        // open effect sound.
        AudioManager.Instance.PlayGameAudio(1031209);
    }


    protected override void OnPlayOpenUIEffectAudio()
    {
        AudioManager.Instance.PlayGameAudio(1031370);
    }
}
