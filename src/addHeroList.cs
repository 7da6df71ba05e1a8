/*
 * Handler whose payload is a list of maps; each map becomes hero item data, stored in the hero
 * module under its hero id.
 */
using System.Collections.Generic;

    public class addHeroList : BaseFiltration
    {
        private HeroModule heroModule;
        public override void Execute(object jd)
        {
            heroModule = ModuleManager.Instance.GetModule<HeroModule>();
            // A non-list payload leaves dicList null, and reading Count then throws
            // NullReferenceException.
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                Dictionary<string, object> dicValue = dicList[i] as Dictionary<string, object>;
                HeroItemData hItemData = HeroItemData.GetHeroItemData(dicValue);
                heroModule.SetHeroItemData(hItemData.HeroId, hItemData);
            }
        }
    }
