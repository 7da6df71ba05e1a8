/*
 * Handler whose payload is a list of maps; each is built into hero shard data and set in the hero
 * module by shard id, the same steps addHeroShardList takes.
 */
using System.Collections.Generic;

    public class removeHeroShardList : BaseFiltration
    {
        private HeroModule heroModule;
        public override void Execute(object jd)
        {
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
