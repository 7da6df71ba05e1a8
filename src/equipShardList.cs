/*
 * Handler whose payload is a list of maps; each becomes equipment shard data, set in the equips
 * module under its shard id.
 */
using System.Collections.Generic;

    public class equipShardList : BaseFiltration
    {
        private EquipsModule equipsModule;
        public override void Execute(object jd)
        {
            equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                Dictionary<string, object> dicValue = dicList[i] as Dictionary<string, object>;
                EquipShardItemData esItemData = EquipShardItemData.GetEquipShardItemData(dicValue);
                // The key is the shard id read from the built data, not from the raw map.
                equipsModule.SetEquipShardItemData(esItemData.ShardId, esItemData);
            }
        }
    }
