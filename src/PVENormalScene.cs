/*
 * Normal-dungeon battle scene with special handling for level 10101 and the newbie guide. On load
 * it sets the static BattleDataManager.bodySkillHP to 25 for that level and allows fast end only
 * if the level is already passed. While the guide's gameLevelID is below 10101, no start message
 * is sent; a 10 ms timer posts a "battle_MessageBack" notification instead. A win on scene 10101
 * before 10102 is passed returns straight to the main city level UI.
 */
using System;

public class PVENormalScene : FastEndBattleScene
{
    private PVEModule pveModule;
    /// <summary>
    /// Fixed at load time, so passing the level during this battle does not change it.
    /// </summary>
    private bool canFastEnd;

    protected override void OnLoad()
    {
        this.pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        if (this.pveModule.currBattleSmallLevel == 10101)
        {
            BattleDataManager.bodySkillHP = 25f;
        }
        this.canFastEnd = this.pveModule.IsPassPveSmall();
        base.OnLoad();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    protected override void OnPlayBackgroundAudio()
    {
        // A SoundID of 0 falls back to the base background audio.
        DungeonPrototype prototype = PrototypeManager.Instance.GetPrototype<DungeonPrototype>(this.pveModule.currBattleSmallLevel);
        if (prototype.SoundID != 0)
        {
            AudioManager.Instance.PlayGameAudio(prototype.SoundID);
        }
        else
        {
            base.OnPlayBackgroundAudio();
        }
    }

    protected override void OnRelease()
    {
        // Reset on every release because the field is static, so the 25 set for level 10101 does
        // not carry into later battles.
        BattleDataManager.bodySkillHP = 0f;
        base.OnRelease();
    }

    public override void battleEnd(bool isSuccess)
    {
        if (isSuccess)
        {
            UIManager.Instance.CloseAllUI();
            // On a win, returns to the main city and its PVE level UI when the scene is 10101 and
            // 10102 has not been passed. Any other win shows the win UI with false as the first
            // argument, unlike the loss branch.
            if (Game.Instance.ChangeSceneId == 10101 && !this.pveModule.IsPassPveSmall(10102, 1))
            {
                Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.thePVELevelUI, new object[0]);
            }
            else
            {
                HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theBattleOverWinUI, new object[]{
                    EnumPVEType.normal
                });
            }
        }
        else
        {
            UIManager.Instance.CloseAllUI();
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBattleOverLoseUI, new object[]{
                EnumPVEType.normal
            });
            UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PveFightLose, null);
        }
        NewbieGuideModule module = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        // A guide level below 1 is raised to 10101 after either outcome, so the next
        // SendDungeonStartMessage takes the sending branch.
        if (module.gameLevelID < 1)
        {
            module.gameLevelID = 10101;
        }
        base.battleEnd(isSuccess);
    }

    protected override void SendDungeonStartMessage()
    {
        NewbieGuideModule module = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        if (module.gameLevelID < 10101)
        {
            // The start message is not sent on this branch; only the notification from
            // DoNotSendMessageBack follows, 10 milliseconds later.
            CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, 10L, new EventHandler<CountDownTimeEventArgs>(this.DoNotSendMessageBack), null);
        }
        else
        {
            PVEModule module2 = ModuleManager.Instance.GetModule<PVEModule>();
            module2.SendDungeonStartMessage(this.isVictory, this.roundIndex + 1);
            base.SendDungeonStartMessage();
        }
    }

    public void DoNotSendMessageBack(object obj, CountDownTimeEventArgs args)
    {
        Notification notification = new Notification("battle_MessageBack", this, null);
        notification.Send(false);
    }

    public override bool CanFastEnd()
    {
        return this.canFastEnd;
    }
}
