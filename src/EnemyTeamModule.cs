/*
 * Holds an opposing team assembled by the caller rather than loaded for the local player. The
 * caller pushes the formation and team ID lists, hero data, equipment, treasures, destiny
 * attributes, great-soldier (英杰谱) data and skins in through setters. RefreshHeroProperties then
 * rebuilds each team hero's equipment, treasure, set, destiny and great-soldier property groups
 * from that data. Hero lookups are redirected from HeroModule to the module's own dictionary, so
 * every non-zero ID in the team or formation must have been supplied through SetHeroList first.
 * The dictionaries are created in OnLoad, and they must exist before SetHeroList or a refresh is
 * called.
 */
using System.Collections.Generic;

/// <summary>
/// 敌方小队
/// </summary>
public class EnemyTeamModule : BaseTeamModule
{
    /// <summary>
    /// Keyed by EnemyItemData.HeroId. GetHeroItemData and the prototype-ID lists index it directly,
    /// so a missing ID throws KeyNotFoundException.
    /// </summary>
    protected Dictionary<long, EnemyItemData> dictbattleHeroList;  //英雄模型，上阵小队
    /// <summary>
    /// Maps an equipment item ID, as found in a hero's dicHeroEquips, to its data. The setter
    /// replaces this dictionary by reference.
    /// </summary>
    protected Dictionary<long, EquipItemData> battleequipList;     //装备列表
    protected Dictionary<long, TreasureItemData> battletreasurelist; //法宝列表
    /// <summary>
    /// Bonus properties that RefreshDestinyAndGreatSolider applies only to the protagonist's
    /// destiny group.
    /// </summary>
    protected List<HeroProItemData> destinyAttribute; //宿命属性
    protected Dictionary<int, GreatSoldierItemData> dictGreatSoldier;//英杰谱
    protected Dictionary<int, int> dicAllHeroSkinList;//小队所有英雄皮肤对应表

    public string EnemyID { get; set; }
    public string EnemyName { get; set; }
    public int FightValue { get; set; }
    public int VipLevel { get; set; }
    public string Legion { get; set; }

    public EnemyTeamModule()
    {

    }

    protected override void OnLoad()
    {
        // All containers are created before base.OnLoad, so they exist before any setter or
        // refresh runs.
        dictbattleHeroList = new Dictionary<long, EnemyItemData>();
        battleequipList = new Dictionary<long, EquipItemData>();
        battletreasurelist = new Dictionary<long, TreasureItemData>();
        destinyAttribute = new List<HeroProItemData>();
        dictGreatSoldier = new Dictionary<int, GreatSoldierItemData>();
        dicAllHeroSkinList = new Dictionary<int, int>();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    public new void LoadServerSource(Dictionary<string, object> jsonData)
    {
        base.LoadServerSource(jsonData);
    }

    public new void ResetServerSource()
    {
        base.ResetServerSource();
    }

    public void SetHeroInfo(List<long> troopsHeroList, List<long> teamHeroList)
    {
        // Stores the caller's lists themselves rather than copies. Later changes by the caller
        // show up here, and the lists created in the base constructor are discarded.
        battleTroopsHeroList = troopsHeroList;
        battleTeamHeroList = teamHeroList;
    }

    public void SetHeroList(List<EnemyItemData> herolist)
    {
        // Clears and refills the existing dictionary rather than replacing it. Two heroes with the
        // same HeroId make Dictionary.Add throw.
        dictbattleHeroList.Clear();
        for (int i = 0; i < herolist.Count; i++)
        {
            dictbattleHeroList.Add(herolist[i].HeroId, herolist[i]);
        }
    }

    public void SetEquipList(Dictionary<long, EquipItemData> equipList)
    {
        // The passed dictionary is kept by reference. A null argument would make GetEquipItemData
        // fail on ContainsKey.
        battleequipList = equipList;
    }

    public void SetTreasureList(Dictionary<long, TreasureItemData> treasurelist)
    {
        battletreasurelist = treasurelist;
    }

    /// <summary>
    /// 设置皮肤列表
    /// </summary>
    /// <param name="dictskinList"></param>
    public void SetAllHeroSkinList(Dictionary<int, int> dictskinList)
    {
        dicAllHeroSkinList = dictskinList;
    }

    public Dictionary<long, EnemyItemData> GetBattleHeroList()
    {
        return dictbattleHeroList;
    }

    public Dictionary<int, int> GetAllHeroSkinList()
    {
        return dicAllHeroSkinList;
    }

    public void SetDestinyAndGreatSolider(List<HeroProItemData> destinyList, Dictionary<int, GreatSoldierItemData> greatSolierList)
    {
        // Both values are only stored here. They take effect on the next RefreshHeroProperties
        // call, which ends by calling RefreshDestinyAndGreatSolider.
        destinyAttribute = destinyList;
        dictGreatSoldier = greatSolierList;
    }

    /// <summary>
    /// The equipment, treasure and destiny groups are cleared before they are added, so each
    /// call replaces those bonuses.
    /// </summary>
    public void RefreshHeroProperties()
    {
        float value = 0.0f;

        for (int i = 0; i < battleTeamHeroList.Count; i++)
        {
            long itemId = battleTeamHeroList[i];
            if (itemId == 0)
            {
                continue;
            }
            // The item data returned here is the same object as dictbattleHeroList[itemId], so the
            // groups cleared on the next lines belong to the object that then receives the new
            // values.
            ItemData itemData = GetHeroItemData(itemId);
            dictbattleHeroList[itemId].ClearPropertiesBySystem(PropertiesRelationSystem.equip);
            dictbattleHeroList[itemId].ClearPropertiesBySystem(PropertiesRelationSystem.treasure);

            // Counts equipped pieces per non-zero SetID for this hero only. It is recreated for
            // each hero.
            Dictionary<int, int> tempSetNumDic = new Dictionary<int, int>();

            foreach (KeyValuePair<int, long> kvp in itemData.dicHeroEquips)
            {
                // A 0 item ID is an empty equipment slot.
                if (kvp.Value == 0)
                {
                    continue;
                }

                // Slot keys 1000105 and 1000106 are resolved as treasures, and every other slot
                // key is resolved as equipment.
                if (kvp.Key != 1000105 && kvp.Key != 1000106)
                {
                    EquipItemData equipData = GetEquipItemData(kvp.Value);
                    // Unknown IDs (null) and a TemplateId of 0 are skipped, so they add no
                    // properties and do not count toward a set.
                    if (equipData == null || equipData.TemplateId == 0)
                    {
                        continue;
                    }

                    foreach (KeyValuePair<int, float> subKvp in equipData.dicProperty)
                    {
                        itemData.AddPropertiesBySystem(PropertiesRelationSystem.equip, (EnumSpriteProperties)subKvp.Key,
                                                       subKvp.Value);
                    }
                    // Refine values go into the same equip group as the base properties.
                    // AddPropertiesBySystem receives each one separately.
                    foreach (KeyValuePair<int, float> subKvp in equipData.dicRefine)
                    {
                        itemData.AddPropertiesBySystem(PropertiesRelationSystem.equip, (EnumSpriteProperties)subKvp.Key,
                                                       subKvp.Value);
                    }
                    if (equipData.equipmentPrototype.SetID != 0)
                    {
                        if (tempSetNumDic.ContainsKey(equipData.equipmentPrototype.SetID))
                        {
                            tempSetNumDic[equipData.equipmentPrototype.SetID]++;
                        }
                        else
                        {
                            tempSetNumDic.Add(equipData.equipmentPrototype.SetID, 1);
                        }
                    }
                }
                else
                {
                    TreasureItemData treasureData = GetTreasureItemData(kvp.Value);
                    if (treasureData == null || treasureData.TemplateID == 0)
                    {
                        continue;
                    }
                    foreach (KeyValuePair<int, float> subKvp in treasureData.talismanPrototype.dicProperty)
                    {
                        // Property key 1000308 of the treasure prototype is skipped. Every other
                        // key is added.
                        if (subKvp.Key == 1000308)
                        {
                        }
                        else
                        {
                            value = subKvp.Value;
                            if (treasureData.talismanPrototype.dicIntensify.ContainsKey(subKvp.Key))
                            {
                                // The strengthen bonus grows linearly with level. For example, a
                                // base of 100, an intensify of 10 and StrengLevel 3 give 100 + 3 ×
                                // 10 = 130. Keys without an intensify entry keep their base value.
                                value = subKvp.Value + treasureData.StrengLevel * treasureData.talismanPrototype.dicIntensify[subKvp.Key];
                            }

                            itemData.AddPropertiesBySystem(PropertiesRelationSystem.treasure, (EnumSpriteProperties)subKvp.Key, value);
                        }
                    }

                    // Adds every extra property group that the prototype unlocks at the treasure's
                    // current strengthen level.
                    List<Dictionary<int, float>> tempList = treasureData.talismanPrototype.GetUnLockProByLevel(treasureData.StrengLevel);

                    for (int k = 0; k < tempList.Count; k++)
                    {
                        foreach (KeyValuePair<int, float> subKvp in tempList[k])
                        {
                            itemData.AddPropertiesBySystem(PropertiesRelationSystem.treasure, (EnumSpriteProperties)subKvp.Key,
                                                           subKvp.Value);
                        }
                    }
                    foreach (KeyValuePair<int, int> subKvp in treasureData.dictRefine)
                    {
                        // The int refine values are widened to float when they are passed.
                        itemData.AddPropertiesBySystem(PropertiesRelationSystem.treasure, (EnumSpriteProperties)subKvp.Key,
                                                       subKvp.Value);
                    }
                }
            }

            foreach (KeyValuePair<int, int> subKvp in tempSetNumDic)
            {
                SetPrototype setPrototype = PrototypeManager.Instance.GetPrototype<SetPrototype>(subKvp.Key);
                // Set bonuses stack. A count of 2 adds the two-piece bonus, 3 also adds the
                // three-piece bonus, and 4 or more adds all three tiers. For example, three pieces
                // of one set apply dicTwoPart and dicThreePart. A count of 1 adds nothing.
                if (subKvp.Value >= 2)
                {
                    foreach (KeyValuePair<int, int> temp in setPrototype.dicTwoPart)
                    {
                        GameDebug.Log("setId = "+temp.Key+"   value = "+temp.Value);
                        itemData.AddPropertiesBySystem(PropertiesRelationSystem.equip, (EnumSpriteProperties)temp.Key,
                                                       temp.Value);
                    }
                }
                if (subKvp.Value >= 3)
                {
                    foreach (KeyValuePair<int, int> temp in setPrototype.dicThreePart)
                    {
                        GameDebug.Log("setId = " + temp.Key + "   value = " + temp.Value);
                        itemData.AddPropertiesBySystem(PropertiesRelationSystem.equip, (EnumSpriteProperties)temp.Key,
                                                       temp.Value);
                    }
                }
                if (subKvp.Value >= 4)
                {
                    foreach (KeyValuePair<int, int> temp in setPrototype.dicFourPart)
                    {
                        GameDebug.Log("setId = " + temp.Key + "   value = " + temp.Value);
                        itemData.AddPropertiesBySystem(PropertiesRelationSystem.equip, (EnumSpriteProperties)temp.Key,
                                                       temp.Value);
                    }
                }

            }

        }
        // Runs once after every team hero has been processed. Destiny and great-soldier groups are
        // rebuilt across all heroes in the dictionary, not just those on the team.
        RefreshDestinyAndGreatSolider();
    }

    private void RefreshDestinyAndGreatSolider()
    {
        EnemyItemData protaginstData = null;

        foreach (KeyValuePair<long, EnemyItemData> kvp in dictbattleHeroList)
        {
            // When both the man and woman protagonist IDs are present, the one enumerated last is
            // used.
            if (kvp.Key == (long)InstanceID.Protagonist.man || kvp.Key == (long)InstanceID.Protagonist.woman)
            {
                protaginstData = kvp.Value;
            }
        }
        if (protaginstData != null)
        {
            // The destiny group is cleared before it is filled, so repeated refreshes do not stack
            // destiny bonuses.
            protaginstData.ClearPropertiesBySystem(PropertiesRelationSystem.destiny);
            for (int i = 0; i < destinyAttribute.Count; i++)
            {
                protaginstData.AddPropertiesBySystem(PropertiesRelationSystem.destiny, (EnumSpriteProperties)destinyAttribute[i].proId,
                                               destinyAttribute[i].proValue);

            }
        }
        foreach (KeyValuePair<int, GreatSoldierItemData> kvp in dictGreatSoldier)
        {
            SetGreatSoldierProperties(kvp.Value);
        }
    }


    private void SetGreatSoldierProperties(GreatSoldierItemData tempItemData)
    {
        List<LikeabilityAddAttribute> addPropertyList = null;
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        foreach (KeyValuePair<long, EnemyItemData> kvp in dictbattleHeroList)
        {
            // Every hero whose CharactorID matches the entry's TemplateID gets its group cleared.
            // The bonuses are re-added only when GetGreatSoldierProperty returns true, so a false
            // result leaves that group empty.
            if (kvp.Value.heroPrototype.CharactorID == tempItemData.TemplateID)
            {
                kvp.Value.ClearPropertiesBySystem(PropertiesRelationSystem.greatSoldire);
                if (LikeabilityPrototype.GetGreatSoldierProperty(tempItemData, out addPropertyList))
                {
                    for (int i = 0; i < addPropertyList.Count; i++)
                    {
                        kvp.Value.AddPropertiesBySystem(PropertiesRelationSystem.greatSoldire,
                                                        (EnumSpriteProperties)addPropertyList[i].proId,
                                                        addPropertyList[i].proValue);
                    }
                }
            }
        }
    }

    public override List<int> GetTroopsPrototypeIDList()
    {
        List<int> retList = new List<int>();
        for (int i = 0; i < battleTroopsHeroList.Count; i++)
        {
            if (battleTroopsHeroList[i] != 0)
            {
                // Indexes dictbattleHeroList directly, so each non-zero formation ID must have
                // been given through SetHeroList. Empty slots map to -1, keeping the slots aligned
                // with the formation.
                ItemData itemData = dictbattleHeroList[battleTroopsHeroList[i]];
                retList.Add(itemData.heroPrototype.PrototypeId);
            }
            else
            {
                retList.Add(-1);
            }
        }
        return retList;
    }

    public override List<int> GetTeamHeroPrototypeIDList()
    {
        List<int> retList = new List<int>();
        for (int i = 0; i < battleTeamHeroList.Count; i++)
        {
            if (battleTeamHeroList[i] != 0)
            {
                ItemData itemData = dictbattleHeroList[battleTeamHeroList[i]];
                retList.Add(itemData.heroPrototype.PrototypeId);
            }
            else
            {
                retList.Add(-1);
            }
        }
        return retList;
    }

    /// <summary>
    /// 获取英雄数据，上阵小队
    /// </summary>
    /// <param name="heroId"></param>
    /// <returns></returns>
    public override ItemData GetHeroItemData(long heroId)
    {
        // Throws KeyNotFoundException for an unknown ID. The base LoadHeroTeamData calls this
        // method, so heroes must be set before team data is loaded through it.
        return dictbattleHeroList[heroId];
    }


    public EnemyItemData GetProtagonistData()
    {
        EnemyItemData enemyItemData=null;
        foreach (KeyValuePair<long, EnemyItemData> kvp in dictbattleHeroList)
        {
            // Accepts the two protagonist instance IDs plus 1042201 and 1042101. If several are
            // present, the last one enumerated is returned. The result is null when none match.
            if (kvp.Key == (long)InstanceID.Protagonist.man || kvp.Key == (long)InstanceID.Protagonist.woman || kvp.Key==1042201 || kvp.Key == 1042101)
            {
                enemyItemData = kvp.Value;
            }
        }
        return enemyItemData;
    }

    public EquipItemData GetEquipItemData(long equipId)
    {
        // Returns null for an unknown ID, which RefreshHeroProperties treats as an empty slot.
        if (battleequipList.ContainsKey(equipId))
        {
            return battleequipList[equipId];
        }
        return null;
    }

    public TreasureItemData GetTreasureItemData(long treasureId)
    {
        if (battletreasurelist.ContainsKey(treasureId))
        {
            return battletreasurelist[treasureId];
        }
        return null;
    }

    public void InitTeamBaseData(string name)
    {
        EnemyName = name;
    }
}
