/*
 * Builds a display-only record from a hero id and template. It is typed as a monster, gets no
 * level, property or talent setup, and switches its prefab to the skin chosen by the hero skin
 * module when that skin index is within the prototype's list.
 */
using System;

public class MainUIItemData : ItemData
{
    public MainUIItemData(long heroId, int templateId)
    {
        HeroId = heroId;
        TemplateId = templateId;
        Type = EnumHeroType.monster;
        heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(TemplateId);
        HeroPrefabPath = heroPrototype.PrefabPath;
        SetHeroSkinType();
    }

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
 
}
