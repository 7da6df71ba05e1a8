/*
 * Represents an owned hero and its displayed stats, including a preview of the stats it would have
 * after advancing to its next template. Creation follows the same steps as enemy records, but
 * every factory also builds a second record for the prototype's next template, one class level
 * higher. The isNext overloads of attack, HP, defenses and aptitude read from that second record.
 * For the two main-character ids, the dictionary factory also writes level and experience into the
 * shared player property store. The experience helpers read that store for every type other than
 * plain hero.
 */
using System;
using System.Collections.Generic;

public class HeroItemData : ItemData
{
    /// <summary>
    /// Next-template record used by the isNext overloads. It stays null until InitNextHeroItemData
    /// runs, so only records made through the factories can be asked for next values.
    /// </summary>
    private HeroItemData nextHeroItemData;

    /// <summary>
    /// Experience multiplier indexed by prototype quality. Quality must be 0 to 5 or indexing
    /// throws, and quality 0 makes every level need zero experience.
    /// </summary>
    private int[] expMultipleValue = new int[] { 0, 4, 6, 8, 10, 12 };

    /// <summary>
    /// Same setup as the enemy record: level and template decide the base properties, and the
    /// equipment dictionary is kept by reference.
    /// </summary>
    public HeroItemData(long heroId, int level, int classLevel, int exp, int templateId, Dictionary<int, long> equipList)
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
        HeroPrototypeCalculate.AddBasePrototype(this, templateId, level);

        FriendshipModule module = ModuleManager.Instance.GetModule<FriendshipModule>(); module.InitFriendshipFlag(this);
        TalentModule talentModule = ModuleManager.Instance.GetModule<TalentModule>(); talentModule.InitTalent(this);
    }

    /// <summary>
    /// 通过Dictionary的方式获取HeroItemData
    /// </summary>
    /// <param name="dicData"></param>
    /// <returns></returns>
    public static HeroItemData GetHeroItemData(Dictionary<string, object> dicData)
    {
        long heroID = long.Parse(dicData["heroID"].ToString());
        int level = int.Parse(dicData["level"].ToString());
        int classLevel = int.Parse(dicData["classLevel"].ToString());
        int exp = int.Parse(dicData["exp"].ToString());
        int templateID = int.Parse(dicData["templateID"].ToString());

        Dictionary<int, long> dicEquip = new Dictionary<int, long>();
        Dictionary<string, object> equipMap = dicData["equipMap"] as Dictionary<string, object>;
        foreach (KeyValuePair<string, object> kv in equipMap)
        {
            dicEquip.Add(int.Parse(kv.Key), long.Parse(kv.Value.ToString()));
        }
        HeroItemData heroItem = new HeroItemData(heroID, level, classLevel, exp, templateID, dicEquip);
        // The next-template record is built before the skin is applied. It is a separate record,
        // and its own next record is never initialised.
        heroItem.InitNextHeroItemData();
        heroItem.SetHeroSkinType();
        // For the two main-character ids, the parsed experience and level are copied into the
        // player property store. GetNextExp, GetNextHasExp and GetCurLevelExp read that store for
        // those types.
        if (heroID == 10431L || heroID == 10432L)
        {
            GameDebug.Log("主角 HeroItemData Level = " + level + "Exp = " + exp);
            PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.MajorExp, exp);
            int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel).ToString());
            PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.MajorLevel, level);
        }
        return heroItem;
    }

    /// <summary>
    /// The template-only factories give hero id 0, level 1, class level 0 and no equipment, and
    /// they don't apply a skin.
    /// </summary>
    public static HeroItemData GetHeroItemData(int templateID)
    {
        HeroItemData heroItem = new HeroItemData(0, 1, 0, 0, templateID, null);
        heroItem.InitNextHeroItemData();
        return heroItem;
    }

    public static HeroItemData GetHeroItemData(int heroID, int templateID)
    {
        HeroItemData heroItem = new HeroItemData(heroID, 1, 0, 0, templateID, null);
        heroItem.InitNextHeroItemData();
        return heroItem;
    }

    private void InitNextHeroItemData()
    {
        // With NextID 0 the record points at itself, so isNext values equal the current ones.
        // Otherwise the next record keeps this level, takes class level + 1, and has no equipment
        // and hero id 0, which makes it a plain hero.
        if (this.heroPrototype.NextID != 0)
        {
            this.nextHeroItemData = new HeroItemData(0, this.Level, this.ClassLevel + 1, 0, this.heroPrototype.NextID, null);
        }
        else
        {
            this.nextHeroItemData = this;
        }
    }

    /// <summary>
    /// The skin index comes from the hero skin module here, not the enemy team module. A missing
    /// character id, or an index not below the prefab list count, leaves the path unchanged.
    /// </summary>
    public override void SetHeroSkinType()
    {
        HeroSkinModule heroSkinModule = ModuleManager.Instance.GetModule<HeroSkinModule>();
        if (heroSkinModule.GetAllHeroSkinList().ContainsKey(heroPrototype.CharactorID))
        {
            int skintype = heroSkinModule.GetAllHeroSkinList()[heroPrototype.CharactorID];
            if (heroPrototype.prefabPathList.Count > skintype)
            {
                this.HeroPrefabPath = heroPrototype.prefabPathList[skintype];
            }
        }
    }

    /// <summary>
    /// Only the two main-character ids accept the new level and experience; other heroes ignore the
    /// call. Base properties are not registered again, because AddBasePrototype runs only in the
    /// constructor.
    /// </summary>
    public void SetMajorHeroExpInfo(int level ,int exp)
    {
        if (HeroId == 10431L || HeroId == 10432L)
        {
            Level = level;
            Exp = exp;
        }
    }

    public override string ToString()
    {
        return string.Format("[BattleTeamHeroItemData: HeroId={0}, Level={1}, ClassLevel={2}, Exp={3}, TemplateId={4}]", HeroId, Level, ClassLevel, Exp, TemplateId);
    }
    public void SetHeroEquips(Dictionary<int, long> heroEquips)
    {
        dicHeroEquips = heroEquips;
    }

    //获得攻击力
    public override float Attack()
    {
        // The parameterless overrides always report current values, never next ones.
        return Attack(false);
    }
    public float Attack(bool isNext)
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
        // For the preview, only base and talent come from the next record. Equipment, friendship,
        // treasure, great soldier, destiny and pet bonuses still come from this record, since the
        // next record has no equipment. The result is flat sum × (1 + friendship% + treasure%),
        // and HP and both defenses follow the same pattern.
        if (isNext)
        {
            atkbase = nextHeroItemData.GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Attack);
            atktalent = nextHeroItemData.GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.Attack);
        }
        float atkAll = ((atkbase + atkequip + atktalent + atkTreasure + atkGreatSoldier + atkFate + atkPet) * (1 + atkfriendship + atkTreasurePercent));
        return atkAll;
    }

    /// <summary>
    /// Reads aptitude straight from this prototype, or from the next record's prototype when isNext
    /// is set.
    /// </summary>
    public int Aptitude(bool isNext)
    {
        int APT = this.heroPrototype.Aptitude;
        if (isNext)
        {
            APT = this.nextHeroItemData.heroPrototype.Aptitude;
        }
        return APT;
    }

    //获得血量
    public override float HP()
    {
        return HP(false);
    }
    public float HP(bool isNext)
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
        if (isNext)
        {
            hpbase = nextHeroItemData.GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.HP);
            hptalent = nextHeroItemData.GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.HP);
        }
        float hpAll = ((hpbase + hpequip + hptalent + hpTreasure + atkGreatSoldier + hpFate + hpPet) * (1 + hpfriendship + hpTreasurePercent));
        return hpAll;
    }

    //获得物防
    public override float PhysicalDefense()
    {
        return PhysicalDefense(false);
    }

    //获得物防
    public float PhysicalDefense(bool isNext)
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
        if (isNext)
        {
            defbase = nextHeroItemData.GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.PhysicalDefense);
            deftalent = nextHeroItemData.GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.PhysicalDefense);
        }
        float defAll = ((defbase + defequip + deftalent + defTreasure + atkGreatSoldier + defFate + defPet) * (1 + deffriendship + defTreasurePercent));
        return defAll;
    }

    //获得魔防
    public override float MagicDefense()
    {
        return MagicDefense(false);
    }

    //获得魔防
    public float MagicDefense(bool isNext)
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
        if (isNext)
        {
            resbase = nextHeroItemData.GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.MagicDefense);
            restalent = nextHeroItemData.GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.MagicDefense);
        }
        float resAll = ((resbase + resequip + restalent + resTreasure + atkGreatSoldier + resFate + resPet) * (1 + resfriendship + resTreasurePercent));
        return resAll;
    }

    //力量
    public override float Force()
    {
        // Unlike enemies, heroes add destiny bonuses to force, spirit and godhood. No percentage
        // scaling applies to these attributes.
        float forcebase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Force);
        float forcefate = GetPropertiesBySystem(PropertiesRelationSystem.destiny, EnumSpriteProperties.Force);
        float forceAll = forcebase + forcefate;
        return forceAll;
    }

    //智力
    public override float Spirit()
    {
        float spiritbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Spirit);
        float spiritfate = GetPropertiesBySystem(PropertiesRelationSystem.destiny, EnumSpriteProperties.Spirit);
        float spiritAll = spiritbase + spiritfate;
        return spiritAll;
    }

    //神力
    public override float Godhood()
    {
        float godhoodbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Godhood);
        float godhoodfate = GetPropertiesBySystem(PropertiesRelationSystem.destiny, EnumSpriteProperties.Godhood);
        float godhoodAll = godhoodbase + godhoodfate;
        return godhoodAll;
    }

    /// <summary>
    /// For plain heroes, the experience needed to go from this level to the next is (Level+1)²
    /// times the quality multiplier; for example, level 3 at quality 2 needs 16 × 6 = 96. Every
    /// other type reads the main level from the player store and looks up a MajorExpPrototype whose
    /// id is 1047 followed by 1000 + level, so level 5 gives id 10471005.
    /// </summary>
    public float GetNextExp()
    {
        float exp = 0;
        if (this.Type == EnumHeroType.hero)
        {
            exp = (this.Level + 1) * (this.Level + 1) * this.expMultipleValue[this.heroPrototype.Quality];
        }
        else
        {
            int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
            int prototypeId = int.Parse(1047 + string.Empty + (1000 + level));
            MajorExpPrototype majorExpPrototype = PrototypeManager.Instance.GetPrototype<MajorExpPrototype>(prototypeId);
            exp = majorExpPrototype.Exp;
        }
        return exp;
    }

    public float GetNextHasExp()
    {
        float exp = 0;
        if (this.Type == EnumHeroType.hero)
        {
            // Level·(Level+1)·(2·Level+1)/6 is the sum of squares 1² to Level², and the integer
            // product always divides by 6 exactly. Times the multiplier, it gives the total
            // experience at the start of this level. With level 3, quality 2 and Exp 100 this is
            // 14 × 6 = 84, leaving 16 of the 96 needed for level 4.
            float curMaftExp = this.Level * (this.Level + 1) * (2 * this.Level + 1) / 6 * this.expMultipleValue[this.heroPrototype.Quality];
            exp = this.Exp - curMaftExp;
        }
        else
        {
            // Main-character types report the stored main experience directly rather than a
            // difference. Any result at or below zero is returned as 0.
            exp = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorExp));
        }
        if (exp <= 0)
        {
            return 0;
        }
        return exp;
    }

    /// <summary>
    /// The plain-hero branch repeats GetNextHasExp. Other types return the MajorExpPrototype value
    /// for the previous main level; for example, level 5 reads id 10471004. At level 1 or below no
    /// lookup happens and the result is 0.
    /// </summary>
    public float GetCurLevelExp()
    {
        float exp = 0;
        if (this.Type == EnumHeroType.hero)
        {
            float curMaftExp = this.Level * (this.Level + 1) * (2 * this.Level + 1) / 6 * this.expMultipleValue[this.heroPrototype.Quality];
            exp = this.Exp - curMaftExp;
        }
        else
        {
            int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
            if (level > 1)
            {
                int prototypeId = int.Parse(1047 + string.Empty + (1000 + level - 1));
                MajorExpPrototype majorExpPrototype = PrototypeManager.Instance.GetPrototype<MajorExpPrototype>(prototypeId);
                exp = majorExpPrototype.Exp;
            }
        }
        if (exp <= 0)
        {
            return 0;
        }
        return exp;
    }
}
