/// <summary>
/// Hidden tower stage: one wave from TowerModule's hidden tower prototype; the result is sent to
/// the tower module and shown on the tower result screens.
/// </summary>
public class HideTowerScene : NormalBattleScene
{
    private TowerModule towerModule;

    protected override void OnLoad()
    {
        towerModule = ModuleManager.Instance.GetModule<TowerModule>();
        base.OnLoad();
    }

    protected override void LoadSceneData()
    {
        sceneData = new HideTowerSceneData();
        sceneData.scene = this;
        sceneData.Load();
    }

    protected override void SendDungeonStartMessage()
    {
        towerModule.ChallenegeHideTower(isVictory);
        base.SendDungeonStartMessage();
    }

    public override void battleEnd(bool isSuccess)
    {
        UIManager.Instance.CloseAllUI();
        if (isSuccess)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theTowerBattleOverWinUI, EnumTowerBattleType.hide);
        }
        else
        {
            UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PveFightLose);
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theTowerBattleOverLoseUI, EnumTowerBattleType.hide);
        }
        base.battleEnd(isSuccess);
    }
}
