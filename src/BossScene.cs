/// <summary>
/// World boss fight (scene 10). Loaded as a scene it replays the fight like the other battles;
/// Fight runs the same calculation without loading the scene, for the auto attack of the boss
/// screen. Either way the damage the hero camp dealt is sent to BossModule.
/// </summary>
public class BossScene : FastEndBattleScene
{
    private BossModule bossModule;
    private bool isPreLoad = true;

    protected override void OnLoad()
    {
        bossModule = ModuleManager.Instance.GetModule<BossModule>();
        base.OnLoad();
    }

    protected override void LoadSceneData()
    {
        sceneData = new BossSceneData();
        BossSceneData data = sceneData as BossSceneData;
        data.isPreLoad = isPreLoad;
        sceneData.scene = this;
        sceneData.Load();
    }

    protected override void SendDungeonStartMessage()
    {
        bossModule.ChallengeBoss((long)battleDataManager.allDamages[(int)EnumCampType.EnumHeroCamp]);
        base.SendDungeonStartMessage();
    }

    /// <summary>
    /// The boss battle's end screen with the damage the hero camp dealt; its back button returns to the main city with
    /// the boss screen open.
    /// </summary>
    public override void battleEnd(bool isSuccess)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theBossRewardUI, battleDataManager.allDamages[(int)EnumCampType.EnumHeroCamp]);
        base.battleEnd(isSuccess);
    }

    public override bool CanFastEnd()
    {
        return true;
    }

    /// <summary>
    /// Calculates one fight without sprites or scene (the scene data skips its preload) and sends
    /// its damage, as SnatchScene.Fight does for a raid.
    /// </summary>
    public void Fight()
    {
        isPreLoad = false;
        bossModule = ModuleManager.Instance.GetModule<BossModule>();
        LoadSceneData();
        battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();
        BattleSceneData battleSceneData = sceneData as BattleSceneData;
        battleSceneData.RegisterBattleDataTrigger();
        GameConfigData.Instance.Ignore(false);
        isRoundEnd = false;
        roundIndex++;
        isVictory = false;
        currentActionSprite = null;
        battleDataManager.InitBattleData();
        CreateSpriteBattleData();
        PreCalculate();
        battleData = battleDataManager.ToString();
        GameDebug.LogWarning(battleData);
        SendDungeonStartMessage();
    }
}
