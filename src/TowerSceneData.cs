/*
 * Builds the single monster round for a tower climb from the enemy list of
 * TowerModule.towerPrototype and registers fixed trigger ids on the current battle scene. The list
 * index is each monster's position, and LoadBattleData fills the triggerIDs that
 * RegisterBattleDataTrigger reads.
 */
using System;
using UnityEngine;

/// <summary>
/// 闯塔场景数据队列
/// </summary>
public class TowerSceneData : BattleSceneData
{
    private TowerModule towerModule;

    #region 初始化

    public TowerSceneData() : base()
    {
    }

    public TowerSceneData(String fileName, Type sceneType, object parameter)
        : base(fileName, sceneType, parameter)
    {
    }

    #endregion

    #region 实现父类的虚方法

    protected override void LoadBattleData()
    {
        towerModule = ModuleManager.Instance.GetModule<TowerModule>();
        BattleSingleRoundData pveSingleRoundData = new BattleSingleRoundData();
        for (int i = 0; i < towerModule.towerPrototype.enemyIDs.Count; i++)
        {
            int spriteProtoId = towerModule.towerPrototype.enemyIDs[i];
            // Zero entries are skipped but still use up a position index, so [5, 0, 6] places
            // monsters at positions 0 and 2.
            if (spriteProtoId == 0)
                continue;
            MonsterSelfData data = new MonsterSelfData();
            data.SpritePrototypeID = spriteProtoId;
            data.camp = EnumCampType.EnumMonsterCamp;
            data.positionIndex = i;
            data.rotation = new Vector3(0, 180f, 0);
            // Position 0 gets sprite id 7, and position 2 gets 9.
            data.spriteID = data.positionIndex + 1 + 6;
            data.data = new MonsterItemData(data.spriteID, spriteProtoId);
            pveSingleRoundData.monsterDataList.Add(data);
        }

        this.AddPVESingleRoundData(pveSingleRoundData);
        this.triggerIDs = "10132";
    }

    public override void RegisterBattleDataTrigger()
    {
        if (this.triggerIDs != string.Empty)
        {
            Game.Instance.CurrentScene.RegisterTrigger(this.triggerIDs);
            // Requires the current scene to be a BattleScene; the cast is not checked.
            BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
            battleScene.RegisterBattleDataTrigger(this.triggerIDs);
        }
    }

    #endregion
}
