/// <summary>
/// boss的item数据
/// </summary>
public class BossItemData : ItemData
{
    /// <summary>
    /// Bosses are fixed at level 1, class level 10 and zero experience, and only talent bonuses are
    /// attached. Unlike the hero types, no base or friendship properties are registered.
    /// </summary>
    public BossItemData(long heroId, int templateId)
    {
        HeroId = heroId;
        Level = 1;
        ClassLevel = 10;
        Exp = 0;
        TemplateId = templateId;

        Type = EnumHeroType.monster;
        heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(TemplateId);
        HeroPrefabPath = heroPrototype.PrefabPath;
        TalentModule talentModule = ModuleManager.Instance.GetModule<TalentModule>(); talentModule.InitTalent(this);
    }

    //获得攻击力
    public override float Attack()
    {
        // Attack and both defenses are the prototype's base value plus talent. Force, spirit and
        // godhood read the prototype directly with no bonus.
        float atktalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.Attack);
        return heroPrototype.BaseATK + atktalent;
    }

    //获得血量
    public override float HP()
    {
        float hptalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.HP);
        // Health does not come from the prototype. Every boss instance reads the same value from
        // the boss module's unlock data and adds its own talent HP, so changing that shared value
        // changes the HP of all bosses.
        BossModule module = ModuleManager.Instance.GetModule<BossModule>();
        return module.bossUnLockData.bossHp + hptalent;
    }

    //获得物防
    public override float PhysicalDefense()
    {
        float deftalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.PhysicalDefense);
        return heroPrototype.BaseDEF + deftalent;
    }

    //获得魔防
    public override float MagicDefense()
    {
        float restalent = GetPropertiesBySystem(PropertiesRelationSystem.talent, EnumSpriteProperties.MagicDefense);
        return (heroPrototype.BaseRES  + restalent);
    }

    //力量
    public override float Force()
    {
        return heroPrototype.Force;
    }

    //智力
    public override float Spirit()
    {
        return heroPrototype.Spirit;
    }

    //神力
    public override float Godhood()
    {
        return heroPrototype.Godhood;
    }
}
