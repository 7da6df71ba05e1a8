/*
 * Builds the enemy rounds for a special hidden level from the DungeonPrototype of
 * PVEModule.currBattleSmallLevel, one round per EnemyID string, and takes its trigger ids from the
 * prototype's StoryID. Triggers are registered on the scene field, which SpecialHideScene sets
 * before calling Load, instead of on Game.Instance.CurrentScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialHideSceneData : BattleSceneData
{
    #region 初始化

    public SpecialHideSceneData() : base()
    {
    }

    public SpecialHideSceneData(String fileName, Type sceneType, object parameter)
        : base(fileName, sceneType, parameter)
    {
    }

    #endregion

    #region 实现父类的虚方法

    protected override void LoadBattleData()
    {
        PVEModule module = ModuleManager.Instance.GetModule<PVEModule>();

        DungeonPrototype elitePrototype = PrototypeManager.Instance.GetPrototype<DungeonPrototype>(module.currBattleSmallLevel);
        basePrototype = elitePrototype;
        for (int i = 0; i < elitePrototype.EnemyID.Count; i++)
        {
            BattleSingleRoundData pveSingleRoundData = new BattleSingleRoundData();
            List<String> enemyDatas = Utilities.SplitString(elitePrototype.EnemyID[i], ',');
            for (int j = 0, size = enemyDatas.Count; j < size; j++)
            {
                // int.Parse throws on a non-numeric item; zero items leave their slot empty, so
                // "0,8" puts one monster at position 1 with sprite id 8.
                int spriteProtoId = int.Parse(enemyDatas[j]);
                if (spriteProtoId == 0)
                    continue;
                MonsterSelfData data = new MonsterSelfData();
                data.SpritePrototypeID = spriteProtoId;
                data.camp = EnumCampType.EnumMonsterCamp;
                data.positionIndex = j;
                data.rotation = new Vector3(0, 180f, 0);
                data.spriteID = data.positionIndex + 1 + 6;
                data.data = new MonsterItemData(data.spriteID, spriteProtoId);
                pveSingleRoundData.monsterDataList.Add(data);
            }

            this.AddPVESingleRoundData(pveSingleRoundData);
        }

        // Unlike the fixed trigger ids used by the other battle data, these come from the level's
        // StoryID.
        this.triggerIDs = elitePrototype.StoryID;
    }

    public override void RegisterBattleDataTrigger()
    {
        if (this.triggerIDs != string.Empty)
        {
            scene.RegisterTrigger(this.triggerIDs);
            // scene must be a BattleScene, because the cast result is used unchecked.
            BattleScene battleScene = scene as BattleScene;
            battleScene.RegisterBattleDataTrigger(this.triggerIDs);
        }
    }

    #endregion
}
