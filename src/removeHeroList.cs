/*
 * Handler whose payload is a list of ids; each is parsed from its text as a long and passed to the
 * hero module's RemoveHeroItemData.
 */
using System.Collections.Generic;

    public class removeHeroList : BaseFiltration
    {
        private HeroModule heroModule;
        public override void Execute(object jd)
        {
            heroModule = ModuleManager.Instance.GetModule<HeroModule>();
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                long id = long.Parse(dicList[i].ToString());
                heroModule.RemoveHeroItemData(id);
            }
        }
    }
