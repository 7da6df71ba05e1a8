/// <summary>
/// Activity dungeon fight for the boss and night activities (the other activity dungeons use
/// PVEActivityTreeScene): the waves come from the activity level, and the result with the damage
/// the hero camp dealt goes to PVEModule.
/// </summary>
public class PVEActivityScene : FastEndBattleScene
{
    private PVEModule pveModule;

    protected override void OnLoad()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        base.OnLoad();
    }

    protected override void LoadSceneData()
    {
        sceneData = new PVEActivitySceneData();
        sceneData.scene = this;
        sceneData.Load();
    }

    protected override void OnPlayBackgroundAudio()
    {
        ActiveDungeonPrototype prototype = PrototypeManager.Instance.GetPrototype<ActiveDungeonPrototype>(pveModule.CurrBattleActivityLevel);
        if (prototype.SoundID != 0)
        {
            AudioManager.Instance.PlayGameAudio(prototype.SoundID);
        }
        else
        {
            base.OnPlayBackgroundAudio();
        }
    }

    protected override void SendDungeonStartMessage()
    {
        pveModule.SendDungeonActivityStartMessage(isVictory, roundIndex + 1, (int)battleDataManager.allDamages[(int)EnumCampType.EnumHeroCamp]);
        base.SendDungeonStartMessage();
    }

    public override void battleEnd(bool isSuccess)
    {
        UIManager.Instance.CloseAllUI();
        if (isSuccess)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBattleOverWinUI, new object[] { EnumPVEType.activity });
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBattleOverLoseUI, new object[] { EnumPVEType.activity });
            UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PveFightLose, null);
        }
        base.battleEnd(isSuccess);
    }

    public override bool CanFastEnd()
    {
        return true;
    }
}
