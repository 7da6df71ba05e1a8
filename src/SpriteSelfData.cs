/*
 * Base data for one battle sprite: placement, camp, slot, sprite ID, the ItemData holding its
 * stats, and the HeroPrototype looked up whenever SpritePrototypeID is set. Its stat methods
 * return 0 here, and subclasses supply the real values. Hero type, generic properties and talents
 * are delegated to data and to TalentModule.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteSelfData
{
    public int SpritePrototypeID
    {
        get
        {
            return this.spritePrototypeID;
        }
        // Setting the ID also reloads heroPrototype. Loaders assign through this property, which
        // is how PreLoadData later finds skills and prefab paths.
        set
        {
            this.spritePrototypeID = value;
            this.heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(this.spritePrototypeID);
        }
    }


    public virtual float Attack()
    {
        return 0f;
    }


    public virtual float HP()
    {
        return 0f;
    }


    public virtual float PhysicalDefense()
    {
        return 0f;
    }


    public virtual float MagicDefense()
    {
        return 0f;
    }


    public virtual float Force()
    {
        return 0f;
    }


    public virtual float Spirit()
    {
        return 0f;
    }


    public virtual EnumHeroType HeroType()
    {
        return this.data.Type;
    }


    public virtual float GetProperties(EnumSpriteProperties prototypeID)
    {
        return this.data.GetProperties(prototypeID);
    }


    public virtual void DoTalentBeforeBattle(IBattleTalentExecutor executor)
    {
        TalentModule module = ModuleManager.Instance.GetModule<TalentModule>();
        module.DoTalentBeforeBattle(executor, this.data);
    }


    public virtual void DoTalentInBattle(IBattleTalentExecutor executor)
    {
        TalentModule module = ModuleManager.Instance.GetModule<TalentModule>();
        module.DoTalentInBattle(executor, this.data);
    }

    public Vector3 position;

    public Vector3 rotation;

    private int spritePrototypeID;

    public int spriteID;

    public EnumCampType camp;

    public int positionIndex;

    /// <summary>
    /// Stays -1 unless a hero loader assigns a real ID; the monster loaders shown never set it.
    /// </summary>
    public long heroID = -1L;

    public ItemData data;

    public HeroPrototype heroPrototype;

    /// <summary>
    /// Fraction read by HeroSelfData.Attack. It is 0 unless a loader sets it, as BossSceneData
    /// does.
    /// </summary>
    public float attackBouns;

    public List<SkillItem> skillItemList = new List<SkillItem>();
}
