/*
 * Builds the battle data a PVE scene needs before it starts. OnLoad fills pveData with one round
 * per EnemyID entry of the current dungeon, fills heroDataList from the player's troop list, and
 * then PreLoadData walks every sprite's skills and their methods. That walk collects distinct
 * effect names and prefab paths and pre-spawns them into an object pool named "battleScene", which
 * OnRelease destroys. PreLoadData reads both lists, so both loaders must run before it.
 * RegisterBattleDataTrigger later hands the triggerIDs chosen during loading to the owning scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class BattleSceneData : SceneData
{
    public BattleSceneData()
    {
    }

    public BattleSceneData(string fileName, Type sceneType, object parameter)
    {
    }

    /// <summary>
    /// Returns the name of the prototype that LoadBattleData stored, or an empty string when no
    /// load has set basePrototype yet.
    /// </summary>
    public string DungeonName()
    {
        if (this.basePrototype == null){
            return string.Empty;
        }
        return this.basePrototype.Name;
    }

    /// <summary>
    /// Reads the current small level from PVEModule, looks up its DungeonPrototype and turns each
    /// EnemyID string into one round. Each string is a comma-separated list of monster IDs, and an
    /// ID's index in that list is its slot. For "0,1001,0" only slot 1 gets a monster. A zero skips
    /// its slot without shifting later indices. A non-numeric entry makes int.Parse throw.
    /// </summary>
    protected virtual void LoadBattleData()
    {
        PVEModule module = ModuleManager.Instance.GetModule<PVEModule>();
        DungeonPrototype prototype = PrototypeManager.Instance.GetPrototype<DungeonPrototype>(module.currBattleSmallLevel);
        this.basePrototype = prototype;
        for (int i = 0; i<prototype.EnemyID.Count; i++){
            BattleSingleRoundData battleSingleRoundData = new BattleSingleRoundData();
            List<string> list = Utilities.SplitString(prototype.EnemyID[i], ',');
            for (int j = 0; j<list.Count; j++){
                int monsterID = int.Parse(list[j]);
                if (monsterID != 0){
                    MonsterSelfData monsterSelfData = new MonsterSelfData();
                    monsterSelfData.SpritePrototypeID = monsterID;
                    monsterSelfData.camp = EnumCampType.EnumMonsterCamp;
                    monsterSelfData.positionIndex = j;
                    // Turns monsters 180 degrees about Y, the reverse of the zero rotation that
                    // heroes get in LoadSelfBattleData.
                    monsterSelfData.rotation = new Vector3(0f, 180f, 0f);
                    // Monster slot j gets sprite ID j + 7, so slot 0 gets 7 and slot 1 gets 8.
                    // Heroes use slot + 1.
                    monsterSelfData.spriteID = monsterSelfData.positionIndex + 1 + 6;
                    monsterSelfData.data = new MonsterItemData(monsterSelfData.spriteID, monsterID);
                    // Star level 2 sets each monster's star to 20 and level 3 sets it to 40. Any
                    // other level keeps whatever MonsterItemData's constructor gave.
                    if (module.currBattleStarLevel == 2){
                        MonsterItemData monsterItemData = (MonsterItemData)monsterSelfData.data;
                        monsterItemData.star = 20f;
                    }
                    else if (module.currBattleStarLevel == 3){
                        MonsterItemData monsterItemData2 = (MonsterItemData)monsterSelfData.data;
                        monsterItemData2.star = 40f;
                    }
                    battleSingleRoundData.monsterDataList.Add(monsterSelfData);
                }
            }
            // A round is added even when every ID in it was zero, so each EnemyID entry adds
            // exactly one round to pveData.
            this.AddPVESingleRoundData(battleSingleRoundData);
        }
        NewbieGuideModule module2 = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        // Uses storyIDNormal once this small level counts as passed (checked with argument 1) and
        // the guide's gameLevelID is at least 10102. Otherwise it uses StoryID.
        if (module.IsPassPveSmall(module.currBattleSmallLevel, 1) && module2.gameLevelID >= 10102){
            this.triggerIDs = prototype.storyIDNormal;
        }
        else{
            this.triggerIDs = prototype.StoryID;
        }
    }

    /// <summary>
    /// Adds one HeroSelfData per non-zero hero ID in the troop list. The list index becomes
    /// positionIndex, and the index plus one becomes spriteID, so a hero at index 2 gets spriteID
    /// 3. Empty entries leave gaps rather than shifting later heroes. The template ID comes from
    /// BattleTeamModule and the stats object from HeroModule, both keyed by the same heroID.
    /// </summary>
    protected virtual void LoadSelfBattleData()
    {
        BattleTeamModule module = ModuleManager.Instance.GetModule<BattleTeamModule>();
        HeroModule module2 = ModuleManager.Instance.GetModule<HeroModule>();
        for (int i = 0; i<module.GetTroopsHeroList().Count; i++){
            long heroID = module.GetTroopsHeroList()[i];
            if (heroID != 0L) {
                HeroSelfData heroSelfData = new HeroSelfData();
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
    /// Loads the enemies, then the player's heroes, then preloads, all before the base load.
    /// PreLoadData iterates heroDataList and pveData, so calling it earlier would pool nothing.
    /// </summary>
    protected override void OnLoad()
    {
        this.LoadBattleData();
        this.LoadSelfBattleData();
        this.PreLoadData();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        // Destroys the pool that PreLoadData created under the same "battleScene" name before the
        // base cleanup runs.
        ObjectPoolManager.Instance.DestoryPool("battleScene");
        base.OnRelease();
    }

    /// <summary>
    /// Rounds keep the order they are added in, so the first call fills pveData[0].
    /// </summary>
    public void AddPVESingleRoundData(BattleSingleRoundData singleRoundData)
    {
        this.pveData.Add(singleRoundData);
    }

    /// <summary>
    /// Does nothing when triggerIDs is empty. Otherwise it registers the IDs with the scene, then
    /// again through the scene cast to BattleScene; the cast throws InvalidCastException if the
    /// scene is any other type. For every ID string except "10132" it then adds an iTween camera
    /// fade, starting from full cover and clearing over one second.
    /// </summary>
    public virtual void RegisterBattleDataTrigger()
    {
        if (this.triggerIDs != string.Empty){
            this.scene.RegisterTrigger(this.triggerIDs);
            BattleScene battleScene = (BattleScene)this.scene;
            battleScene.RegisterBattleDataTrigger(this.triggerIDs);
            if(this.triggerIDs!="10132"){
                iTween.CameraFadeAdd();
                iTween.CameraFadeFrom(1f, 1f);
            }
        }
    }

    /// <summary>
    /// Collects every effect name in the preLoadLists of each method of each skill of each hero,
    /// then each monster of every round, without duplicates. It also collects each sprite's
    /// PrefabPath. It then creates the "battleScene" pool, makes it the default, and pre-spawns 6
    /// instances per effect and 1 per model. Only the value lists of preLoadLists are read; their
    /// keys are ignored.
    /// </summary>
    public virtual void PreLoadData()
    {
        for (int i = 0; i<this.heroDataList.Count; i++){
            for (int j = 0; j<this.heroDataList[i].heroPrototype.skillIDList.Count; j++){
                int key = this.heroDataList[i].heroPrototype.skillIDList[j];
                SkillPrototype prototype = PrototypeManager.Instance.GetPrototype<SkillPrototype>(key);
                for (int k = 0; k<prototype.methodIDs.Count; k++){
                    int key2 = prototype.methodIDs[k];
                    MethodPrototype prototype2 = PrototypeManager.Instance.GetPrototype<MethodPrototype>(key2);
                    // The explicit enumerator inside using walks the dictionary like a foreach and
                    // is disposed when the loop ends.
                    using(Dictionary<string, List<string>>.Enumerator enumerator = prototype2.preLoadLists.GetEnumerator()){
                        while (enumerator.MoveNext()){
                            KeyValuePair<string, List<string>> keyValuePair = enumerator.Current;
                            for (int l = 0; l<keyValuePair.Value.Count; l++){
                                if (!this.effectNameList.Contains(keyValuePair.Value[l])){
                                    this.effectNameList.Add(keyValuePair.Value[l]);
                                }
                            }
                        }
                    }
                }
            }
            // Sprites that share a prefab add it once, so the pool gets one model instance per
            // distinct prefab rather than one per sprite.
            if (!this.modelPathList.Contains(this.heroDataList[i].heroPrototype.PrefabPath)){
                this.modelPathList.Add(this.heroDataList[i].heroPrototype.PrefabPath);
            }
        }
        // Monsters of every round are walked, so later rounds' effects and models are pooled up
        // front along with the first.
        for (int m = 0; m<this.pveData.Count; m++){
            BattleSingleRoundData battleSingleRoundData = this.pveData[m];
            for (int n = 0; n<battleSingleRoundData.monsterDataList.Count; n++){
                for (int skillIndex = 0; skillIndex<battleSingleRoundData.monsterDataList[n].heroPrototype.skillIDList.Count; skillIndex++){
                    int key3 = battleSingleRoundData.monsterDataList[n].heroPrototype.skillIDList[skillIndex];
                    SkillPrototype prototype3 = PrototypeManager.Instance.GetPrototype<SkillPrototype>(key3);
                    for (int methodIndex = 0; methodIndex<prototype3.methodIDs.Count; methodIndex++){
                        int key4 = prototype3.methodIDs[methodIndex];
                        MethodPrototype prototype4 = PrototypeManager.Instance.GetPrototype<MethodPrototype>(key4);
                        using(Dictionary<string, List<string>>.Enumerator enumerator2 = prototype4.preLoadLists.GetEnumerator()){
                            while (enumerator2.MoveNext()){
                                KeyValuePair<string, List<string>> keyValuePair2 = enumerator2.Current;
                                for (int effectIndex = 0; effectIndex<keyValuePair2.Value.Count; effectIndex++){
                                    if (!this.effectNameList.Contains(keyValuePair2.Value[effectIndex])){
                                        this.effectNameList.Add(keyValuePair2.Value[effectIndex]);
                                    }
                                }
                            }
                        }
                    }
                }
                if (!this.modelPathList.Contains(battleSingleRoundData.monsterDataList[n].heroPrototype.PrefabPath)){
                    this.modelPathList.Add(battleSingleRoundData.monsterDataList[n].heroPrototype.PrefabPath);
                }
            }
        }
        SpawnPool spawnPool = ObjectPoolManager.Instance.CreatePool("battleScene");
        // Made the default before the New calls below, which take no pool argument.
        ObjectPoolManager.Instance.SetDefaultPool(spawnPool);
        for (int effectNameIndex = 0; effectNameIndex<this.effectNameList.Count; effectNameIndex++){
            ObjectPoolManager.Instance.New(this.effectNameList[effectNameIndex], 6);
        }
        for (int modelPathIndex = 0; modelPathIndex<this.modelPathList.Count; modelPathIndex++){
            ObjectPoolManager.Instance.New(this.modelPathList[modelPathIndex], 1);
        }
    }

    /// <summary>
    /// Variant driven by HeroPrototype ID lists instead of loaded sprite data. IDs of 0 or less are
    /// skipped. Each effect or prefab is spawned as soon as it is first seen (6 per effect, 1 per
    /// model) instead of in one batch at the end. It creates no pool itself. It shares
    /// effectNameList and modelPathList with the other overload, so anything already listed there
    /// is not spawned again.
    /// </summary>
    public virtual void PreLoadData(List<int> selfHeroIDs, List<int> enemyHeroIDs)
    {
        for (int i = 0; i<selfHeroIDs.Count; i++){
            if (selfHeroIDs[i] > 0){
                HeroPrototype prototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(selfHeroIDs[i]);
                for (int j = 0; j<prototype.skillIDList.Count; j++){
                    int key = prototype.skillIDList[j];
                    SkillPrototype prototype2 = PrototypeManager.Instance.GetPrototype<SkillPrototype>(key);
                    for (int k = 0; k<prototype2.methodIDs.Count; k++){
                        int key2 = prototype2.methodIDs[k];
                        MethodPrototype prototype3 = PrototypeManager.Instance.GetPrototype<MethodPrototype>(key2);
                        using (Dictionary<string, List<string>>.Enumerator enumerator = prototype3.preLoadLists.GetEnumerator()){
                            while (enumerator.MoveNext()){
                                KeyValuePair<string, List<string>> keyValuePair = enumerator.Current;
                                for (int l = 0; l<keyValuePair.Value.Count; l++){
                                    if (!this.effectNameList.Contains(keyValuePair.Value[l])){
                                        this.effectNameList.Add(keyValuePair.Value[l]);
                                        ObjectPoolManager.Instance.New(keyValuePair.Value[l], 6);
                                    }
                                }
                            }
                        }
                    }
                }
                if (!this.modelPathList.Contains(prototype.PrefabPath)){
                    this.modelPathList.Add(prototype.PrefabPath);
                    ObjectPoolManager.Instance.New(prototype.PrefabPath, 1);
                }
            }
        }
        for (int m = 0; m<enemyHeroIDs.Count; m++){
            if (enemyHeroIDs[m] > 0){
                HeroPrototype prototype4 = PrototypeManager.Instance.GetPrototype<HeroPrototype>(enemyHeroIDs[m]);
                for (int n = 0; n<prototype4.skillIDList.Count; n++){
                    int key3 = prototype4.skillIDList[n];
                    SkillPrototype prototype5 = PrototypeManager.Instance.GetPrototype<SkillPrototype>(key3);
                    for (int methodIndex = 0; methodIndex<prototype5.methodIDs.Count; methodIndex++){
                        int key4 = prototype5.methodIDs[methodIndex];
                        MethodPrototype prototype6 = PrototypeManager.Instance.GetPrototype<MethodPrototype>(key4);
                        using (Dictionary<string, List<string>>.Enumerator enumerator2 = prototype6.preLoadLists.GetEnumerator()){
                            while (enumerator2.MoveNext()){
                                KeyValuePair<string, List<string>> keyValuePair2 = enumerator2.Current;
                                for (int effectIndex = 0; effectIndex<keyValuePair2.Value.Count; effectIndex++){
                                    if (!this.effectNameList.Contains(keyValuePair2.Value[effectIndex])){
                                        this.effectNameList.Add(keyValuePair2.Value[effectIndex]);
                                        ObjectPoolManager.Instance.New(keyValuePair2.Value[effectIndex], 6);
                                    }
                                }
                            }
                        }
                    }
                }
                if (!this.modelPathList.Contains(prototype4.PrefabPath)){
                    this.modelPathList.Add(prototype4.PrefabPath);
                    ObjectPoolManager.Instance.New(prototype4.PrefabPath, 1);
                }
            }
        }
    }

    /// <summary>
    /// Set by LoadBattleData to the current DungeonPrototype; DungeonName reads it.
    /// </summary>
    public BasePrototype basePrototype;

    /// <summary>
    /// Player-side sprites, filled by LoadSelfBattleData in troop-list order.
    /// </summary>
    public List<SpriteSelfData> heroDataList = new List<SpriteSelfData>();

    /// <summary>
    /// One entry per round of monsters, in the order AddPVESingleRoundData received them.
    /// </summary>
    public List<BattleSingleRoundData> pveData = new List<BattleSingleRoundData>();

    /// <summary>
    /// Left empty, RegisterBattleDataTrigger registers nothing.
    /// </summary>
    public string triggerIDs = string.Empty;

    /// <summary>
    /// Distinct effect names already seen by either PreLoadData overload; this list is how both
    /// overloads avoid spawning a name twice.
    /// </summary>
    public List<string> effectNameList = new List<string>();

    /// <summary>
    /// Distinct prefab paths already seen by either PreLoadData overload, kept on the same rule as
    /// effectNameList.
    /// </summary>
    public List<string> modelPathList = new List<string>();
}
