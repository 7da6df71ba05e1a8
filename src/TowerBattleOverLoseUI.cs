/*
 * Shows the tower battle defeat screen. SetUI reads the battle type from the first parameter.
 * OnLoadData then fills the tower name, taken from the normal or the hidden tower prototype, and
 * the player's fight power. The buttons return to the home city scene and open the tower, hero,
 * team or equipment UI. The great-soldier button works only when LevelLimitManager allows that
 * feature. Open and close sounds are played through fixed audio ids.
 */
using UnityEngine;

public class TowerBattleOverLoseUI : BaseUI
{
    public UIButton button_Confire;
    public UILabel label_Name;
    public UILabel label_Desc;
    public UILabel label_FightPower;
    public UIButton button_HeroUp;
    public UIButton button_Buzhen;
    public UIButton button_EquipUp;
    public UIButton button_Mingjian;

    private TowerModule towerModule;

    /// <summary>
    /// Set only by SetUI. It chooses whether Show reads towerModule.towerPrototype or
    /// towerModule.hideTowerPrototype.
    /// </summary>
    private EnumTowerBattleType currPVEType;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTowerBattleOverLoseUI;
    }

    protected override void OnLoad()
    {
        towerModule = ModuleManager.Instance.GetModule<TowerModule>();

        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
        UIManager.SetButtonEventHandler(button_HeroUp.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroUp, null, null);
        UIManager.SetButtonEventHandler(button_Buzhen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Buzhen, null, null);
        UIManager.SetButtonEventHandler(button_EquipUp.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_EquipUp, null, null);
        UIManager.SetButtonEventHandler(button_Mingjian.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Mingjian, null, null);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // With no parameters the method returns before base.SetUI, so currPVEType keeps its
        // previous value.
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }

        currPVEType = (EnumTowerBattleType)uiParams[0];
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // Show reads currPVEType, so SetUI must have run before the data is loaded for the right
        // tower name to appear.
        Show();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    private void Show()
    {
        // Any value other than normal is treated as the hidden tower, and the name comes from
        // hideTowerPrototype.
        if (currPVEType == EnumTowerBattleType.normal)       //普通PVE
        {
            label_Name.text = towerModule.towerPrototype.Name;
        }
        else
        {
            label_Name.text = towerModule.hideTowerPrototype.Name;
        }
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
    }



    /// <summary>
    /// Each navigation button changes to the home city scene and names the UI to open there. This
    /// one goes back to the tower UI.
    /// </summary>
    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(EnumSceneType.homeCity, EnumUIType.theTowerUI);
    }

    private void ButtonOnClick_HeroUp(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(EnumSceneType.homeCity, EnumUIType.theHeroUI);
    }

    private void ButtonOnClick_Buzhen(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(EnumSceneType.homeCity, EnumUIType.theTeamUI);
    }

    private void ButtonOnClick_EquipUp(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(EnumSceneType.homeCity, EnumUIType.theEquipUI);
    }

    private void ButtonOnClick_Mingjian(ButtonScript obj, object args, object param1, object param2)
    {
        // The check decides whether the great-soldier UI opens; when it returns false the click
        // does nothing here.
        if(LevelLimitManager.Instance.CheckOpenGreatSoliderLevel())
        {
            Game.Instance.ChangeScene(EnumSceneType.homeCity, EnumUIType.theGreatSoldierUI);
        }
    }

    private void ButtonOnClick_ZhanhunUp(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(1000778));
    }

    protected override void OnPlayOpenUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103192);
    }

    protected override void OnPlayCloseUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103185);
    }

    protected override void OnPlayOpenUIEffectAudio()
    {
        AudioManager.Instance.PlayGameAudio(1031369);
    }
}
