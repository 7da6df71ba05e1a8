/// <summary>
/// Sprite data for replays. Each stat is read from the recorded PropertyData under a fixed property
/// key instead of coming from an ItemData. DoTalentBeforeBattle rebuilds the fighter's skills from
/// the recorded skill list: slots 0 to 2 unconditionally, and slots 3 and 4 only when present and
/// not -1. It then adds each recorded talent buff as an effect whose caster is the fighter itself.
/// </summary>
public class PlayBackSelfData : SpriteSelfData
{
    public override float Attack()
    {
        return (float)this.propertyData.propertyList[100012].Content;
    }


    public override float HP()
    {
        return (float)this.propertyData.propertyList[100096].Content;
    }


    public override float PhysicalDefense()
    {
        return (float)this.propertyData.propertyList[100013].Content;
    }


    public override float MagicDefense()
    {
        return (float)this.propertyData.propertyList[100014].Content;
    }


    public override float GetProperties(EnumSpriteProperties prototypeID)
    {
        // Casts the enum to int and uses it as the key into propertyList, the same lookup the
        // named stats make with fixed keys.
        return (float)this.propertyData.propertyList[(int)prototypeID].Content;
    }


    public override float Force()
    {
        return (float)this.propertyData.propertyList[10004].Content;
    }


    public override float Spirit()
    {
        return (float)this.propertyData.propertyList[10005].Content;
    }


    public override EnumHeroType HeroType()
    {
        // Stored as a number and cast back to EnumHeroType.
        int value = (int)this.propertyData.propertyList[100099].Content;
        return (EnumHeroType)value;
    }


    public override void DoTalentBeforeBattle(IBattleTalentExecutor executor)
    {
        // Slot 4 becomes the TalentDead skill and slot 3 the TalentUnderAttack skill. A value of
        // -1 marks an empty slot.
        if (this.propertyData.skillIDList.Count >= 5 && this.propertyData.skillIDList[4] != -1)
        {
            FightSprite fightSprite = executor as FightSprite;
            fightSprite.Skills[4] = new SkillItem(this.propertyData.skillIDList[4]);
            fightSprite.Skills[4].skillType = EnumSkillType.TalentDead;
        }
        if (this.propertyData.skillIDList.Count >= 4 && this.propertyData.skillIDList[3] != -1)
        {
            FightSprite fightSprite2 = executor as FightSprite;
            fightSprite2.Skills[3] = new SkillItem(this.propertyData.skillIDList[3]);
            fightSprite2.Skills[3].skillType = EnumSkillType.TalentUnderAttack;
        }
        // Each of slots 0 to 2 takes its own index as its skill type, so slot 0 gets EnumSkillType
        // value 0.
        for (int i = 0; i < 3; i++)
        {
            FightSprite fightSprite3 = executor as FightSprite;
            fightSprite3.Skills[i] = new SkillItem(this.propertyData.skillIDList[i]);
            fightSprite3.Skills[i].skillType = (EnumSkillType)i;
        }
        if (this.propertyData.talentBuffIDList.Count > 0)
        {
            for (int i = 0; i<this.propertyData.talentBuffIDList.Count; i++)
            {
                FightSprite fightSprite4 = executor as FightSprite;
                EffectPrototype prototype = PrototypeManager.Instance.GetPrototype<EffectPrototype>(this.propertyData.talentBuffIDList[i]);
                SpriteEffect spriteEffect = prototype.CreateEffect();
                spriteEffect.caster = fightSprite4;
                fightSprite4.AddEffect(spriteEffect);
            }
        }
    }

    public PropertyData propertyData;
}
