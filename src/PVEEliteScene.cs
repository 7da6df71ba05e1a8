/*
 * Elite-dungeon battle scene. It caches PVEModule on load, plays the elite level's sound when one
 * is set, and loads its data through PVEEliteSceneData. It reports the result with the round
 * number, and at battle end it closes all UI and opens the win or lose screen tagged as elite.
 */
using UnityEngine;

public class PVEEliteScene : TrusteeshipBattleScene
{
    private PVEModule pveModule;

    protected override void OnLoad()
    {
        this.pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        base.OnLoad();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    protected override void OnPlayBackgroundAudio()
    {
        // A SoundID of 0 falls back to the base background audio.
        DungeonElitePrototype prototype = PrototypeManager.Instance.GetPrototype<DungeonElitePrototype>(this.pveModule.CurrBattleEliteLevel);
        if (prototype.SoundID != 0)
        {
            AudioManager.Instance.PlayGameAudio(prototype.SoundID);
        }
        else
        {
            base.OnPlayBackgroundAudio();
        }
    }

    protected override void LoadSceneData()
    {
        this.sceneData = new PVEEliteSceneData();
        this.sceneData.scene = this;
        this.sceneData.Load();
    }

    /// <summary>
    /// All UI is closed first so that the result screen opens on its own. A loss also plays the PVE
    /// lose particle effect.
    /// </summary>
    public override void battleEnd(bool isSuccess)
    {
        UIManager.Instance.CloseAllUI();
        if (isSuccess)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBattleOverWinUI, new object[]{
                EnumPVEType.elite
            });
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBattleOverLoseUI, new object[]{
                EnumPVEType.elite
            });
            UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PveFightLose, null);
        }
        base.battleEnd(isSuccess);
    }

    protected override void SendDungeonStartMessage()
    {
        this.pveModule.SendDungeonEliteStartMessage(this.isVictory, this.roundIndex + 1);
        base.SendDungeonStartMessage();
    }
}
