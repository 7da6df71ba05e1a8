/*
 * Builds the enemy team for a snatch battle from EnemyTeamModule. Each nonzero hero id in the
 * troops list becomes a HeroSelfData in one monster round, with the matching EnemyItemData as its
 * data. Enemy friendship, equipment and treasure bonuses are refreshed afterwards. PreLoadData
 * runs the base preload only while isPreLoad is true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 抢夺场景数据队列
/// </summary>
public class SnatchSceneData : BattleSceneData
{
    #region 初始化
    /// <summary>
    /// Set by SnatchScene before Load; Fight clears it so the second load skips preloading.
    /// </summary>
    public bool isPreLoad = true;
    public SnatchSceneData()
        : base()
    {
    }

    public SnatchSceneData(String fileName, Type sceneType, object parameter)
        : base(fileName, sceneType, parameter)
    {
    }
    #endregion

    #region 实现父类的虚方法

    protected override void LoadBattleData()
    {
        EnemyTeamModule snatchModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();

        Dictionary<long,EnemyItemData> battleheroitemlist = snatchModule.GetBattleHeroList();

        BattleSingleRoundData pveSingleRoundData = new BattleSingleRoundData();

        for (int i = 0; i < snatchModule.GetTroopsHeroList().Count; i++)
        {
            // Zero ids leave empty slots; any other id must be a key of GetBattleHeroList, or the
            // lookup throws KeyNotFoundException.
            long spriteId = snatchModule.GetTroopsHeroList()[i];
            if (spriteId == 0)
                continue;
            HeroSelfData data = new HeroSelfData();
            EnemyItemData heroitem = battleheroitemlist[spriteId];

            data.SpritePrototypeID = heroitem.heroPrototype.PrototypeId;
            data.camp = EnumCampType.EnumMonsterCamp;
            data.positionIndex = i;
            data.rotation = new Vector3(0, 180f, 0);
            // Slot index i gives sprite id i + 7, so the third troop slot gets 9.
            data.spriteID = data.positionIndex + 1 + 6;
            // The enemy's own item data is used directly rather than a new MonsterItemData.
            data.data = heroitem;
            data.heroID = spriteId;
            pveSingleRoundData.monsterDataList.Add(data);
        }
       FriendshipModule friendModel = ModuleManager.Instance.GetModule<FriendshipModule>();
       friendModel.RefreshEnemyFriendshipProperties();
       friendModel.RefreshEnemyEquipFriendship();
       friendModel.RefreshEnemyTreasureFriendship();

        this.AddPVESingleRoundData(pveSingleRoundData);

        this.triggerIDs = "10132";
    }

    public override void RegisterBattleDataTrigger()
    {
        if  (this.triggerIDs!=string.Empty)
        {
             Game.Instance.CurrentScene.RegisterTrigger(this.triggerIDs);
             BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
             battleScene.RegisterBattleDataTrigger(this.triggerIDs);
        }
    }

    public override void PreLoadData()
    {
        if (this.isPreLoad)
        {
            base.PreLoadData();
        }
    }
    #endregion
}
