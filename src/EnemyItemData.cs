/*
 * Builds records for opposing heroes and computes their combat stats. The constructor sets the
 * identity fields, picks the hero type, loads the prototype and prefab path, and registers base
 * properties for the level. It then lets the friendship and talent modules attach their data. The
 * dictionary factory also parses server-style fields and applies a skin chosen by the enemy team
 * module. Each combat stat adds flat bonuses from several property systems and scales the sum by
 * percentage bonuses, while the three attributes use only base values.
 */
using System;
using System.Collections.Generic;

public class EnemyItemData : ItemData
{
    /// <summary>
    /// The equipment dictionary is stored by reference, so later changes the caller makes to it
    /// show up here. A null list leaves an empty dictionary instead.
    /// </summary>
    public EnemyItemData(long heroId, int level, int classLevel, int exp, int templateId, Dictionary<int, long> equipList)
    {
        HeroId = heroId;
        Level = level;
        ClassLevel = classLevel;
        Exp = exp;
        TemplateId = templateId;
        dicHeroEquips = new Dictionary<int, long>();
        if (equipList != null)
        {
            dicHeroEquips = equipList;
        }
        // Two specific hero ids map to the male and female hero types. Every other id becomes a
        // plain hero, including 0 from the template-only factories.
        if (heroId == 10431L)
        {
            Type = EnumHeroType.heroMale;
        }
        else if (heroId == 10432L)
        {
            Type = EnumHeroType.heroFemale;
        }
        else
        {
            Type = EnumHeroType.hero;
        }
        heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(TemplateId);
        HeroPrefabPath = heroPrototype.PrefabPath;
        // Base properties depend on template and level, so both must be set before this call. The
        // friendship and talent modules then add their entries to the same record.
        HeroPrototypeCalculate.AddBasePrototype(this, templateId, level);

        FriendshipModule module = ModuleManager.Instance.GetModule<FriendshipModule>();
        module.InitFriendshipFlag(this);
        TalentModule talentModule = ModuleManager.Instance.GetModule<TalentModule>(); talentModule.InitTalent(this);
    }

    /// <summary>
    /// 通过Dictionary的方式获取HeroItemData
    /// </summary>
    /// <param name="dicData"></param>
    /// <returns></returns>
    public static EnemyItemData GetHeroItemData(Dictionary<string, object> dicData)
    {
        // Every field goes through ToString and then a parse, so numbers may arrive boxed as any
        // type or as strings. A missing key throws KeyNotFoundException, and non-numeric text
        // throws FormatException.
        long heroID = long.Parse(dicData["heroID"].ToString());
        int level = int.Parse(dicData["level"].ToString());
        int classLevel = int.Parse(dicData["classLevel"].ToString());
        int exp = int.Parse(dicData["exp"].ToString());
        int templateID = int.Parse(dicData["templateID"].ToString());

        Dictionary<int, long> dicEquip = new Dictionary<int, long>();
        // The equip map must be present and be a string-keyed dictionary; otherwise the as-cast
        // yields null and the loop throws. Its keys are slot numbers in text form, so keys that
        // parse to the same int, such as "1" and "01", make Add throw.
        Dictionary<string, object> equipMap = dicData["equipMap"] as Dictionary<string, object>;
        foreach (KeyValuePair<string, object> kv in equipMap)
        {
            dicEquip.Add(int.Parse(kv.Key), long.Parse(kv.Value.ToString()));
        }
        EnemyItemData heroItem = new EnemyItemData(heroID, level, classLevel, exp, templateID, dicEquip);
        // Only this factory applies a skin. The template-only factories keep the prototype's
        // default prefab path.
        heroItem.SetHeroSkinType();
        return heroItem;
    }

    /// <summary>
    /// Creates a record with level 1, class level 0, no equipment and hero id 0, which gives the
    /// plain hero type.
    /// </summary>
    public static EnemyItemData GetHeroItemData(int templateID)
    {
        EnemyItemData heroItem = new EnemyItemData(0, 1, 0, 0, templateID, null);
        return heroItem;
    }

    public static EnemyItemData GetHeroItemData(int heroID, int templateID)
    {
        EnemyItemData heroItem = new EnemyItemData(heroID, 1, 0, 0, templateID, null);
        return heroItem;
    }

    public override string ToString()
    {
        return string.Format("[BattleTeamHeroItemData: HeroId={0}, Level={1}, ClassLevel={2}, Exp={3}, TemplateId={4}]", HeroId, Level, ClassLevel, Exp, TemplateId);
    }
    /// <summary>
    /// Only replaces the equipment reference. No property registration is run again.
    /// </summary>
    public void SetHeroEquips(Dictionary<int, long> heroEquips)
    {
        dicHeroEquips = heroEquips;
    }

    /// <summary>
    /// The enemy team module maps character ids to an index into the prototype's prefab path list.
    /// A character without an entry, or an index past the end of the list, keeps the current path.
    /// For example, with three paths an index of 2 selects the third path, while an index of 3
    /// changes nothing.
    /// </summary>
    public override void SetHeroSkinType()
    {
        EnemyTeamModule module = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        Dictionary<int, int> heroSkinList = module.GetAllHeroSkinList();
        if(heroSkinList.ContainsKey(heroPrototype.CharactorID))
        {
            int skintype = heroSkinList[heroPrototype.CharactorID];
            if (heroPrototype.prefabPathList.Count > skintype)
            {
                this.HeroPrefabPath = heroPrototype.prefabPathList[skintype];
            }
        }
    }    

    //获得攻击力
    public override float Attack()
    {
        float atkbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Attack);
        float atkequip = GetPropertiesBySystem(PropertiesRelationSystem.equip, EnumSpriteProperties.Attack);
        float atkfriendship = GetPropertiesBySystem(PropertiesRelationSystem.friendship, EnumSpriteProperties.AttackPercent);
        float atktalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.Attack);
        float atkTreasure = GetPropertiesBySystem(PropertiesRelationSystem.treasure, EnumSpriteProperties.Attack);
        float atkGreatSoldier = GetPropertiesBySystem(PropertiesRelationSystem.greatSoldire, EnumSpriteProperties.Attack);
        float atkFate = GetPropertiesBySystem(PropertiesRelationSystem.destiny, EnumSpriteProperties.Attack);
        float atkTreasurePercent = GetPropertiesBySystem(PropertiesRelationSystem.treasure, EnumSpriteProperties.AttackPercent);
        float atkPet = GetPropertiesBySystem(PropertiesRelationSystem.pet, EnumSpriteProperties.Attack);
        // Flat bonuses from base, equipment, talent, treasure, great soldier, destiny and pet are
        // added, then multiplied by one plus the friendship and treasure percentages. For example,
        // a flat total of 150 with 0.1 and 0.05 gives 150 × 1.15 = 172.5. HP and both defenses use
        // the same formula with their own property keys.
        float atkAll = ((atkbase + atkequip + atktalent + atkTreasure + atkGreatSoldier + atkFate + atkPet) * (1 + atkfriendship + atkTreasurePercent));
        return atkAll;
    }

    //获得血量
    public override float HP()
    {
        float hpbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.HP);
        float hpequip = GetPropertiesBySystem(PropertiesRelationSystem.equip, EnumSpriteProperties.HP);
        float hpfriendship = GetPropertiesBySystem(PropertiesRelationSystem.friendship, EnumSpriteProperties.HPPercent);
        float hptalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.HP);
        float hpTreasure = GetPropertiesBySystem(PropertiesRelationSystem.treasure, EnumSpriteProperties.HP);
        float atkGreatSoldier = GetPropertiesBySystem(PropertiesRelationSystem.greatSoldire, EnumSpriteProperties.HP);
        float hpFate = GetPropertiesBySystem(PropertiesRelationSystem.destiny, EnumSpriteProperties.HP);
        float hpTreasurePercent = GetPropertiesBySystem(PropertiesRelationSystem.treasure, EnumSpriteProperties.HPPercent);
        float hpPet = GetPropertiesBySystem(PropertiesRelationSystem.pet, EnumSpriteProperties.HP);
        float hpAll = ((hpbase + hpequip + hptalent + hpTreasure + atkGreatSoldier + hpFate + hpPet) * (1 + hpfriendship + hpTreasurePercent));
        return hpAll;
    }

    //获得物防
    public override float PhysicalDefense()
    {
        float defbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.PhysicalDefense);
        float defequip = GetPropertiesBySystem(PropertiesRelationSystem.equip, EnumSpriteProperties.PhysicalDefense);
        float deffriendship = GetPropertiesBySystem(PropertiesRelationSystem.friendship, EnumSpriteProperties.PhysicalDefensePercent);
        float deftalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.PhysicalDefense);
        float defTreasure = GetPropertiesBySystem(PropertiesRelationSystem.treasure, EnumSpriteProperties.PhysicalDefense);
        float atkGreatSoldier = GetPropertiesBySystem(PropertiesRelationSystem.greatSoldire, EnumSpriteProperties.PhysicalDefense);
        float defFate = GetPropertiesBySystem(PropertiesRelationSystem.destiny, EnumSpriteProperties.PhysicalDefense);
        float defPet = GetPropertiesBySystem(PropertiesRelationSystem.pet, EnumSpriteProperties.PhysicalDefense);
        float defTreasurePercent = GetPropertiesBySystem(PropertiesRelationSystem.treasure, EnumSpriteProperties.PhysicalDefensePercent);
        float defAll = ((defbase + defequip + deftalent + defTreasure + atkGreatSoldier + defFate + defPet) * (1 + deffriendship + defTreasurePercent));
        return defAll;
    }

    //获得魔防
    public override float MagicDefense()
    {
        float resbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.MagicDefense);
        float resequip = GetPropertiesBySystem(PropertiesRelationSystem.equip, EnumSpriteProperties.MagicDefense);
        float resfriendship = GetPropertiesBySystem(PropertiesRelationSystem.friendship, EnumSpriteProperties.MagicDefensePercent);
        float restalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.MagicDefense);
        float resTreasure = GetPropertiesBySystem(PropertiesRelationSystem.treasure, EnumSpriteProperties.MagicDefense);
        float atkGreatSoldier = GetPropertiesBySystem(PropertiesRelationSystem.greatSoldire, EnumSpriteProperties.MagicDefense);
        float resFate = GetPropertiesBySystem(PropertiesRelationSystem.destiny, EnumSpriteProperties.MagicDefense);
        float resPet = GetPropertiesBySystem(PropertiesRelationSystem.pet, EnumSpriteProperties.MagicDefense);
        float resTreasurePercent = GetPropertiesBySystem(PropertiesRelationSystem.treasure, EnumSpriteProperties.MagicDefensePercent);
        float resAll = ((resbase + resequip + restalent + resTreasure + atkGreatSoldier + resFate + resPet) * (1 + resfriendship + resTreasurePercent));
        return resAll;
    }

    //力量
    public override float Force()
    {
        // Force, spirit and godhood use only the base system and get no bonuses from other
        // systems.
        float forcebase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Force);
        return forcebase;
    }

    //智力
    public override float Spirit()
    {
        float spiritbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Spirit);
        return spiritbase;
    }

    //神力
    public override float Godhood()
    {
        float godhoodbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Godhood);
        return godhoodbase;
    }
}
