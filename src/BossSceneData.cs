/*
 * Replaces the dungeon-driven loading of BattleSceneData with a boss fight. The fight has a single
 * round with one monster in slot 1, and the player's troop heroes get an attack bonus from
 * BossModule. Trigger "10132" is registered without a camera fade, and preloading can be switched
 * off through isPreLoad.
 */
using System;
using UnityEngine;

public class BossSceneData : BattleSceneData
{
    public BossSceneData()
    {
    }

    public BossSceneData(string fileName, Type sceneType, object parameter)
    {
    }

    protected override void LoadBattleData()
    {
        BattleSingleRoundData battleSingleRoundData = new BattleSingleRoundData();
        MonsterSelfData monsterSelfData = new MonsterSelfData();
        // Default boss prototype. The festival check below replaces it with 10196281 only while
        // the current festival type is chunjie.
        int bossPrototypeID = 10199999;
        OfficialFestivalModule module = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
        EnumOfficialFestivalType currFestivalType = module.GetCurrFestivalType();
        if (currFestivalType == EnumOfficialFestivalType.chunjie){
            bossPrototypeID = 10196281;
        }
        monsterSelfData.SpritePrototypeID = bossPrototypeID;
        monsterSelfData.camp = EnumCampType.EnumMonsterCamp;
        monsterSelfData.positionIndex = 1;
        monsterSelfData.rotation = new Vector3(0f, 180f, 0f);
        // Slot 1 gives spriteID 1 + 1 + 6 = 8, the same monster numbering BattleSceneData uses.
        monsterSelfData.spriteID = monsterSelfData.positionIndex + 1 + 6;
        monsterSelfData.data = new BossItemData(monsterSelfData.spriteID, bossPrototypeID);
        battleSingleRoundData.monsterDataList.Add(monsterSelfData);
        this.AddPVESingleRoundData(battleSingleRoundData);
        this.triggerIDs = "10132";
    }

    protected override void LoadSelfBattleData()
    {
        BattleTeamModule module = ModuleManager.Instance.GetModule<BattleTeamModule>();
        HeroModule module2 = ModuleManager.Instance.GetModule<HeroModule>();
        BossModule module3 = ModuleManager.Instance.GetModule<BossModule>();
        for (int i = 0; i<module.GetTroopsHeroList().Count; i++){
            long heroID = module.GetTroopsHeroList()[i];
            if (heroID != 0L){
                HeroSelfData heroSelfData = new HeroSelfData();
                // BossModule's attackBouns is divided by 100, so 50 becomes 0.5, and
                // HeroSelfData.Attack then multiplies attack by 1.5.
                heroSelfData.attackBouns = module3.attackBouns / 100f;
                heroSelfData.SpritePrototypeID = module.GetHeroItemData(heroID).TemplateId;
                heroSelfData.camp = EnumCampType.EnumHeroCamp;
                heroSelfData.spriteID = i + 1;
                heroSelfData.positionIndex = i;
                heroSelfData.rotation = Vector3.zero;
                heroSelfData.data = module2.GetHeroItemData(heroID);
                heroSelfData.heroID = heroID;
                this.heroDataList.Add(heroSelfData);
            }
        }
    }

    /// <summary>
    /// Same registration as the base class, but with no camera fade.
    /// </summary>
    public override void RegisterBattleDataTrigger()
    {
        if (this.triggerIDs != string.Empty){
            this.scene.RegisterTrigger(this.triggerIDs);
            BattleScene battleScene = (BattleScene)this.scene;
            battleScene.RegisterBattleDataTrigger(this.triggerIDs);
        }
    }

    /// <summary>
    /// When isPreLoad is false, nothing is pooled and this method creates no "battleScene" pool.
    /// </summary>
    public override void PreLoadData()
    {
        if (this.isPreLoad){
            base.PreLoadData();
        }
    }

    /// <summary>
    /// Defaults to true. It has to be false before OnLoad runs for preloading to be skipped.
    /// </summary>
    public bool isPreLoad = true;
}
