/*
 * Rebuilds both teams of a recorded battle for replay. OnLoad decodes
 * BattleDataManager.LastBattleData into the manager's enemy and self property lists before running
 * the base load. LoadBattleData turns the enemy list into one monster round, and
 * LoadSelfBattleData turns the self list into heroDataList. Each sprite keeps the prototype id and
 * position stored in its PropertyData.
 */
using System;
using UnityEngine;

/// <summary>
/// 回放场景数据队列
/// </summary>
public class PlayBackSceneData : BattleSceneData
{
    private BattleDataManager battleDataManager;
    #region 初始化

    public PlayBackSceneData() : base()
    {
    }

    public PlayBackSceneData(String fileName, Type sceneType, object parameter)
        : base(fileName, sceneType, parameter)
    {
    }

    #endregion

    #region 实现父类的虚方法

    /// <summary>
    /// 加载此战斗场景的数据
    /// </summary>
    protected override void OnLoad()
    {
        // The overrides below read battleDataManager, so it is fetched and filled before
        // base.OnLoad runs.
        battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();
        battleDataManager.ToBattleData(battleDataManager.LastBattleData);
        base.OnLoad(); 
    }

    protected override void LoadBattleData()
    {
        BattleSingleRoundData pveSingleRoundData = new BattleSingleRoundData();
        for (int j = 0; j < battleDataManager.enemyPropertiesLists.Count; j++)
        {
            PropertyData spriteData = battleDataManager.enemyPropertiesLists[j];
            PlayBackSelfData data = new PlayBackSelfData();
            data.propertyData = spriteData;
            data.SpritePrototypeID = (int)spriteData.intPropertyList[(int)EnumSpriteProperties.SpritePrototypeId].Content;
            data.camp = EnumCampType.EnumMonsterCamp;
            // Position comes from the recorded properties, not from list order; enemy sprite ids
            // are position plus 7, so position 3 gives 10.
            data.positionIndex = (int)spriteData.intPropertyList[(int)EnumSpriteProperties.PositionIndex].Content;
            data.rotation = new Vector3(0f, 180f, 0f);
            data.spriteID = data.positionIndex + 1 + 6;
            data.data = new MonsterItemData(data.spriteID, data.SpritePrototypeID);
            pveSingleRoundData.monsterDataList.Add(data);
        }
        this.AddPVESingleRoundData(pveSingleRoundData);
        this.triggerIDs = "10132";
    }

    protected override void LoadSelfBattleData()
    {
        for (int j = 0; j < battleDataManager.selfPropertiesLists.Count; j++)
        {
            PropertyData spriteData = battleDataManager.selfPropertiesLists[j];
            PlayBackSelfData data = new PlayBackSelfData();
            // The recorded PropertyData is kept on the sprite data alongside the fields derived
            // from it.
            data.propertyData = spriteData;
            data.SpritePrototypeID = (int)spriteData.intPropertyList[(int)EnumSpriteProperties.SpritePrototypeId].Content;
            data.camp = EnumCampType.EnumHeroCamp;
            data.positionIndex = (int)spriteData.intPropertyList[(int)EnumSpriteProperties.PositionIndex].Content;
            data.rotation = Vector3.zero;
            // Hero sprite ids are position plus 1 and heroes use rotation zero, so for positions 0
            // to 5 their ids 1–6 stay apart from enemy ids 7–12.
            data.spriteID = data.positionIndex + 1;
            data.data = new MonsterItemData(data.spriteID, data.SpritePrototypeID);
            this.heroDataList.Add(data);
        }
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
