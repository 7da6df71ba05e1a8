
/// <summary>
/// Shows the result screen after a lost friend or tournament battle and sends the player to places
/// to improve or retry. SetUI stores the screen to return to as backType. OnLoadData then names the
/// opponent from TournamentModule when backType is the tournament screen and from EnemyTeamModule
/// otherwise. Most buttons change to the main scene with a target screen, while Confirm, OtherTeam
/// and PlayBack also branch on backType. A particle effect started in OnLoad is deleted by its id
/// in OnDoDestroy.
/// </summary>
public class FriendTiaoZhanLoseUI : BaseUI
{
    public UILabel lable_SelfName;

    public UILabel lable_SnatchOpposite;

    public UIButton button_HeroStrengthen;

    public UIButton button_AdjustmentTeam;

    public UIButton button_EquipStrengthen;

    public UIButton button_HeroCultivate;
    public UIButton button_Confirm;
    public UIButton button_OtherTeam;
    public UIButton button_PlayBack;

    /// <summary>
    /// Holds the enum's zero value until SetUI receives a parameter.
    /// </summary>
    EnumUIType backType;

    SnatchModule snatchModule = null;
    TournamentModule tournamentModule = null;
    EnemyTeamModule enemyModule = null;

    /// <summary>
    /// The id returned by the particle manager, kept so that OnDoDestroy deletes the same effect.
    /// </summary>
    int effectId;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theFriendTiaoZhanLoseUI;
    }


    protected override void OnLoad()
    {
        snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
        enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        tournamentModule = ModuleManager.Instance.GetModule<TournamentModule>();

        UIManager.SetButtonEventHandler(button_HeroStrengthen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroStrengthen, true);
        UIManager.SetButtonEventHandler(button_AdjustmentTeam.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AdjustmentTeam, true);
        UIManager.SetButtonEventHandler(button_EquipStrengthen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_EquipStrengthen, true);
        UIManager.SetButtonEventHandler(button_HeroCultivate.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroCultivate, true);
        UIManager.SetButtonEventHandler(button_OtherTeam.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_OtherTeam, true);
        UIManager.SetButtonEventHandler(button_PlayBack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_PlayBack, true);
        UIManager.SetButtonEventHandler(button_Confirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confirm, true);
        // The effect starts as soon as the screen loads, before SetUI or OnLoadData run.
        effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_FriendFightLose);

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    protected override void OnLoadData()
    {
        lable_SelfName.text = "" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        if (backType == EnumUIType.theTournamentUI)
        {
            lable_SnatchOpposite.text = tournamentModule.GetCurrentBattleEnemyInfo().PlayerName;
        }
        else
        {
            lable_SnatchOpposite.text = "" + enemyModule.EnemyName;
        }

        base.OnLoadData();
    }

    protected override void OnDoDestroy()
    {
        UIParticleEffectManager.Instance.DelectEffect(effectId);
        base.OnDoDestroy();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // The first parameter is read as an int and converted to the screen type. Without
            // parameters, backType keeps its previous value.
            backType =  (EnumUIType)((int)uiParams[0]);
        }
        base.SetUI(uiParams);
    }

    private void ButtonOnClick_Confirm(ButtonScript obj, object args, object param1, object param2)
    {
        // A tournament loss calls SendFindPKPlayer(false) on TournamentModule before leaving.
        // Every case then returns to the main scene with backType as the screen to open.
        if (backType == EnumUIType.theTournamentUI)
        {
            ModuleManager.Instance.GetModule<TournamentModule>().SendFindPKPlayer(false);
        }

        Game.Instance.ChangeScene(SceneName.MainScene, backType);

        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }

    private void ButtonOnClick_HeroStrengthen(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(SceneName.MainScene, EnumUIType.theHeroUI);
    }

    private void ButtonOnClick_AdjustmentTeam(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(SceneName.MainScene, EnumUIType.theTeamUI);
    }

    private void ButtonOnClick_EquipStrengthen(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(SceneName.MainScene, EnumUIType.theEquipUI);
    }

    private void ButtonOnClick_HeroCultivate(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(SceneName.MainScene, EnumUIType.theGreatSoldierUI);
    }

    private void ButtonOnClick_UpgradeBattleSoul(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(SceneName.MainScene, EnumUIType.theBattleSoulUI);
    }

    private void ButtonOnClick_OtherTeam(ButtonScript obj, object args, object param1, object param2)
    {
        if (backType == EnumUIType.theTournamentUI)
        {
            // A tournament loss takes the opponent's id, name and level from the current
            // tournament enemy. Other losses use EnemyTeamModule's id and name, with the snatch
            // module's plunder level as the third value.
            TournamentEnemyItem enemyItem = tournamentModule.GetCurrentBattleEnemyInfo();
            Game.Instance.ChangeScene(SceneName.MainScene, EnumUIType.theInitBattleTeamUI, enemyItem.PlayerId, enemyItem.PlayerName, enemyItem.PlayerLevel);
        }
        else
        {
            Game.Instance.ChangeScene(SceneName.MainScene, EnumUIType.theInitBattleTeamUI, enemyModule.EnemyID, enemyModule.EnemyName, snatchModule.CurPlunderLevel);
        }
    }

    private void ButtonOnClick_PlayBack(ButtonScript obj, object args, object param1, object param2)
    {
        // The current scene must be a BattleScene at this point. backType is handed to it before
        // the scene change.
        BattleScene scene = Game.Instance.CurrentScene as BattleScene;
        scene.SetBattleUIData(backType);


        // A tournament replay goes to the tournament scene, and every other replay goes to the
        // battle scene.
        if (backType == EnumUIType.theTournamentUI)
        {
            Game.Instance.ChangeScene(SceneName.TournamentScene);
        }
        else
        {
            Game.Instance.ChangeScene(SceneName.BattleScene);
        }

        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }
}
