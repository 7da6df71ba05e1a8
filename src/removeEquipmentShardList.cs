/*
 * Handler whose payload is a list of shard ids, parsed as int rather than long, each removed from
 * the equips module's shard data.
 */
using System.Collections.Generic;

    public class removeEquipmentShardList : BaseFiltration
    {
        private EquipsModule equipsModule;
        public override void Execute(object jd)
        {
            equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                int id = int.Parse(dicList[i].ToString());
                equipsModule.RemoveEquipShardItemData(id);
            }
        }
    }
