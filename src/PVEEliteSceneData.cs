/*
 * Builds the enemy rounds for an elite dungeon battle: the DungeonElitePrototype picked by
 * PVEModule.CurrBattleEliteLevel becomes basePrototype, and each of its EnemyID strings becomes
 * one BattleSingleRoundData, added in order. RegisterBattleDataTrigger later registers the
 * triggerIDs set here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 精英PVE场景数据队列
/// </summary>
public class PVEEliteSceneData : BattleSceneData
{
    #region 初始化
    public PVEEliteSceneData()
        : base()
    {
    }

    public PVEEliteSceneData(String fileName, Type sceneType, object parameter)
        : base(fileName, sceneType, parameter)
    {
    }
    #endregion

    #region 实现父类的虚方法

    protected override void LoadBattleData()
    {
        PVEModule module = ModuleManager.Instance.GetModule<PVEModule>();

        DungeonElitePrototype elitePrototype = PrototypeManager.Instance.GetPrototype<DungeonElitePrototype>(module.CurrBattleEliteLevel);
        basePrototype = elitePrototype;
        for (int i = 0; i < elitePrototype.EnemyID.Count; i++)
        {
            BattleSingleRoundData pveSingleRoundData = new BattleSingleRoundData();
            // One round per entry; its items are parsed with int.Parse, so a non-numeric item
            // throws and aborts loading.
            List<String> enemyDatas = Utilities.SplitString(elitePrototype.EnemyID[i], ',');
            for (int j = 0, size = enemyDatas.Count; j < size; j++)
            {
                int spriteProtoId = int.Parse(enemyDatas[j]);
                if (spriteProtoId == 0)
                    continue;
                MonsterSelfData data = new MonsterSelfData();
                data.SpritePrototypeID = spriteProtoId;
                data.camp = EnumCampType.EnumMonsterCamp;
                data.positionIndex = j;
                data.rotation = new Vector3(0, 180f, 0);
                // Sprite id is position plus 7, and a zero prototype id skips only its own slot,
                // so "4,0,6" gives sprite ids 7 and 9.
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
            // The current scene must be a BattleScene here, since the result of the as-cast is
            // used without a check.
            Game.Instance.CurrentScene.RegisterTrigger(this.triggerIDs);
            BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
            battleScene.RegisterBattleDataTrigger(this.triggerIDs);
        }
    }
    #endregion
}
