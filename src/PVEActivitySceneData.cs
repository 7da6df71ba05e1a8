/*
 * Builds the enemy rounds for an activity dungeon battle from the ActiveDungeonPrototype chosen by
 * PVEModule.CurrBattleActivityLevel, one BattleSingleRoundData per EnemyID entry, and stores that
 * prototype in basePrototype. RegisterBattleDataTrigger then registers the trigger ids set by
 * LoadBattleData, first on the current scene and then on it as a BattleScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 活动PVE场景数据队列
/// </summary>
public class PVEActivitySceneData : BattleSceneData
{
    #region 初始化
    public PVEActivitySceneData()
        : base()
    {
    }

    public PVEActivitySceneData(String fileName, Type sceneType, object parameter)
        : base(fileName, sceneType, parameter)
    {
    }
    #endregion

    #region 实现父类的虚方法

    protected override void LoadBattleData()
    {
        PVEModule module = ModuleManager.Instance.GetModule<PVEModule>();
        ActiveDungeonPrototype elitePrototype = PrototypeManager.Instance.GetPrototype<ActiveDungeonPrototype>(module.CurrBattleActivityLevel);
        basePrototype = elitePrototype;
        for (int i = 0; i < elitePrototype.EnemyID.Count; i++)
        {
            BattleSingleRoundData pveSingleRoundData = new BattleSingleRoundData();
            // Each EnemyID entry is a comma-separated list of sprite prototype ids for one round;
            // int.Parse throws on any non-numeric item.
            List<String> enemyDatas = Utilities.SplitString(elitePrototype.EnemyID[i], ',');
            for (int j = 0, size = enemyDatas.Count; j < size; j++)
            {
                int spriteProtoId = int.Parse(enemyDatas[j]);
                if (spriteProtoId == 0)
                    continue;
                MonsterSelfData data = new MonsterSelfData();
                data.SpritePrototypeID = spriteProtoId;
                data.camp = EnumCampType.EnumMonsterCamp;
                // The position is the index in the split list, so skipped zeros keep their slots:
                // "0,5,6" yields positions 1 and 2 with sprite ids 8 and 9.
                data.positionIndex = j;
                data.rotation = new Vector3(0, 180f, 0);
                data.spriteID = data.positionIndex + 1 + 6;
                data.data = new MonsterItemData(data.spriteID, spriteProtoId);
                pveSingleRoundData.monsterDataList.Add(data);
            }
            this.AddPVESingleRoundData(pveSingleRoundData);
        }
        this.triggerIDs = "10132";
    }

    public override void RegisterBattleDataTrigger()
    {
        if (this.triggerIDs != string.Empty)
        {
            Game.Instance.CurrentScene.RegisterTrigger(this.triggerIDs);
            BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
            battleScene.RegisterBattleDataTrigger(this.triggerIDs);
        }
    }
    #endregion
}
