/*
 * Sets up a test battle: monsters come from a fixed DungeonPrototype id and one fixed hero is
 * added, and every sprite gets a base HP of 1000000000. OnLoad replaces the base load entirely and
 * calls LoadBattleData itself. It then registers the hero's item data with HeroModule as test data
 * and as the major hero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestBattleSceneData : BattleSceneData
{
    #region 初始化

    public TestBattleSceneData()
        : base()
    {
    }

    public TestBattleSceneData(String fileName, Type sceneType, object parameter)
        : base(fileName, sceneType, parameter)
    {
    }

    #endregion

    #region 实现父类的虚方法

    protected override void OnLoad() {
        // Only this override's steps run; base.OnLoad is never called here.
        LoadBattleData();
        HeroSelfData heroSelfData = new HeroSelfData();
        heroSelfData.SpritePrototypeID = 1042101;
        heroSelfData.camp = EnumCampType.EnumHeroCamp;
        // Sprite id 2 follows the hero rule of position plus 1 for position 1.
        heroSelfData.spriteID = 2;
        heroSelfData.positionIndex = 1;
        heroSelfData.rotation = Vector3.zero;
        heroSelfData.data = HeroItemData.GetHeroItemData(10431, 1042101);
        heroSelfData.heroID = 10431;
        heroSelfData.data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.HP, 1000000000);
        heroDataList.Add(heroSelfData);
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        // HeroModule receives the same item data object placed on heroSelfData, keyed by its
        // heroID.
        heroModule.SetTestHeroItemData(heroSelfData.heroID,heroSelfData.data as HeroItemData);
        heroModule.majorHeroId = 10431;
    }

    protected override void LoadBattleData() {
        HeroModule module = ModuleManager.Instance.GetModule<HeroModule>();
        int testId = 10109998;
        if (module.currentBattleType == EnumBattleType.MethodEditor) {
            testId = 10109998;
        }
        DungeonPrototype pvpPrototype = PrototypeManager.Instance.GetPrototype<DungeonPrototype>(testId);
        for (int i = 0; i < pvpPrototype.EnemyID.Count; i++) {
            BattleSingleRoundData pveSingleRoundData = new BattleSingleRoundData();
            List<String> enemyDatas = Utilities.SplitString(pvpPrototype.EnemyID[i], ',');
            for (int j = 0, size = enemyDatas.Count; j < size; j++) {
                // Same format as dungeon data: comma-separated ids per round, with zeros skipped
                // and their slots kept.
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
                // Base HP is overridden after MonsterItemData is built, for every monster in every
                // round.
                data.data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.HP, 1000000000);
                pveSingleRoundData.monsterDataList.Add(data);
            }
            this.AddPVESingleRoundData(pveSingleRoundData);
        }
        // Trigger ids are set only for the Test battle type; other types keep whatever triggerIDs
        // already holds, and RegisterBattleDataTrigger skips registration when that is empty.
        if (module.currentBattleType == EnumBattleType.Test) {
            this.triggerIDs = pvpPrototype.StoryID;
        }
    }

    public override void RegisterBattleDataTrigger()
    {
        if (this.triggerIDs != string.Empty) {
            Game.Instance.CurrentScene.RegisterTrigger(this.triggerIDs);
            BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
            battleScene.RegisterBattleDataTrigger(this.triggerIDs);
        }
    }

    #endregion
}
