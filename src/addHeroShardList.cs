/*
 * Handler whose payload is a list of maps; each map becomes hero shard data, stored in the hero
 * module under its shard id.
 */
using System.Collections.Generic;

    public class addHeroShardList : BaseFiltration
    {
        private HeroModule heroModule;
        public override void Execute(object jd)
        {
            // The module is looked up again on every call, and the field is overwritten each time.
            heroModule = ModuleManager.Instance.GetModule<HeroModule>();
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                Dictionary<string, object> dicValue = dicList[i] as Dictionary<string, object>;
                HeroShardItemData hsItemData = HeroShardItemData.GetHeroShardItemData(dicValue);
                heroModule.SetHeroShardItemData(hsItemData.ShardId, hsItemData);
            }
        }
    }
