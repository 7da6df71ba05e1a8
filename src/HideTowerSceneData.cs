/*
 * Builds the single monster round for a hidden tower battle from the tower module's
 * hideTowerPrototype enemy list, then registers fixed trigger ids on the current battle scene.
 * LoadBattleData fills triggerIDs, which RegisterBattleDataTrigger later reads.
 */
using System;
using UnityEngine;

public class HideTowerSceneData : BattleSceneData
{
    private TowerModule towerModule;

    #region 初始化

    public HideTowerSceneData() : base()
    {
    }

    public HideTowerSceneData(String fileName, Type sceneType, object parameter)
        : base(fileName, sceneType, parameter)
    {
    }

    #endregion

    #region 实现父类的虚方法

    protected override void LoadBattleData()
    {
        towerModule = ModuleManager.Instance.GetModule<TowerModule>();
        BattleSingleRoundData pveSingleRoundData = new BattleSingleRoundData();
        for (int i = 0; i < towerModule.hideTowerPrototype.enemyIDs.Count; i++)
        {
            int spriteProtoId = towerModule.hideTowerPrototype.enemyIDs[i];
            // A zero id leaves its slot empty, but positionIndex is still the list index, so later
            // monsters keep their slots: ids [0, 7, 9] place monsters at positions 1 and 2.
            if (spriteProtoId == 0)
                continue;
            MonsterSelfData data = new MonsterSelfData();
            data.SpritePrototypeID = spriteProtoId;
            data.camp = EnumCampType.EnumMonsterCamp;
            data.positionIndex = i;
            data.rotation = new Vector3(0, 180f, 0);
            // Monster sprite ids are position plus 7, so position 0 gets 7 and position 2 gets 9.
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
            BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
            battleScene.RegisterBattleDataTrigger(this.triggerIDs);
        }
    }

    #endregion
}
