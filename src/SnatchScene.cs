/*
 * Runs a snatch battle that can be fast-ended. Scene data is first built in preload mode. Fight
 * then reloads it with preloading off, registers triggers, and computes the whole battle up front.
 * It serialises the battle, sends it with the outcome through SnatchModule, records it in
 * BattleDataManager and announces the next round.
 */
using System;
using UnityEngine;

public class SnatchScene : FastEndBattleScene
{
    private SnatchModule snatchModule;
    private bool isPreLoad = true;
    public SnatchScene()
        : base()
    {
    }

    /// <summary>
    /// 加载场景
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();
    }

    protected override void LoadSceneData()
    {
        snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
        sceneData = new SnatchSceneData();
        SnatchSceneData smd = sceneData as SnatchSceneData;
        // The flag is copied before Load so that SnatchSceneData.PreLoadData can honour it.
        smd.isPreLoad = isPreLoad;
        sceneData.scene = this;
        sceneData.Load();
    }

    public override void RecordBattleData()
    {
        battleDataManager.LastBattleData = this.battleData;
        battleDataManager.LastBattleIsWin = IsVictory;
        battleDataManager.LastBattleType = EnumBattleType.PVP_SNATCH;
    }

    public override void OnUpdate(Single ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    #region 实现父类的虚方法

    public override void battleEnd(bool isSuccess)
    {
        if (isSuccess)
        {
            // On victory the win screen also receives the current plundered shard id.
            UIManager.Instance.OpenMutexUI(true, EnumUIType.thePlunderInfoWinUI, new object[] { EnumUIType.theTreasureSnatchUI, snatchModule.curPlundShardID });
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.thePlunderInfoLoseUI, new object[] { EnumUIType.theTreasureSnatchUI });
        }
        base.battleEnd(isSuccess);
    }
    protected override void SendDungeonStartMessage()
    {
        // The payload is the serialised battle, a '$', and then '1' for victory or '0' otherwise.
        snatchModule.SendPlunderTalismanMsg(isVictory, battleData+"$"+(isVictory?"1":"0"));
        base.SendDungeonStartMessage();
    }

    protected override EnumCampType CalculateFirstHand()
    {
        // The enemy moves first only with a strictly higher fight value; a tie goes to the hero
        // side.
        if (Utilities.CalcEnemyFightValue() > Utilities.CalcFightValue())
        {
            return EnumCampType.EnumMonsterCamp;
        }
        return EnumCampType.EnumHeroCamp;
    }

    public override Boolean CanFastEnd()
    {
        return true;
    }

    public override String GetMajorName( EnumCampType camp)
    {
        if (camp == EnumCampType.EnumHeroCamp)
        {
            return PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        }
        else if (camp == EnumCampType.EnumMonsterCamp)
        {
            // The enemy name comes from the plunder info and falls back to empty when there is
            // none.
            PlunderInfo playerInfo = snatchModule.GetPlundInfo();
            if (playerInfo != null)
                return playerInfo.Name;
            else
                return string.Empty;
        }
        return string.Empty;
    }

    #endregion

    public void Fight() {
        this.isPreLoad = false;
        AddProperty((int)EnumSceneStateType.isSkip, false);
        this.LoadSceneData();
        // Fetched here because InitBattleData, SendDungeonStartMessage and RecordBattleData below
        // all use it.
        battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();
        BattleSceneData pveBattleSceneData = this.sceneData as BattleSceneData;
        pveBattleSceneData.RegisterBattleDataTrigger();
        GameConfigData.Instance.Ignore(false);
        this.isRoundEnd = false;
        this.roundIndex++;
        this.isVictory = false;
        this.currentActionSprite = null;
        this.battleDataManager.InitBattleData();
        this.CreateSpriteBattleData();
        this.PreCalculate();
        // Must follow PreCalculate so that the string sent by SendDungeonStartMessage holds the
        // computed battle.
        this.battleData = this.battleDataManager.ToString();
        GameDebug.LogWarning(this.battleData);
        SendDungeonStartMessage();
        RecordBattleData();
        DoNotify(EnumSceneNotifyType.NextRound, roundIndex);
    }
}
