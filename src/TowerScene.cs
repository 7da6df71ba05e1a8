/// <summary>
/// Tower PVE battle: the TowerModule is fetched on load, and background audio uses the tower's
/// sound id. When the result is sent, the module receives the dead count, lost HP over total HP,
/// the turn count and the outcome. battleEnd closes all UI and opens the tower win or lose UI,
/// adding a particle effect on a loss.
/// </summary>
public class TowerScene : NormalBattleScene
{
	private TowerModule towerModule;
	
	 
	// Use this for initialization
	protected override void OnLoad()
    {
        towerModule = ModuleManager.Instance.GetModule<TowerModule>();

		base.OnLoad();
    }

	protected override void LoadSceneData()
	{
		sceneData = new TowerSceneData();
		sceneData.scene = this;
		sceneData.Load();
	}


	public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }


    protected override void OnPlayBackgroundAudio()
    {
        // A sound id of 0 falls back to a fixed default track.
        if (towerModule.towerPrototype.SoundID != 0)
        {
            AudioManager.Instance.PlayGameAudio(towerModule.towerPrototype.SoundID);
        }
        else
        {
            AudioManager.Instance.PlayGameAudio(1031202);
        }
    }

	protected override void OnRelease()
    {
        base.OnRelease();
    }

	protected override void SendDungeonStartMessage()
	{
        towerModule.ChallenegeTower(this.battleDataManager.selfDeadCount, this.battleDataManager.totalLossHP / this.battleDataManager.totalHP,this.battleDataManager.AllTurnCount, isVictory);
        base.SendDungeonStartMessage();
	}

	public override void battleEnd(bool isSuccess)
	{
		
		// All open UI is closed before the result screen, which receives the normal tower battle
		// type.
		UIManager.Instance.CloseAllUI();
		
		if (isSuccess)
		{
			UIManager.Instance.OpenMutexUI(true,EnumUIType.theTowerBattleOverWinUI,EnumTowerBattleType.normal);
		}
		else
		{
			UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PveFightLose);
			UIManager.Instance.OpenMutexUI(true,EnumUIType.theTowerBattleOverLoseUI,EnumTowerBattleType.normal);
		}
		
		base.battleEnd(isSuccess);

	}
}
