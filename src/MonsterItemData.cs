/// <summary>
/// 怪物item
/// </summary>
public class MonsterItemData : ItemData
{
    /// <summary>
    /// Star value added to force and spirit but not to godhood. It is a public field that starts at
    /// 0 and is not set by the constructor.
    /// </summary>
    public float star;

    /// <summary>
    /// Monsters are fixed at level 1, class level 10 and zero experience. Base properties come from
    /// the prototype through the monster calculator rather than from a level, and only talent is
    /// layered on top.
    /// </summary>
    public MonsterItemData(long heroId, int templateId)
    {
        HeroId = heroId;
        Level = 1;
        ClassLevel = 10;
        Exp = 0;
        TemplateId = templateId;

        Type = EnumHeroType.monster;
        heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(TemplateId);
        HeroPrefabPath = heroPrototype.PrefabPath;
        // The loaded prototype is passed in here, so the prototype lookup must happen first.
        MonsterPrototypeCalculate.AddBasePrototype(this, heroPrototype);
        TalentModule talentModule = ModuleManager.Instance.GetModule<TalentModule>(); talentModule.InitTalent(this);
    }

    //获得攻击力
    public override float Attack()
    {
        // Combat stats are base plus talent only, with no equipment or percentage multipliers. For
        // example, base attack 80 and talent 20 give 100.
        float atkbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Attack);
        float atktalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.Attack);
            float atkAll = (atkbase  + atktalent);
        return atkAll;
    }

    //获得血量
    public override float HP()
    {
        float hpbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.HP);
        float hptalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.HP);
        float hpAll = (hpbase  + hptalent);
        return hpAll;
    }

    //获得物防
    public override float PhysicalDefense()
    {
        float defbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.PhysicalDefense);
        float deftalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.PhysicalDefense);
            float defAll = (defbase + deftalent);
        return defAll;
    }

    //获得魔防
    public override float MagicDefense()
    {
        float resbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.MagicDefense);
        float restalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.MagicDefense);
            float resAll = (resbase  + restalent);
        return resAll;
    }

    //力量
    public override float Force()
    {
        float forcebase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Force);
        // With base force 30 and star 2 this returns 32.
        float forceAll = forcebase + star;
        return forceAll;
    }

    //智力
    public override float Spirit()
    {
        float spiritbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Spirit);
        float spiritAll = spiritbase + star;
        return spiritAll;
    }

    //神力
    public override float Godhood()
    {
        // Godhood ignores star and uses the base value alone.
        float godhoodbase = GetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Godhood);
        return godhoodbase;
    }
}
